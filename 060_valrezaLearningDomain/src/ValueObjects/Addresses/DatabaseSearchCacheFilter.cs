/*
 * Holds a set of column filters for search caches. It can write them as one compact string or as a
 * readable multi-line string, and it can merge in columns from another filter. When two filters
 * share a column name, the column already present is kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.Learning.Domain.ValueObjects.Addresses
{
    public class DatabaseSearchCacheFilter
    {
        public List<DatabaseSearchCacheFilterColumn> FilterColumns { get; set; } = new List<DatabaseSearchCacheFilterColumn>();

        /// <summary>
        /// Inhalt des Filters in einen String schreiben (Column=_Value_(_IncludeNullValueInSearch_)Column=...)
        /// </summary>
        public string WriteToString()
        {
            StringBuilder sb = new StringBuilder();
            // FilterColumns has a public setter, so it can be null; both null and empty give an
            // empty string.
            if (FilterColumns != null && FilterColumns.Any())
            {
                foreach (var filterColumn in FilterColumns)
                {
                    // No separator goes between columns. For Name "A" without nulls and Zip "1"
                    // with nulls, the result is "Name=A(False)Zip=1(True)".
                    string sValue = $"{filterColumn.ColumnName}={filterColumn.Value}({filterColumn.IncludeNullValueInSearch})";
                    sb.Append(sValue);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Add filter columns to this filter
        /// </summary>
        /// <param name="filterToAdd">this filter is added if the source is valid</param>
        public void AddFilterColumns(DatabaseSearchCacheFilter filterToAdd)
        {
            // Merge rule: the first filter to define a column name wins. Incoming columns with a
            // name already present are dropped, not overwritten. The added column objects are
            // shared with the source filter, so later changes to them show up in both filters.
            if (filterToAdd == null) return;

            // ToList takes a snapshot, so the loop does not enumerate the list it adds to. This
            // matters when a filter is merged into itself.
            foreach (var filterColumnToAdd in filterToAdd.FilterColumns.ToList())
            {
                if (FilterColumns.All(filterColumn => filterColumn.ColumnName != filterColumnToAdd.ColumnName))
                {
                    FilterColumns.Add(filterColumnToAdd);
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (FilterColumns != null && FilterColumns.Any())
            {
                foreach (var filterColumn in FilterColumns)
                {
                    // Unlike WriteToString, each column goes on its own line, and the flag is
                    // labelled.
                    string sValue = $"{filterColumn.ColumnName}={filterColumn.Value} (IncludeNullValueInSearch={filterColumn.IncludeNullValueInSearch})";
                    sb.AppendLine(sValue);
                }
            }

            return sb.ToString();
        }
    }
}
