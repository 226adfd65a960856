using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    public static class AddressResultSelector
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (AddressResultSelector));

        public static RecognitionResult GetBestMatchingResult(IEnumerable<IOcrPage> ocrPages, ICollection<RecognitionResult> possibleResults, bool usePreferedRegionCheck, bool allowFullPageSearch = true)
        {
            // The full-page fallback only runs when the region check is on, so forcing it here
            // changes nothing when the region check is off.
            if (!usePreferedRegionCheck)
                allowFullPageSearch = true;
            
            // 1. In entsprechender Area nach erwarteter Recognition Source suchen (usePreferedRegion = true)
            RecognitionResult res;
            // Sources are tried in this order, and each call may fall back to the whole page on
            // its own. A LuceneSearch result from outside the region therefore wins over a RegEx
            // result inside it.
            res = GetBestMatchingResult(ocrPages, possibleResults, usePreferedRegionCheck,
                allowFullPageSearch, RecognitionSource.LuceneSearch);
            if (null != res)
                return res;
            res = GetBestMatchingResult(ocrPages, possibleResults, usePreferedRegionCheck,
                allowFullPageSearch, RecognitionSource.RegEx);
            if (null != res)
                return res;
            // 4. Im gesamten Dokument nach einem bestmöglichen Ergebnis suchen und liefern
            res = GetBestMatchingResult(ocrPages, possibleResults, usePreferedRegionCheck,
                allowFullPageSearch, RecognitionSource.None);

            return res;
        }

        private static RecognitionResult GetBestMatchingResult(IEnumerable<IOcrPage> ocrPages,
            ICollection<RecognitionResult> possibleResults, bool usePreferedRegionCheck,
            bool allowFullPageSearch, RecognitionSource recognitionSource)
        {
            // The expected region is fixed in absolute pixel coordinates and is not scaled to the
            // page size, so it only fits scans whose resolution matches it.
            var expectedRegion = new Rectangle(300, 2500, 5300, 2500);
            var bestMatchingResults = possibleResults
                .Where(x => !usePreferedRegionCheck || IsInSearchRegion(ocrPages, x, expectedRegion));
            if (recognitionSource != RecognitionSource.None && recognitionSource != RecognitionSource.None)
                bestMatchingResults = bestMatchingResults
                    .Where(x => x.RecognitionSource == recognitionSource);

            // Ties in score prefer the result closest to the anchor point, then the leftmost one,
            // then the lowest page number. Results with an empty region or no matching page get
            // Double.MaxValue and sort last on distance.
            var ordered = bestMatchingResults
                .OrderByDescending(x =>
                    {
                        if (null != x.LinkedOcrItem)
                        {
                            var textLength = x.LinkedOcrItem.Text != null ? x.LinkedOcrItem.Text.Length : 0;
                            // When the OCR item has no text, the result's own text length is used
                            // instead, so such results are not scored as zero.
                            if (textLength <= 0 && x.Text != null)
                            {
                                textLength = x.Text.Length;
                            }
                            var maximumPixelDistance = 1;
                            // The score is the threshold weighted by text length, and the factor
                            // of 1 leaves it unchanged. For example, a threshold of 0.5 with 20
                            // characters scores 10. A negative threshold still gives a positive
                            // score because of Math.Abs.
                            var points = Math.Abs(x.TresholdPoints*textLength*maximumPixelDistance);
                            return points;
                        }
                        // Results without a linked OCR item score 0 and sort after every scored
                        // result.
                        return 0;
                    }
                 )
                .ThenBy(x => (usePreferedRegionCheck) ? GetExpectedAddressAreaDiff(ocrPages, x) : 0)
                .ThenBy(x => (usePreferedRegionCheck) ? x.Region.Left : 0)
                .ThenBy(x => x.Page)
                .ThenBy(x => !x.Region.IsEmpty)
                .ThenByDescending(x => x.Region.Top)
                .ToList();

            bestMatchingResults = ordered;

            // The recursive call turns off the region check, so it can recurse at most one level.
            if (!bestMatchingResults.Any() & usePreferedRegionCheck & allowFullPageSearch)
            {
                _log.WarnFormat("Search in expected Region has no results!");
                var result=GetBestMatchingResult(ocrPages, possibleResults, false, true, recognitionSource);
                if(null!=result)
                {
                    _log.WarnFormat("Ergebnis von nicht erwarteter Stelle: {0}", result);
                }
                return result;
            }
            // This returns null when no candidate is left.
            var resValue = bestMatchingResults.FirstOrDefault();
            return resValue;
        }

        /// <summary>
        /// Gibt zurück, ob das RecognitionResult recognitionResultRegion in der vorgegebnen searchRegion besolls
        /// </summary>
        /// <param name="searchRegion">Das Rechteck, in dem die Recognition erwartet wird</param>
        /// <param name="recognitionResultRegion">Das Rechteck des Recognition Results</param>
        /// <param name="minCoverage">Mindestabdeckungslevel bis 1. Falls minCoverage größer 1 angegeben, wird so lange durch 10.0 geteilt, bis der Wert höchstens 1 ist. Bei mehr als 80% Abdeckung ist das Ergebnis true. Default ist 0,8</param>
        /// <returns>true wenn die Recognition in searchRegion zu mehr als minCoverage liegt, sonst false</returns>
        public static bool IsInSearchRegion(Rectangle searchRegion, Rectangle recognitionResultRegion, double minCoverage = 0.80)
        {
            var percentageFits = GetPercentageOfCoverage(searchRegion, recognitionResultRegion);

            // Values above 1 are read as percentages scaled by tens. For example, 80 becomes 8 and
            // then 0.8.
            while (minCoverage > 1.0)
            {
                minCoverage = minCoverage / 10.0;
            }
            // The comparison is strict, so coverage exactly equal to minCoverage does not count as
            // inside.
            var thisResult = percentageFits > minCoverage;
            return thisResult;
        }

        /// <summary>
        /// Gibt den Prozentsatz zurück, zu dem das RecognitionResult recognitionResultRegion in searchRegion liegt.
        /// </summary>
        /// <param name="searchRegion">Das Rechteck, in dem die Recognition erwartet wird</param>
        /// <param name="recognitionResultRegion">Das Rechteck des Recognition Ergebnisses</param>
        /// <returns>ein double mit einem Wert zwischen 0.0 und 1.0 für die Abdeckung des Recognition Ergebnisses mit der 'erwarteten' Suche.</returns>
        public static double GetPercentageOfCoverage(Rectangle searchRegion, Rectangle recognitionResultRegion)
        {
            var intersection = Rectangle.Intersect(searchRegion, recognitionResultRegion);
            var percentageFits = 0.0;
            if (intersection != Rectangle.Empty)
            {
                // Coverage is measured against the result's own area. A result lying fully inside
                // the search region gives 1.0 however large the region is.
                percentageFits = (intersection.GetArea() / (double) recognitionResultRegion.GetArea());
            }
            return percentageFits;
        }

        /// <summary>
        /// Gibt an, ob das Ergebnis im erwarteten Suchbereich ist
        /// </summary>
        public static bool IsInSearchRegion(IEnumerable<IOcrPage> ocrPages, RecognitionResult recognitionResult,
            Rectangle searchRegion)
        {
            // An empty region or an empty result rectangle never counts as inside.
            if (searchRegion == Rectangle.Empty) return false;
            if (recognitionResult.Region != System.Drawing.Rectangle.Empty)
            {

                // The page only has to exist. Its size plays no part in the coverage test.
                var ocrPage = ocrPages.FirstOrDefault(x => x.Page == recognitionResult.Page);
                if (null != ocrPage)
                {
                    var result = IsInSearchRegion(searchRegion, recognitionResult.Region);
                    return result;
                }
            }
            return false;
        }

        /// <summary>
        /// Gibt den Abstand vom Top/Left Punkt des erkannten Ergebnisses zu erwarteten Eckpunkt zurück
        /// </summary>
        public static double GetExpectedAddressAreaDiff(IEnumerable<IOcrPage> ocrPages,
            RecognitionResult recognitionResult)
        {
            if (recognitionResult.Region != System.Drawing.Rectangle.Empty)
            {
                var ocrPage = ocrPages.FirstOrDefault(x => x.Page == recognitionResult.Page);
                if (null != ocrPage)
                {
                    // The anchor point lies at one eighth of the width and one quarter of the
                    // height. On a 2480×3508 page it is at (310, 877).
                    var finalVectorHeight = ocrPage.ImageHeight/4;
                    var finalVectorWidth = ocrPage.ImageWidth/8;
                    var rect = new Rectangle(finalVectorWidth, finalVectorHeight, 1, 1);
                    var result = VectorTools.GetDifferenceVectorLenghtForTopLeft(recognitionResult.Region, rect);
                    return result;
                }
            }
            return Double.MaxValue;
        }
    }
}
