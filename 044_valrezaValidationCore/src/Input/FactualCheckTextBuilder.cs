/*
 * Turns the validity messages of a recognition document's fields into display text for factual
 * checks. GetText only reads. It collects the messages and states of the named header results,
 * then those of the matching cells in every line-item table, and returns the distinct messages
 * joined together. SetTextForRow also writes. For each data row it uses GetStateTextList to build
 * a NOK/OK/N/A block from the named status columns, stores that block in the row's target column,
 * and returns either the single block or a translated summary that groups identical blocks by row
 * number. Both methods report the combined validity through their out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Validation.Core.Input
{
    public class FactualCheckTextBuilder
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (FactualCheckTextBuilder));
        /// <summary>
        /// Messages are joined by a comma followed by the platform line break, so each message
        /// after the first starts on a new line.
        /// </summary>
        private readonly string _joinSeperator = ", " + Environment.NewLine;

        /// <summary>
        /// Header results are read before line-item cells, so header messages come first in the
        /// returned text. For each name, only the first header result carrying that field name is
        /// used. With no names, or no non-blank messages, the method returns String.Empty.
        /// </summary>
        public string GetText(RecognitionDocument recognitionDocument, IEnumerable<string> internalNames, out ValidityState validity)
        {
            var resultsList = new List<string>();
            var validitiesList = new List<ValidityState>();
            validity = ValidityState.Valid;
            foreach (var internalNameOfField in internalNames)
            {
                var result = recognitionDocument.Results.Values.FirstOrDefault(x => x.InternalNameOfField == internalNameOfField);
                // A result with blank text is ignored entirely: neither its state nor its message
                // is counted.
                if (result != null && !String.IsNullOrWhiteSpace(result.Text))
                {
                    var validityMessage = result.Validity?.Message;
                    // The state is recorded even when the message is blank, so a result can affect
                    // the overall validity without adding any text.
                    if (result.Validity != null)
                    {
                        validitiesList.Add(result.Validity.State);
                    }
                    if (!String.IsNullOrWhiteSpace(validityMessage))
                    {
                        resultsList.Add(validityMessage);
                    }
                    else
                    {
                        // A non-blank result without a message adds nothing to the text and is
                        // only reported to the log and the debug output.
                        var info = $"{result.InternalNameOfField}={result.Text} by {result.RecognitionSource}";
                        _log.Warn("Validity Text not set! " + info);
                        System.Diagnostics.Debug.WriteLine("Validity Text not set! " + info);
                    }
                }
            }

            // Every row of every table is visited, with no filter on row type. Each requested name
            // is matched to at most one column per table by field name.
            foreach (var dataTable in recognitionDocument.DataTables)
            {
                foreach (var dataRow in dataTable.Rows)
                {
                    foreach (var internalNameOfField in internalNames)
                    {
                        var column = dataTable.Columns.FirstOrDefault(x => x.InternalNameOfField == internalNameOfField);
                        if (column != null)
                        {
                            var cell = dataRow.GetCellByColumn(column);
                            if (cell != null && !String.IsNullOrWhiteSpace(cell.Text))
                            {
                                var validityMessage = cell?.Validity?.Message;
                                if (cell.Validity != null)
                                {
                                    validitiesList.Add(cell.Validity.State);
                                }
                                if (!String.IsNullOrWhiteSpace(validityMessage))
                                {
                                    resultsList.Add(validityMessage);
                                }
                                else
                                {
                                    var info = $"{cell.InternalNameOfField}={cell.Text} by {cell.RecognitionSource}";
                                    _log.Warn("Validity Text not set! " + info);
                                    System.Diagnostics.Debug.WriteLine("Validity Text not set! " + info);
                                }
                            }
                        }
                    }
                }
            }
            // The out value is computed by ValidityStateCollector over every state collected
            // above, from header results and line items together.
            validity = valreza.CaptureThis.Common.Validation.ValidityStateCollector.GetWorstValidityState(validitiesList);
            if (resultsList.Any())
            {
                // Distinct drops repeated messages. For example, the messages X, Y, X are joined
                // to X, then Y, with the separator between them.
                return String.Join(_joinSeperator, resultsList.Distinct());
            }
            return String.Empty;
        }

        // DA-2123: TargetColumn with rows with NOK / OK state
        public string SetTextForRow(RecognitionDocument recognitionDocument, IEnumerable<string> internalNames, string targetField, out ValidityState validity)
        {
            // Maps each distinct row text to the running numbers of the rows that produced it. The
            // map is only needed to build the multi-row summary.
            var pageRanges = new Dictionary<string, List<int>>();
            var validitiesList = new List<ValidityState>();
            var hasResult = false;
            // Counts only rows that have at least one OK or NOK message, continuing across tables
            // in order. The numbers in the summary are therefore positions among those rows, not
            // row indexes within a table.
            var rowIndex = 0;
            var fillNAcolumns = false;
            foreach (var dataTable in recognitionDocument.DataTables)
            {
                // The target column is resolved per table. A table without it still builds texts
                // and adds states but writes no cell.
                var targetColumn = dataTable.GetColumnByInternalName(targetField);
                // Rows of these two tables are left out entirely: they produce no text, no state
                // and no row number.
                if (dataTable.InternalName == "AccountingTable" || dataTable.InternalName == "CommoditiesManagementDelivered")
                {
                    continue;
                }
                foreach (var dataRow in dataTable.Rows)
                {
                    // skip rows that are not data rows
                    if (!String.IsNullOrWhiteSpace(dataRow.InternalNameOfLineItemType) && (dataRow.InternalNameOfLineItemType != "Data"))
                    {
                        // A blank line-item type counts as a data row, so only rows typed as
                        // something other than Data are skipped.
                        continue;
                    }

                    var stringBuilder = new StringBuilder();
                    // GetStateTextList is called with the literal states NOK and OK. A status cell
                    // whose text is neither value ends up in neither list.
                    var listNOK = GetStateTextList(dataTable, dataRow, "NOK", internalNames);
                    var hasStateNOK = listNOK.Any(x => !string.IsNullOrWhiteSpace(x));
                    var listOK = GetStateTextList(dataTable, dataRow, "OK", internalNames);
                    var hasStateOK = listOK.Any(x => !string.IsNullOrWhiteSpace(x));
                    // With no message in either list, the row text is just N/A. Otherwise the NOK
                    // block comes before the OK block. Each block is a header line, the distinct
                    // messages joined, and a trailing space and line break. Example: NOK messages
                    // A, A and OK message B give the lines "NOK: ", "A ", "OK: ", "B ".
                    if (!hasStateNOK && !hasStateOK)
                    {
                        stringBuilder.AppendLine("N/A");
                    }
                    else
                    {
                        if (hasStateNOK)
                        {
                            stringBuilder.AppendLine("NOK: ");
                            string validityMessageNOK = String.Join(_joinSeperator, listNOK.Distinct());
                            stringBuilder.Append(validityMessageNOK);
                            stringBuilder.AppendLine(" ");
                        }
                        else if (!hasStateOK|fillNAcolumns)
                        {
                            stringBuilder.AppendLine("NOK: ");
                            stringBuilder.AppendLine("- ");
                        }

                        if (hasStateOK)
                        {
                            stringBuilder.AppendLine("OK: ");
                            string validityMessageOK = String.Join(_joinSeperator, listOK.Distinct());
                            stringBuilder.Append(validityMessageOK);
                            stringBuilder.AppendLine(" ");
                        }
                        else if (!hasStateNOK|fillNAcolumns)
                        {
                            stringBuilder.AppendLine("OK: ");
                            stringBuilder.AppendLine("- ");

                        }
                    }
                    var text = stringBuilder.ToString();

                    if (!String.IsNullOrWhiteSpace(text))
                    {
                        ValidityContainer rowValidity;
                        // The row validity follows the text: any NOK gives WrongByLookup, only OK
                        // gives SafeByLookup, and an N/A row gives UnsafeByLookup. The N/A state
                        // is also collected for the out value.
                        if (hasStateNOK)
                        {
                            rowValidity = ValidityContainer.WrongByLookup;
                        }
                        else if (hasStateOK)
                        {
                            rowValidity = ValidityContainer.SafeByLookup;
                        }
                        else
                        {
                            rowValidity = ValidityContainer.UnsafeByLookup;
                        }
                        validitiesList.Add(rowValidity.State);
                        if (targetColumn != null)
                        {
                            var cell = dataRow.GetOrCreateCell(targetColumn);
                            // A cell filled from the input screen keeps its value unless it is
                            // empty. Any other target cell is overwritten with the row text, the
                            // lookup validity and the TextToFieldWriter source.
                            if (cell.RecognitionSource != RecognitionSource.InputScreen || cell.IsEmpty)
                            {
                                cell.RecognitionSource = RecognitionSource.TextToFieldWriter;
                                cell.Validity = rowValidity;
                                cell.Set(text);
                            }
                        }
                        // N/A rows are written to their cells but get no row number and do not
                        // count as a result. A document with only N/A rows therefore returns
                        // String.Empty.
                        if (hasStateOK | hasStateNOK)
                        {
                            if (!pageRanges.ContainsKey(text))
                            {
                                pageRanges[text] = new List<int>();
                            }

                            rowIndex++;
                            pageRanges[text].Add(rowIndex);
                            hasResult = true;
                        }
                    }
                }
            }
            validity = valreza.CaptureThis.Common.Validation.ValidityStateCollector.GetWorstValidityState(validitiesList);

            if (!hasResult)
            {
                return String.Empty;
            }

            if (pageRanges.Any())
            {
                // With exactly one counted row, its text is returned without the summary heading.
                if (rowIndex == 1)
                {
                    return pageRanges.First().Key;
                }

                var sb = new StringBuilder();
                // The translation service is resolved from the Ninject kernel at call time, and
                // each label key is passed to Translate twice.
                var ts = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                var label = ts.Translate(TranslationKeys.Gesamt, TranslationKeys.Gesamt);
                var label1 = ts.Translate(TranslationKeys.Positionsdaten, TranslationKeys.Positionsdaten);
                var label2 = ts.Translate(TranslationKeys.Status, TranslationKeys.Status);
                var label3 = ts.Translate(TranslationKeys.Zeile, TranslationKeys.Zeile);
                // The summary opens with three labels joined and a colon. Then, for each distinct
                // text, it adds a line with the row label and the row numbers compacted by
                // FormatListOfIntToRange, followed by the text itself.
                var line = label + " " + label1 + " " + label2 + @":";
                sb.AppendLine(line);
                foreach (var pageRange in pageRanges)
                {
                    var s = FormatListOfIntToRange.BuildRangesByListOfNumbers(pageRange.Value);
                    var line2 =  label3 + " " + s + @":";
                    sb.AppendLine(line2);
                    sb.AppendLine(pageRange.Key);
                }
                return sb.ToString();
            }

            return String.Empty;
        }


        /// <summary>
        /// Returns the validity messages of row cells in the columns named by internalNamesOfFields
        /// whose text equals stateToCheck, or of all such cells when stateToCheck is blank. Cells
        /// are matched to a column by ColumnName, not by field name. Blank messages are skipped,
        /// and duplicates are kept for the caller to remove.
        /// </summary>
        private static List<string> GetStateTextList(LineItemDataTable dataTable, LineItemDataRow dataTableRow, string stateToCheck, IEnumerable<string> internalNamesOfFields)
        {
            var result = new List<string>();
            foreach (var internalNameOfField in internalNamesOfFields)
            {
                var statusColumn = dataTable.Columns.FirstOrDefault(x => x.InternalNameOfField == internalNameOfField);
                if (statusColumn != null)
                {
                    foreach (var cell in dataTableRow.LinkedDataCells)
                    {
                        if (cell.ParentColumn.ColumnName == statusColumn.ColumnName)
                        {
                            if (String.IsNullOrWhiteSpace(stateToCheck) || cell.Text == stateToCheck)
                            {
                                var validityMessageStatus = cell.Validity?.Message;
                                if (!String.IsNullOrWhiteSpace(validityMessageStatus))
                                {
                                    result.Add(validityMessageStatus);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        
    }
}
