/*
 * Event data for a finished page: the page number, page count, file path and elapsed milliseconds
 * passed in, plus a timestamp taken when the object is built. All five values sit in private
 * fields behind read-write properties.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class PageRecognitionCompletedEventArgs : EventArgs
    {
        long _elapsedMilliseconds;
        int _currentPage;
        int _pageCount;
        string _filePath;
        DateTime _time;


        
        public PageRecognitionCompletedEventArgs(int page, string filePath, int pageCount, long elapsedMilliseconds)
        {
            _currentPage = page;
            _filePath = filePath;
            _pageCount = pageCount;
            // Read with DateTime.Now, so this is the local time at which the event data was
            // created, not a value the caller supplies.
            _time = DateTime.Now;
            _elapsedMilliseconds = elapsedMilliseconds;
        }

        public long ElapsedMilliseconds
        {
            get { return _elapsedMilliseconds; }
            set { _elapsedMilliseconds = value; }
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; }
        }

        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public DateTime Time
        {
            get { return _time; }
            set { _time = value; }
        }
    }
}
