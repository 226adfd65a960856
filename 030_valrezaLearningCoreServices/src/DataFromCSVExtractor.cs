using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.CSV;
using valreza.Learning.Core.IServices;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Reads a two-column CSV file (key;value, with a header line) into a dictionary.
    /// </summary>
    public class DataFromCSVExtractor : IDataFromCSVExtractor
    {
        public Dictionary<string, string> ReadFromCSV(string csvFile)
        {
            DataTable dataTable = new CSVtoDataTableConverter().ReadFromFile(csvFile, new CSVConfig(), null);
            return new CSVtoDictionary().ReadFromCSV(csvFile, dataTable.Columns[0].ColumnName, dataTable.Columns[1].ColumnName);
        }
    }
}
