using System;

namespace valreza.CaptureThis.Common.Addresses
{
    /// <summary>
    /// Which parts of two receivers are equal.
    /// </summary>
    [Serializable]
    public class ReceiverComparisonResult
    {
        public bool Equal { get; set; }
        public bool NameEqual { get; set; }
        public bool StreetEqual { get; set; }
        public bool ZipCityEqual { get; set; }
    }
}
