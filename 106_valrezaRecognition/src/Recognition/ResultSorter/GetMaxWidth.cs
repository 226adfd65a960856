/*
 * Ranks groups of recognition results by horizontal span, from each group's leftmost Left to its
 * rightmost Right, widest first. It then adds rank-based points to every item. Null groups are
 * ignored, and null is returned when none are left.
 */
using System;
using System.Linq;

using valreza.Recognition.ResultSorter;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.Recognition.ResultSorter
{
    [Serializable]
    public class GetMaxWidth : SorterBase
    {
        /// <summary>
        /// Sorts the specified results.
        /// </summary>
        /// <param name="resultsArray">An Array with arrays of recognitionresults that are presorted by the main recognition object.</param>
        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort);
                return null;
            }

            if (Testmode) { AddDetail("Start sorting with results", resultsArray); }

            IOrderedEnumerable<RecognitionResult[]> results = resultsArray.Where(c => c != null).OrderByDescending(c => c.Max(x => x.Region.Right) - c.Min(x => x.Region.Left));
            if (results.Count() == 0) return null;

            int arrayCount = results.Count();
            // Integer division sets the step: with 3 groups it is 33, so items gain 100, 67 and 34
            // times PointMultiplicator. With more than 100 groups the step is 0 and every group
            // gains 100.
            int totalDivider = 100 / arrayCount;
            int pointCounter = 0;
            foreach (RecognitionResult[] collection in results)
            {
                foreach (RecognitionResult result in collection)
                {
                    result.Points = result.Points + ((100 - totalDivider * pointCounter) * PointMultiplicator);
                }
                pointCounter++;
            }

            return results.ToArray();
        }

        public override string ToString()
        {
            return "Max Width for the complete result region";
        }
    }
}
