/*
 * Collects, for one column, the OCR items that matched each checked text and the list of those
 * texts, next to counters and values that other code fills in. AddMatchedItems grows both
 * collections together, while the counters are only set from outside.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    public class ColumnResult
    {
        private Dictionary<string, List<OcrItem>> _matchedItems = new Dictionary<string, List<OcrItem>>();
        private List<string> _matchedWords = new List<string>();

        public Dictionary<string, List<OcrItem>> MatchedItems
        {
            get { return _matchedItems; }
            set { _matchedItems = value; }
        }

        public List<string> MatchedWords
        {
            get { return _matchedWords; }
            set { _matchedWords = value; }
        }

        public bool AllWordsFromDatabaseFound { get; set; }

        public int MatchedWordsCount { get; set; }
        public int MatchedWordsCountWordsDistinct { get; set; }
        public int MatchedCharacterCount { get; set; }
        public int MatchingPercent { get; set; }

        public string ColumnValue { get; set; }

        public void SetFullColumnValue(string fullColumnValue)
        {
            ColumnValue = fullColumnValue;
        }

        public void AddMatchedItems(string checkedOcrCorrectedText, List<OcrItem> matchedItemsForCheckedText)
        {
            // A repeated text shares one dictionary entry whose item list keeps growing, but
            // MatchedWords gets the text again on every call. Adding "abc" twice therefore gives
            // one key and two words, so MatchedWords.Count can exceed MatchedItems.Count.
            if (!_matchedItems.ContainsKey(checkedOcrCorrectedText))
            {
                _matchedItems.Add(checkedOcrCorrectedText, new List<OcrItem>());
            }

            _matchedItems[checkedOcrCorrectedText].AddRange(matchedItemsForCheckedText);
            _matchedWords.Add(checkedOcrCorrectedText);
        }

        public string MatchedTextBeforeDetailSearch { get; set; }
    }
}
