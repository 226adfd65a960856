/*
 * Ranks non-null result sets by the summed Region.Width of all their results, widest first, and
 * adds location points by rank. The first set gets 100 times PointMultiplicator, and each later
 * set drops by 100 divided by the number of sets.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// Get the widest overall location
    /// </summary>
    [Serializable]
    public class GetMaxWidthAllSingleResults : SorterBase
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

            // Widths are added, not maxed, so three 30-wide results (90) rank above one 80-wide
            // result; empty sets sum to 0.
            var sorted = resultsArray.Where(c => c != null)
                .OrderByDescending(
                    c => c.Sum(x => x.Region.Width)
                );

            if (sorted.Count() == 0)
            {
                return null;
            }

            int results = sorted.Count();
            // With more than 100 sets the step becomes 0, and every set receives the full 100
            // points.
            int pointsLocation = 100 / results;
            int positionLocation = 0;

            foreach (RecognitionResult[] x in sorted)
            {
                foreach (RecognitionResult y in x)
                {
                    y.Points += (100 - pointsLocation * positionLocation) * PointMultiplicator;
                }
                positionLocation += 1;
            }
            // The deferred query is sorted again here; widths are not changed by scoring, so the
            // order stays the same.
            return sorted.ToArray();
        }

        /// <summary>
        /// Class name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Max Width for all single results";
        }
    }
}
