/*
 * Holds the page number, page count and file path of a page whose recognition is starting, plus a
 * local timestamp taken in the constructor; a handler answers through SkipPage, which is false by
 * default.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class PageRecognitionStartedEventArgs : EventArgs
    {
        int _currentPage;
        int _pageCount;
        string _filePath;
        DateTime _time;

        

        public PageRecognitionStartedEventArgs(int page, string filePath, int pageCount)
        {
            _currentPage = page;
            _filePath = filePath;
            _pageCount = pageCount;
            // DateTime.Now is read here, so Time reflects when this object was created; the
            // property setter can overwrite it.
            _time = DateTime.Now;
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

        /// <summary>Set by a handler to leave the page out of the recognition.</summary>
        public bool SkipPage { get; set; }
    }
}
