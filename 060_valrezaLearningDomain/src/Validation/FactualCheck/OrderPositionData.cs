using System;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Validation.FactualCheck
{
    /// <summary>
    /// Order line from the ERP, read from a value row.
    /// </summary>
    public class OrderPositionData : GoodsPositionData
    {
        public OrderPositionData(IValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        public DateTime? LeistungVon { get; set; }
        public DateTime? LeistungBis { get; set; }
    }
}
