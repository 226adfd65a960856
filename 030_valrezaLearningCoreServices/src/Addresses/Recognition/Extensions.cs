using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.Recognition.ImproveAndNormalize;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Extension helpers used by region recognition: fuzzy field wrapping, joining OCR words along
    /// a line, and text lookup over OCR items.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        ///     Konvertiere in eine FuzzyTresholdField
        /// </summary>
        /// <param name="fuzzyImprovementField"></param>
        /// <param name="treshold"></param>
        /// <param name="checkEndsWith"></param>
        /// <returns></returns>
        public static FuzzyTresholdField ToTretholdField(this FuzzyImprovementField fuzzyImprovementField, int treshold, bool checkEndsWith = false)
        {
            // Only copies the three arguments across; the linked field is held by reference, not
            // cloned.
            var result = new FuzzyTresholdField();
            result.LinkedField = fuzzyImprovementField;
            result.Treshold = treshold;
            result.CheckEndsWith = checkEndsWith;
            return result;
        }

        /// <summary>
        ///     Erweitert den OCR-Item rechts (falls nicht erkannt) bis zum maximalen angegebenen Wert (falls 0, dann nicht
        ///     beachten) maxRightBorder
        ///     wenn es rechts von PK-Item (yx) liegt,
        ///     dann bilde es ein neues OcrItem (yx)
        /// </summary>
        /// <param name="sourceOcrItem"></param>
        /// <param name="reader"></param>
        /// <param name="maxRightBorder"></param>
        /// <param name="ignoreRecognized"></param>
        /// <returns>
        ///     Ergebnis-OcrItem. Wenn keine Änderung stattgefunden hat, wird die Referenz auf sourceOcrItem zurückgegeben.
        /// </returns>
        public static OcrItem FillRight(this OcrItem sourceOcrItem, SinglePageResultReader reader, int maxRightBorder, bool ignoreRecognized = true)
        {
            // With no line found for the item's line number, nothing is joined and the source item
            // is returned unchanged.
            var line = reader.GetLine(sourceOcrItem.Line);
            if (line != null)
            {
                var sourceOcrItemText = sourceOcrItem.Text;
                var newRegion = sourceOcrItem.Region;
                var newInnerItems = sourceOcrItem.InnerItems.ToList();

                // Words left of or touching this border are skipped; if the item has no inner
                // items on its own line the border is 0 and every word on the line is a candidate.
                var right = sourceOcrItem.GetRightBorder();

                // The loop relies on the line's inner items already being in left-to-right order;
                // the filter keeps that order and does not sort.
                var sourceLineItemsGrouped = line.InnerItems
                    .Where(v => v.Region.Left > right);

                var needNewOcrItem = false;
                OcrItem currentOcrItem = sourceOcrItem;

                foreach (var itemRight in sourceLineItemsGrouped)
                {
                    // A recognised word ends the run instead of being skipped, so no word is
                    // joined across it.
                    if (itemRight.Recognized && ignoreRecognized)
                    {
                        break;
                    }

                    // A maxRightBorder of 0 or below disables this limit; otherwise the first word
                    // whose right edge passes it ends the run.
                    if (maxRightBorder > 0 && itemRight.Region.Right > maxRightBorder)
                    {
                        break;
                    }

                    // The gap is measured from the last word joined, not from the source item, so
                    // each word must be near its left neighbour for the chain to keep going.
                    if (!currentOcrItem.Region.CheckWordGroupDistance(itemRight.Region))
                    {
                        break;
                    }

                    needNewOcrItem = true;
                    // Bild eins daraus machen
                    newInnerItems.Add(itemRight);
                    // The region grows to enclose each joined word, so it ends as the bounding box
                    // of the source and all joined words.
                    newRegion = newRegion.ConnectRectangle(itemRight.Region);
                    // Texts are joined with a single space, e.g. "Muster" plus "GmbH" gives
                    // "Muster GmbH".
                    sourceOcrItemText += " " + itemRight.Text;
                    currentOcrItem = itemRight;
                } // foreach (var itemRight in sourceLineItemsGrouped)

                // A new item is built only if at least one word was joined; callers can compare
                // references to see whether anything changed.
                if (needNewOcrItem)
                {
                    var result = new OcrItem();
                    result.Line = sourceOcrItem.Line;
                    result.Page = sourceOcrItem.Page;
                    result.InnerItems = newInnerItems;
                    result.Text = sourceOcrItemText;

                    result.Region = newRegion;

                    // als erkannt markieren, damit kein noch ein Trennung und Erweiterung erfolgen kann
                    result.Recognized = true;
                    return result;
                }
            }

            // The same instance is returned when nothing was joined, so changes to the result also
            // change the source.
            return sourceOcrItem;
        }

        /// <summary>
        ///     Liefert den rechten Rand des letzten inneren Items auf derselben Zeile (sonst 0)
        /// </summary>
        public static int GetRightBorder(this OcrItem item)
        {
            // A null item, null inner items, or no inner item on the item's own line all give 0,
            // which FillRight reads as "no left limit".
            if (item != null)
            {
                if (item.InnerItems != null)
                {
                    var innerItems = item.InnerItems.Where(v => v.Line == item.Line);
                    if (innerItems.Any())
                    {
                        // Takes the last matching item in list order, not the one with the largest
                        // right edge.
                        var lastInnerItem = innerItems.Last();
                        return lastInnerItem.Region.Right;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        ///     Suche Items die text beinhalten.
        /// </summary>
        public static System.Collections.Generic.List<OcrItem> GetItemsForText(this System.Collections.Generic.IEnumerable<OcrItem> items, string text)
        {
            // Null items, blank text or an empty sequence each give a new empty list, never null.
            if (items == null)
            {
                return new System.Collections.Generic.List<OcrItem>();
            }

            if (string.IsNullOrWhiteSpace(text))
            {
                return new System.Collections.Generic.List<OcrItem>();
            }

            if (!items.Any())
            {
                return new System.Collections.Generic.List<OcrItem>();
            }

            // absoluten Treffer suchen
            var absoluteItems = items.Where(c => c.Text == text).ToList();
            // Exact matches take priority: if any exist, substring matches are not returned at
            // all.
            if (absoluteItems.Count > 0)
            {
                return absoluteItems;
            }

            // aproj. Treffer suchen
            var approjItems = items.Where(c => c.Text.IndexOf(text, System.StringComparison.Ordinal) > -1).ToList();

            // Substring match is ordinal and case-sensitive; an item with null text would throw
            // here.
            return approjItems;
        }
    }
}
