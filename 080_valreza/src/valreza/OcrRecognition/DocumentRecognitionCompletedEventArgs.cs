/*
 * Event data for a finished document recognition: the caller supplies the file path, page count
 * and elapsed milliseconds, and all of them are read-only afterwards.
 */
namespace valreza.OcrRecognition
{
    using System;

    public class DocumentRecognitionCompletedEventArgs : EventArgs
    {
        private readonly long _elapsedMilliseconds;
        private readonly string _filePath;
        private readonly int _pageCount;
        private readonly DateTime _timeOfDocumentCompleted;

        public DocumentRecognitionCompletedEventArgs(string filePath, int pageCount, long elapsedMilliseconds)
        {
            _filePath = filePath;
            _pageCount = pageCount;
            // The completion time is not passed in; it is read from the local clock when the event
            // data is constructed.
            _timeOfDocumentCompleted = DateTime.Now;
            _elapsedMilliseconds = elapsedMilliseconds;
        }

        public long ElapsedMilliseconds
        {
            get { return _elapsedMilliseconds; }
        }

        public int PageCount
        {
            get { return _pageCount; }
        }

        public string FilePath
        {
            get { return _filePath; }
        }
        public DateTime TimeOfDocumentCompleted
        {
            get { return _timeOfDocumentCompleted; }
        }
    }
}
