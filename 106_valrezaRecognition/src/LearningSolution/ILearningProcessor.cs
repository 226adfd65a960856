using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.Learning.Core.IServices.Events;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Training;

namespace valreza.Recognition.LearningSolution
{
    /// <summary>
    /// Contract for a learning-based recognition step: Process runs one captured document and its
    /// OCR results against a learned profile, and Cleanup releases the processor's resources. Page
    /// events and line item page events are separate, so a subscriber that needs both kinds of
    /// progress must attach to both pairs. The line item events reuse the same handler types as the
    /// page events, so the same handler method can serve both.
    /// </summary>
    public interface ILearningProcessor
    {
        /// <summary>
        /// Processes the specified profile.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="document">The document.</param>
        /// <param name="ocrResults">The ocr results.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="trainControlMode">The train control mode.</param>
        /// <param name="archiveId">The archive id.</param>
        void Process(Profile profile, RecognitionDocument document, MultiPageResultReader ocrResults, ManagerMode mode,
                     TrainControlMode trainControlMode, string archiveId);

        /// <summary>
        /// Cleans up the resources used by the processor.
        /// </summary>
        void Cleanup();

        /// <summary>
        /// Occurs when [page recognition completed].
        /// </summary>
        event PageRecognitionCompletedEventHandler PageRecognitionCompleted;

        /// <summary>
        /// Occurs when [page recognition started].
        /// </summary>
        event PageRecognitionStartedEventHandler PageRecognitionStarted;

        /// <summary>
        /// Occurs when [line item page recognition completed].
        /// </summary>
        event PageRecognitionCompletedEventHandler LineItemPageRecognitionCompleted;

        /// <summary>
        /// Occurs when [line item page recognition started].
        /// </summary>
        event PageRecognitionStartedEventHandler LineItemPageRecognitionStarted;
    }
}
