/*
 * Per QA level and recognition source, these methods decide whether completion highlights a
 * field's text, whether it applies correction, and which DarkStatus its text is shown with.
 */
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Entities.QA
{
    public interface ICompletionAndTrainingSettingContainer
    {
        bool HighlightTextInCompletion(QALevel qaLevel, bool b, RecognitionSource recognitionSource);

        bool UseCompletionCorrection(QALevel qaLevel, RecognitionSource recognitionSource, bool dark);

        DarkStatus ShowTextInCompletion(QALevel qaLevel, bool safe, bool dark, RecognitionSource recognitionSource);
    }
}
