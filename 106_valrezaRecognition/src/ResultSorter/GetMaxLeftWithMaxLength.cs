/*
 * Keeps only the result sets whose first result's linked OCR item has the smallest Region.Left,
 * then ranks them by their longest single text and adds location points. Only the first result of
 * each set decides whether the set survives, and all sets tied on that exact left edge are kept.
 * Null or empty sets are never scored.
 */
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// Get the most left row with the sentence with the most words/characters
    /// </summary>
    [System.Serializable]
    class GetMaxLeftWithMaxLength : SorterBase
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

            // The nullable Min yields null when no set has a first result, so nothing matches the
            // filter below and null is returned.
            int? left = resultsArray.Where(x => x != null && x.ElementAtOrDefault(0) != null).Min(x => (int?)x.ElementAt(0).LinkedOcrItem.Region.Left);

            // Equality is exact: a set whose left edge is even one unit larger is dropped, not
            // ranked lower.
            var sorted = resultsArray.Where(c => c != null && c.ElementAtOrDefault(0) != null && c.ElementAtOrDefault(0).LinkedOcrItem.Region.Left == left)
                .OrderByDescending(
                    c => c.Max(x => x.Text.Length)
                );

            if (sorted.Count() == 0)
            {
                return null;
            }

            int results = sorted.Count();
            // With 4 kept sets the step is 25, giving 100, 75, 50 and 25 before
            // PointMultiplicator.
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
            return sorted.ToArray();
        }

        /// <summary>
        /// Class name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Get max left with max length";
        }
    }
}
