/*
 * Display styles of a line-item row, where the default value 0 is Unknown.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public enum LineItemDataRowStyle
    {
        Unknown = 0,
        FoundPositionRelation = 1,
    }
}
