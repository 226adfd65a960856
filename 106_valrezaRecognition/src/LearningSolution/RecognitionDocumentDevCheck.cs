/*
 * Walks a recognition document and reports results and line item tables whose field, source or
 * position data is incomplete. Final results and final tables are checked first, then the possible
 * results of every page, then the possible tables. Every problem goes through ActionOnError, which
 * logs a warning and breaks into an attached debugger. Nothing is thrown, so the checks only
 * report. One step also writes to the document: a result with a field id but no ValueType gets its
 * type from the field definition.
 */
using System;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Constants;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices;
using System.Diagnostics;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;

namespace valreza.Recognition.LearningSolution
{
	public static class RecognitionDocumentDevCheck
	{
		/// <summary>
		/// Public and writable, so any code can switch off every check for the whole process.
		/// </summary>
		public static bool RecognitionDocumentDevCheckDisabled = false;
		private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionDocumentDevCheck));

        /// <summary>
        /// Checks the final results and tables and the possible results and tables of every page.
        /// Does nothing when the check is disabled or no document is given.
        /// </summary>
        public static void CheckRecognitionDocumentForDeveloperIssues(RecognitionDocument recognitionDocument)
        {
            if (RecognitionDocumentDevCheckDisabled || recognitionDocument == null)
            {
                return;
            }
            foreach (var finalResult in recognitionDocument.Results.Values)
            {
                CheckRecognitionResultForDeveloperIssues(finalResult, true);
            }
            foreach (var table in recognitionDocument.GetFinalDataTables())
            {
                CheckDataTable(table, true);
            }
            foreach (var page in recognitionDocument.Pages.Values)
            {
                // Each page keeps its results grouped into collections per key, and SelectMany
                // flattens them into one sequence.
                foreach (var result in page.Results.Values.SelectMany(r => r))
                {
                    CheckRecognitionResultForDeveloperIssues(result, false);
                }
            }
            foreach (var table in recognitionDocument.GetPossibleDataTables())
            {
                CheckDataTable(table, false);
            }
        }

        /// <summary>
        /// Skips tables imported from history and tables that are fully blank, meaning no rows, no
        /// name and an id of zero or less. Any other table must have both a name and a positive id.
        /// </summary>
        private static void CheckDataTable(LineItemDataTable lineItemDataTable, bool isFinalResult)
        {
            if (lineItemDataTable.RecognitionSource == RecognitionSource.ImportedFromHistory) {
                // NOTE: RecognitionSource.ImportedFromHistory können auch unvollständige Daten
                //       enthalten, wir prüfen deshalb hier nicht.
                return;
            }

            if (lineItemDataTable.Rows.Count == 0 &&
                string.IsNullOrWhiteSpace(lineItemDataTable.TableName) &&
                lineItemDataTable.TableId <= 0)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(lineItemDataTable.TableName))
            {
                ActionOnError("TableName nicht gesetzt");
            }
            if (lineItemDataTable.TableId <= 0)
            {
                ActionOnError("TableId nicht gesetzt");
            }
            foreach (var row in lineItemDataTable.Rows)
            {
                foreach (var cell in row.LinkedDataCells)
                {
                    // Only cells linked to a field, with a FieldId above zero, have their results
                    // checked.
                    if (cell.FieldId > 0)
                    {
                        CheckRecognitionResultForDeveloperIssues(cell.RecognitionResult, isFinalResult);
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in sequence and report each failure separately, so one result can raise
        /// several warnings. Results with no internal field name, SupplierRefId and full-text
        /// fields stop before the source and position checks.
        /// </summary>
        private static void CheckRecognitionResultForDeveloperIssues(RecognitionResult recognitionResult, bool isFinalResult)
        {
            if (recognitionResult == null || recognitionResult.IsEmpty)
            {
                return;
            }

            _log.InfoFormat("FieldName: {0} Text: {1}", recognitionResult.FieldName, recognitionResult.Text);

            if (recognitionResult.FieldId > 0)
            {
                // Fills in a missing ValueType from the field definition, which changes the
                // document being checked.
                if (recognitionResult.ValueType == null)
                {
                    var fieldService = Kernel.Instance.Get<IFieldService>();
                    var field = fieldService.GetField(recognitionResult.FieldId);
                    var valueType = field.GetValueType(); // Ist es ein ValueRow?
                    if (recognitionResult.ValueType != valueType)
                    {
                        recognitionResult.ValueType = valueType;
                    }
                }
            }

            var recognitionSource = recognitionResult.RecognitionSource;
            if (recognitionSource.IsLearning() || recognitionSource == RecognitionSource.SupplierFingerprint)
            {
                // Only negative ids are flagged, so an id of zero passes.
                if (recognitionResult.FieldId < 0)
                {
                    ActionOnError("FieldId nicht gesetzt");
                }
            }
            if (string.IsNullOrWhiteSpace(recognitionResult.FieldName))
            {
                ActionOnError("FieldName nicht gesetzt");
            }
            if (string.IsNullOrWhiteSpace(recognitionResult.InternalNameOfField))
            {
                return;
            }
            if (recognitionResult.InternalNameOfField == "SupplierRefId" || recognitionResult.InternalNameOfField.IsFullText())
            {
                return;
            }

            if (recognitionSource == RecognitionSource.Unknown)
            {
                ActionOnError("Quelle nicht gesetzt");
            }
            if (recognitionSource.IsLearning() || recognitionSource == RecognitionSource.ImportedFromHistory)
            {
                // Page, region and OCR item form a chain in which only the first missing one is
                // reported. Text and InternalValue are each checked independently of that chain.
                if (recognitionResult.Page < 1)
                {
                    ActionOnError("Seite nicht gesetzt");
                }
                else if (recognitionResult.Region == System.Drawing.Rectangle.Empty)
                {
                    ActionOnError("Region nicht gesetzt");
                }
                else if (recognitionResult.LinkedOcrItem == null)
                {
                    ActionOnError("OCR-Item nicht gesetzt");
                }
                if (recognitionResult.Text == null)
                {
                    ActionOnError("Text nicht gesetzt");
                }
                if (recognitionResult.InternalValue == null)
                {
                    ActionOnError("Interner Wert nicht gesetzt");
                }
            }
            // When the value type is IValueRow, the internal value must be an IValueRow instance.
            if (recognitionResult.ValueType == typeof(IValueRow) &&
                recognitionResult.ValueType != null &&
                recognitionResult.ValueType as IValueRow == null)
            {
                if (!(recognitionResult.InternalValue is IValueRow))
                {
                    ActionOnError("ValueRow nicht gesetzt!");
                }
            }
        }

        /// <summary>
        /// With an empty context nothing is logged, but the debugger break is still attempted.
        /// </summary>
        private static void ActionOnError(string context = null)
        {
            if (!string.IsNullOrWhiteSpace(context))
            {
                _log.WarnFormat(context);
                Debug.Write(context);
            }
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(context);
        }
    }
}
