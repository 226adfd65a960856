/*
 * Extension method that makes a column name CSV-friendly by replacing each plain space with a
 * configured string.
 */
using System;
namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
    /// <summary>
    /// Helperfunktion zur Formatierung eines CSV-Spaltennamens
    /// </summary>
    public static class CsvColumnNameHelper
    {
        public static string GetCsvFriendlyName(
            this string columnName,
            string whiteSpaceReplaceString)
        {
            if (string.IsNullOrWhiteSpace(columnName))
                return string.Empty;

            // A blank replacement string leaves spaces intact, so "Net Amount" is returned
            // unchanged.
            if (string.IsNullOrWhiteSpace(whiteSpaceReplaceString))
                return columnName;

            // Only the space character is replaced, so "Net Amount" with "_" gives "Net_Amount"
            // and tabs stay as they are.
            var result = columnName.Replace(" ", whiteSpaceReplaceString);
            return result;
        }
    }
}
