/*
 * Converts between CSV text and a DataTable in both directions. Reading loads the whole file and
 * can auto-detect the column separator and quote character, writing the chosen values back into
 * the passed CSVConfig. It then walks the text one character at a time, collecting cells into a
 * line list that becomes the header or a DataRow at each unquoted line break. Writing turns column
 * names and row values back into separator-joined lines, with FormatCellContent deciding how each
 * cell is quoted. Because detection changes the CSVConfig in place, a config reused after
 * ReadFromString writes with the detected separator and quote.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.CSV
{
    /// <summary>
    /// A CSV reader which will read CSV data into a DataTable
    /// </summary>
    public class CSVtoDataTableConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CSVtoDataTableConverter));

        /// <summary>
        /// Prefix for generated names of empty header cells; CheckForLastEmptyColumnAndRemove also
        /// recognises a trailing generated column by this prefix.
        /// </summary>
        private const String UnnamedColumnPrefix = "unnamed";
        /// <summary>
        /// Prefix for the Column1..ColumnN names created when there is neither a headline row nor a
        /// custom headline.
        /// </summary>
        private const String ColumnCounterPrefix = "Column";

        /// <summary>
        /// Reads a CSV file into a DataTable.
        /// </summary>
        public DataTable ReadFromFile(String fileName, CSVConfig csvConfig, ICollection<string> headline = null)
        {
            String csvContent = null;
            try
            {
                // FileShare.ReadWrite lets the file be opened while another process still has it
                // open for writing.
                using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // The third argument lets the reader switch encoding when the content starts
                    // with a byte order mark; otherwise csvConfig.Encoding is used.
                    using (var reader = new StreamReader(fs, csvConfig.Encoding, csvConfig.DetectEncoding))
                    {
                        csvContent = reader.ReadToEnd();    // Read all Content
                    }
                }
            }
            catch (Exception ex)
            {
                // If the stream read fails, the error is logged and the file is read again in one
                // call with the configured encoding; an exception from that second read propagates
                // to the caller.
                _log.Error(ex);
                csvContent = File.ReadAllText(fileName, csvConfig.Encoding);
            }

            var table = ReadFromString(csvContent, csvConfig, headline);
            // The table is named after the file, so data/orders.csv gives "orders", replacing the
            // default name set in ReadFromString.
            table.TableName = Path.GetFileNameWithoutExtension(fileName);
            return table;
        }

        /// <summary>
        /// Writes a CSV file from a DataTable.
        /// </summary>
        public void WriteToFile(DataTable dataTable, String fileName, CSVConfig csvConfig)
        {
            // The whole text is built first and then written in one call, which replaces any
            // existing file.
            var csvContent = WriteToString(dataTable, csvConfig);
            File.WriteAllText(fileName, csvContent, csvConfig.Encoding);
        }


        /// <summary>
        /// Reads the given CSV content into a DataTable.
        /// </summary>
        public DataTable ReadFromString(string csvContent, CSVConfig csvConfig, ICollection<string> headline = null)
        {
            DataTable table = new DataTable("CSV-Table");
            if (csvConfig.AutoDetectColumnSeparator)
            {
                _log?.Info("AutoDetectColumnSeparator");
                // Overwrites the separator in the caller's config; if no candidate qualifies,
                // GetCharByCount yields '\0'.
                csvConfig.ColumnSeparator = GetColumnSeparatorByAutoDetection(csvContent);
            }
            else
            {
                csvConfig.ColumnSeparator = csvConfig.ColumnSeparator;
            }

            _log?.InfoFormat("Use ColumnSeparator: '{0}'", csvConfig.ColumnSeparator);
            if (csvConfig.AutoDetectQuoteChar)
            {
                _log?.Info("AutoDetectQuoteChar");
                // Stores the detected quote in the same way; a '\0' from detection switches quote
                // handling off in the loop below.
                csvConfig.QuoteChar = GetQuoteCharByAutoDetection(csvContent);
            }
            else
            {
                csvConfig.QuoteChar = csvConfig.QuoteChar;
            }

            if (csvConfig.QuoteChar == '\0')
            {
                _log?.InfoFormat("No not use any QuoteChar", csvConfig.QuoteChar);
            }
            else
            {
                _log?.InfoFormat("Use QuoteChar: '{0}'", csvConfig.QuoteChar);
            }


            // Parser state: inCell is true while inside a quoted cell, lineItems holds the
            // finished cells of the current line, and cellContent holds the cell being built.
            bool inCell = false;
            var lineItems = new List<string>();
            var cellContent = "";

            // Due to the usage of Quotes we must have an extra linebreak on the end otherwise we can not detect if the last cell is closed
            if (!csvContent.EndsWith("\r") && !csvContent.EndsWith("\n"))
            {
                csvContent = csvContent + Environment.NewLine;
            }

            var chars = csvContent.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                char currentChar = chars[i];

                // At the last character nextChar is a space, which matches none of the tests
                // below.
                char nextChar = (i + 1) < chars.Length ? chars[i + 1] : ' ';
                // At i == 0 there is no previous char, so '\0' is used as previous.
                char previousChar = i > 0 ? chars[i - 1] : '\0';

                // Quote characters are never copied directly: each one either escapes another
                // quote, closes or opens a quoted cell, or is dropped. Trace for a;"b;c";d with
                // ';' and '"': the quote after ';' opens the cell, the inner ';' is kept as text,
                // and the quote before ';' closes it, giving a, b;c and d.
                if (csvConfig.QuoteChar != '\0' && currentChar == csvConfig.QuoteChar)
                {
                    // Wir sind in einer Quote-Zelle und treffen auf den nachfolgenden Quote-Char ::|""| wobei der gesuchte = |""|
                    if (inCell && (nextChar == csvConfig.QuoteChar))
                    {
                        // Bei doppelten Quote Chars (" und ') bleibt einer in der Zelle stehen
                        cellContent += currentChar;
                        // Skips the second quote of the pair, so "" inside a quoted cell yields a
                        // single quote.
                        i++;
                        continue;
                    }

                    // Wir sind in einer Quote-Zelle und treffen auf das Ende der Zelle ::|"|,  und damit die Zelle mit einem "-Chars endet.
                    if (inCell)
                    {
                        // A quote closes the cell only when a line break or separator follows. A
                        // quote in the middle of quoted text falls through and is dropped by the
                        // final continue.
                        if (nextChar == '\n' || nextChar == '\r' || nextChar == csvConfig.ColumnSeparator)
                        {
                            inCell = false;
                            continue;
                        }
                    }

                    // Wir sind in einer Quote-Zelle und treffen auf den Start der Zelle ::,|"|
                    if (!inCell && ((previousChar == csvConfig.ColumnSeparator || previousChar == ('\0') || previousChar == '\n' || previousChar == '\r') || nextChar == '\n' || nextChar == '\r'))
                    {
                        // A quote opens a cell at the start of the content, after a separator, or
                        // after a line break; a quote directly before a line break also opens one.
                        inCell = true;
                        continue;
                    }

                    // Any other quote, such as one inside unquoted text, is dropped from the cell.
                    continue;
                }
                else if (currentChar == csvConfig.ColumnSeparator)
                {
                    // Sind wir NICHT in einer Zelle mit Quotes ::|;|
                    if (!inCell)
                    {
                        // An unquoted separator ends the cell. Empty cells are kept, so a;;b gives
                        // three items.
                        lineItems.Add(cellContent);
                        cellContent = "";
                        continue;
                    }
                    else
                    {
                        // Ansonsten einfach ans Ende der Zelle stellen. 
                        cellContent += currentChar;
                        // ::|;|
                        continue;
                    }
                }
                else if ((currentChar == '\r') || (currentChar == '\n'))
                {
                    // An unquoted CR or LF ends the line. With CRLF endings the LF arrives with an
                    // empty line list and an empty cell, producing two empty items that the
                    // all-whitespace check below skips.
                    if (!inCell)
                    {
                        ///Due to handling of Files without ending 
                        ///(see above: if (!csvContent.EndsWith("\r") && !csvContent.EndsWith("\n")) {csvContent = csvContent + Environment.NewLine;})
                        ///we need to fetch the current item if any

                        if (lineItems.Count == 0)
                        {
                            // For a line without any separator, the cell is stored here and the
                            // block below then stores the emptied cell as well, so x followed by a
                            // line break gives ["x", ""]. A headline built from it gets a trailing
                            // unnamed column that CheckForLastEmptyColumnAndRemove drops again.
                            lineItems.Add(cellContent);
                            cellContent = "";
                        }

                        // After the block above, lineItems always holds at least one item, so this
                        // block runs for every unquoted line break.
                        if (lineItems.Count > 0 || (lineItems.Count == 0 && csvConfig.ColumnSeparator == '\0'))
                        {
                            // Stores the last cell of the line, the one not followed by a
                            // separator.
                            lineItems.Add(cellContent);
                            cellContent = "";

                            // Create DataColumns from Headline
                            if (table.Columns.Count == 0)
                            {
                                if (csvConfig.FirstRowIsHeadline)
                                {
                                    foreach (var item in lineItems)
                                    {
                                        var headlineItem = item.Trim('ï','»','¿');   // Remove BOM-Char

                                        ///Handle not named columns
                                        if (string.IsNullOrWhiteSpace(headlineItem))
                                        {
                                            // Empty header cells are named by their zero-based
                                            // position, so the header id;;name gives id, unnamed1
                                            // and name.
                                            table.Columns.Add(UnnamedColumnPrefix + (table.Columns.Count).ToString());
                                            continue;
                                        }

                                        if (!table.Columns.Contains(headlineItem))
                                        {
                                            table.Columns.Add(headlineItem);
                                        }
                                        else
                                        {
                                            // Duplicate names get the current column count
                                            // appended, so the header id;x;id gives id, x and
                                            // id_2.
                                            table.Columns.Add(headlineItem + "_" + table.Columns.Count.ToString());
                                        }
                                    }

                                    // The headline line is consumed here and is not added as a
                                    // data row.
                                    lineItems = new List<string>();
                                    continue;
                                }
                                else if (headline != null && headline.Count > 0)
                                {
                                    // The custom headline names the columns, but no continue
                                    // follows, so the first line of the content is also added as a
                                    // data row below.
                                    foreach (var headlineItem in headline)
                                    {
                                        if (!string.IsNullOrWhiteSpace(headlineItem))
                                        {
                                            if (csvConfig.QuoteChar != '\0')
                                            {
                                                table.Columns.Add(headlineItem.Trim(csvConfig.QuoteChar));
                                            }
                                            else
                                            {
                                                table.Columns.Add(headlineItem);
                                            }
                                        }
                                        else
                                        {
                                            // Unlike the headline-row case, empty custom names use
                                            // the one-based position, so an empty second name
                                            // becomes unnamed2.
                                            table.Columns.Add(UnnamedColumnPrefix + ((table.Columns.Count) + 1).ToString());
                                        }
                                    }
                                }
                                else
                                {
                                    // Create Columns automatically if there is no headline or a custom headline
                                    for (int j = 1; j <= lineItems.Count; j++)
                                    {
                                        // The column count comes from the first line only; later
                                        // lines with more cells are cut to this count below.
                                        table.Columns.Add(ColumnCounterPrefix + j.ToString());
                                    }
                                }

                                // Logging the column list is optional; a failure while joining the
                                // names is logged and does not stop the parse.
                                if (_log != null && _log.IsInfoEnabled)
                                {
                                    try
                                    {
                                        var columns = string.Join("|", table.Columns.Cast<DataColumn>().Select(x => x.ColumnName));
                                        _log?.InfoFormat("Found Columns: {0}", columns);
                                    }
                                    catch (Exception ex)
                                    {
                                        _log?.Error(ex);
                                    }
                                }
                            }

                            // Lines whose cells are all empty or whitespace produce no row.
                            if (!lineItems.All(x => string.IsNullOrWhiteSpace(x)))
                            {
                                // A cell count that differs from the column count is only logged;
                                // the row is still added.
                                if (lineItems.Count != table.Columns.Count)
                                {
                                    string line = string.Join("|", lineItems);
                                    _log?.Error($"Error in Line: {line} (IS:{lineItems.Count} vs EXP:{table.Columns.Count})");
                                }

                                DataRow row = table.NewRow();
                                // Take cuts extra cells down to the column count; the row receives
                                // the cells as strings.
                                row.ItemArray = lineItems.Take(table.Columns.Count).ToArray();      
                                table.Rows.Add(row);
                            }
                        }

                        lineItems = new List<string>();

                        continue;
                    }
                    else
                    {
                        // Ansonsten einfach ans Ende der Zelle stellen. 
                        cellContent += currentChar;
                        continue;
                    }
                }

                // Alles normalen Chars gleich ans Ende der Zelle stellen. 
                cellContent += currentChar;
            }

            // Some Debug-Info
            if ((lineItems.Count != 0) || !string.IsNullOrWhiteSpace(cellContent))
            {
                // Because the content always ends with a line break, leftover text remains only
                // when that break falls inside an unclosed quoted cell. The partial cell is logged
                // and no row is added for it.
                _log?.ErrorFormat("Not all Lines are processed! CurrentCell: {0}", cellContent);
            }

            CheckForLastEmptyColumnAndRemove(table);
            return table;
        }


        /// <summary>
        /// Removes the last column when its name starts with the unnamed prefix, but only when
        /// there are at least two columns and the first one is not itself unnamed. For example, id,
        /// name, unnamed2 loses unnamed2, while unnamed0, id, unnamed2 is left as it is.
        /// </summary>
        private void CheckForLastEmptyColumnAndRemove(DataTable dt)
        {
            if (dt.Columns.Count > 1 && !dt.Columns[0].ColumnName.StartsWith(UnnamedColumnPrefix))
            {
                var lastColumn = dt.Columns[dt.Columns.Count - 1];
                if (lastColumn.ColumnName.StartsWith(UnnamedColumnPrefix))
                {
                    dt.Columns.Remove(lastColumn);
                }
            }
        }

        /// <summary>
        /// Möglich QuoteChar analysieren.
        /// </summary>
        private char GetQuoteCharByAutoDetection(string csvContent)
        {
            // Requires more than two quote occurrences per LF, which is about one quoted pair per
            // line.
            var result = GetCharByCount(csvContent, 2, new char[] { '\"', '\'' });
            return result;
        }

        /// <summary>
        /// Möglichen ColumnSeparator analysieren.
        /// </summary>
        private char GetColumnSeparatorByAutoDetection(string csvContent)
        {
            // The candidates are ';', ',' and tab, and a candidate needs more occurrences than
            // there are LF characters.
            var foundChar = GetCharByCount(csvContent, 1, new char[] { ';', ',', '\t' });
            return foundChar;
        }

        /// <summary>
        /// Count matching chars per Line.
        /// </summary>
        private char GetCharByCount(string csvContent, int minCountPerLine, params char[] possibleChars)
        {
            // Lines are counted by LF only, so text with CR-only endings gives 0, and every
            // candidate that occurs at all passes the first filter.
            var lines = csvContent.Where(x => x == '\n').Count();
            var minCount = lines * minCountPerLine;
            Dictionary<char, int> countPerChar = new Dictionary<char, int>();

            foreach (var possibleChar in possibleChars)
            {
                countPerChar.Add(possibleChar, 0);
            }

            foreach (var item in csvContent)
            {
                if (countPerChar.ContainsKey(item))
                {
                    countPerChar[item] = countPerChar[item] + 1;
                }
            }

            // Example: with 10 LF and minCountPerLine 1, a candidate needs more than 10
            // occurrences. With 30 ';' and 12 ',', both pass and ';' wins because candidates are
            // ordered by count, highest first.
            var result =
                countPerChar.Where(x => x.Value > minCount)
                .OrderByDescending(x => x.Value)
                .Select(x => x.Key);

            if (!result.Any())
            {
                _log?.WarnFormat("Can not detect usage of Chars: " + String.Join(" ", possibleChars));
                // The fallback accepts any candidate seen more than once; when none is,
                // FirstOrDefault returns '\0'.
                result =
                    countPerChar.Where(x => x.Value > 1)
                    .OrderByDescending(x => x.Value)
                    .Select(x => x.Key);
            }

            return result.FirstOrDefault();
        }

        /// <summary>
        /// Each line ends with Environment.NewLine through AppendLine. Each value is written with
        /// ToString, so a DBNull cell becomes empty text.
        /// </summary>
        public string WriteToString(DataTable dataTable, CSVConfig csvConfig)
        {
            var builder = new StringBuilder();
            if (csvConfig.FirstRowIsHeadline)
            {
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    String cellContent = dataTable.Columns[i].ColumnName;
                    // The flag suppresses the separator after the last cell.
                    FormatCellContent(csvConfig, cellContent, builder, i == (dataTable.Columns.Count - 1));
                }
                builder.AppendLine();
            }

            foreach (DataRow row in dataTable.Rows)
            {
                for (int i = 0; i < row.ItemArray.Length; i++)
                {
                    String cellContent = row.ItemArray[i].ToString();
                    FormatCellContent(csvConfig, cellContent, builder, i == (row.ItemArray.Length - 1));
                }
                builder.AppendLine();
            }

            return builder.ToString();
        }

        private void FormatCellContent(CSVConfig csvConfig, String cellContent, StringBuilder sb, bool lastColumn)
        {
            Char quoteChar = csvConfig.QuoteChar;

            // With '\0' as quote nothing is quoted, even content containing the separator or a
            // line break. Otherwise, with ';' and '"', the cell a"b;c is written as "a""b;c".
            if (quoteChar != '\0') // \0 as unicode char is null
            {
                // Determine If Cell Content Needs Quotes
                if (csvConfig.AlwaysWriteQuoteForCells || cellContent.Contains(csvConfig.ColumnSeparator) || cellContent.Contains(quoteChar) || cellContent.Contains('\r') || cellContent.Contains('\n'))
                {
                    // Replace All Quote Chars With Double Quote Chars
                    String escapeQuoteString = cellContent.Replace(quoteChar.ToString(), quoteChar.ToString() + quoteChar.ToString());

                    // Wrap The Escaped String In Quotes
                    cellContent = quoteChar + escapeQuoteString + quoteChar;
                }
            }

            // Append Content
            sb.Append(cellContent);

            // Append Separator Char If Not The Last Column
            if (!lastColumn)
            {
                sb.Append(csvConfig.ColumnSeparator);
            }
        }
    }
}
