/*
 * Header value from training; adds nothing to what the base class stores.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public class TrainedHeaderData : TrainedLineItemValueBase
    {
    }
}
