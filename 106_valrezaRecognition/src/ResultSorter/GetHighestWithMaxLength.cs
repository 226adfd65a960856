/*
 * Keeps only the result sets whose first result lies on the smallest OCR line number, then ranks
 * them by their longest single text and adds location points. Only LinkedOcrItem.Line of each
 * set's first result decides whether the set survives, so other results in a set do not matter for
 * that. Scoring uses the same 100-point scale as the other sorters here, multiplied by
 * PointMultiplicator.
 */
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// Get the highest row with the sentence with the most words/characters
    /// </summary>
    [System.Serializable]
    class GetHighestWithMaxLength : SorterBase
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

            // The cast to int? makes Min return null instead of throwing when no set has a first
            // result; no set then equals line, and the method returns null.
            int? line = resultsArray.Where(x => x != null && x.ElementAtOrDefault(0) != null).Min(x => (int?)x.ElementAt(0).LinkedOcrItem.Line);
            
            // Sets tied on that line are ordered by the largest Text.Length of any of their
            // results, longest first.
            var sorted = resultsArray.Where(c => c != null && c.ElementAtOrDefault(0) != null && c.ElementAtOrDefault(0).LinkedOcrItem.Line == line)
                .OrderByDescending(
                    c => c.Max(x => x.Text.Length)
                );

            if (sorted.Count() == 0)
            {
                return null;
            }

            int results = sorted.Count();
            // For example, 2 surviving sets give a step of 50, so they earn 100 and 50 before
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
            return "Get Highest with max length";
        }
    }
}
