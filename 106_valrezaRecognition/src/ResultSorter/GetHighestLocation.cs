/*
 * Ranks result sets by vertical position and adds location points to each result in them. Null
 * sets are dropped, empty sets go last, and the rest are ordered ascending by the smallest
 * Region.Bottom among their results. The first set in that order gets 100 times
 * PointMultiplicator, and each later set gets one even step less.
 */
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// Get the highest located resultset
    /// </summary>
    [System.Serializable]
    public class GetHighestLocation : SorterBase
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

            // OrderBy on Length == 0 puts false before true, so empty sets sort last;
            // DefaultIfEmpty makes Min yield 0 for them instead of throwing.
            var sorted = resultsArray.Where(p => p != null)
                .OrderBy(p => p.Length == 0)
                .ThenBy(
                    p => p.Select(c => c.Region.Bottom).DefaultIfEmpty().Min()
                );

            // Count runs the query; if every set was null, nothing remains and null is returned
            // without adding a detail.
            if (sorted.Count() == 0)
            {
                return null;
            }

            int results = sorted.Count();
            // Integer step: with 3 sets it is 33, so the sets earn 100, 67 and 34 before the
            // multiplier.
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
            // sorted is a deferred query, so Count and ToArray each run the sort again; the keys
            // do not read Points, so the order matches the scoring loop.
            return sorted.ToArray();
        }

        /// <summary>
        /// Class name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Get Highest";
        }
    }
}
