/*
 * Turns two named columns of a DataTable into a string dictionary, with one entry per row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace valreza.ImportExport.DocumentContainerExport
{
    public class DataTableToDictionary
    {
        public Dictionary<string, string> ReadColumnsFromDataTable(DataTable dataTable, string keyColumn, string valueColumn)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    // string.Concat turns a null or DBNull cell into an empty string, so such rows
                    // are stored under the key "".
                    string key = string.Concat(row[keyColumn]);
                    string value = string.Concat(row[valueColumn]);
                    // The indexer overwrites instead of throwing on duplicates: rows (A,1) then
                    // (A,2) leave A mapped to 2.
                    dictionary[key] = value;
                }
            }
            return dictionary;
        }
    }
}
