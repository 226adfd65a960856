using System;

namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Class representing the darkness status of a document scan.
    /// </summary>
    [Serializable]
    public enum DarkStatus
    {
        /// <summary>
        /// Serialized with implicit values. Do not reorder members.
        /// </summary>
        Black,
        Green,
        Empty,
        Dark,
        Off = Black,
        Unkown = 4
    }
}
