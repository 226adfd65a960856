/*
 * Names the column kinds of a line-item table with fixed numbers 0 to 7, ending with Custom.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public enum LineItemColumnType
    {
        ArticleNo = 0,
        Description = 1,
        Quantity = 2,
        UnitPrice = 3,
        TotalPrice = 4,
        Discount = 5,
        Amount = 6,
        Custom = 7,
    }
}
