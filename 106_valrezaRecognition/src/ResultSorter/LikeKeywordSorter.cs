/*
 * Keeps the account number label results that do not look like they carry extra digits. It gathers
 * every result with ArrayName "AccountNoLabel" from all groups, tests each with HasMoreDigits, and
 * returns each survivor as its own one-element group. Results with any other ArrayName are
 * dropped, so the input's grouping is not kept.
 */
using valreza.CaptureThis.Common.Recognition;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using valreza.Recognition.Static;
using System;
using System.Text.RegularExpressions;

namespace valreza.Recognition.ResultSorter
{
    [Serializable]
    class LikeKeywordSorter:SorterBase
    {
        #region Public Functions

        #region Overrides
        public override string ToString()
        {
            return "Remove like keywords with spaces and more digigts";
        }

        /// <summary>
        /// True if a space is directly followed by a digit, or if the text holds more than four
        /// digits and the linked OCR item's text contains a space. For example, "No.12345" has five
        /// digits (8 characters, 3 after removing digits, 3 &lt; 4), so it returns true when
        /// LinkedOcrItem.Text is "No.12345 x". The second test reads LinkedOcrItem, so that item
        /// must be set.
        /// </summary>
        private bool HasMoreDigits(RecognitionResult result)
        {
            if(Regex.IsMatch(result.Text, " [0-9]"))
            {
                return true;
            }
            else if((Regex.Replace(result.Text, "[0-9]", "").Length < result.Text.Length-4) && result.LinkedOcrItem.Text.IndexOf(" ") > -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The sorting routine.
        /// </summary>
        /// <param name="resultsArray"></param>
        /// <returns></returns>
        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort, null);
                return null;
            }

            if (Testmode)
            {
                AddDetail("Start sorting with results", resultsArray, null);
            }

            List<RecognitionResult> results = new List<RecognitionResult>();

            foreach (RecognitionResult[] foo in resultsArray)
            {
                var bar = foo?.Where(v => ( v != null ) && (v.ArrayName == "AccountNoLabel"));

                if (bar != null && bar.Any())
                {
                    results.AddRange(bar);
                }
            }

            List<RecognitionResult[]> newResults = new List<RecognitionResult[]>();

            foreach(RecognitionResult result in results)
            {
                if (!HasMoreDigits(result))
                {
                    newResults.Add(new RecognitionResult[] { result });
                }
            }

            // An empty array, not null, is returned when no label survives.
            return newResults.ToArray();

        }
        #endregion    // Overrides

        #endregion    // Public Functions
    }
}
