/*
 * Ranks groups of recognition results by how close their average position lies to a target line,
 * given as a percentage of the page height and/or width. Each non-null group gets a distance in
 * percentage points, and the groups are reordered nearest first. Every result in a group then
 * receives (100 minus distance) times PointMultiplicator as its points. Optionally, a group close
 * enough to the line is passed to the configured improvement, and the first success ends sorting
 * with that group alone. Dimension must be set beforehand, or the method returns null.
 */
using System;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Improvements;
using valreza.Recognition.ResultSorter;

namespace valreza.Recognition.Recognition.ResultSorter
{
    [Serializable]
    public class GetNearestToLine : SorterBase, IResultSorter, IRecognitionObject
    {
        [SerializeToScript]
        public bool TryQueryResult
        {
            get { return tryQueryResult; }
            set { tryQueryResult = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "Average", 0)]
        public int MinAverage
        {
            get { return minAverage; }
            set { minAverage = value; }
        }

        public override RecognitionResult[][] SortResults(RecognitionResult[][] resultsArray)
        {
            // The no-results detail is recorded even outside test mode.
            if (resultsArray == null || resultsArray.Length == 0)
            {
                AddDetail(StaticVariables.NoResultsToSort);
                return null;
            }
            if (Testmode)
                AddDetail("Start sorting with results", resultsArray);

            int imageHeight = 1;
            int imageWidth = 1;

            int[] horizontalAverages = null;
            int[] verticalAverages = null;

            if (Dimension == null)
                return null;

            if (resultsArray != null && resultsArray.Length > 0)
            {
                imageHeight = Dimension.ImageHeight;
                imageWidth = Dimension.ImageWidth;
            }
            else return null;

            var pointsArray = resultsArray.Where(x => x != null).ToArray();

            int[] percentage = null;

            if (percentHorizontal != 0)
            {
                // Integer arithmetic in this order: average Bottom, then percent of image height,
                // then distance. Example: bottoms 500 and 520 on a 1000-high image average 510,
                // which is 51 percent; with PercentHorizontal 50 the distance is 1.
                horizontalAverages = pointsArray.Select(c => Math.Abs(percentHorizontal - c.Sum(x => x.Region.Bottom) / c.Length * 100 / imageHeight)).ToArray();
            }
            if (percentVertical != 0)
            {
                // Vertical distance works the same way on the average Left edge against the image
                // width.
                verticalAverages = pointsArray.Select(c => Math.Abs(percentVertical - c.Sum(x => x.Region.Left) / c.Length * 100 / imageWidth)).ToArray();
            }

            if (horizontalAverages != null && verticalAverages != null)
            {
                // With both targets set the two distances are added, so a group's distance can be
                // about twice as large.
                percentage = verticalAverages.Select((n, i) => n + horizontalAverages[i]).ToArray();
            }
            else if (verticalAverages != null)
            {
                percentage = verticalAverages;
            }
            else if (horizontalAverages != null)
            {
                percentage = horizontalAverages;
            }
            else
            {
                // A target of 0 switches its axis off; with both at 0 the filtered groups are
                // returned without any points.
                return pointsArray;
            }

            // Reorders the groups by ascending distance, keeping each group paired with its
            // distance.
            Array.Sort(percentage, pointsArray);
            Array.Sort(percentage);

            int pos = 0;
            foreach (RecognitionResult[] lines in pointsArray)
            {
                // Points are assigned, not added, replacing any score earlier sorters gave;
                // distance 1 yields 99 times PointMultiplicator.
                var points = (100 - percentage[pos] ) * PointMultiplicator;

                foreach (RecognitionResult line in lines)
                {
                    line.Points = points;
                }

                // if point average is near, then try to get nearer with better improvment
                if (tryQueryResult && percentage[pos] <= minAverage && Improvement != null)
                {
                    ((IImprove)Improvement).DataConnections = this.DataConnections;
                    // Groups are visited nearest first, so improvement is tried on the closest
                    // qualifying groups; a success returns that group alone, otherwise scoring
                    // goes on.
                    var result = Improve(lines);
                    if (result.Succeed == true)
                        return new RecognitionResult[][] { lines };
                }
                pos++;
            }

            return pointsArray;
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "Percentage Horizontal", 0)]
        public int PercentHorizontal
        {
            get { return percentHorizontal; }
            set { percentHorizontal = value; }
        }
        int percentHorizontal;

        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "Percentage Vertical", 0)]
        public int PercentVertical
        {
            get { return percentVertical; }
            set { percentVertical = value; }
        }
        int percentVertical;

        private bool tryQueryResult = false;
        /// <summary>
        /// Default 5: only groups within five percentage points of the target are offered for
        /// improvement.
        /// </summary>
        private int minAverage = 5;

        public override string ToString()
        {
            return "Near to Lines";
        }
    }
}
