using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Core.Services.ValueListNormalizedValues
{
    public interface IValueListNormalizedValuesConfig
    {
        /// <summary>
        /// Checks if normalization is active for value list.
        /// </summary>
        bool NormalizationActiveForValueList(IValueList valueList);

        /// <summary>
        /// Configuration of table columns with matching input fields
        /// </summary>
        List<ValueListNormalizedValuesColumnConfig> GetColumnConfig(IValueList valueList);
    }
}
