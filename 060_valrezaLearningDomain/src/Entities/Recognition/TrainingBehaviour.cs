namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// Indicates how a FieldDefinitions should be processed at training.
    /// </summary>
    public enum TrainingBehaviour
    {
        /// <summary>
        /// regular field that can be trained
        /// </summary>
        Trainable = 0,

        /// <summary>
        /// is not explicitly trained
        /// </summary>
        NotTrainable = 1,

        /// <summary>
        /// not even displayed, it is used if trained by the corresponding fields
        /// </summary>
        Hidden = 2
    }
}
