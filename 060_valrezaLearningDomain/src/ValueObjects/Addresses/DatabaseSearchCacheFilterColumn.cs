/*
 * Describes one filter condition on a column: the column name, the value to match and a flag for
 * also matching null values. The two-argument constructor rejects null name or value, while the
 * parameterless one leaves both null.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    public class DatabaseSearchCacheFilterColumn
    {
        public DatabaseSearchCacheFilterColumn()
        {
        }

        public DatabaseSearchCacheFilterColumn(string columnName, string value)
        {
            ColumnName = columnName ?? throw new ArgumentNullException(nameof(columnName));
            Value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public string ColumnName { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Defaults to false, so null values are matched only when this is set explicitly.
        /// </summary>
        public bool IncludeNullValueInSearch { get; set; } = false;

        public string Statement { get; set; }

        public override string ToString()
        {
            return $"{ColumnName}={Value} ({nameof(IncludeNullValueInSearch)}: {IncludeNullValueInSearch})";
        }
    }
}
