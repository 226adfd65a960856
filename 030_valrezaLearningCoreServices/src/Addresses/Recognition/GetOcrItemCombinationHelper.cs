/*
 * Builds candidate text spans from OCR items and merges items into one. GetOcrItemCombinations
 * sorts items by line and then left edge, and for each start item emits every run of consecutive
 * items from that point on, each with joined text, a merged region and the covered items in
 * InnerItems. ConnectItem merges a whole set into one item, with one text line per OCR line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    public static class GetOcrItemCombinationHelper
    {
        /// <summary>
        /// For sorted items A, B, C it returns A, "A B", "A B C", B, "B C", C, so n items give
        /// n(n+1)/2 runs, cut off once maxCombinations results exist.
        /// </summary>
        public static List<OcrItem> GetOcrItemCombinations(this IEnumerable<OcrItem> ocrItemsToCombinate, int maxCombinations = 1000)
        {
            var result = new List<OcrItem>();

            // Sorting first puts each run in reading order, left to right and line by line.
            var listOcrItemsToCombinate = ocrItemsToCombinate.OrderBy(x => x.Line).ThenBy(x => x.Region.Left).ToList();

            for (var i = 0; i < listOcrItemsToCombinate.Count; i++)
            {
                var ocrItemFrom = listOcrItemsToCombinate.ElementAt(i);

                var text = ocrItemFrom.Text;
                
                var ocrItemCombined = new OcrItem() { Page = ocrItemFrom.Page, Region = ocrItemFrom.Region, InnerItems = new List<OcrItem> { ocrItemFrom } };
                ocrItemCombined.Text = text;
                ocrItemCombined.Line = ocrItemFrom.Line;

                result.Add(ocrItemCombined);
                
                // The limit is checked after each add, so the list never grows past it, though a
                // limit of zero or less still returns one item.
                if(result.Count >= maxCombinations) return result;
                
                for (var j = 0; j < listOcrItemsToCombinate.Count; j++)
                {
                    if(i == j || j <= i) continue;

                    var ocrItemTo = listOcrItemsToCombinate.ElementAtOrDefault(j);

                    if(ocrItemTo == null) continue;
                    
                    // The text builds up across j, so each new run holds every item from i through
                    // j.
                    text += " ";
                    text += ocrItemTo.Text;
                    var ocrItemNew = (OcrItem) ocrItemCombined.Clone();
                    ocrItemNew.Text = text;
                    ocrItemNew.Region = ocrItemTo.Region.ConnectRectangle(ocrItemCombined.Region);
                    // A new list is built so the InnerItems of the run already added to the result
                    // stay unchanged.
                    var innerItems = ocrItemNew.InnerItems.ToList();
                    innerItems.Add(ocrItemTo);
                    ocrItemNew.InnerItems = innerItems;

                    result.Add(ocrItemNew);

                    if (result.Count >= maxCombinations) return result;

                    ocrItemCombined = ocrItemNew;
                }
            }

            return result;
        }

        /// <summary>
        /// Merges items into one whose region spans all of them, and returns null when no text or
        /// inner items result.
        /// </summary>
        public static OcrItem ConnectItem(this IEnumerable<OcrItem> itemsToConnect)
        {
            var regionList =
                itemsToConnect.Select(c => c.Region)
                    .ToList();

            // This reads the first item, so the input needs at least one.
            var region = itemsToConnect.ElementAt(0).Region.ConnectRectangles(regionList);

            var lineGroups =
                itemsToConnect.OrderBy(c => c.Line).ThenBy(c => c.Region.Left).ToList().GroupBy(c => c.Line);

            var innerList = new List<OcrItem>();

            var text = "";

            foreach (var lineGroup in lineGroups)
            {
                var lineGroupText = "";

                foreach (var item in lineGroup)
                {
                    // Items that were already combined contribute their parts, which keeps the
                    // inner list flat.
                    if (item.InnerItems != null)
                    {
                        innerList.AddRange(item.InnerItems);
                    }
                    else if (item != null)
                    {
                        innerList.Add(item);
                    }

                    if (!string.IsNullOrEmpty(lineGroupText)) lineGroupText += " ";

                    lineGroupText += item.Text;
                }

                if (!string.IsNullOrEmpty(text)) text += Environment.NewLine;

                text += lineGroupText;
            }

            OcrItem result = null;
            if (!string.IsNullOrEmpty(text) && innerList.Any())
            {
                result = new OcrItem()
                {
                    Page = itemsToConnect.ElementAt(0).Page,
                    Line = innerList.ElementAt(0).Line,
                    InnerItems = innerList,
                    Text = text,
                    Region = region
                };
            }

            return result;
        }
    }
}
