/*
 * Defines the contract for a queue-driven background line-item recognizer: callers enqueue archive
 * ids with a priority, start or stop processing, and observe completed documents.
 */
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.LearningSolution
{
    public interface IBackgroundRecognitionWorkerForLineItems
    {
        void AddToQueue(string archiveId, valreza.CaptureThis.Common.Recognition.RecognitionSource recognitionSource, int priority);

        void Start();
        void Stop(bool join);

        bool IsRunning { get; }

        event DocumentRecognizedEventHandler DocumentRecognized;
    }
}
