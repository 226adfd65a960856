using System;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Entities.QA
{
    [Serializable]
    public class CompletionAndTrainingSettingContainer
    {
        /// <summary>
        /// Behaviour of the field's value lists in completion (bitmask).
        /// </summary>
        public ValueListBehavior ValueListBehavior { get; set; }

        /// <summary>
        /// Whether a value found by the given source is shown as text in training: always, unless
        /// the field's QA level says that the field is never recognized.
        /// </summary>
        public bool ShowTextInTraining(QALevel qaLevel, RecognitionSource recognitionSource)
        {
            return qaLevel == null || qaLevel.StatusDark != DarkStatus.RecognizeNever;
        }
    }
}
