/*
 * Obsolete serializable field kinds; values follow declaration order from Custom = 0 to Amount =
 * 7, so reordering changes stored numbers.
 */
using System;

namespace valreza.CaptureThis.Common.Profiles
{
    [Obsolete("Use Internalname")]
    [Serializable]
    public enum Fieldtype
    {
        Custom,
        TotalPrice,
        UnitPrice,
        Quantity,
        Discount,
        Description,
        ArticleNumber,
        Amount
    }
}
