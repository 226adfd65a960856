namespace valreza.CaptureThis.Common.QA
{
    /// <summary>
    /// Set type of a QA Set.
    /// Currently only used for DMS QA to distinguish Letter paper (Recognition) and other sets than contain completion + training tests.
    /// </summary>
    public enum SetType
    {
        /// <summary>
        /// Completion or Training
        /// </summary>
        Completion = 0,

        /// <summary>
        /// Letter paper
        /// </summary>
        Recognition = 1,

        /// <summary>
        /// The line-item QS's names: the completed table (completion) and the recognized one (hot).
        /// </summary>
        completion = Completion,
        hot = Recognition
    }
}
