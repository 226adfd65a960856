using System;
using System.Collections.Generic;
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
    }

    [Serializable]
    public class TrainedLineItemData
    {
        public Dictionary<int, TrainedLineItemCellData> TrainedCells { get; set; } = new Dictionary<int, TrainedLineItemCellData>();

        public IEnumerable<TrainedLineItemCellData> AllCells => TrainedCells.Values;
    }

    [Serializable]
    public class TrainedLineItemCellData
    {
        public int FieldId { get; set; }

        public OcrItem OcrItem { get; set; }

        public bool IsUndefined { get; set; }

        public bool IsFixedValue { get; set; }

        public int StaticTextId { get; set; }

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
