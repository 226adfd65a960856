/*
 * Ranks every non-null result set by the total text length of its results, longest first, and adds
 * location points by rank. Only null sets are filtered out, so empty sets stay in with a sum of 0
 * and rank no higher than any set that has text.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// Get the highest length of a single recoginition
    /// </summary>
    [Serializable]
    public class GetMaxLengthSingle : SorterBase
    {
        /// <summary>
        /// Sort the input resultsArray
        /// </summary>
        /// <param name="resultsArray">unsorted array of resultsets</param>
        /// <returns></returns>
        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort);
                return null;
            }
            if (Testmode)
                AddDetail("Start sorting with results", resultsArray);

            // Sum counts characters across all results of a set, so several short texts can
            // outrank one long one, for example 4+4+4=12 beats a single 10.
            var sorted = resultsArray.Where(p => p != null)
                .OrderByDescending(
                    p => p.Sum(c => c.Text.Length)
                );

            if (sorted.Count() == 0)
            {
                return null;
            }

            int results = sorted.Count();
            // Integer division: 6 sets give a step of 16, so the last set earns 100 - 80 = 20.
            int pointsLocation = 100 / results;
            int positionLocation = 0;

            foreach (RecognitionResult[] x in sorted)
            {
                foreach (RecognitionResult y in x)
                {
                    y.Points += (100 - pointsLocation * positionLocation) * PointMultiplicator;
                }
                // The rank advances for empty sets as well, so they still push every later set
                // down one step.
                positionLocation += 1;
            }
            return sorted.ToArray();
        }

        
        /// <summary>
        /// Class name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Max Length for all single results";
        }
    }
}
