/*
 * Holds the comparison statistics for one line-item column and the per-cell outcomes behind them.
 * AddCell decides whether a recognition cell matches its completion cell in three stages:
 * CheckForEqual, then a recognition-result comparison, then a numeric comparison. It then logs
 * mismatches and stores a CellResult. The count and file-list properties are plain settable values
 * that AddCell never touches, and the Wrong* properties derive from them on each read. The class
 * is marked Serializable and has a parameterless constructor.
 */
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;
using Ninject;
using valreza.QualityAssurance.LineItems.Manager;
using valreza.AF.Common;
using System;

namespace valreza.LineItemQs.Manager
{
    /// <summary>
    /// Setzt sich zusammen aus mehreren Splates
    /// </summary>
    [Serializable]
    public class ColumnResult
    {
        /// <summary>
        /// Shared by all instances; AddCell uses it for mismatch messages and for exceptions from
        /// the numeric check.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ColumnResult));
        private string columnName;
        private int correctRelatedCells;
        private int relatedCells;
        private int allCells;
        private int fileCount;
        private int completeFileCorrect;
        /// <summary>
        /// The three file lists have no initializer and stay null until assigned; the count
        /// controls pass them on unchanged when a label is clicked.
        /// </summary>
        private List<string> correctFiles;
        private List<string> wrongFilesRelated;
        private List<string> wrongFiles;
        private string internalName;

        /// <summary>
        /// Leaves every field at its default, with both names null and CellResults empty.
        /// </summary>
        public ColumnResult()
        {
        }

        public ColumnResult(string columnName, string internalName)
        {
            this.columnName = columnName;
            this.internalName = internalName;
        }

        /// <summary>
        /// Name der Column
        /// </summary>
        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        /// <summary>
        /// InternalName des LineItemTypes
        /// </summary>
        public string InternalName
        {
            get { return internalName; }
            set { internalName = value; }
        }


        /// <summary>
        /// Anzahl übereinstimmender Zellen
        /// </summary>
        public int CorrectRelatedCells
        {
            get { return correctRelatedCells; }
            set { correctRelatedCells = value; }
        }

        /// <summary>
        /// Anzahl Zellen die übereinstimmen müssen
        /// </summary>
        public int RelatedCells
        {
            get { return relatedCells; }
            set { relatedCells = value; }
        }

        /// <summary>
        /// gesamt Anzahl Zellen
        /// </summary>
        public int AllCells
        {
            get { return allCells; }
            set { allCells = value; }
        }

        /// <summary>
        /// Anzahl der überprüften Dateien
        /// </summary>
        public int FileCount
        {
            get { return fileCount; }
            set { fileCount = value; }
        }

        /// <summary>
        /// Anzahl korrekter Dateien
        /// </summary>
        public int CompleteFileCorrect
        {
            get { return completeFileCorrect; }
            set { completeFileCorrect = value; }
        }

        /// <summary>
        /// Anzahl falscher Dateien
        /// </summary>
        public int WrongFilesCount
        {
            // Derived on each read, e.g. FileCount 10 and CompleteFileCorrect 7 give 3; it goes
            // negative if CompleteFileCorrect exceeds FileCount.
            get { return fileCount - completeFileCorrect; }
        }

        /// <summary>
        /// berechnet nicht übereinstimmende Zellen
        /// </summary>
        public int WrongRelatedCells
        {
            // Related cells minus matching ones, e.g. 20 - 18 = 2.
            get { return RelatedCells - correctRelatedCells; }
        }

        /// <summary>
        /// berechnet nicht übereinstimmende Zellen
        /// </summary>
        public int WrongCells
        {
            // Subtracts the matching related-cell count from all cells, e.g. AllCells 50 and
            // CorrectRelatedCells 40 give 10; QsColumnCountControl shows this value as the
            // wrong-cell count.
            get { return AllCells - correctRelatedCells; }
        }

        /// <summary>
        /// Korrekte Dateien
        /// </summary>
        public List<string> CorrectFiles
        {
            get { return correctFiles; }
            set { correctFiles = value; }
        }

        /// <summary>
        /// Falsche Dateien RelatedCells
        /// </summary>
        public List<string> WrongFilesRelated
        {
            get { return wrongFilesRelated; }
            set { wrongFilesRelated = value; }
        }

        /// <summary>
        /// Falsche Dateien
        /// </summary>
        public List<string> WrongFiles
        {
            get { return wrongFiles; }
            set { wrongFiles = value; }
        }

        /// <summary>
        /// Starts as an empty list, so AddCell can append without creating it first unless a caller
        /// assigns null through the setter.
        /// </summary>
        private List<CellResult> _cellResults = new List<CellResult>();
        public List<CellResult> CellResults
        {
            get { return _cellResults; }
            set { _cellResults = value; }
        }

