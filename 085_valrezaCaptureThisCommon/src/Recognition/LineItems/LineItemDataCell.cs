/*
 * Represents one cell of a recognized line-item table and wraps a RecognitionResult that holds its
 * text, value, validity, location and OCR link. Nearly every property delegates to that result;
 * without one, getters return defaults and setters do nothing. The cell keeps two-way links with
 * its parent row and column by adding itself to and removing itself from their LinkedDataCells
 * lists when those parents are assigned. Changes to region, internal value and validity raise the
 * cell's own event and then notify the parent row, while the WithoutEvent setters skip both.
 * Clone, Compare, CompareTo and Dispose handle copying, equality, ordering by page and row, and
 * unlinking.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition.LineItems.Compare;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public class LineItemDataCell : IRecognitionResult, ISimpleRecognitionResult, IDisposable, ICloneable, IComparable
    {
        #region fields

        private bool widened;
        /// <summary>
        /// Excluded from serialization, and this class has no setter for it.
        /// </summary>
        [NonSerialized] private readonly string _buildStack;

        private LineItemDataTable parentTable;
        private LineItemDataColumn parentColumn;
        private LineItemDataRow parentRow;
        private RecognitionResult recognitionResult;
        /// <summary>
        /// A local copy of the lookup result, kept so LookupViewResult still has an answer when the
        /// recognition result is missing or holds no lookup.
        /// </summary>
        private LookupViewResultForCompletion _lookupViewResult;

        private bool _hasValidationHint;
        private bool _hasMandatoryValidationHint;
        private bool _isChanged;

        #endregion


        public bool Widened {
            get => widened;
            set => widened = value;
        }

        public string BuildStack => _buildStack;

        #region contructors

        public LineItemDataCell()
        {
        }

        /// <summary>
        /// The result may be null. The cell then reports defaults such as empty text, Valid false,
        /// and the page taken from the row.
        /// </summary>
        public LineItemDataCell(RecognitionResult recognitionResult)
        {
            RecognitionResult = recognitionResult;
        }

        /// <summary>
        /// Passes the same rectangle as both scaled and original region, and leaves the internal
        /// value null.
        /// </summary>
        [Obsolete("Warning use (string text, Rectangle region, Rectangle originalRegion, ValidityState validityState, int page)")]
        public LineItemDataCell(
            string text,
            Rectangle region,
            ValidityContainer validity,
            int page,
            RecognitionSource source):this(text, region, region, validity, page, source, null)
        {

        }

        /// <summary>
        /// Mind the mapping: the region parameter becomes the result's ScaledRegion and
        /// originalRegion becomes its Region. The cell's own OriginalRegion property is not set
        /// here.
        /// </summary>
        public LineItemDataCell(
            string text,
            Rectangle region,
            Rectangle originalRegion,
            ValidityContainer validity,
            int page,
            RecognitionSource source,
            object internalValue=null)
            
            : this(new RecognitionResult(source)
            {
                Text = text,
                ScaledRegion = region,
                Region = originalRegion,
                Validity = validity,
                Page = page,
                InternalValue = internalValue
            })
        {


        }
        #endregion

        public override string ToString()
        {
            return "Cell Arrayname/Columnname: " + ArrayName + " Index: " + ArrayIndex.ToString()
                                                 + " Text: " + Text;
        }


        #region properties

        public LineItemDataTable DataTable {
            get => parentTable;
            set
            {
                parentTable = value;
            }
        }

        /// <summary>
        /// Null when the cell has no column.
        /// </summary>
        public string ColumnName => ParentColumn?.ColumnName;

        public LineItemDataColumn ParentColumn {
            get => parentColumn;
            // Locks are taken on the cell first and then on the column, and the column's list is
            // changed only under the column's lock. Assigning the same non-null column again only
            // makes sure the cell is listed. When a different non-null column is given, the cell
            // leaves the old column's list. When null is given, the cell stays in the old list,
            // which is why Dispose removes it explicitly before clearing the link.
            set
            {
                lock (this)
                {
                    if (parentColumn == value && value != null)
                    {
                        lock (parentColumn)
                        {
                            if (!parentColumn.LinkedDataCells.Contains(this))
                            {
                                parentColumn.LinkedDataCells.Add(this);
                            }
                        }

                        return;
                    }

                    {
                        if (parentColumn != null)
                        {
                            if (value != parentColumn)
                            {
                                lock (parentColumn)
                                {
                                    if (value != null)
                                    {
                                        parentColumn.LinkedDataCells.Remove(this);
                                    }
                                }
                            }
                        }

                        parentColumn = value;
                        if (parentColumn != null)
                        {
                            lock (parentColumn)
                            {
                                if (!parentColumn.LinkedDataCells.Contains(this))
                                    parentColumn.LinkedDataCells.Add(this);
                            }
                        }
                    }
                }
            }
        }

        public LineItemDataRow ParentRow {
            get => parentRow;
            // Unlike ParentColumn, assigning null here does remove the cell from the old row's
            // list. The row's list is changed under the cell's lock only, not the row's. A new row
            // receives the cell once, and duplicates are skipped.
            set
            {
                lock (this)
                {
                    if (parentRow != null)
                    {
                        if (value != parentRow)
                        {
                            parentRow.LinkedDataCells.Remove(this);
                        }
                    }

                    parentRow = value;
                    if (parentRow != null)
                    {
                        if (!parentRow.LinkedDataCells.Contains(this)) parentRow.LinkedDataCells.Add(this);
                    }
                }
            }
        }

        /// <summary>
        /// Clears both links directly and bypasses the setters, so neither the row's nor the
        /// column's LinkedDataCells list is updated.
        /// </summary>
        public void ResetParentRowAndColumn()
        {
            parentRow = null;
            parentColumn = null;
        }

        public Rectangle OriginalRegion { get; set; }

        /// <summary>
        /// Clone hands this same dictionary to the copy, so regions added through either cell
        /// appear in both.
        /// </summary>
        private Dictionary<int, List<Rectangle>> _regions = new Dictionary<int, List<Rectangle>>();
        public Dictionary<int, List<Rectangle>> Regions {
            get => _regions;
            set => _regions = value;
        }

        public RecognitionResult RecognitionResult {
            get => recognitionResult;
            set
            {
                recognitionResult = value;
            }
        }
        /// <summary>
        /// As with the other delegating properties, the setter is silently ignored when the cell
        /// has no recognition result, and the getter then returns Guid.Empty.
        /// </summary>
        public Guid Identifier {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.Identifier;
                }
                return Guid.Empty;
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.Identifier = value;
                }
            }
        }

        public int FieldId {
            get
            {
                int r = 0;
                if (recognitionResult != null)
                {
                    r = recognitionResult.FieldId;
                }

                return r;
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.FieldId = value;
                }
            }
        }


        /// <summary>
        /// The getter has a side effect. When the result has no non-blank name, the column's name
        /// is used and also written into the result's InternalFieldName. Without a usable result
        /// name and without a column, the getter returns what the result gave, or null when there
        /// is no result.
        /// </summary>
        public string InternalNameOfField {
            get
            {
                string r = recognitionResult?.InternalNameOfField;
                if (string.IsNullOrWhiteSpace(r) && ParentColumn != null)
                {
                    r = ParentColumn.InternalNameOfField;
                    if (recognitionResult != null && !string.IsNullOrWhiteSpace(r))
                    {
                        recognitionResult.InternalFieldName = r;
                    }
                }

                return r;
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.InternalNameOfField = value;
                }
            }
        }

        public string InternalNameOfFieldOrFieldNameIfEmpty => !string.IsNullOrWhiteSpace(InternalNameOfField) ? InternalNameOfField : FieldName;

        /// <summary>
        /// Falls back to ArrayName, which is the column name, when the result has no non-blank
        /// field name; that is null when no column is set either.
        /// </summary>
        public string FieldName {
            get
            {
                string r = string.Empty;

                if (recognitionResult != null)
                {
                    r = recognitionResult.FieldName;
                }

                if (string.IsNullOrWhiteSpace(r)) r = ArrayName;

                return r;
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.FieldName = value;
                }
            }
        }

        public OcrItem LinkedOcrItem {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.LinkedOcrItem;
                }
                return null;
            }
            // Assignment happens only when the item differs. A new non-null item is flagged
            // Recognized, while the previously linked item keeps its flag; Dispose clears that
            // flag itself.
            set
            {
                if (recognitionResult != null)
                {
                    if (recognitionResult.LinkedOcrItem != value)
                    { 
                        recognitionResult.LinkedOcrItem = value;
                        if (value != null)
                        {
                            recognitionResult.LinkedOcrItem.Recognized = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without a result the row's page is used, and -1 when there is no row either.
        /// </summary>
        public int Page {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.Page;
                }

                return ParentRow?.Page ?? -1;
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.Page = value;
                }
            }
        }

        public RecognitionType RecognitionType {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.RecognitionType;
                }
                return RecognitionType.Unknown;

            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.RecognitionType = value;
                }
            }
        }

        /// <summary>
        /// -1 when the cell has no row.
        /// </summary>
        public int LineIndex => ParentRow?.Index ?? -1;

        [Obsolete("Use OcrLine")]
        public int Line => OcrLine;

        /// <summary>
        /// Without a result the row's first line is used, and 0 when there is no row.
        /// </summary>
        public int OcrLine {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.OcrLine;
                }

                return ParentRow?.FirstLine ?? 0;
            }
        }

        public Rectangle Region {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.Region;
                }
                return Rectangle.Empty;
            }
            // RegionChanged and the row notification fire only when the rectangle actually
            // differs. Equal values and a missing result raise nothing.
            set
            {
                if (recognitionResult != null)
                {
                    if (!recognitionResult.Region.Equals(value))
                    {
                        recognitionResult.Region = value;
                        OnLineItemDataCellRegionChanged();
                    }
                }
            }
        }



        public Rectangle ScaledRegion {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.ScaledRegion;
                }
                return Rectangle.Empty;
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.ScaledRegion = value;
                }
            }
        }

        public string Text {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.Text;
                }
                return string.Empty;
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.Text = value;
                }
            }
        }

        /// <summary>
        /// Without a result a fresh empty list is returned on each read, so items added to it are
        /// not kept.
        /// </summary>
        public List<string> Alternatives {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.Alternatives;
                }

                return new List<string>();
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.Alternatives = value;
                }
            }
        }

        public object InternalValue {
            get
            {
                object r = null;
                if (recognitionResult != null)
                {
                    r = recognitionResult.InternalValue;
                }

                return r;
            }

            // A change is detected when the references differ and either side is null or Equals
            // fails. For example, replacing a boxed 5 with another boxed 5 stores the new object
            // but raises nothing, and replacing 5 with null raises ValueChanged. Null over null
            // counts as no change. The value is stored in every case.
            set
            {
                if (recognitionResult != null)
                {
                    bool valueChanged = false;
                    if (recognitionResult.InternalValue != value)
                    {
                        if (value == null || recognitionResult.InternalValue == null || !recognitionResult.InternalValue.Equals(value))
                        {
                            valueChanged = true;
                        }
                    }

                    recognitionResult.InternalValue = value;
                    if (valueChanged)
                    {
                        OnLineItemDataCellValueChanged();
                    }
                }
            }
        }

        public DateTime RecognitionDate {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.RecognitionDate;
                }

                return default(DateTime);
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.RecognitionDate = value;
                }
            }
        }

        public bool FormatConflict {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.FormatConflict;
                }

                return false;
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.FormatConflict = value;
                }
            }
        }

        public List<int> MatchedFormats {
            get
            {
                if (recognitionResult != null)
                {
                    return recognitionResult.MatchedFormats;
                }
                return new List<int>();
            }
            set
            {
                if (recognitionResult != null)
                {
                    recognitionResult.MatchedFormats = value;
                }
            }
        }

        public string ArrayName {
            get
            {
                if (parentColumn != null)
                {
                    return parentColumn.ColumnName;
                }
                return null;
            }
        }

        /// <summary>
        /// The position of the parent row, or -1 when the cell has no row.
        /// </summary>
        public int ArrayIndex {
            get
            {
                if (parentRow != null)
                {
                    return parentRow.Index;
                }
                return -1;
            }
        }

        #endregion

        /// <summary>
        /// Order matters here. The OCR item's Recognized flag is cleared while the link still
        /// exists, and the cell is then removed from the row's list. It is removed from the
        /// column's list explicitly because the ParentColumn setter keeps it there when given null.
        /// Setting LinkedOcrItem to null last only drops the link and leaves the flag alone. Event
        /// subscriptions stay in place; ClearEvents removes them.
        /// </summary>
        public void Dispose()
        {
            if (LinkedOcrItem != null)
            {
                LinkedOcrItem.Recognized = false;
            }
            if (parentRow != null)
            {
                if (parentRow.LinkedDataCells.Contains(this))
                {
                    parentRow.LinkedDataCells.Remove(this);
                }
            }

            ParentRow = null;
            parentTable = null;

            if (ParentColumn != null)
            {
                if (ParentColumn.LinkedDataCells.Contains(this))
                {
                    ParentColumn.LinkedDataCells.Remove(this);
                }
            }

            ParentColumn = null;
            LinkedOcrItem = null;
        }

        /// <summary>
        /// Returns false at the first property that differs, checked in this order. Texts and names
        /// use string equality, so null and empty count as different.
        /// </summary>
        public bool Compare(LineItemDataCell other)
        {
            if (other == null)
            {
                return false;
            }

            if (ArrayIndex != other.ArrayIndex)
            {
                return false;
            }

            if (ArrayName != other.ArrayName)
            {
                return false;
            }

            if (Identifier != other.Identifier)
            {
                return false;
            }

            if (FieldName != other.FieldName)
            {
                return false;
            }

            if (Page != other.Page)
            {
                return false;
            }

            if (RecognitionType != other.RecognitionType)
            {
                return false;
            }

            if (Region != other.Region)
            {
                return false;
            }

            if (Text != other.Text)
            {
                return false;
            }

            if (Validity != other.Validity)
            {
                return false;
            }

            if (OriginalRegion != other.OriginalRegion)
                return false;

            return true;
        }

        /// <summary>
        /// Only the text is compared. Equal is set to false when the texts differ and otherwise
        /// keeps whatever value CellDifferenceContainer starts with. When other is null, Text2 is
        /// left unset.
        /// </summary>
        public CellDifferenceContainer GetDifference(LineItemDataCell other)
        {
            CellDifferenceContainer result = new CellDifferenceContainer();
            result.ColumnName = ArrayName;

            if (other == null)
            {
                result.Text1 = Text;
                result.Equal = false;
                return result;
            }

            if (Text != other.Text)
            {
                result.Text2 = other.Text;
                result.Text1 = Text;
                result.Equal = false;
            }

            return result;
        }

        #region ICloneable Members

        /// <summary>
        /// The recognition result is cloned rather than shared, and properties are then copied on
        /// top of it. Assigning ParentColumn adds the clone to that column's LinkedDataCells, but
        /// no row is set, so the clone belongs to no row and its ArrayIndex is -1. Because the
        /// clone has no row and no handlers yet, the change-raising setters used here notify
        /// nobody. Regions is shared, not copied.
        /// </summary>
        public object Clone()
        {
            LineItemDataCell c = new LineItemDataCell();

            if (recognitionResult != null)
            {
                c.recognitionResult = (RecognitionResult) recognitionResult.Clone();
            }
            else
            {
                c.recognitionResult = null;
            }

            c.ParentColumn = this.ParentColumn;
            c.Identifier = Identifier;
            c.FieldName = FieldName;
            c.Region = Region;
            c.Text = Text;
            c.InternalValue = InternalValue;
            c.Validity = (ValidityContainer) Validity.Clone();
            c.StaticTextId = StaticTextId;
            c.UndefinedTextId = UndefinedTextId;
            c.OriginalRegion = OriginalRegion;
            c.Regions = this.Regions;
            c.HasValidationHint = HasValidationHint;
            return c;
        }

        /// <summary>
        /// Orders by page and then by row index, both ascending. Example: this cell on page 2 row 3
        /// against another on page 2 row 5 gives -1, so this cell sorts first. A non-cell argument
        /// throws InvalidCastException, and null throws NullReferenceException when its Page is
        /// read.
        /// </summary>
        public int CompareTo(object obj)
        {
            LineItemDataCell other = (LineItemDataCell) obj;
            LineItemDataCell i = this;

            if (other.Page > i.Page)
            {
                return -1;
            }
            else if (other.Page < i.Page)
            {
                return 1;
            }
            else
            {
                if (other.ArrayIndex > i.ArrayIndex)
                {
                    return -1;
                }
                else if (other.ArrayIndex < i.ArrayIndex)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

        /// <summary>
        /// Only ids above zero mark static text; 0 means the cell is not static text.
        /// </summary>
        public bool IsStaticText => StaticTextId > 0;

        public int StaticTextId { get; set; }

        public bool IsUndefinedText => UndefinedTextId > 0;

        public int UndefinedTextId { get; set; }

        public bool RegexMatched { get; set; }

        /// <summary>
        /// Without a result, each read returns a new empty container and writes are dropped. With a
        /// result, the validity event and the row notification fire only when no container was
        /// stored yet or the stored one differs from the new one by Equals.
        /// </summary>
        public ValidityContainer Validity {
            get
            {
                if (recognitionResult != null) return recognitionResult.Validity;
                else return new ValidityContainer();
            }
            set
            {
                if (recognitionResult != null)
                {
                    if (recognitionResult.Validity == null || !recognitionResult.Validity.Equals(value))
                    {
                        recognitionResult.Validity = value;
                        OnLineItemDataCellValidityChanged();
                    }
                }
            }
        }

        public RecognitionSource RecognitionSource {
            get
            {
                if (recognitionResult != null) return recognitionResult.RecognitionSource;
                else return RecognitionSource.Unknown;
            }
            set
            {
                if (recognitionResult != null) recognitionResult.RecognitionSource = value;
            }
        }

        public bool IsLineItemResult {
            get
            {
                if (recognitionResult != null) return recognitionResult.IsLineItemResult;
                else return false;
            }
            set
            {
                if (recognitionResult != null) recognitionResult.IsLineItemResult = value;
            }
        }

        /// <summary>
        /// The getter refreshes the local copy whenever the result carries a lookup and otherwise
        /// returns the last one seen. The setter updates both places.
        /// </summary>
        public LookupViewResultForCompletion LookupViewResult {
            get
            {
                if (recognitionResult != null && recognitionResult.LookupViewResult != null)
                {
                    _lookupViewResult = recognitionResult.LookupViewResult;
                }
                return _lookupViewResult;
            }
            set
            {
                _lookupViewResult = value;
                if (recognitionResult != null)
                {
                    recognitionResult.LookupViewResult = value;
                }
            }
        }

        public bool Valid {
            get
            {
                if (recognitionResult != null) return recognitionResult.Valid;
                else return false;
            }
        }

        /// <summary>
        /// Formats the value to text with ToStringByDefaultFormat, then stores both the text and
        /// the value.
        /// </summary>
        public void Set(object internalValue)
        {
            Set(internalValue.ToStringByDefaultFormat(), internalValue);
        }

        /// <summary>
        /// Text is set before InternalValue, so ValueChanged handlers already see the new text.
        /// </summary>
        public void Set(string text, object internalValue)
        {
            Text = text;
            InternalValue = internalValue;
        }

        public void ClearData()
        {
            if (recognitionResult != null) recognitionResult.ClearData(false);
        }

        /// <summary>
        /// Column link, page, region, validity and value go through their setters, so
        /// RegionChanged, ValidityChanged and ValueChanged may each fire. Text is assigned last, so
        /// those handlers still see the old text. The row link is not copied.
        /// </summary>
        public void CopyFrom(LineItemDataCell sourceCell)
        {
            if (sourceCell == null) throw new ArgumentNullException("sourceCell");
            this.ParentColumn = sourceCell.ParentColumn;
            this.Page = sourceCell.Page;
            this.Region = sourceCell.Region;
            this.Validity = sourceCell.Validity;
            this.InternalValue = sourceCell.InternalValue;
            this.Text = sourceCell.Text;
        }

        public List<int> Lines {
            get
            {
                if (LinkedOcrItem == null)
                {
                    return new List<int>();
                }

                if (LinkedOcrItem.InnerItems == null)
                {
                    if (LinkedOcrItem.Line > 0)
                    {
                        return new List<int>() {LinkedOcrItem.Line};
                    }

                    return new List<int>();
                }

                foreach (OcrItem item in LinkedOcrItem.InnerItems)
                {
                    List<int> result = new List<int>();
                    foreach (OcrItem item2 in LinkedOcrItem.InnerItems)
                    {
                        if (item2.Line > 0)
                        {
                            result.Add(item2.Line);
                        }
                    }

                    return result.Distinct().ToList();
                }

                return new List<int>();
            }
        }

        /// <summary>
        /// True only for cells whose column carries a field id above zero.
        /// </summary>
        public bool IsFieldCell => ParentColumn != null && ParentColumn.FieldId > 0;

        public bool HasValidationHint {
            get => _hasValidationHint;
            set => _hasValidationHint = value;
        }

        public bool HasMandatoryValidationHint {
            get => _hasMandatoryValidationHint;
            set => _hasMandatoryValidationHint = value;
        }

        public bool IsChanged {
            get => _isChanged;
            set => _isChanged = value;
        }

        public int WrongCharCount { get; set; }

        public decimal WrongCharPercentage { get; set; }

        public decimal? SumValue { get; set; }
        /// <summary>
        /// A cell without a recognition result counts as empty.
        /// </summary>
        public bool IsEmpty => this.RecognitionResult == null || this.RecognitionResult.IsEmpty;

        /// <summary>
        /// Clears the column link and the table, keeps the row, and returns the same cell so calls
        /// can be chained. Because the ParentColumn setter is given null, the cell remains in the
        /// old column's LinkedDataCells list.
        /// </summary>
        public LineItemDataCell Detach()
        {
            ParentColumn = null;
            DataTable = null;
            return this;
        }

        #region events

        /// <summary>
        /// Wird ausgelöst wenn sich der Wert der Zelle geändert hat. (Noch unsicher ist, ob das dann bereits im InternalValue oder Text steht.)
        /// </summary>
        [field: NonSerialized] public event LineItemDataCellChangedEventHandler ValueChanged;

        /// <summary>
        /// Wird ausgelöst wenn sich der Validierungskennzeicher der Zelle geändert hat.
        /// </summary>
        [field: NonSerialized] public event LineItemDataCellChangedEventHandler ValidityChanged;

        /// <summary>
        /// Wird ausgelöst wenn sich der Bereich der Zelle im Bild verändert hat.
        /// </summary>
        [field: NonSerialized] public event LineItemDataCellChangedEventHandler RegionChanged;

        /// <summary>
        /// Löst ValueChanged aus und benachrichtigt die übergeordnete Zeile, wenn sich der Wert der Zelle geändert hat.
        /// </summary>
        public void OnLineItemDataCellValueChanged()
        {
            // Handlers receive the parent row and that row's table, both null when the cell has no
            // row. Afterwards the row itself is told about the change.
            if (ValueChanged != null)
            {
                ValueChanged(this,
                    new LineItemDataCellChangedEventArgs(parentRow, this, parentRow?.DataTable));
            }

            if (parentRow != null)
            {
                parentRow.OnLineItemDataRowValueChanged(this);
            }
        }

        /// <summary>
        /// Löst ValidityChanged aus und benachrichtigt die übergeordnete Zeile, wenn sich der Validitätsstatus der Zelle geändert hat.
        /// </summary>
        public void OnLineItemDataCellValidityChanged()
        {
            if (ValidityChanged != null)
            {
                ValidityChanged(this,
                    new LineItemDataCellChangedEventArgs(parentRow, this, parentRow?.DataTable));
            }

            if (parentRow != null)
            {
                parentRow.OnLineItemDataRowValidityChanged(this);
            }
        }

        /// <summary>
        /// Löst RegionChanged aus und benachrichtigt die übergeordnete Zeile, wenn sich der Bereich der Zelle im Bild geändert hat.
        /// </summary>
        public void OnLineItemDataCellRegionChanged()
        {
            if (RegionChanged != null)
            {
                RegionChanged(this,
                    new LineItemDataCellChangedEventArgs(parentRow, this, parentRow?.DataTable));
            }

            if (parentRow != null)
            {
                parentRow.OnLineItemDataRowRegionChanged(this);
            }
        }

        #endregion

        /// <summary>
        /// use only before delete
        /// </summary>
        internal void ClearEvents()
        {
            ValueChanged = null;
            ValidityChanged = null;
            RegionChanged = null;
        }

        /// <summary>
        /// Returns true only when a different validity was stored, so callers can tell whether
        /// anything changed.
        /// </summary>
        public bool SetValidityWithoutEvent(ValidityContainer value)
        {
            if (recognitionResult != null)
            {
                if (recognitionResult.Validity == null || !recognitionResult.Validity.Equals(value))
                {
                    recognitionResult.Validity = value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the InternalValue setter, this stores the value without comparing and returns
        /// true whenever a result exists.
        /// </summary>
        public bool SetInternalValueWithoutEvent(object value)
        {
            if (recognitionResult != null)
            {
                 recognitionResult.InternalValue = value;
                 return true;
            }

            return false;
        }

        public void ClearLocation()
        {
            if (recognitionResult != null)
            {
                recognitionResult.ClearLocation();
            }
        }
    }
}
