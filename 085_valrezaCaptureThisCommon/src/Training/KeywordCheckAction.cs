/*
 * Reactions to a keyword check in training; the first four take 0–3 by position, so the explicit
 * values go on from 4.
 */
namespace valreza.CaptureThis.Common.Training
{
    public enum KeywordCheckAction
    {
        None,
        TrainToNewRefData,
        NoTrainingPossible,
        ReplaceExistingLearningFields,
        // used by the learning services (030)
        Cancel = 4,
        DoNotTrain = 5,
        Train = 6,
        TrainAnyway = 7,
        TrainNewKeywordFromOCRText = 8,
        TrainNewKeywordFromRegion = 9
    }
}
