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
        Unkown = 4,
        // used by the completion screens (130)
        SoftDark = 5,
        PreSetAlways = 6,
        RecognizeAlways = 7,
        RecognizeIfPreFilled = 8,
        RecognizeNever = 9,
        NotNeeded = 1600
    }
}
