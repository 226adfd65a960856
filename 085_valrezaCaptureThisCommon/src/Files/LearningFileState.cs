namespace valreza.CaptureThis.Common.Files
{
    /// <summary>
    /// The learning file state.
    /// </summary>
    public enum LearningFileState
    {
        /// <summary>
        /// The trained.
        /// </summary>
        Trained,

        /// <summary>
        /// The green.
        /// </summary>
        Green,

        /// <summary>
        /// The red.
        /// </summary>
        Red,

        /// <summary>
        /// The nothing.
        /// </summary>
        Nothing,

        NewFile = Nothing
    }
}
