/*
 * Declares reading key-value pairs from a CSV file into a string dictionary.
 */
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices
{
    public interface IDataFromCSVExtractor
    {
        Dictionary<string, string> ReadFromCSV(string csvFile);
    }
}
