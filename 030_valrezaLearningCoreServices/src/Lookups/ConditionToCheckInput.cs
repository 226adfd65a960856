/*
 * Holds one condition's input for a lookup check: the value to test, the OCR item and recognition
 * result it came from, the matched texts, the rule and condition, and where it sits in a line-item
 * table. The table row can be given by id, by index or by a Row object. When the row id or index
 * is unknown, the id and index getters derive them from Row.
 */
namespace valreza.Learning.Core.Services.Lookups
{
    using System;
    using System.Collections.Generic;

    using valreza.AF.Common.PageOcr;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Recognition.LineItems;
    using valreza.Learning.Domain.Entities.Lookup;
    using valreza.Learning.Domain.Entities.Recognition;

    public class ConditionToCheckInput
    {
        [NonSerialized]
        private readonly string _buildStack;
        /// <summary>
        /// -1 marks the index as not yet known; the getter then tries to derive it from Row.
        /// </summary>
        private int _rowIndexInLineItemDataTable = -1;
        private Guid _rowIdInLineItemDataTable;
        private LineItemDataRow _row;

        /// <summary>
        /// -1 means the input is not tied to a line-item table; LookupCheckResult treats only
        /// values above 0 as table ids.
        /// </summary>
        public int LineItemTableId { get; set; } = -1;

        public ConditionToCheckInput()
        {
        }

        public string BuildStack
        {
            get { return this._buildStack; }
        }

        public int LookupFieldId { get; set; }

        /// <summary>
        /// While the stored id is Guid.Empty and a Row is set, the getter takes Row.Id and keeps
        /// it, so later reads return that id even if Row changes.
        /// </summary>
        public Guid RowIdInLineItemDataTable
        {
            get
            {
                if (this._rowIdInLineItemDataTable == Guid.Empty && this._row != null)
                    this._rowIdInLineItemDataTable = this._row.Id;
                return this._rowIdInLineItemDataTable;
            }
            set
            {
                if (this._rowIdInLineItemDataTable != value)
                {
                    this._rowIdInLineItemDataTable = value;
                }
            }
        }

        [Obsolete("use RowIdInLineItemDataTable")]
        public int RowIndexInLineItemDataTable
        {
            get
            {
                // IndexOf returns -1 when the row is not in its table, so the value stays negative
                // and is recomputed on the next read.
                if (this._rowIndexInLineItemDataTable < 0 && this._row != null)
                    this._rowIndexInLineItemDataTable = this._row.DataTable.Rows.IndexOf(this._row);
                return this._rowIndexInLineItemDataTable;
            }
            set
            {
                if (this._rowIndexInLineItemDataTable != value)
                {
                    this._rowIndexInLineItemDataTable = value;
                }
            }
        }
        public object ValueFromImageOrCompletionToCheck { get; set; }
        public List<string> MatchedTexts { get; set; }
        public OcrItem OcrItem { get; set; }
        public LineItemDataRow Row
        { 
            get
            {
                return this._row;
            }
            // Setting a non-null Row recomputes the index at once; setting null keeps the previous
            // index.
            set
            {
                this._row = value;
                if (this._row != null)
                    this._rowIndexInLineItemDataTable = this._row.DataTable.Rows.IndexOf(this._row);
            }
        }
        public RecognitionResult RecognitionResult { get; set; }
        internal LookupRule Rule { get; set; }

        public RuleCondition Condition { get; set; }
        public override string ToString()
        {
            // Rule may be null here; the null-conditional prints an empty rule id instead of
            // throwing.
            var result = string.Format("RuleId: {0}, Condition: {1} TableId:{2} Line:{3}", this.Rule?.Id, this.Condition, this.LineItemTableId, this.RowIndexInLineItemDataTable);
            return result;
        }
    }
}
