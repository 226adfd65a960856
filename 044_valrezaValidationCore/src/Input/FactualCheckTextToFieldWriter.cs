/*
 * Fills the Text companion of each factual-check Status field with readable check text, first for
 * every line-item row and then for the document's header results. The companion is the field whose
 * name has "Status" replaced by "Text". It is filled only when it exists and its text is blank, so
 * existing text is never replaced. Header status fields get an aggregated NOK/OK/N/A text from
 * GetMessage plus a lookup validity, while other status fields get their own validity message
 * copied. Any exception is logged and swallowed, and whatever was written before it stays in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using Ninject;

namespace valreza.Validation.Core.Input
{
    public class FactualCheckTextToFieldWriter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FactualCheckTextToFieldWriter));
        private readonly string _joinSeperator = ", " + Environment.NewLine;

        /// <summary>
        /// Works on the container's RecognitionDocument.
        /// </summary>
        public void FillFields(RecognitionContainer container)
        {
            FillFields(container.RecognitionDocument);
        }

        public void FillFields(RecognitionDocument containerRecognitionDocument)
        {
            try
            {
                var setAllAdditionalStatuses = false;
                foreach (var dataTable in containerRecognitionDocument.DataTables)
                {
                    foreach (var dataRow in dataTable.Rows)
                    {
                        // This snapshot of the row's cells is both what the loop walks and what
                        // GetMessage searches. Text cells created by GetOrCreateCell during the
                        // loop are therefore not part of it.
                        var cells = dataRow.LinkedDataCells.ToList();
                        foreach (var cell in cells)
                        {
                            if (InternalNameFieldMapper.IsFactualCheckField(cell.InternalNameOfField))
                            {
                                if (cell.InternalNameOfField.EndsWith("Status"))
                                {
                                    // Example: a cell named XStatus is paired with the column
                                    // XText. A table lacking that column is skipped for this cell.
                                    var textFieldName = cell.InternalNameOfField.Replace("Status", "Text");
                                    var column = dataTable.GetColumnByInternalName(textFieldName);

                                    if (column != null)
                                    {
                                        var textCell = dataRow.GetOrCreateCell(column);
                                        // Filling only blank cells means a second run leaves the
                                        // first run's text in place.
                                        if (String.IsNullOrWhiteSpace(textCell.Text))
                                        {
                                            if (InternalNameFieldMapper.IsFactualCheckHeaderStatusField(cell.InternalNameOfField))
                                            {
                                                bool hasNOK = false;
                                                bool hasOK = false;
                                                string validityMessage;
                                                if (setAllAdditionalStatuses)
                                                {
                                                    validityMessage = cell.Validity?.Message;
                                                }
                                                else
                                                {
                                                    // The detail fields are looked up only among the
                                                    // cells of the same row, so the text describes this
                                                    // row alone.
                                                    validityMessage = GetMessage(cells.AsQueryable<ISimpleRecognitionResult>().ToList(), cell.InternalNameOfField, out hasNOK, out hasOK);
                                                }
                                                if (!String.IsNullOrWhiteSpace(validityMessage))
                                                {
                                                    textCell.Set(validityMessage);
                                                    textCell.RecognitionSource = RecognitionSource.TextToFieldWriter;
                                                    // Any NOK detail makes the text cell WrongByLookup,
                                                    // only OK details make it SafeByLookup, and the N/A
                                                    // case makes it UnsafeByLookup. Because "N/A" is not
                                                    // blank, a header status with no matching details
                                                    // still gets that text.
                                                    textCell.Validity = hasNOK ? ValidityContainer.WrongByLookup :
                                                        (hasOK ? ValidityContainer.SafeByLookup : ValidityContainer.UnsafeByLookup);
                                                }
                                            }
                                            else
                                            {
                                                // A non-header status copies its message but leaves
                                                // the text cell's validity as it was.
                                                var validityMessage = cell.Validity?.Message;
                                                if (!String.IsNullOrWhiteSpace(validityMessage))
                                                {
                                                    textCell.Set(validityMessage);
                                                    textCell.RecognitionSource = RecognitionSource.TextToFieldWriter;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Header texts need a field definition for GetOrCreateFinalResult, so each name is
                // resolved through IFieldService from the Ninject kernel.
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                // The list is taken before any final result is created, so texts written in this
                // loop are neither visited nor searched by GetMessage.
                var simpleRecognitionResults = containerRecognitionDocument.Results.Values.ToList();
                foreach (var cell in simpleRecognitionResults)
                {
                    if (InternalNameFieldMapper.IsFactualCheckField(cell.InternalNameOfField))
                    {
                        if (cell.InternalNameOfField.EndsWith("Status"))
                        {
                            var textFieldName = cell.InternalNameOfField.Replace("Status", "Text");
                            var field = fieldService.GetFieldByInternalName(textFieldName);

                            if (field != null)
                            {
                                var textCell = containerRecognitionDocument.GetOrCreateFinalResult(field);
                                if (String.IsNullOrWhiteSpace(textCell.Text))
                                {
                                    if (InternalNameFieldMapper.IsFactualCheckHeaderStatusField(cell.InternalNameOfField))
                                    {
                                        bool hasNOK = false;
                                        bool hasOK = false;
                                        string validityMessage;
                                        if (setAllAdditionalStatuses)
                                        {
                                            validityMessage = cell.Validity?.Message;
                                        }
                                        else
                                        {
                                            validityMessage = GetMessage(simpleRecognitionResults.AsQueryable<ISimpleRecognitionResult>().ToList(), cell.InternalNameOfField, out hasNOK, out hasOK);
                                        }
                                        if (!String.IsNullOrWhiteSpace(validityMessage))
                                        {
                                            textCell.Set(validityMessage);
                                            textCell.RecognitionSource = RecognitionSource.TextToFieldWriter;
                                            textCell.Validity = hasNOK ? ValidityContainer.WrongByLookup :
                                                (hasOK ? ValidityContainer.SafeByLookup : ValidityContainer.UnsafeByLookup);
                                        }
                                    }
                                    else
                                    {
                                        var validityMessage = cell.Validity?.Message;
                                        if (!String.IsNullOrWhiteSpace(validityMessage))
                                        {
                                            textCell.Set(validityMessage);
                                            textCell.RecognitionSource = RecognitionSource.TextToFieldWriter;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }
        /// <summary>
        /// Returns "N/A" when neither state has a detail. Otherwise it returns a "NOK: " heading
        /// with the joined NOK details, then an "OK: " heading with the joined OK details, each
        /// ending in a space and line break. hasNOK and hasOK tell the caller which lists were
        /// non-empty. Example: NOK details A and B give the lines "NOK: ", "A, " and "B ".
        /// </summary>
        private string GetMessage(IList<ISimpleRecognitionResult> lineItemDataCells, string internalNameOfField, out bool hasNOK, out bool hasOK)
        {
            bool fillNAcolumns = false;
            var stringBuilder = new StringBuilder();
            var listNOK = GetStateTextList(lineItemDataCells, "NOK", internalNameOfField);
            hasNOK = listNOK.Any(x => !string.IsNullOrWhiteSpace(x));
            var listOK = GetStateTextList(lineItemDataCells, "OK", internalNameOfField);
            hasOK = listOK.Any(x => !string.IsNullOrWhiteSpace(x));
            if (!hasNOK && !hasOK)
            {
                stringBuilder.AppendLine("N/A");
            }
            else
            {
                if (hasNOK)
                {
                    stringBuilder.AppendLine("NOK: ");
                    string validityMessageNOK = String.Join(_joinSeperator, listNOK.Distinct());
                    stringBuilder.Append(validityMessageNOK);
                    stringBuilder.AppendLine(" ");
                }
                else if (!hasOK | fillNAcolumns)
                {
                    stringBuilder.AppendLine("NOK: ");
                    stringBuilder.AppendLine("- ");
                }

                if (hasOK)
                {
                    stringBuilder.AppendLine("OK: ");
                    string validityMessageOK = String.Join(_joinSeperator, listOK.Distinct());
                    stringBuilder.Append(validityMessageOK);
                    stringBuilder.AppendLine(" ");
                }
                else if (!hasNOK | fillNAcolumns)
                {
                    stringBuilder.AppendLine("OK: ");
                    stringBuilder.AppendLine("- ");

                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// For each detail status field that GetFactualStatusDetailFields yields for
        /// internalNameOfField, takes the first result with that name whose text equals status. Its
        /// detail is the companion Text result's text, or the status result's validity message when
        /// that text is blank. Blank details are dropped and duplicates removed.
        /// </summary>
        private List<string> GetStateTextList(IEnumerable<ISimpleRecognitionResult> lineItemDataCells, string status, string internalNameOfField)
        {
            var result = new List<string>();
            var factualDetailsInternalNameOfFields = InternalNameFieldMapper.GetFactualStatusDetailFields(internalNameOfField, true, false, true, true);
            foreach (var factualStatusDetailField in factualDetailsInternalNameOfFields)
            {
                // Only the first result per detail field is checked, so a later result with the
                // same name is never looked at.
                var statusResult = lineItemDataCells.FirstOrDefault(x => x.InternalNameOfField == factualStatusDetailField);
                if (statusResult != null)
                {
                    if (statusResult.Text == status)
                    {
                        var textResult = lineItemDataCells.FirstOrDefault(x => x.InternalNameOfField == factualStatusDetailField.Replace("Status", "Text"));
                        var detailForStatus = "";
                        if (textResult != null)
                        {
                            detailForStatus = textResult.Text;
                        }

                        if (string.IsNullOrWhiteSpace(detailForStatus))
                        {
                            detailForStatus = statusResult.Validity?.Message;
                        }
                        if (!String.IsNullOrWhiteSpace(detailForStatus))
                        {
                            result.Add(detailForStatus);
                        }
                    }
                }
            }
            return result.Distinct().ToList();
        }
    }
}
