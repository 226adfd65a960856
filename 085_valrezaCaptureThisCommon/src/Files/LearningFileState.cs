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

        NewFile = Nothing,

        // the thumbnail states of the learning tool (156): newly inserted, to be reinforced, unknown
        Inserted = 4,
        Reinforce = 5,
        Unknown = 6
    }
}
