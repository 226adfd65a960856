using System.Collections.Generic;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// Replaces the placeholders in the file name template with values from the dictionary; the
    /// config string controls how those values are formatted.
    /// </summary>
    public interface IDataToFileNameWriter
    {
        /// <summary>Writes the given filePath with the provided data.</summary>
        /// <param name="fileName">The file name containing placeholders. E.g.: %Placeholder1%_test_%Placeholder2%.zip.</param>
        /// <param name="config">The formatting config. E.g.: P6:00:00.000:U</param>
        /// <param name="data">Dictionary of the placeholders and their value.</param>
        /// <returns>Formatted file name.</returns>
        string WriteToFileName(string fileName, string config, Dictionary<string, string> data);
    }
}
