namespace valreza.CaptureThis.Common.Training
{
    /// <summary>
    /// None is 0 and is the default action.
    /// </summary>
    public enum KeywordCheckAction
    {
        None,
        TrainToNewRefData,
        NoTrainingPossible,
        ReplaceExistingLearningFields,
        AcceptRecognizedValue = None,
    }
}
