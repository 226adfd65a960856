using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.LineItems;

namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    /// <summary>
    /// Collects the OCR words lying mostly inside a page region, excluding regions already found.
    /// </summary>
    public class RegionForUnknownItemsChecker : IRegionForUnknownItemsChecker
    {
        /// <summary>
        /// Prüft ob eine Region leer ist und ob dort Orc erkannt wird
        /// </summary>
        /// <param name="reader">Das Dokument</param>
        /// <param name="regionToCheck">Zu prüfende Region</param>
        /// <param name="regionsToIgnore">Liste anderer Regionen welche ignoriert werden sollen wenn diese sich mit der zu prüfenden Region überschneiden</param>
        /// <returns>CheckResult</returns>
        public RegionCheckResult Check(SinglePageResultReader reader, Rectangle regionToCheck, List<Rectangle> regionsToIgnore)
        {
            if (reader == null) throw new ArgumentNullException("reader");

            // The whole page is checked: lines 0 through the line count.
            return Check(reader, regionToCheck, regionsToIgnore, 0, reader.OcrLines.Count);
        }

        /// <summary>
        /// Prüft ob eine Region leer ist und ob dort Orc erkannt wird
        /// </summary>
        /// <param name="reader">Das Dokument</param>
        /// <param name="regionToCheck">Zu prüfende Region</param>
        /// <param name="regionsToIgnore">Liste anderer Regionen welche ignoriert werden sollen wenn diese sich mit der zu prüfenden Region überschneiden</param>
        /// <param name="min">Untere Zeile ab wann geprüft werden soll</param>
        /// <param name="max">Obere Zeile bis wohin geprüft werden soll</param>
        /// <returns></returns>
        public RegionCheckResult Check(SinglePageResultReader reader, Rectangle regionToCheck, List<Rectangle> regionsToIgnore, int min, int max)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            // A null list is rejected here; pass an empty list when there is nothing to ignore.
            if (regionsToIgnore == null) throw new ArgumentNullException("regionsToIgnore");

            var result = new RegionCheckResult();
            // Without words the result comes back with an empty item list.
            if ((reader.Words != null))
            {
                // A word counts only if all of its lines fall within min to max.
                var testWords = reader.Words.Where(v => v.MinLine >= min
                                                        && v.MaxLine <= max
                                                        && v.Region.IntersectsWith(regionToCheck)
                                                        && !regionsToIgnore.ContainsRegion(v.Region) // Alle bisher gefundenen Bereiche ignorieren
                                                        && !v.Text.IsTextToIgnore()
                    );

                foreach (var word in testWords)
                {
                    // The intersection test alone admits words that barely touch the region; only
                    // those covering more than 50 percent by this measure are kept.
                    if (regionToCheck.GetIntersectionPercentage(word.Region) > 50)
                    {
                        result.OcrItemsInRegion.Add(word);
                    }
                }
            }

            return result;
        }
    }
}
