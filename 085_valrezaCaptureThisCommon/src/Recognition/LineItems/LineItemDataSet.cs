/*
 * A serializable DataSet subclass that adds nothing to its base class.
 */
using System;
using System.Data;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public class LineItemDataSet : DataSet
    {
    }
}
