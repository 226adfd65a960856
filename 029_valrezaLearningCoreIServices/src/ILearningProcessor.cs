/*
 * Declares the entry points that run recognition with multi-page OCR results, a profile, modes and
 * an archive id, either over a whole RecognitionDocument or, given an extra fingerprint id and
 * Field, over one field. It also declares Cleanup and separate started/completed page event pairs
 * for ordinary pages and line-item pages.
 */
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Training;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface ILearningProcessor
    {
        void Process(Profile profile, RecognitionDocument document, MultiPageResultReader ocrResults, ManagerMode mode, TrainControlMode trainControlMode, string archiveId);
        void ProcessSingleField(Profile profile, RecognitionDocument document, MultiPageResultReader ocrResults, ManagerMode mode, TrainControlMode trainControlMode, string archiveId, int fingerprintId, Field internalNameOfField);

        void Cleanup();

        event PageRecognitionCompletedEventHandler PageRecognitionCompleted;
        event PageRecognitionStartedEventHandler PageRecognitionStarted;

        event PageRecognitionCompletedEventHandler LineItemPageRecognitionCompleted;
        event PageRecognitionStartedEventHandler LineItemPageRecognitionStarted;

    }
}
