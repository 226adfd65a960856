using System;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Recognition.ValueLists
{
    /// <summary>
    /// The forms in which callers ask for a column index with parameter names that <see cref="IValueList"/> doesn't have.
    /// </summary>
    public static class ValueListCallExtensions
    {
        /// <summary>
        /// With ignoreCase (as GetColumnIndex matches) the name is compared ignoring case, else exactly; with
        /// throwExceptionOnNotFind a missing column throws instead of giving -1.
        /// </summary>
        public static int GetColumnIndex(this IValueList valueList, string columnName, bool ignoreCase = true, bool throwExceptionOnNotFind = false)
        {
            var index = ignoreCase
                ? valueList.GetColumnIndex(columnName, silent: !throwExceptionOnNotFind)
                : valueList.Columns?.FirstOrDefault(c => c.ColumnName == columnName)?.ColumnIndex ?? -1;

            if (index < 0 && throwExceptionOnNotFind)
                throw new InvalidOperationException("Can not find '" + columnName + "' for " + valueList.Name + " in ValueList.");

            return index;
        }
    }
}
