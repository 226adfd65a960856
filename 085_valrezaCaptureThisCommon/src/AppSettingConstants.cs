namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// Keys of the application settings (<see cref="AppSettings"/>); some are followed by "_" and a
    /// value list's internal name to hold a setting for that list only.
    /// </summary>
    public static class AppSettingConstants
    {
        public const string IGNORE_VALUELIST_NORMALIZATIONDEFAULTS = "IGNORE_VALUELIST_NORMALIZATIONDEFAULTS";
        public const string ValueList_Normalisation_IgnoreWhitespace = "ValueList_Normalisation_IgnoreWhitespace";
        public const string ValueList_Normalisation_RemoveSpecialChars = "ValueList_Normalisation_RemoveSpecialChars";
        public const string FULLTEXTSEARCH_LENGTH = "FULLTEXTSEARCH_LENGTH";
        public const string DO_NOT_SHOW_BOOKING_DIFF_WARNING_DIALOG = "DO_NOT_SHOW_BOOKING_DIFF_WARNING_DIALOG";
    }
}
