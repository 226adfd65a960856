/*
 * Builds a lookup from two named columns of every row, with keys and values stored as text.
 */
using System.Collections.Generic;
using System.Data;

namespace valreza.AF.Common.Tools
{
    public class DataTableToDictionary
    {
        public Dictionary<string, string> ReadColumnsFromDataTable(DataTable dataTable, string keyColumn, string valueColumn)
        {
            var dic = new Dictionary<string, string>();
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    string key = row[keyColumn]?.ToString() ?? "";
                    string value = row[valueColumn]?.ToString() ?? "";
                    // A later row replaces an earlier one with the same key, and DBNull keys all
                    // map to the empty string.
                    dic[key] = value;
                }
            }

            return dic;
        }
    }
}
