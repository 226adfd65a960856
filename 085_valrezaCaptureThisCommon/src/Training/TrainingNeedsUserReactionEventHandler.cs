namespace valreza.CaptureThis.Common.Training
{
    /// <summary>
    /// Event signature raised when a training needs a user's reaction.
    /// </summary>
    public delegate void TrainingNeedsUserReactionEventHandler(object sender, TrainingNeedsUserReactionEventArgs e);
}
