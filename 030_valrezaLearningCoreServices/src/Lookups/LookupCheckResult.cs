/*
 * Records the outcome of checking one lookup rule: the rule, the condition inputs that were
 * checked and the output mapping results. Most properties are derived on read by scanning the
 * inputs first and then the outputs: the line-item table id, the row index or row id, and whether
 * the result concerns header fields or a table row. FillCompletionViewResult turns the inputs into
 * the completion-side input type, cloning OCR and recognition data and locating the OCR items that
 * contain the matched texts. CreateCopy duplicates the result with new lists that share the same
 * elements.
 */
namespace valreza.Learning.Core.Services.Lookups
{
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.PageOcr;
    using valreza.CaptureThis.Common.Lookup;
    using valreza.CaptureThis.Common.Lookup.Completion;
    using valreza.AF.Common;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Domain.Entities.Lookup;

    using Ninject;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Tools;

    public class LookupCheckResult
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupCheckResult));
        private string _buildStack;
        private List<ConditionToCheckInput> _inputs;
        /// <summary>
        /// Reset and recomputed on every read of HasTableConditionOrOutput; CreateCopy still
        /// carries it over.
        /// </summary>
        private bool? _isTableResult;
        /// <summary>
        /// Null means not yet derived; once a row index is found or set it is cached and no longer
        /// rescanned.
        /// </summary>
        private int? _rowIndexInLineItemDataTable;
        private Guid? _rowIdInLineItemDataTable;
        private List<OutputmappingResult> _outputmappingResults;
        /// <summary>
        /// Overwritten on every read of LineItemTableId, so the stored value only reflects the last
        /// read.
        /// </summary>
        private int _lineItemTableId = -1;
        public LookupCheckResult()
        {
        }

        public override string ToString()
        {
            return this.DisplayText;
        }

        /// <summary>
        /// Reads Rule.Id, so Rule must be set; with a null Rule this property and ToString throw.
        /// </summary>
        public string DisplayText
        {
            get
            {
                var result = string.Format("LookupCheckResult for Rule# {0}: {1} HasHeaderOutput:{2}/HasTableConditionOrOutput:{3}/Table:{4}/Line:{5}", Rule.Id, Rule, HasHeaderFieldOutput, HasTableConditionOrOutput, LineItemTableId, RowIndexInLineItemDataTable);
                return result;
            }
        }

        public LookupRule Rule { get; set; }

        /// <summary>
        /// A shallow copy: the new Inputs and OutputmappingResults lists hold the same element
        /// objects, and Rule and LookupViewResultForCompletion are shared with the original.
        /// </summary>
        public LookupCheckResult CreateCopy()
        {
            var copiedResult = new LookupCheckResult();
            copiedResult.Rule = this.Rule;
            copiedResult.RunForNonColumnFields = this.RunForNonColumnFields;
            copiedResult.LookupViewResultForCompletion = this.LookupViewResultForCompletion;
            copiedResult.Inputs = new List<ConditionToCheckInput>(this.Inputs);
            copiedResult.OutputmappingResults = new List<OutputmappingResult>(this.OutputmappingResults);
            copiedResult._isTableResult = this._isTableResult;
            copiedResult._lineItemTableId = this._lineItemTableId;
            copiedResult._rowIndexInLineItemDataTable = this._rowIndexInLineItemDataTable;
            copiedResult._rowIdInLineItemDataTable = this._rowIdInLineItemDataTable;
            return copiedResult;
        }

        public List<ConditionToCheckInput> Inputs
        {
            // Created on first read, so the getter never returns null, even after null was
            // assigned.
            get { return this._inputs ?? (this._inputs = new List<ConditionToCheckInput>()); }
            set { this._inputs = value; }
        }

        public List<OutputmappingResult> OutputmappingResults
        {
            get
            {
                return this._outputmappingResults ?? (this._outputmappingResults = new List<OutputmappingResult>());
            }
            set => this._outputmappingResults = value;
        }

        /// <summary>
        /// Unless cached, takes the highest row index above -1 among the inputs; outputs are
        /// consulted only when no input has one. Example: inputs with indices -1, 2 and 5 give 5. A
        /// found value is cached; otherwise -1 is returned and the lookup repeats on the next read.
        /// </summary>
        public int RowIndexInLineItemDataTable
        {
            get
            {
                if (this._rowIndexInLineItemDataTable.HasValue)
                    return this._rowIndexInLineItemDataTable.Value;

                var rows = this.Inputs.Select(x => x.RowIndexInLineItemDataTable).Where(x => x > -1).OrderByDescending(x => x);
                if (!rows.Any())
                {
                    rows = this.OutputmappingResults.Select(x => x.RowIndexInLineItemDataTable).Where(x => x > -1).OrderByDescending(x => x);
                }
                if (rows.Any())
                {
                    this._rowIndexInLineItemDataTable = rows.First();
                }
                return this._rowIndexInLineItemDataTable ?? -1;
            }
            set
            {
                this._rowIndexInLineItemDataTable = value;
            }
        }
        /// <summary>
        /// A non-empty assigned id wins; otherwise the first non-empty id from the inputs, then
        /// from the outputs, is returned without caching, so each read rescans. Each input's own
        /// getter may derive its id from its Row.
        /// </summary>
        public Guid RowIdInLineItemDataTable
        {
            get
            {
                if (this._rowIdInLineItemDataTable.HasValue && this._rowIdInLineItemDataTable.Value != Guid.Empty)
                    return this._rowIdInLineItemDataTable.Value;

                var rows = this.Inputs.Select(x => x.RowIdInLineItemDataTable).Where(x => x != Guid.Empty);
                if (!rows.Any())
                {
                    rows = this.OutputmappingResults.Select(x => x.RowIdInLineItemDataTable).Where(x => x != Guid.Empty);
                }
                if (rows.Any())
                {
                    return rows.First();
                }
                return Guid.Empty;
            }
            set
            {
                this._rowIdInLineItemDataTable = value;
            }
        }

        public bool HasOnlyHeaderFieldConditions
        {
            get
            {
                // Also true when there are no inputs at all.
                return !this.Inputs.Any(x => x.LineItemTableId > 0);
            }
        }

        /// <summary>
        /// Recomputed on every read: true only when a positive table id exists and either a row
        /// index of 0 or more or a non-empty row id was found. Assigned values are ignored.
        /// </summary>
        public bool HasTableConditionOrOutput
        {
            get
            {
                this._isTableResult = null;
                if (this._isTableResult == null)
                {
                    if (this.LineItemTableId > 0)
                    {
                        if (this.RowIndexInLineItemDataTable >= 0)
                        {
                            this._isTableResult = true;
                        }

                        if (this.RowIdInLineItemDataTable != Guid.Empty)
                        {
                            this._isTableResult = true;
                        }
                    }
                }
                return this._isTableResult == true;
            }
            set
            {

            }
        }


        /// <summary>
        /// Counts every input and every output mapping result that carries a row index of 0 or
        /// more.
        /// </summary>
        public int TableRelevantColumns
        {
            get
            {
                var columnIndexes = this.Inputs.Select(x => x.RowIndexInLineItemDataTable).Where(x => x > -1);
                var columnIndexesResult = this.OutputmappingResults.Select(x => x.RowIndexInLineItemDataTable).Where(x => x > -1);
                var count = columnIndexes.Count() + columnIndexesResult.Count();
                return count;
            }
        }

        /// <summary>
        /// True when a table is involved but no specific row could be found by index or by id, so
        /// the result applies to the table as a whole.
        /// </summary>
        public bool IsGlobalTableCondition
        {
            get
            {
                if (LineItemTableId >0 && RowIndexInLineItemDataTable < 0 && RowIdInLineItemDataTable == Guid.Empty)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Recomputed on every read: takes the first positive table id among the inputs, and a
        /// positive id from the outputs overrides it. Example: an input on table 3 and an output on
        /// table 7 give 7; -1 when neither has one. Assigned values are ignored.
        /// </summary>
        public int LineItemTableId
        {
            get
            {

                this._lineItemTableId = -1;
                if (this._lineItemTableId <= 0)
                {
                    foreach (var x in this.Inputs)
                    {
                        if (x.LineItemTableId > 0)
                        {
                            this._lineItemTableId = x.LineItemTableId;
                            break;
                        }
                    }

                    foreach (var x in this.OutputmappingResults)
                    {
                        if (x.LineItemTableId > 0)
                        {
                            this._lineItemTableId = x.LineItemTableId;
                            break;
                        }
                    }
                }
                return this._lineItemTableId;
            }
            set { }
        }


        public LookupViewResultForCompletion LookupViewResultForCompletion { get; set; }

        public bool RunForNonColumnFields { get; set; }

        public bool HasOnlyHeaderFieldOutput
        {
            get
            {
                // All returns true for an empty list, so a result without outputs counts as
                // header-only.
                return OutputmappingResults != null && this.OutputmappingResults.All(x => x.IsOnlyHeaderFieldOutput);
            }
        }
        public bool HasHeaderFieldOutput
        {
            get
            {
                return OutputmappingResults != null && this.OutputmappingResults.Any(x => x.IsHeaderFieldOutput);
            }
        }


        /// <summary>
        /// Replaces any earlier completion view result with a new one and converts each input that
        /// has a lookup field into a completion input. The OCR item and recognition result are
        /// cloned; the matched texts list is shared. Any exception is logged and swallowed, leaving
        /// a partially filled result.
        /// </summary>
        public void FillCompletionViewResult(MultiPageResultReader ocrResults)
        {
            try
            {
                DebugCTTools.WriteLine4Debug("FillCompletionViewResult", true);
                this.LookupViewResultForCompletion = new LookupViewResultForCompletion();

                // A null Rule throws here; the exception is caught below, leaving the new
                // completion result empty.
                this.LookupViewResultForCompletion.LookupRuleId = this.Rule.Id;
                this.LookupViewResultForCompletion.Inputs = new List<CaptureThis.Common.Lookup.Completion.ConditionToCheckInput>();
                if (this.Inputs != null)
                {
                    var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                    foreach (var inp in this.Inputs)
                    {
                        // Inputs without a lookup field id cannot be resolved to a field and are
                        // left out of the completion result.
                        if (inp.LookupFieldId <= 0)
                        {
                            continue;
                        }
                        var field = fieldService.GetField(inp.LookupFieldId);
                        var completionInp = new CaptureThis.Common.Lookup.Completion.ConditionToCheckInput();
                        completionInp.Field = field;
                        // A null Condition throws here, which ends the loop for all remaining
                        // inputs.
                        completionInp.ConditionId = inp.Condition.Id;
                        completionInp.LineItemTableId = inp.LineItemTableId;
                        completionInp.LookupFieldId = inp.LookupFieldId;
                        // The input is added before its remaining properties are set; because the
                        // list holds the same object, the later assignments still show up.
                        this.LookupViewResultForCompletion.Inputs.Add(completionInp);

                        completionInp.OcrItem = inp.OcrItem != null ? inp.OcrItem.Clone(false) : null;

                        
                        completionInp.ValueFromImageOrCompletionToCheck = inp.ValueFromImageOrCompletionToCheck;

                        completionInp.RecognitionResult = inp.RecognitionResult != null ? (RecognitionResult)inp.RecognitionResult.Clone() : null;


                        if (completionInp.MatchedOcrItems == null)
                            completionInp.MatchedOcrItems = new List<AF.Common.PageOcr.OcrItem>();
                        completionInp.MatchedTexts = inp.MatchedTexts;
                        if (completionInp.MatchedTexts != null && completionInp.MatchedTexts.Any())
                        {
                            // The full text is searched only when the input has no OCR item of its
                            // own; with an OCR item, the search is limited to its inner items
                            // further down.
                            if (ocrResults != null && field != null && completionInp.OcrItem == null)
                            {
                                if (field.InternalName == "FullText")
                                {
                                    foreach (var matchedText in inp.MatchedTexts)
                                    {
                                        // Searches every page; the ToLower selector makes the
                                        // search case-insensitive, matching the lowercased matched
                                        // texts.
                                        var items = ocrResults.GetItemsForText(matchedText, s=>s.ToLower());
                                        if (items != null && items.Any())
                                        {
                                            completionInp.MatchedOcrItems.AddRange(items);
                                        }
                                    }
                                }
                                else if (field.InternalName == "FullTextPage1")
                                {
                                    // Only the first page entry whose Page is 1 is searched.
                                    var page1OcrResults = ocrResults.FirstOrDefault(x => x.Page == 1);
                                    if (page1OcrResults != null)
                                    {
                                        foreach (var matchedText in inp.MatchedTexts)
                                        {
                                            var items = page1OcrResults.GetItemsForText(matchedText, s=>s.ToLower());
                                            if (items != null && items.Any())
                                            {
                                                completionInp.MatchedOcrItems.AddRange(items);
                                            }
                                        }
                                    }
                                }
                            }
                            // Because the block above runs only when OcrItem is null, at most one
                            // of the two searches runs for an input.
                            if (completionInp.OcrItem != null && completionInp.OcrItem.InnerItems != null)
                            {
                                foreach (var matchedText in inp.MatchedTexts)
                                {
                                    var items = completionInp.OcrItem.InnerItems.GetItemsForText(matchedText,s=>s.ToLower());
                                    if (items != null && items.Any())
                                    {
                                        completionInp.MatchedOcrItems.AddRange(items);
                                    }
                                }
                            }
                        }
                        // If no matched text was located, the input's own OCR item stands in as
                        // the match so the completion still has a location.
                        if (completionInp.MatchedOcrItems.Count == 0 && completionInp.OcrItem != null)
                        {
                            completionInp.MatchedOcrItems.Add(completionInp.OcrItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
    }
}
