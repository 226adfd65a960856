/*
 * Gathers the match result for one key of a full-text search: per-column ColumnResult objects fed
 * by AddMatchedValues, plus counts and values derived from them. CalculateMatchedCharacterCount
 * and CalculateCompleteWordCount store their results, so they must be called after all matches are
 * added. Page, Region and OcrItem are instead recomputed on each read from MatchedOcrItems, which
 * flattens the matched OCR items of all columns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    public class FullTextRecognitionResultForKey
    {
        private Dictionary<string, ColumnResult> _columnResults = new Dictionary<string, ColumnResult>();
        private Dictionary<string, string> _columnValues = new Dictionary<string, string>();
        private List<string> _fullMatchedColumns = new List<string>();

        public FullTextRecognitionResultForKey(string key)
        {
            MatchedKey = key;
        }

        public override string ToString()
        {
            return string.Format("MatchedKey: {0}, PercentMatching: {1}", MatchedKey, PercentMatching);
        }

        public bool OneConnectedRegion { get; set; }

        public Dictionary<string, ColumnResult> ColumnResults
        {
            get { return _columnResults; }
            set { _columnResults = value; }
        }

        public string MatchedKey { get; set; }
        public int MatchedWordCount { get; set; }

        public int PercentMatching { get; set; }

        public Dictionary<string, string> ColumnValues
        {
            get { return _columnValues; }
            set { _columnValues = value; }
        }

        /// <summary>
        /// Only a column already created by AddMatchedValues takes the value; an unknown column
        /// name is ignored without error.
        /// </summary>
        public void SetFullColumnValue(string fullColumnValue, string columnName)
        {
            if (_columnResults.ContainsKey(columnName))
            {
                _columnResults[columnName].SetFullColumnValue(fullColumnValue);
            }
        }

        /// <summary>
        /// The first match for a column creates its ColumnResult, so callers need no setup step per
        /// column.
        /// </summary>
        public void AddMatchedValues(string columnName, string checkedOcrCorrectedText, List<OcrItem> matchedItemsForCheckedText)
        {
            if (!_columnResults.ContainsKey(columnName))
            {
                _columnResults.Add(columnName, new ColumnResult());
            }

            _columnResults[columnName].AddMatchedItems(checkedOcrCorrectedText, matchedItemsForCheckedText);
        }

        public int CompleteWordCount { get; set; }
        public void CalculateMatchedCharacterCount()
        {
            // The count is reset first so repeated calls do not accumulate. It sums word lengths
            // across columns, repeats included: words "ab" and "cde" give 5.
            MatchedCharacterCount = 0;
            if (_columnResults.Count == 0) return;

            foreach (var columnResult in _columnResults)
            {
                MatchedCharacterCount += columnResult.Value.MatchedWords.Sum(c => c.Length);
            }
        }

        public void CalculateCompleteWordCount()
        {
            // Each AddMatchedValues call adds one entry to MatchedWords, so a text matched twice
            // counts twice here.
            CompleteWordCount = 0;
            if (_columnResults.Count == 0) return;

            foreach (var columnResult in _columnResults)
            {
                CompleteWordCount += columnResult.Value.MatchedWords.Count;
            }
        }


        public int Page
        {
            get
            {
                // This takes the page of the first matched item with a positive page; -1 means no
                // matched item carries a page.
                var ocrItemsWithPaging = MatchedOcrItems.FirstOrDefault(x => x.Page > 0);
                return ocrItemsWithPaging != null ? ocrItemsWithPaging.Page : -1;
            }
        }

        public Rectangle Region
        {
            get
            {
                // Any exception while building the bounding rectangle yields Rectangle.Empty
                // instead of propagating to the caller.
                try
                {
                    var items = MatchedOcrItems;
                    return items.ToRectangle();
                }
                catch (Exception)
                {
                    return Rectangle.Empty;
                }
                
            }
        }

        public IEnumerable<OcrItem> MatchedOcrItems
        {
            get
            {
                // Null column results, null item maps and null item lists are skipped, and items
                // with an empty region are dropped, so Page, Region and OcrItem only see placed
                // items.
                return _columnResults.Values
                                     .Where(x => x != null && x.MatchedItems != null)
                                     .SelectMany(x => x.MatchedItems.Values)
                                     .Where(y => y != null)
                                     .SelectMany(b => b)
                                     .Where(z => z.Region != Rectangle.Empty);
            }
        }

        public bool CheckRunComplete { get; set; }

        public int MatchedCharacterCount { get; set; }

        public List<string> FullMatchedColumns
        {
            get { return _fullMatchedColumns; }
            set { _fullMatchedColumns = value; }
        }

        public AddressAnalyzeResult AddressAnalyzeResult { get; set; }

        public OcrItem OcrItem
        {
            get
            {
                // First throws when the connected sequence is empty, unlike Page and Region, which
                // fall back to default values.
                var connectedItems = MatchedOcrItems.ConnectItems();
                return connectedItems.First();
            }
        }

        public IValueRow ValueRow { get; set; }
    }
}
