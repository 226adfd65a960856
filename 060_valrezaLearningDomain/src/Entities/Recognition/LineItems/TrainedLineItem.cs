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
