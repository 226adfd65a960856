/*
 * Reads a CSV file into a map from one column to another. The path is checked first, then the file
 * is parsed into a DataTable with a default CSVConfig, and two named columns are turned into keys
 * and values.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Tools;

namespace valreza.AF.Common.CSV
{
    public class CSVtoDictionary
    {
        public Dictionary<string, string> ReadFromCSV(string csvFile, string keyColumn, string valueColumn)
        {
            // A whitespace-only path is rejected with the same exception as null or empty.
            if (string.IsNullOrWhiteSpace(csvFile)) throw new ArgumentNullException("csvFile");
            if (!System.IO.File.Exists(csvFile))
            {
                throw new System.IO.FileNotFoundException(csvFile);
            }

            CSVtoDataTableConverter converter = new CSVtoDataTableConverter();
            var dataTable = converter.ReadFromFile(csvFile, new CSVConfig(), null);
            // Later rows replace earlier rows that have the same key.
            var dictionary = new DataTableToDictionary().ReadColumnsFromDataTable(dataTable, keyColumn, valueColumn);

            return dictionary;
        }
    }
}
