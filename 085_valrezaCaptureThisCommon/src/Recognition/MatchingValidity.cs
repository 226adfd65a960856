using System;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.CaptureThis.Common.Recognition
{

    /// <summary>
    /// Flags values where ValueInDataBase (6), Calculated (10) and SimpleContentCheck (34) each
    /// include the Format bit (2), so HasFlag(Format) is true for all three.
    /// </summary>
    [Serializable]
    [Flags]
    public enum MatchingValidity
    {
        [DisplayName("Unbekannt")]
        Unknown = 0,

        [DisplayName("Keiner")]
        None = 1,

        [DisplayName("Format")]
        Format = 2,

        [DisplayName("Datenbank")]
        ValueInDataBase = 4 + Format,

        [DisplayName("Berechnung")]
        Calculated = 8 + Format,

        /// <summary>
        /// UserInput (16) does not include Format, so user values pass a Format test only if that
        /// bit is set as well.
        /// </summary>
        [DisplayName("Eingabe")]
        UserInput = 16,

        [DisplayName("Einfache Inhaltsprüfung")]
        SimpleContentCheck = 32 + Format,

        // used by the CI services (136)
        [DisplayName("Sicher")]
        Certain = 64,
        // used by the learning services (030)
        Approximately = 128,
        CompleteMatch = 256,
        Empty = 512,
        Full = 1024,
        Invalid = 2048,
        KeyBased = 4096,
        Unsafe = 8192,
        Valid = 16384,
        ValueListShouln14Check = 32768,
        Yes = 65536,
        // used by the completion services (124)
        FlexContent = 131072,
        // used by the completion screens (130)
        Match = 262144,
        RestartValidation = 524288,
        // used by the recognition engine (106): value read from the document (OCR or e-invoice XML)
        OCR = 1048576,
    }
}
