namespace valreza.LearningTool
{
    /// <summary>
    /// Raised when the learning range changes.
    /// </summary>
    public delegate void LearningRangeChangedEventHandler(object sender, LearningRangeChangedEventArgs e);
}
