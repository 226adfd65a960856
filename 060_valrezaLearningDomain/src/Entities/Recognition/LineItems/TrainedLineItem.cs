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
        public virtual bool HasErrors => Data == null || !Data.AllCells.Any();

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
            StaticTexts.Add(cell);
        }

        /// <summary>
        /// Adds a cell that is linked to no column (undefined content).
        /// </summary>
        public void AddUnlinkedCell(TrainedLineItemCellData cell)
        {
            UndefinedCells.Add(cell);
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

        public bool IsMultiLine { get; set; }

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
    }
}
