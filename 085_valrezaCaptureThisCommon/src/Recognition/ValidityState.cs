/*
 * Flags that describe how sure a field value is, all of them single bits apart from Unknown, so
 * they can be combined. Valid and Safe share the bit 8, so one cannot be set without the other.
 * Unknown is 0, so HasFlag(Unknown) is true for every value.
 */
using System;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.CaptureThis.Common.Recognition
{
    // signalisiert ob eine kompletion notwendig ist
    [Serializable]
    [Flags]
    public enum ValidityState
    {
        [DisplayName("Unbekannt")]
        Unknown = 0,

        /// <summary>
        /// None (1) is its own bit and does not equal Unknown (0), whatever its Obsolete note says.
        /// </summary>
        [Obsolete("Use Unknown")]
        [DisplayName("Keiner")]
        None = 1,

        [DisplayName("Falsch")]
        Wrong = 2,

        [DisplayName("Unsicher")]
        Unsafe = 4,

        [Obsolete("use safe or unsafe")]
        [DisplayName("Sicher")]
        Valid = 8,

        [DisplayName("Sicher")]
        Safe = 8,

        [DisplayName("Falsch gelesen")]
        NotValidBecauseWrongRead = 16,
        [DisplayName("Falsch berechnet")]
        NotValidBecauseWrongByCalculation = 32,
        [DisplayName("Kein Status")]
        NotValidBecauseNoState = 64,
        [DisplayName("Nicht vergleichbar")]
        NotComparable = 128,
        [DisplayName("Gelesen, keine Automatik")]
        ReadNoAutomatic = 256,
        [DisplayName("Plausibel")]
        Plausible = 512,
        [DisplayName("Unsichtbar")]
        Invisible = 1024,
        [DisplayName("Manuell übernommen")]
        ManuallyAdopted = 4096,
        // used by the learning services (030)
        Certain = 8192,
        ClassificationWithHighConfidence = 16384,
        Fix = 32768,
        FixedValue = 65536,
        Invalid = 131072,
        LearningField = 262144,
        LineItemTrained = 524288,
        NotFoundInDatabase = 1048576,
        NotValidated = 2097152,
        Profile = 4194304,
        Relevant = 8388608,
        SafeByUser = 16777216,
        TotallyUnknown = 33554432,
        ValueListPlausible = 67108864,
        Verified = 134217728,
        WellChosen = 268435456,
        // used by the completion services (124)
        Suggest = 536870912,
        Certified = 1073741824,
        /// <summary>
        /// Confirmed takes the sign bit, so any combination that holds it is negative; with Ignore
        /// at 2048, all 32 bits are taken.
        /// </summary>
        Confirmed = int.MinValue,
        // used by the completion screens (130)
        Ignore = 2048
    }
}
