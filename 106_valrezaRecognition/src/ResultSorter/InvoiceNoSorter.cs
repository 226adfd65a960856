/*
 * Chooses the single result group that holds the most plausible invoice number. It gathers every
 * result with ItemName "InvoiceNo" from all groups, orders them widest region first, and returns
 * the group of the first one whose text is either 7 to 30 digits or two runs of 4 to 10 digits
 * around a slash. Groups are located and nulled by reference equality on the result instance. When
 * no candidate matches a pattern, GetFirstNotNull collects the candidates again from the groups
 * still present and returns the widest one's group.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// This sorter checks the invoice number if it is valid with a regular expression,
    /// if the regulare expression fails the results are set to null
    /// </summary>
    [Serializable]
    public class InvoiceNoSorter : SorterBase
    {
        #region Public Functions

        #region Constructor

        /// <summary>
        /// The default constructor of the sorter. It inits the class and sets the default
        /// values
        /// </summary>
        public InvoiceNoSorter()
            : base()
        {
            ;

        }

        #endregion    // Constructor

        #region Overrides

        /// <summary>
        /// Display name shown for this sorter.
        /// </summary>
        public override string ToString()
        {
            return "Invoice Number Sorter";
        }

        /// <summary>
        /// The sorting function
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

            // Results are gathered flat but keep their object identity, so GetResultArray and
            // SetResultToNull can find the owning group again by reference.
            List<RecognitionResult> results = new List<RecognitionResult>();

            foreach (RecognitionResult[] foo in resultsArray)
            {
                var bar = foo?.Where(v => (v != null) && (v.ItemName == "InvoiceNo"));

                if(bar != null && bar.Any())
                {
                    results.AddRange(bar);
                }
            }

            // With no invoice number candidates, the input is returned unchanged.
            if (results.Count == 0) return resultsArray;

            var resultall = results.OrderByDescending(v => v.Region.Width);
            for( int c=0; c < resultall.Count(); c++)
            {
                var result = resultall.ElementAt(c);

                // For example, "1234567" matches and returns at once. "123456" has only six digits
                // and falls through to the next pattern.
                if (Regex.IsMatch(result.Text, @"^\d{7,30}$"))
                {
                    return GetResultArray(result, resultsArray);
                }

                // For example, "1234/5678" and "1234 / 56789" match. Spaces are allowed only
                // directly around the slash.
                if (Regex.IsMatch(result.Text, @"^\d{4,10}( )?\/( )?\d{4,10}$"))
                {
                    return GetResultArray(result, resultsArray);
                }

                //if the last string is a single letter e.g. a or it is wrong figuered out
                if (resultall.Count() > 1 && Regex.IsMatch(result.Text, @"( )[a-z]{1,5}$"))
                {
                    SetResultToNull(result, resultsArray);
                }
            }

            //if everything is wrong take the first
            return GetFirstNotNull(resultsArray);
        }

        /// <summary>
        /// Nulls every group that contains this exact instance. The inner scan stops at the first
        /// hit, but the outer loop still visits all groups.
        /// </summary>
        private void SetResultToNull(RecognitionResult result, RecognitionResult[][] resultsArray)
        {
            for(int c= 0; c < resultsArray.Length; c++)
            {
                RecognitionResult[] results = resultsArray[c];
                if (results != null)
                {
                    for (int j = 0; j < results.Length; j++)
                    {
                        if (results[j] == result)
                        {
                            resultsArray[c] = null;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same candidate collection as SortResults, but groups nulled by SetResultToNull are no
        /// longer seen, so a rejected candidate cannot be chosen.
        /// </summary>
        private RecognitionResult[][] GetFirstNotNull(RecognitionResult[][] resultsArray)
        {
            List<RecognitionResult> results = new List<RecognitionResult>();

            foreach (RecognitionResult[] foo in resultsArray)
            {
                var bar = foo?.Where(v => (v != null) && (v.ItemName == "InvoiceNo"));

                if (bar != null && bar.Any())
                {
                    results.AddRange(bar);
                }
            }

            // No candidates survive, so the array is returned as is and may contain null groups.
            if (results.Count == 0) return resultsArray;

            var resultall = results.OrderByDescending(v => v.Region.Width);
           
            // results is non-empty here, so index 0 is always the widest remaining candidate.
            var result = resultall.ElementAt(0);

            if (result != null)
            {
                return GetResultArray(result, resultsArray);
            }
            else return null;
        }

        /// <summary>
        /// Wraps the first group that contains the given instance in a new one-group array. Returns
        /// null if no group holds it.
        /// </summary>
        private RecognitionResult[][] GetResultArray(RecognitionResult result, RecognitionResult[][] resultsArray)
        {
            foreach (RecognitionResult[] results in resultsArray)
            {
                if (results != null)
                {
                    foreach (RecognitionResult res in results)
                    {
                        if ( res == result)
                        {
                            return new RecognitionResult[][] { results };

                        }
                    }
                }
            }
            return null;
        }

        #endregion    // Overrides

        #endregion    // Public Functions
    }
}
