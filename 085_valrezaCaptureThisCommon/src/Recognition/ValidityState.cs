using System;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.CaptureThis.Common.Recognition
{
    // signalisiert ob eine kompletion notwendig ist
    [Serializable]
    [Flags]
    public enum ValidityState
    {
        /// <summary>
        /// Valid and Safe share bit 8; Wrong (2) and Unsafe (4) can be combined with it, since this
        /// is a Flags enum.
        /// </summary>
        [DisplayName("Unbekannt")]
        Unknown = 0,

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

        [DisplayName("Unbekannt")]
        Undefined = Unknown,
        [DisplayName("Sicher")]
        Ok = Safe,
        [DisplayName("Unsicher")]
        Warning = Unsafe,
        [DisplayName("Falsch")]
        Error = Wrong,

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
        [DisplayName("Sicher")]
        SafeByLookup = Safe,
        [DisplayName("Unsicher")]
        UnsafeNeedsChecking = Unsafe,
        // used by the CI services (136)
        Correct = Safe,
        Validated = Safe,
        SafeHardCondition = Safe,
        ContentConfirmed = Safe,
        UnSafe = Unsafe,
        Suspicious = Unsafe,
        Missing = Wrong,
        [DisplayName("Unsichtbar")]
        Invisible = 1024,
        [DisplayName("Manuell übernommen")]
        ManuallyAdopted = 4096,
        [DisplayName("Unsicher")]
        WarningCalculation = Unsafe,
        // used by the validation core (044)
        [DisplayName("Sicher")]
        SafeTypics = Safe,
        [DisplayName("Sicher")]
        Calculated = Safe,
        [DisplayName("Sicher")]
        ValidByCalculation = Safe,
        [DisplayName("Unsicher")]
        Unsure = Unsafe,
        [DisplayName("Unsicher")]
        DeclinedByFieldRule = Unsafe,
        [DisplayName("Unsicher")]
        DeclinedByPoorQuality = Unsafe,
        [DisplayName("Unsicher")]
        AbortedBecauseOfInvalid = Unsafe,
        Unset = Unknown,
        Checked = Plausible,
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
        Confirmed = int.MinValue,
        // used by the QA (037): safe, safe by the user, dark-processed (safe)
        True = Safe,
        ManualOk = SafeByUser,
        Dark = Safe,
        // used by the completion screens (130)
        Ignore = 2048,
        Neutral = Undefined,
        Default = Unknown,
        CompletionFound = Safe,
        TakeOver_Manual_ok = ManuallyAdopted,
        // used by the recognition engine (106)
        ConfirmedCorrect = Confirmed,
        Good = Safe,
        Implausible = Wrong,
        NotConfirmed = Unsafe,
        NotSafe = Unsafe,
        NotValidatedYet = NotValidated,
        // used by the recognition engine (106): line items, amounts, validations
        Complete = Safe,
        CurrencyDiscovered = Plausible,
        Excluded = Ignore,
        ExternalSet = Safe,
        ManuallyChanged = ManuallyAdopted,
        MetricCheck = Plausible,
        OK = Safe,
        Possibly = Unsafe,
        Reviewd = Verified,
        SourceValidity = Unknown,
        Success = Safe,
        ValidBasedOnMasterData = SafeByLookup,
        WarningIfActive = Unsafe,
        Weak = Unsafe,
        // used by the recognition engine (106)
        SafeByDefault = Safe,
        // used by the recognition engine (106), core classes
        ValidatedByUser = SafeByUser,
        // used by the nscale plug-in (064)
        SafeRed = Safe,
        Undecided = Unsafe,
        SafeByCalculationFromSafeValues = ValidByCalculation
    }
}
