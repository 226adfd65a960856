namespace valreza.CaptureThis.Common.Files
{
    /// <summary>
    /// The file processed type.
    /// </summary>
    public enum FileProcessedType
    {
        /// <summary>
        /// The manual processing.
        /// </summary>
        ManualProcessing,

        /// <summary>
        /// The processed by reference check.
        /// </summary>
        ProcessedByReferenceCheck,

        /// <summary>
        /// The processed by tool recognition.
        /// </summary>
        ProcessedByToolRecognition,

        /// <summary>
        /// The processed dark.
        /// </summary>
        ProcessedDark,

        /// <summary>
        /// The from completion.
        /// </summary>
        FromCompletion,

        /// <summary>
        /// The other.
        /// </summary>
        Other
    }
}
