/*
 * Holds per-column word containers and decides which document pages are skipped during
 * recognition. WordsToCheckContainer maps a string key to a NormalizedWordsForColumnContainer.
 * ClearItems empties the word dictionaries of every column between runs but keeps the columns and
 * their configuration. PageSkipChecker must be initialized with counts of leading and trailing
 * pages to use, either through the constructor or through Initialize, before MustSkip is called.
 * Pages in the middle are then skipped, and a negative count turns skipping off.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.App;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.ValueLists;

namespace valreza.Learning.Core.Services.Recognition
{
    public class WordsToCheckContainer
    {
        public Dictionary<string, NormalizedWordsForColumnContainer> ColumnContainers
        {
            get { return _columnContainers; }
            set { _columnContainers = value; }
        }

        /// <summary>
        /// Fresh dictionaries are assigned instead of clearing the old ones, so references to the
        /// old dictionaries keep their contents; ColumnConfig and Initialized stay as they were.
        /// </summary>
        public void ClearItems()
        {
            foreach (NormalizedWordsForColumnContainer cont in _columnContainers.Values)
            {
                cont.OcrItems = new Dictionary<string, List<OcrItem>>();
                cont.IgnoredItems = new Dictionary<string, List<OcrItem>>();
            }
        }
        private Dictionary<string, NormalizedWordsForColumnContainer> _columnContainers = new Dictionary<string, NormalizedWordsForColumnContainer>();
    }

    public class PageSkipChecker : IPageSkipChecker
    {
        #region Properties

        public int CountOfTopPagesToUse
        {
            get { return _countOfTopPagesToUse; }
        }

        public int CountOfBottomPagesToUse
        {
            get { return _countOfBottomPagesToUse; }
        }

        public bool Initialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// MustSkip throws OperationCanceledException before Initialize has run. Pages below zero
        /// or above pageCount are always skipped.
        /// </summary>
        public bool MustSkip(int pageNoToProcess, int pageCount)
        {
            if (!Initialized)
                throw new OperationCanceledException("Initialize first!");

            if (!ShouldAnyPagesBeSkipped)
                return false;

            if (pageNoToProcess < 0)
                return true;

            if (pageNoToProcess > pageCount)
                return true;

            // A page is kept if it is within the top count, or if fewer than
            // _countOfBottomPagesToUse pages follow it. With top 2, bottom 1 and 10 pages, page 3
            // is skipped (10-3=7≥1), page 9 is skipped (1≥1), and page 10 is kept (0<1). With a
            // bottom count of 0, every page after the top count is skipped.
            if (pageNoToProcess > _countOfTopPagesToUse)
            {
                if (pageCount - pageNoToProcess >= _countOfBottomPagesToUse)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Skipping is active only when both counts are zero or more; a negative value in either
        /// one makes MustSkip keep every page.
        /// </summary>
        public bool ShouldAnyPagesBeSkipped
        {
            get
            {
                bool ret = (_countOfTopPagesToUse >= 0)
                           &&
                           (_countOfBottomPagesToUse >= 0);
                return ret;
            }
        }

        #endregion

        /// <summary>
        /// The parameterless constructor leaves the checker uninitialized, so Initialize must be
        /// called before MustSkip.
        /// </summary>
        public PageSkipChecker()
        { }

        public PageSkipChecker(
            int countOfTopPagesToUse,
            int countOfBottomPagesToUse
            )
        {
            Initialize(countOfTopPagesToUse, countOfBottomPagesToUse);
        }

        /// <summary>
        /// Initialize can be called again to replace both counts; it sets the flag that MustSkip
        /// checks.
        /// </summary>
        public void Initialize(
            int countOfTopPagesToUse,
            int countOfBottomPagesToUse)
        {
            _countOfTopPagesToUse = countOfTopPagesToUse;
            _countOfBottomPagesToUse = countOfBottomPagesToUse;

            _initialized = true;
        }

        private int _countOfTopPagesToUse;
        private int _countOfBottomPagesToUse;
        private bool _initialized;
    }
}
