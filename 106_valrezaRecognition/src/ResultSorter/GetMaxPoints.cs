using System;
using valreza.CaptureThis.Common.Recognition;
using System.Linq;

namespace valreza.Recognition.ResultSorter
{
    /// <summary>
    /// Graps the result with the most points
    /// </summary>
    [Serializable]
    public class GetMaxPoints : SorterBase
    {
        /// <summary>
        /// The name of the implemented type
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Get the result with the most points";
        }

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

            // This ranks by the Points already accumulated by earlier sorters and adds no points
            // of its own.
            var sorted = resultsArray.Where(x => x != null)
                .OrderByDescending(
                    x => x.Sum(c => c.Points)
                );

            // Unlike the other sorters, an input with only null groups yields an empty array here,
            // not null.
            return sorted.ToArray();
        }
    }
}
