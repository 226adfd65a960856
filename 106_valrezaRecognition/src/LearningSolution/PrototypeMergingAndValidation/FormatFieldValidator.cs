/*
 * Walks every group of recognition results a RecognitionDocument carries and downgrades the
 * validity of format-field results in place. ValidateByFormat visits free-form fields and tables,
 * possible data tables, the XML default-mapping and XML training containers, and finally the main
 * Results and DataTables. Each overload only iterates its collection and passes single results to
 * the RecognitionResult overload, which is the only one that changes state. Line item tables are
 * reached row by row through their linked data cells.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    public class FormatFieldValidator
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FormatFieldValidator));

        // Logic to set validation state based on InternalTags
        public void ValidateByFormat(RecognitionDocument document)
        {
            // Any exception is logged and ends the pass, so containers later in the sequence stay
            // unvalidated. Results and DataTables are read without a null check; if one is null,
            // the exception lands here.
            try
            {
                if (document.FreeFormResults != null)
                {
                    Valdiate(document.FreeFormResults.Fields.Values);
                    Validate(document.FreeFormResults.DataTables);
                }
                if (document.PossibleDataTables != null)
                {
                    Validate(document.PossibleDataTables.Values);
                }
                if (document.XmlDefaultMappingData != null)
                {
                    Validate(document.XmlDefaultMappingData);
                }
                if (document.XmlTrainingData != null)
                {
                    Validate(document.XmlTrainingData);
                }
                Valdiate(document.Results.Values);
                Validate(document.DataTables);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// An XML container contributes both its loose recognition results and its line item
        /// tables, and each one goes through the same per-result rule.
        /// </summary>
        private static void Validate(RecognitionDocumentResultDataContainer recognitionDocumentResultDataContainer)
        {
            foreach (var recResult in recognitionDocumentResultDataContainer.GetAllRecognitionResults())
            {
                Validate(recResult);
            }

            foreach (var table in recognitionDocumentResultDataContainer.GetAllLineItemDataTables())
            {
                Validate(table);
            }
        }

        /// <summary>
        /// Flattens a sequence of table lists, such as PossibleDataTables.Values, one list at a
        /// time.
        /// </summary>
        private static void Validate(IEnumerable<List<CaptureThis.Common.Recognition.LineItems.LineItemDataTable>> dataTables)
        {
            foreach (var list in dataTables)
            {
                Validate(list);
            }
        }

        private static void Valdiate(List<RecognitionResult> recognitionResults)
        {
            foreach (var recResult in recognitionResults)
            {
                Validate(recResult);
            }
        }

        private static void Valdiate(IEnumerable<RecognitionResult> recognitionResults)
        {
            foreach (var recResult in recognitionResults)
            {
                Validate(recResult);
            }
        }

        private static void Validate(IEnumerable<CaptureThis.Common.Recognition.LineItems.LineItemDataTable> dataTables)
        {
            foreach (var dataTable in dataTables)
            {
                Validate(dataTable);
            }
        }

        /// <summary>
        /// Cells without a RecognitionResult are skipped; every other cell result goes through the
        /// format rule.
        /// </summary>
        private static void Validate(
            CaptureThis.Common.Recognition.LineItems.LineItemDataTable lineItemDataTable)
        {
            foreach (var dataRow in lineItemDataTable.Rows)
            {
                foreach (var itemCellResult in dataRow.LinkedDataCells)
                {
                    if (itemCellResult.RecognitionResult !=
                        null)
                        Validate(itemCellResult.RecognitionResult);
                }
            }
        }


        /// <summary>
        /// Only results flagged IsFormatField are touched; all others keep their Validity.
        /// </summary>
        private static void Validate(RecognitionResult recognitionResult)
        {
            // Gibt null wenn nichts erkannt wurde.
            if (recognitionResult.IsFormatField)
            {
                // No value was read, so the result becomes Unsafe from CaptureThis with no
                // matching validity, whatever it held before.
                if (recognitionResult.InternalValue == null)
                {
                    recognitionResult.Validity = new ValidityContainer(
                        ValidityState.Unsafe,
                        ValiditySource.CaptureThis,
                        MatchingValidity.None);
                }
                else
                {
                    // A read value keeps its Validity only when that Validity is already safe; any
                    // other state is replaced by Wrong.
                    if (!recognitionResult.Validity.IsSafe()) //Hack for XML-Results
                    {
                        recognitionResult.Validity = new ValidityContainer(
                            ValidityState.Wrong,
                            ValiditySource.CaptureThis,
                            MatchingValidity.None);
                    }
                }
            }
        }
    }
}
