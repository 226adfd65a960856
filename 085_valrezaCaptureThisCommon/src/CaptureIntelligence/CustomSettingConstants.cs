namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// This class contains constants for accessing the
    /// correct value in the CaptureisCustomSetting-Table.
    /// </summary>
    public static class CustomSettingConstants
    {
        /// <summary>
        /// Refers to the CaptureisCustomSetting-Entry,
        /// that's also stored in the
        /// DocumentAnalysisAndClassificationConfiguration.
        /// </summary>
        public static string PostRecognition = "PostRecognition";
    }
}
