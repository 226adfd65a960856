/*
 * Turns a data row into a dictionary from column name to text. The table overload uses only the
 * first row and returns an empty dictionary for a table with no rows.
 */
using System.Collections.Generic;
using System.Data;

namespace valreza.AF.Common.Tools
{
    public class DataRowToDictionaryConverter
    {
        public Dictionary<string, string> Convert(DataTable dataTable)
        {
            if (dataTable.Rows.Count > 0)
            {
                DataRow dataRow = dataTable.Rows[0];
                return Convert(dataRow);
            }

            return new Dictionary<string, string>();
        }

        public Dictionary<string, string> Convert(DataRow dr)
        {
            var column = new Dictionary<string, string>();
            foreach (DataColumn dc in dr.Table.Columns)
            {
                var value = dr[dc];
                // DBNull values turn into empty strings through ToString, the same as the null
                // fallback.
                column[dc.ColumnName] = value?.ToString() ?? "";
            }

            return column;
        }
    }
}
