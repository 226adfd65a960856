namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// The custom setting reaction type.
    /// </summary>
    public enum CustomSettingReactionType
    {
        /// <summary>
        /// The none.
        /// </summary>
        None,

        /// <summary>
        /// The delete document.
        /// </summary>
        DeleteDocument,

        /// <summary>
        /// The suspend document.
        /// </summary>
        SuspendDocument,

        /// <summary>
        /// The resume document.
        /// </summary>
        ResumeDocument,
        // used by the CI actions (136)
        Default = None,
        Aussteuern = SuspendDocument
    }
}
