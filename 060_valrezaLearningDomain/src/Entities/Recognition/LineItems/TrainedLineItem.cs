using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
    /// <summary>
    /// A trained line item rule: the cells learned per field and the outermost cells of the row.
    /// </summary>
    [Serializable]
    public class TrainedLineItem : EntityBase
    {
        public virtual TrainedLineItemData Data { get; set; } = new TrainedLineItemData();

        public virtual TrainedLineItemCellData MaxRightData { get; set; }

        public virtual TrainedLineItemCellData MaxLeftData { get; set; }
        public virtual int TableId { get; set; }
        public virtual int FileId { get; set; }
        public virtual int ReleaseId { get; set; }
        public virtual int FingerprintId { get; set; }
        public virtual int LineItemTypeId { get; set; }
        public virtual bool Active { get; set; }
        public virtual bool Deleted { get; set; }
        public virtual DateTime TrainingDate { get; set; }
        public virtual int TrainedHeaderId { get; set; }
        public virtual int TrainedLineItemSetId { get; set; }
        public virtual bool IgnoreLineCount { get; set; }
        public virtual bool AllowUndefinedCells { get; set; }
        public virtual bool IgnoreColumnWidthCount { get; set; }

        /// <summary>
        /// Number of OCR lines a row of this rule spans; null or 0 when it is not fixed.
        /// </summary>
        public virtual int? LineCount { get; set; }

        public virtual Rectangle LineItemRegion { get; set; }

        /// <summary>
        /// Where the rule comes from (trained, imported from an XML configuration, ...).
        /// </summary>
        public virtual valreza.CaptureThis.Common.Recognition.RecognitionSource Source { get; set; }

        /// <summary>
        /// A rule without any trained cell can't recognize a row and is not stored.
        /// </summary>
        public virtual bool HasErrors
        {
            get { return _hasErrors || Data == null || !Data.AllCells.Any(); }
            // set by the training screen when cells of the rule are in error (e.g. an OCR item used twice)
            set { _hasErrors = value; }
        }

        [NonSerialized]
        private bool _hasErrors;

        /// <summary>
        /// The trained cells as "column: value" lines, for conflict descriptions.
        /// </summary>
        public virtual string GetTrainedCellsAsText()
        {
            if (Data == null) return string.Empty;
            return string.Join(Environment.NewLine, Data.AllCells.Select(c => c.ColumnId + ": " + c.Value));
        }

        /// <summary>
        /// Copies every stored value of this line item onto the target.
        /// </summary>
        public virtual void WriteDataTo(TrainedLineItem target)
        {
            foreach (var property in typeof(TrainedLineItem).GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, property.GetValue(this));
                }
            }
        }

        /// <summary>
        /// A copy with its own data and cells, e.g. as the unchanged state of a rule being edited.
        /// </summary>
        public virtual object Clone()
        {
            var clone = new TrainedLineItem();
            WriteDataTo(clone);
            clone.Data = Data?.Clone();
            clone.MaxLeftData = MaxLeftData?.Clone();
            clone.MaxRightData = MaxRightData?.Clone();
            return clone;
        }

        /// <summary>
        /// True when the other rule holds the same stored values and the same cells.
        /// </summary>
        public virtual bool CompareTo(TrainedLineItem other)
        {
            if (other == null) return false;
            return Id == other.Id && TableId == other.TableId && FileId == other.FileId && ReleaseId == other.ReleaseId
                && FingerprintId == other.FingerprintId && LineItemTypeId == other.LineItemTypeId && Active == other.Active
                && Deleted == other.Deleted && TrainedHeaderId == other.TrainedHeaderId && TrainedLineItemSetId == other.TrainedLineItemSetId
                && IgnoreLineCount == other.IgnoreLineCount && AllowUndefinedCells == other.AllowUndefinedCells
                && IgnoreColumnWidthCount == other.IgnoreColumnWidthCount && LineCount == other.LineCount
                && LineItemRegion == other.LineItemRegion && Source == other.Source
                && TrainedLineItemCellData.AreEqual(MaxLeftData, other.MaxLeftData) && TrainedLineItemCellData.AreEqual(MaxRightData, other.MaxRightData)
                && (Data == null ? other.Data == null : Data.CompareTo(other.Data));
        }
    }

    [Serializable]
    public class TrainedLineItemData
    {
        public Dictionary<int, TrainedLineItemCellData> TrainedCells { get; set; } = new Dictionary<int, TrainedLineItemCellData>();

        public IEnumerable<TrainedLineItemCellData> AllCells => TrainedCells.Values;

        public int TrainedAndStaticCellsCount => TrainedCells.Count + StaticTexts.Count;

        /// <summary>
        /// The region the user drew in the viewer when training the rule.
        /// </summary>
        public Rectangle RegionFromViewer { get; set; }

        // Split by format when the rule is loaded (LineItemService); not part of the stored rule.
        [field: NonSerialized]
        public List<TrainedLineItemCellData> GoodCells { get; set; } = new List<TrainedLineItemCellData>();

        [field: NonSerialized]
        public List<TrainedLineItemCellData> BadCells { get; set; } = new List<TrainedLineItemCellData>();

        /// <summary>
        /// The page the rule was trained on: the lowest page of its cells, 0 without cells.
        /// </summary>
        public int GetPage()
        {
            return AllCells.Select(c => c.Page).DefaultIfEmpty(0).Min();
        }

        /// <summary>
        /// The regions of the trained, static and undefined cells.
        /// </summary>
        public List<Rectangle> GetAllRegions()
        {
            return AllCells.Concat(StaticTexts).Concat(UndefinedCells).Select(c => c.Region).ToList();
        }

        /// <summary>
        /// Cells trained as static texts (StaticTextId set).
        /// </summary>
        public List<TrainedLineItemCellData> StaticTexts { get; set; } = new List<TrainedLineItemCellData>();

        /// <summary>
        /// Cells trained as undefined content (UndefinedTextId set).
        /// </summary>
        public List<TrainedLineItemCellData> UndefinedCells { get; set; } = new List<TrainedLineItemCellData>();

        public void AddStaticText(TrainedLineItemCellData cell)
        {
            // a cell that is in the list already stays once (the line-item editor hands on the kept cells too)
            if (!StaticTexts.Contains(cell)) StaticTexts.Add(cell);
        }

        /// <summary>
        /// Adds a cell that is linked to no column (undefined content).
        /// </summary>
        public void AddUnlinkedCell(TrainedLineItemCellData cell)
        {
            if (!UndefinedCells.Contains(cell)) UndefinedCells.Add(cell);
        }

        public void RemoveStaticText(TrainedLineItemCellData cell)
        {
            StaticTexts.Remove(cell);
        }

        /// <summary>
        /// Removes a cell that is linked to no column (undefined content).
        /// </summary>
        public void RemoveUnlinkedCell(TrainedLineItemCellData cell)
        {
            UndefinedCells.Remove(cell);
        }

        /// <summary>
        /// A copy whose cells are copies too.
        /// </summary>
        public TrainedLineItemData Clone()
        {
            var clone = (TrainedLineItemData)MemberwiseClone();
            clone.TrainedCells = TrainedCells.ToDictionary(c => c.Key, c => c.Value?.Clone());
            clone.StaticTexts = StaticTexts.Select(c => c?.Clone()).ToList();
            clone.UndefinedCells = UndefinedCells.Select(c => c?.Clone()).ToList();
            clone.GoodCells = GoodCells?.Select(c => c?.Clone()).ToList();
            clone.BadCells = BadCells?.Select(c => c?.Clone()).ToList();
            return clone;
        }

        /// <summary>
        /// True when both hold the same region and the same cells (trained cells by key, static and
        /// undefined cells in order).
        /// </summary>
        public bool CompareTo(TrainedLineItemData other)
        {
            if (other == null) return false;
            if (RegionFromViewer != other.RegionFromViewer) return false;
            if (TrainedCells.Count != other.TrainedCells.Count) return false;
            foreach (var cell in TrainedCells)
            {
                TrainedLineItemCellData otherCell;
                if (!other.TrainedCells.TryGetValue(cell.Key, out otherCell) || !TrainedLineItemCellData.AreEqual(cell.Value, otherCell)) return false;
            }
            return AreEqual(StaticTexts, other.StaticTexts) && AreEqual(UndefinedCells, other.UndefinedCells);
        }

        private static bool AreEqual(List<TrainedLineItemCellData> cells, List<TrainedLineItemCellData> otherCells)
        {
            if (cells == null || otherCells == null) return cells == otherCells;
            if (cells.Count != otherCells.Count) return false;
            return !cells.Where((cell, i) => !TrainedLineItemCellData.AreEqual(cell, otherCells[i])).Any();
        }

        /// <summary>
        /// Name of the line item column that holds the static text with this id.
        /// </summary>
        public string GetStaticColumnText(int staticTextId)
        {
            return "StaticText" + staticTextId;
        }

        /// <summary>
        /// Name of the line item column that holds the undefined content with this id.
        /// </summary>
        public string GetUndefinedColumnText(int undefinedTextId)
        {
            return "Undefined" + undefinedTextId;
        }
    }

    [Serializable]
    public class TrainedLineItemCellData
    {
        public int FieldId { get; set; }

        public OcrItem OcrItem { get; set; }

        public bool IsUndefined { get; set; }

        public bool IsFixedValue { get; set; }

        public int StaticTextId { get; set; }

        public int UndefinedTextId { get; set; }

        public int Page { get; set; }

        public string Value { get; set; }

        public Rectangle Region { get; set; }

        public Rectangle OriginalRegion { get; set; }

        public int NormalizationContainerId { get; set; }

        /// <summary>
        /// The line item column (field id) the cell was trained for.
        /// </summary>
        public int ColumnId { get; set; }

        public int FieldTypeId { get; set; }

        public string Regex { get; set; }

        public string OriginalValue { get; set; }

        public bool Mandatory { get; set; }

        /// <summary>
        /// Non-mandatory cells are offered for undefined cells only; the training screen shows its
        /// mandatory switch for other cells only while this is false.
        /// </summary>
        public const bool DisableNonMandatoryCellFeature = true;

        public bool IsMultiLine { get; set; }

        /// <summary>
        /// Offset of the value inside the text of its OCR item (-1 when the whole text is not used).
        /// </summary>
        public int OffSet { get; set; }

        /// <summary>
        /// The number of OCR lines the cell spans.
        /// </summary>
        public int LineCount { get; set; }

        /// <summary>
        /// Whether the trained value fits the column's field and field type (set when the rule is loaded).
        /// </summary>
        public bool IsGoodFormat { get; set; }

        public valreza.AF.Common.Recognition.Alignment Alignment { get; set; }

        // Loaded or computed while the rule is used; not part of the stored rule.
        [field: NonSerialized]
        public valreza.Learning.Domain.Entities.CI.FieldType FieldType { get; set; }

        [field: NonSerialized]
        public List<valreza.Learning.Domain.Entities.CI.FormatAttached> AttachedFormats { get; set; }

        [field: NonSerialized]
        public Rectangle ComputedRegion { get; set; }

        [field: NonSerialized]
        public List<TrainedLineItemCellData> CellsOnSameLineHorizontal { get; set; }

        [field: NonSerialized]
        public List<TrainedLineItemCellData> CellsOnSameLineVertical { get; set; }

        [field: NonSerialized]
        public List<TrainedLineItemCellData> AllCellsThatShouldBeFollowing { get; set; }

        [field: NonSerialized]
        public List<TrainedLineItemCellData> AllCellsThatShouldBeAbove { get; set; }

        /// <summary>
        /// Forgets what was computed for an earlier use of the rule, so the neighbour cells are
        /// found again and the computed region starts as the trained one.
        /// </summary>
        public void Initialize()
        {
            CellsOnSameLineHorizontal = null;
            CellsOnSameLineVertical = null;
            AllCellsThatShouldBeFollowing = null;
            AllCellsThatShouldBeAbove = null;
            ComputedRegion = Region;
        }

        /// <summary>
        /// How the cell was trained: undefined, static text, fixed value or a read value.
        /// </summary>
        public string GetCellType()
        {
            if (IsUndefined) return "Undefined";
            if (StaticTextId > 0) return "Static";
            return IsFixedValue ? "FixedValue" : "Value";
        }

        /// <summary>
        /// A copy with its own list of attached formats.
        /// </summary>
        public TrainedLineItemCellData Clone()
        {
            var clone = (TrainedLineItemCellData)MemberwiseClone();
            clone.AttachedFormats = AttachedFormats == null ? null : new List<valreza.Learning.Domain.Entities.CI.FormatAttached>(AttachedFormats);
            return clone;
        }

        /// <summary>
        /// True when both cells hold the same trained values and attached formats (or both are null).
        /// </summary>
        public static bool AreEqual(TrainedLineItemCellData cell, TrainedLineItemCellData other)
        {
            if (cell == null || other == null) return cell == other;
            if (cell.FieldId != other.FieldId || cell.ColumnId != other.ColumnId || cell.IsUndefined != other.IsUndefined
                || cell.IsFixedValue != other.IsFixedValue || cell.StaticTextId != other.StaticTextId || cell.UndefinedTextId != other.UndefinedTextId
                || cell.Page != other.Page || cell.Value != other.Value || cell.Region != other.Region || cell.OriginalValue != other.OriginalValue
                || cell.NormalizationContainerId != other.NormalizationContainerId || cell.FieldTypeId != other.FieldTypeId || cell.Regex != other.Regex
                || cell.Mandatory != other.Mandatory || cell.IsMultiLine != other.IsMultiLine || cell.Alignment != other.Alignment
                || cell.OffSet != other.OffSet || cell.LineCount != other.LineCount)
                return false;
            var formats = cell.AttachedFormats;
            var otherFormats = other.AttachedFormats;
            if (formats == null || otherFormats == null) return formats == otherFormats;
            if (formats.Count != otherFormats.Count) return false;
            return !formats.Where((format, i) => format == null ? otherFormats[i] != null : !format.CompareToWithoutContainerAndId(otherFormats[i])).Any();
        }
    }
}