        /// <summary>
        /// Fügt ein Cell Ergebinss hinzu
        /// </summary>
        /// <param name="recognitionCell">Erkennungszelle</param>
        /// <param name="completionCell">Completiontion Cell</param>
        /// <returns>cell passt überein</returns>
        public bool AddCell(LineItemDataCell recognitionCell, LineItemDataCell completionCell, LineItemDataTable recognizedTable, LineItemDataRow recognizedRow, string archiveId)
        {
            // The first stage covers null handling, normalized text and InternalValue.
            bool result = CheckForEqual(recognitionCell, completionCell);

            // Only when both cells exist does it fall back to EqualAnalyzer.RecognitionEquals on
            // their recognition results, passing 0.1m unchanged.
            if ((recognitionCell != null && completionCell != null) && !result)
                result =
                    EqualAnalyzer.RecognitionEquals(completionCell.RecognitionResult,
                                                                  recognitionCell.RecognitionResult, 0.1m);

            // Missing cells and null texts become empty strings, so the equality test, the parsing
            // and the CellResult below never see null.
            string completedText = completionCell != null ? completionCell.Text : string.Empty;
            string recognizedText = recognitionCell != null ? recognitionCell.Text : string.Empty;
            if (completedText == null) completedText = string.Empty;
            if (recognizedText == null) recognizedText = string.Empty;

            // The remaining checks run only when both earlier comparisons failed.
            if (!result)
            {
                if (completionCell != null && recognitionCell != null)
                {
                    try
                    {
                        // The field service is resolved from the Ninject kernel on every call that
                        // reaches this point.
                        var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

                        var completionField = fieldService.GetField(completionCell.ParentColumn.FieldId);

                        var recognitionField = fieldService.GetField(recognitionCell.ParentColumn.FieldId);


                        // If either column's field is an amount or number type, both texts are
                        // parsed with decimal.TryParse under the current culture and compared as
                        // numbers. Where '.' is the decimal separator, "1.50" and "1.5" match,
                        // since decimal equality ignores trailing zeros.
                        if (completionField.IsAmountOrNumberType() || recognitionField.IsAmountOrNumberType())
                        {
                            decimal completionValue = 0;
                            decimal recognitionValue = 0;

                            if (decimal.TryParse(completedText, out completionValue) &&
                                decimal.TryParse(recognizedText, out recognitionValue))
                            {
                                if (recognitionValue.Equals(completionValue))
                                {
                                    result = true;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the lookup or parsing is logged and leaves result false,
                        // so the cell counts as a mismatch.
                        _log.Error(ex);
                    }
                }

                // This logging runs even if the numeric step just set result to true; identical
                // raw texts are logged at error level, differing ones at warning level.
                if (completedText.Equals(recognizedText))
                {
                    _log.ErrorFormat("{0} != {1}", completedText, recognizedText);
                }
                else
                {
                    // Exactly "0,00" recognized against an empty completion counts as a match;
                    // "0.00" does not take this path.
                    if (recognizedText == "0,00" && string.IsNullOrEmpty(completedText))
                    {
                        result = true;
                    }
                    else
                    {
                        _log.WarnFormat("{0} != {1}", completedText, recognizedText);
                    }
                }
            }

            // A missing table, recognition cell or row falls back to OcrType.None,
            // RecognitionSource.None, a new ValidityContainer and TrainedLineItemId -1.
            var cellResult = new CellResult()
                {
                    Columnname = this.columnName,
                    CompletedText = completedText,
                    Equal = result,
                    OcrSource = recognizedTable != null ? recognizedTable.OcrType : OcrType.None,
                    Validity = recognitionCell != null ? recognitionCell.Validity : new ValidityContainer(),
                    RecognitionSource = recognizedTable != null ? recognizedTable.RecognitionSource : RecognitionSource.None,
                    RecognizedText = recognizedText,
                    TrainedLineItemId = recognizedRow != null ? recognizedRow.TrainedLineItemId : -1,
                    ArchiveId = archiveId,
                };

            // A pair where both texts are empty is still reported through the return value but is
            // not stored in CellResults.
            if (!string.IsNullOrEmpty(cellResult.CompletedText) || !string.IsNullOrEmpty(cellResult.RecognizedText))
            {
                _cellResults.Add(cellResult);
            }
            return result;
        }


        /// <summary>
        /// Prüft die gesamt Zelle und haupt Datenfelder
        /// </summary>
        /// <param name="recognitionCell">Cell aus Erkennung</param>
        /// <param name="completionCell">Cell aus Compltetion</param>
        /// <returns>Ist korrekt</returns>
        private bool CheckForEqual(LineItemDataCell recognitionCell, LineItemDataCell completionCell)
        {
            // Two null cells return true straight away; when only one is null, the missing side is
            // treated as empty text below.
            bool isOk = false;

            if (recognitionCell == null && completionCell == null)
                isOk = true;
            if (recognitionCell == null && completionCell != null)
                isOk = false;
            if (recognitionCell != null && completionCell == null)
                isOk = false;

            
            if (!isOk)
            {
                // The present cell's text is normalized and a missing cell yields "". Null text
                // yields null, which IsNullOrEmpty treats the same as "".
                var normalizedCompletionText = completionCell != null ? completionCell.Text.NormalizeText() : "";

                var normalizedRecognitionText = recognitionCell != null ? recognitionCell.Text.NormalizeText() : "";

                // Two texts that normalize to empty match, e.g. a missing cell against "000" or "K
                // 0".
                if (string.IsNullOrEmpty(normalizedCompletionText) && string.IsNullOrEmpty(normalizedRecognitionText))
                {
                    isOk = true;
                }

                if (!isOk)
                {
                    // Exact comparison of the normalized forms, e.g. "K 0012" and "12" both become
                    // "12".
                    if (string.Equals(normalizedCompletionText, normalizedRecognitionText, StringComparison.InvariantCulture))
                    {
                        isOk = true;
                    }

                    if (!isOk)
                    {
                        if (completionCell != null && recognitionCell != null)
                        {
                            // Last stage: a non-null InternalValue on the completion cell that
                            // equals the recognition cell's under ==.
                            if (completionCell.InternalValue != null && completionCell.InternalValue == recognitionCell.InternalValue)
                            {
                                isOk = true;
                            }
                        }
                    }
                }
            }


            return isOk;
        }
    }
}
