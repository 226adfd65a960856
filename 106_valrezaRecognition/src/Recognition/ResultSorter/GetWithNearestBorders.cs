/*
 * Scores groups of results by how tightly their members sit together. By default groups are
 * ordered by the gap between the rightmost left edge and the leftmost right edge. With Horizontal
 * set, the gap is between the lowest top edge and the highest bottom edge. Earlier groups receive
 * more points. Points are added to each result's existing score, so they combine with those from
 * other sorters.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.ResultSorter;

namespace valreza.Recognition.Recognition.ResultSorter
{
    [Serializable]
    public class GetWithNearestBorders : SorterBase
    {
        public override String ToString()
        {
            return "GetWithNearestBorders";
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Horizontal:", 0)]
        public bool Horizontal
        {
            get { return horizontal; }
            set { horizontal = value; }
        }
        private bool horizontal = false;

        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort);
                return null;
            }
            if (Testmode)
                AddDetail("Start sorting with results", resultsArray);

            if (horizontal == false)
            {
                // Example: members spanning x 100..200 and 250..400 give 250 - 200 = 50;
                // overlapping members give a negative gap and rank even earlier.
                var pointsArray = (from c in resultsArray.Where(c => c != null)
                                   orderby c.Max(x => x.Region.Left) - c.Min(x => x.Region.Right)
                                   select c);

                // Returning here also keeps 100 / count below from dividing by zero.
                if (pointsArray.Count() == 0)
                    return null;

                int count = pointsArray.Count();
                // Example: three groups give a step of 33, so the groups get 100, 67 and 34 times
                // PointMultiplicator.
                int multiplicator = 100 / (count);

                int pos = 0;
                foreach (RecognitionResult[] resultParentList in pointsArray)
                {
                    foreach (RecognitionResult result in resultParentList)
                    {
                        result.Points += (100 - (multiplicator * pos)) * PointMultiplicator;
                    }
                    pos++;
                }
                return pointsArray.ToArray();
            }
            else
            {
                // Same ranking on vertical edges: the largest Top minus the smallest Bottom.
                var pointsArray = (from c in resultsArray.Where(c => c != null)
                                   orderby c.Max(x => x.Region.Top) - c.Min(x => x.Region.Bottom)
                                   select c);

                if (pointsArray.Count() == 0)
                    return null;

                int count = pointsArray.Count();
                int multiplicator = 100 / (count);

                int pos = 0;
                foreach (RecognitionResult[] resultParentList in pointsArray)
                {
                    foreach (RecognitionResult result in resultParentList)
                    {
                        result.Points += (100 - (multiplicator * pos)) * PointMultiplicator;
                    }
                    pos++;
                }
                return pointsArray.ToArray();
            }
        }
    }
}
