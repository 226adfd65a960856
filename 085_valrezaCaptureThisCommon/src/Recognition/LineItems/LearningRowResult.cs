/*
 * Collects learning results for one table row, keyed by column name, and sums, averages and checks
 * them to judge whether the row was learned well. Cells are added through AddCell, while
 * LearnedCellCount is set from outside and compared against the number of cells. IsGoodResult
 * combines these aggregates with the caller's distance thresholds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    [Obsolete("Im neuen Learning nicht mehr verwenden")]
    public class LearningRowResult
    {
        Dictionary<string, LearningCellResult> learningCellResults = new Dictionary<string, LearningCellResult>();
        private int learnedCellCount = 0;

        /// <summary>
        /// Dictionary.Add throws ArgumentException when a cell for the same column name already
        /// exists. The learned-cell counter is not changed here.
        /// </summary>
        public void AddCell(string columnName, int intersectionDistance, bool regexMatched, int headerIntersectionDistance)
        {
            LearningCellResult result = new LearningCellResult();
            result.IntersectionDistance = intersectionDistance;
            result.RegexMatched = regexMatched;

            learningCellResults.Add(columnName, result);
        }

        public Dictionary<string, LearningCellResult> LearningCellResults
        {
            get 
            {
                return learningCellResults;
            }

            set
            {
                learningCellResults = value;
            }
        }
        public int LearnedCellCount { get { return learnedCellCount; } set { learnedCellCount = value; } }
        public bool FoundAllCells
        {
            get
            {
                if (learnedCellCount == learningCellResults.Count) return true;
                return false;
            }

        }
        public int IntersectionDistance {
            get
            {
                return learningCellResults.Values.Sum(c => c.IntersectionDistance);
            }
        }
        /// <summary>
        /// Enumerable.Average throws InvalidOperationException when no cells have been added.
        /// </summary>
        public double IntersectionAverage
        {
            get 
            {
                return learningCellResults.Values.Average(c => c.IntersectionDistance );
            }
        }
        public bool AllRegexesMatched
        {
            get
            {
                if (learningCellResults.Where(c => c.Value.RegexMatched == false).Any())
                { 
                    return false;
                }
                return true;
            }
        }
        public bool AllRegexesWithOutDescitionMatched
        {
            get
            {
                // A cell keyed exactly "Description" is left out of this check, so its regex
                // result never blocks the row.
                if (learningCellResults.Where(c => c.Key != "Description" && c.Value.RegexMatched == false).Any())
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Example: distance 50 and average 10, with two cells at 30 each, give a sum of 60 and an
        /// average of 30. Both the first check and the fixed 25 check then demand that all
        /// non-Description regexes matched, and with fewer than three cells FoundAllCells must also
        /// hold. With no cells, the average evaluated for the 25 check throws.
        /// </summary>
        public bool IsGoodResult(int distance, double distanceAverage)
        {
            if (this.IntersectionDistance > distance && this.IntersectionAverage > distanceAverage)
            {
                if (!AllRegexesWithOutDescitionMatched)
                {
                    return false;
                }
            }
            
            if (learningCellResults.Count < 3)
            {
                if (!FoundAllCells)
                {
                    return false;
                }
            }

            if (IntersectionAverage > 25)
            {
                if (!AllRegexesWithOutDescitionMatched)
                {
                    return false;
                }
            }

            return true;
        }



    }
}
