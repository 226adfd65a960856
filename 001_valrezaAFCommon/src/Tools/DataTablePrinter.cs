/*
 * Renders a data table or a single row as plain text, with one "column: value" line per field and
 * a blank line after each row. A null table or row gives an empty string. The row overload can pad
 * column names to the longest name so that the values line up.
 */
using System;
using System.Data;
using System.Text;

namespace valreza.AF.Common.Tools
{
    public class DataTablePrinter
    {
        public static string Print(DataTable? table)
        {
            if (table != null)
            {
                var summary = new StringBuilder();
                // A table with no rows also yields an empty string.
                foreach (DataRow row in table.Rows)
                {
                    for (int index = 0; index < row.ItemArray.Length; index++)
                    {
                        string fieldValuePair = $"{table.Columns[index]}: {row.ItemArray[index]}";
                        summary.AppendLine(fieldValuePair);
                    }
                    summary.AppendLine();
                }
                return summary.ToString();
            }
            return string.Empty;
        }

        public static string Print(DataRow? row, bool format = false)
        {
            if (row != null)
            {
                var summary = new StringBuilder();
                DataTable dataRowTable = row.Table;
                if (format)
                {
                    // The first pass finds the widest column name; with names Id and Customer the
                    // width is 8, so the Id line reads "Id      : 5".
                    var maxLength = 0;
                    for (int index = 0; index < row.ItemArray.Length; index++)
                    {
                        var currentLengthColumn = dataRowTable.Columns[index].ColumnName.Length;
                        if (maxLength < currentLengthColumn)
                        { maxLength = currentLengthColumn; }
                    }
                    for (int index = 0; index < row.ItemArray.Length; index++)
                    {
                        DataColumn column = dataRowTable.Columns[index];
                        // PadRight only adds spaces and never cuts a name, because the width is
                        // already the largest length.
                        string fieldValuePair = $"{column.ColumnName.PadRight(maxLength, ' ')}: {row.ItemArray[index]}";
                        summary.AppendLine(fieldValuePair);
                    }
                }
                else
                {
                    for (int index = 0; index < row.ItemArray.Length; index++)
                    {
                        string fieldValuePair = $"{dataRowTable.Columns[index]}: {row.ItemArray[index]}";
                        summary.AppendLine(fieldValuePair);
                    }
                }

                // The trailing blank line matches the separator the table printer puts after each
                // row.
                summary.AppendLine();
                return summary.ToString();
            }
            return String.Empty;
        }
    }
}
