/*
 * Builds candidate text phrases from OCR word items. Items are sorted by line and left edge. From
 * each start item the code greedily chains every later item that passes the overlap and line
 * filters, recording each step as a new combined item whose text and region grow with it. Results
 * are capped by a count and sorted by line with the longest text first. Helpers also join items
 * into one multi-line item, pick same-line words to the left or right of an item, build an
 * OcrLine, and stack words into cumulative phrases.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.CaptureThis.Common.Extensions;

public static class GetOcrItemCombinationHelper
{
    /// <summary>
    /// Goes through the bool overload, so multiline chaining is on and the cap is 1000. After the
    /// final sort the first element is the longest chain on the lowest line, and null is returned
    /// when no items are found.
    /// </summary>
    public static OcrItem GetOcrItemCombination(this IOcrPage ocrPage, Rectangle region, bool useNewLineForMultiline = false)
    {
        var firstLetterItems = OcrItemByKlickFinder.GetOcrItems(ocrPage, region);

        return GetOcrItemCombinations(firstLetterItems, useNewLineForMultiline).FirstOrDefault();
    }

    /// <summary>
    /// The defaults allow only single-line chains, cap results at 1000 and leave the chain item out
    /// of each inner list. The bool overload switches AllowMultiline on.
    /// </summary>
    public class OcrItemCombinationSettings
    {
        private bool _useNewLineForMultiline = false;
        public bool UseNewLineForMultiline { get => _useNewLineForMultiline; set => _useNewLineForMultiline = value; }
        private int _maxCombinations = 1000;
        public int MaxCombinations { get => _maxCombinations; set => _maxCombinations = value; }
        private bool _allowMultiline = false;
        public bool AllowMultiline { get => _allowMultiline; set => _allowMultiline = value; }
        private bool _addInnerOcrItems = false;
        public bool AddInnerOcrItems { get => _addInnerOcrItems; set => _addInnerOcrItems = value; }
    }

    public static List<OcrItem> GetOcrItemCombinations(this IEnumerable<OcrItem> ocrItemsToCombinate, bool useNewLineForMultiline = false, int maxCombinations = 1000)
    {
        OcrItemCombinationSettings settings = new OcrItemCombinationSettings();
        settings.AllowMultiline = true;
        settings.UseNewLineForMultiline = useNewLineForMultiline;
        settings.MaxCombinations = maxCombinations;
        return GetOcrItemCombinations(ocrItemsToCombinate, settings);
    }

    public static List<OcrItem> GetOcrItemCombinations(this IEnumerable<OcrItem> ocrItemsToCombinate, OcrItemCombinationSettings settings)
    {
        List<OcrItem> ocrItemCombinations = new List<OcrItem>();

        // Ordering by line, then left edge, makes j > i mean later in reading order, which the
        // chaining relies on.
        List<OcrItem> ocrItemsToCombinateSorted = ocrItemsToCombinate.OrderBy(x => x.Line).ThenBy(x => x.ItemRegion.Left).ToList();

        for (int i = 0; i < ocrItemsToCombinateSorted.Count; i++)
        {
            var ocrItemLeft = ocrItemsToCombinateSorted.ElementAt(i);
            var ocrItemLeftText = ocrItemLeft.Text;
            // The start item is rebuilt from Page, ItemRegion, Text and Line only, so its other
            // properties keep their defaults in every combination built from it.
            OcrItem itemLeft = new OcrItem() { Page = ocrItemLeft.Page, Region = ocrItemLeft.ItemRegion };
            itemLeft.Text = ocrItemLeftText;
            itemLeft.Line = ocrItemLeft.Line;
            ocrItemCombinations.Add(itemLeft.Clone());
            if (ocrItemCombinations.Count >= settings.MaxCombinations)
                break;

            // Every later item that passes the filters is appended, and itemLeft then becomes the
            // grown chain, so each output is a prefix of it. For A, B and C left to right on one
            // line, start A gives A, "A B" and "A B C", start B gives B and "B C", and start C
            // gives C, six in all.
            for (int j = 0; j < ocrItemsToCombinateSorted.Count; j++)
            {
                if (j > i)
                {
                    var itemRight = ocrItemsToCombinateSorted.ElementAtOrDefault(j);
                    if (itemRight != null)
                    {
                        // With multiline off, a right item is skipped unless its line equals both
                        // the chain's Line and its BottomLine.
                        if (!settings.AllowMultiline)
                        {
                            if (itemLeft.Line != itemRight.Line || itemLeft.BottomLine != itemRight.Line)
                                continue;
                        }

                        // Skips a right item that overlaps a word already inside the chain on the
                        // same line.
                        if (itemLeft.InnerItems.Any(innerItem => innerItem.Region.IntersectsWith(itemRight.ItemRegion) && innerItem.Line == itemRight.Line))
                            continue;

                        if (itemLeft.Line == itemRight.Line)
                        {
                            // On the same line, the right item must start at or after the chain's
                            // right edge.
                            if (itemLeft.ItemRegion.Right > itemRight.ItemRegion.Left)
                                continue;
                        }

                        // A line break is used only when the setting is on and the right item is
                        // on neither the chain's Line nor its BottomLine; otherwise a space is
                        // used.
                        if (settings.UseNewLineForMultiline && (itemLeft.Line != itemRight.Line && itemLeft.BottomLine != itemRight.Line))
                        {
                            ocrItemLeftText += System.Environment.NewLine;
                        }
                        else
                        {
                            ocrItemLeftText += " ";
                        }

                        // ocrItemLeftText carries the chain's whole text across iterations of j,
                        // so skipped items leave no gap.
                        ocrItemLeftText += itemRight.Text;
                        var newItem = itemLeft.Clone();
                        newItem.Text = ocrItemLeftText;
                        newItem.Region = RegionExtensions.ConnectRectangle(itemRight.Region, itemLeft.Region);
                        // ToList makes a fresh list, so the previous combination's inner items
                        // stay unchanged. With AddInnerOcrItems on, the chain item itself, which
                        // may already be a combination, is stored too.
                        var itemLeftInnerItems = itemLeft.InnerItems.ToList();
                        if (settings.AddInnerOcrItems)
                            itemLeftInnerItems.Add(itemLeft);
                        itemLeftInnerItems.Add(itemRight);
                        newItem.InnerItems = itemLeftInnerItems;
                        ocrItemCombinations.Add(newItem);
                        // This break leaves only the inner loop; the check after the loop stops
                        // the outer loop as well.
                        if (ocrItemCombinations.Count >= settings.MaxCombinations)
                            break;
                        itemLeft = newItem;
                    }
                }
            }

            if (ocrItemCombinations.Count >= settings.MaxCombinations)
                break;
        }

        // Sorts by each combination's Line, then by longest text, then by left edge.
        var combinationStepTwoSorted = ocrItemCombinations.OrderBy(x => x.Line).ThenByDescending(x => x.Text.Length).ThenBy(x => x.ItemRegion.Left).ToList();

        return combinationStepTwoSorted;
    }

    /// <summary>
    /// Does the same chaining as the OcrItem overload, but keeps no inner items. Overlap is tested
    /// against the chain's whole region, and both the multiline filter and the line-break choice
    /// look at Line only.
    /// </summary>
    public static List<OcrItemQuick> GetOcrItemCombinations(this IEnumerable<OcrItemQuick> ocrItemsToCombinate, OcrItemCombinationSettings settings)
    {
        List<OcrItemQuick> ocrItemCombinations = new List<OcrItemQuick>();

        List<OcrItemQuick> ocrItemsToCombinateSorted = ocrItemsToCombinate.OrderBy(x => x.Line).ThenBy(x => x.ItemRegion.Left).ToList();

        for (int i = 0; i < ocrItemsToCombinateSorted.Count; i++)
        {
            var ocrItemLeft = ocrItemsToCombinateSorted.ElementAt(i);
            var ocrItemLeftText = ocrItemLeft.Text;
            var itemLeft = new OcrItemQuick() { Page = ocrItemLeft.Page, Region = ocrItemLeft.ItemRegion };
            itemLeft.Text = ocrItemLeftText;
            itemLeft.Line = ocrItemLeft.Line;
            ocrItemCombinations.Add(itemLeft);
            if (ocrItemCombinations.Count >= settings.MaxCombinations)
                break;

            for (int j = 0; j < ocrItemsToCombinateSorted.Count; j++)
            {
                if (j > i)
                {
                    var itemRight = ocrItemsToCombinateSorted.ElementAtOrDefault(j);
                    if (itemRight != null)
                    {
                        if (!settings.AllowMultiline)
                        {
                            if (itemLeft.Line != itemRight.Line)
                                continue;
                        }

                        // Any right item whose region meets the chain's current region is skipped,
                        // whatever its line.
                        if (itemLeft.Region.IntersectsWith(itemRight.ItemRegion))
                            continue;

                        if (itemLeft.Line == itemRight.Line)
                        {
                            if (itemLeft.ItemRegion.Right > itemRight.ItemRegion.Left)
                                continue;
                        }

                        if (settings.UseNewLineForMultiline && (itemLeft.Line != itemRight.Line))
                        {
                            ocrItemLeftText += System.Environment.NewLine;
                        }
                        else
                        {
                            ocrItemLeftText += " ";
                        }

                        ocrItemLeftText += itemRight.Text;
                        // The new item takes Line and Page from the chain, like the start item.
                        var newItem = new OcrItemQuick();
                        newItem.Page = itemLeft.Page;
                        newItem.Line = itemLeft.Line;
                        newItem.Text = ocrItemLeftText;
                        newItem.Region = RegionExtensions.ConnectRectangle(itemRight.Region, itemLeft.Region);
                        ocrItemCombinations.Add(newItem);
                        if (ocrItemCombinations.Count >= settings.MaxCombinations)
                            break;
                        itemLeft = newItem;
                    }
                }
            }

            if (ocrItemCombinations.Count >= settings.MaxCombinations)
                break;
        }

        var combinationStepTwoSorted = ocrItemCombinations.OrderBy(x => x.Line).ThenByDescending(x => x.Text.Length).ThenBy(x => x.ItemRegion.Left).ToList();

        return combinationStepTwoSorted;
    }

    /// <summary>
    /// Words of a line are joined with spaces from left to right, and lines with line breaks from
    /// the top line down. An item intersecting one already taken, on any line, is dropped. Returns
    /// null for empty input or when every accepted text is empty.
    /// </summary>
    public static OcrItem? ConnectItem(this IEnumerable<OcrItem> itemsToConnect)
    {
        if (!itemsToConnect.Any())
            return null;

        // Sorting before GroupBy keeps the groups in line order and each group's items left to
        // right, since GroupBy preserves source order.
        var itemsGroupedByLine = itemsToConnect.ToList().OrderBy(c => c.Line).ThenBy(c => c.Region.Left).GroupBy(c => c.Line).ToList();

        var ocrItems = new List<OcrItem>();

        string resultText = "";
        foreach (var keyValuePair in itemsGroupedByLine)
        {
            string lineText = "";
            foreach (var ocrItem in keyValuePair)
            {
                if (!ocrItems.Any(x => x.Region.IntersectsWith(ocrItem.Region)))
                {
                    ocrItems.Add(ocrItem);
                    if(!string.IsNullOrEmpty(lineText))
                        lineText += " ";

                    lineText += ocrItem.Text;
                }
            }

            // A line whose items were all dropped still adds a line break, which leaves an empty
            // line in the text.
            if(!string.IsNullOrEmpty(resultText))
                resultText += System.Environment.NewLine;

            resultText += lineText;
        }

        if (!string.IsNullOrEmpty(resultText) && ocrItems.Any())
        {
            var firstItem = ocrItems.ElementAt(0);

            var listOfRectangles = ocrItems.Select(c => c.Region).ToList();

            if (listOfRectangles.Any())
            {
                var connectRectangles = firstItem.Region.ConnectRectangles(listOfRectangles);

                // Page and Line come from the first accepted item, which is the leftmost item on
                // the lowest line. InnerItems holds every accepted item.
                var newItem = new OcrItem() { Page = firstItem.Page, Line = firstItem.Line, InnerItems = ocrItems, Text = resultText, Region = connectRectangles };
                return newItem;
            }
        }

        return null;
    }




    /// <summary>
    /// Get all the Words (not the combinations) that are left to the item
    /// </summary>
    /// <param name="reverseOder">If true, the words are sorted by their left position descending</param>
    public static List<OcrItem> GetLeftWords(List<OcrItem> ocrItems, OcrItem item, bool includeSelf, bool? recognized = null, bool reverseOder = false)
    {
        // Keeps only same-line items whose left edge is strictly smaller, which also keeps the
        // item itself out. A null recognized means Recognized is not filtered.
        List<OcrItem> ocrItemsLeft = new List<OcrItem>();

        List<OcrItem> ocrItemsLeftSorted;
        if(reverseOder)
            ocrItemsLeftSorted = ocrItems.Where(x => (!recognized.HasValue || x.Recognized == recognized) && x.Line == item.Line && x.Region.Left < item.Region.Left).OrderByDescending(o => o.Region.Left).ToList();
        else
            ocrItemsLeftSorted = ocrItems.Where(x => (!recognized.HasValue || x.Recognized == recognized) && x.Line == item.Line && x.Region.Left < item.Region.Left).OrderBy(o => o.Region.Left).ToList();


        if (ocrItemsLeftSorted.Any())
        {
            ocrItemsLeft.AddRange(ocrItemsLeftSorted);
        }

        // Self goes last in ascending order and first in reversed order, so it always sits next to
        // the nearest left word. With words X and Y before item Z, ascending gives X, Y, Z and
        // reversed gives Z, Y, X.
        if (includeSelf && !reverseOder)
        {
            ocrItemsLeft.Add(item);
        }
        if(includeSelf & reverseOder)
        {
            ocrItemsLeft.Insert(0,item);
        }

        return ocrItemsLeft;
    }

    /// <summary>
    /// Get all the Words (not the combinations) that are right to the item
    /// </summary>
    public static List<OcrItem> GetRightWords(List<OcrItem> ocrItems, OcrItem item, bool includeSelf, bool? includeRecognized = null)
    {
        // Takes same-line items whose right edge is strictly greater, in input order without
        // sorting. A null includeRecognized keeps every item; otherwise it must equal Recognized.
        List<OcrItem> ocrItemsRight = new List<OcrItem>();

        var ocrItemsRightSorted = ocrItems.Where(x=> (!includeRecognized.HasValue || x.Recognized == includeRecognized) && x.Line == item.Line && x.Region.Right > item.Region.Right).ToList();

        if (ocrItemsRightSorted.Any())
        {
            ocrItemsRight.AddRange(ocrItemsRightSorted);
        }

        if (includeSelf)
        {
            ocrItemsRight.Add(item);
        }

        return ocrItemsRight;
    }

    public static OcrLine CreateOcrLine(List<OcrItem> ocrItems, int itemLine, bool? recognized)
    {
        var ocrLine = new OcrLine();
        var ocrItemForCombination2 = ocrItems.Where(x => (recognized == null || x.Recognized == recognized) && x.Line == itemLine).OrderBy(c => c.Region.Left);
        foreach (var ocrItem in ocrItemForCombination2)
        {
            ocrLine.AddItem(ocrItem);
        }
        return ocrLine;
    }

    /// <summary>
    /// /ORDONNANCE/, /FRISE/ DE, /LUXEMBOURG//
    /// LUXEMBOURG
    /// FRISE
    /// ORDONNANCE
    /// /FRISE/ DE
    /// /ORDONNANCE/ DE
    /// //ORDONNANCE/ DE /FRISE/
    /// </summary>
    public static List<OcrItem> CreateOrderedCombinations(List<OcrItem> values)
    {
        // Each entry puts the current word before the previous entry's text and unions their
        // regions. Recognized, Page and Line come from the current word. The input [Z, Y, X] from
        // reversed GetLeftWords with self gives "Z", "Y Z" and "X Y Z", which are phrases in
        // reading order that end at the item.
        List<OcrItem> effectiveValues = new List<OcrItem>();
        foreach (var ocrItem in values)
        {
            var lastEffectiveValue = effectiveValues.LastOrDefault();
            if (lastEffectiveValue is null)
            {
                var newEffectiveValue = new OcrItem() { Text = ocrItem.Text, Recognized = ocrItem.Recognized, Region = ocrItem.Region, Page = ocrItem.Page, Line = ocrItem.Line };
                effectiveValues.Add(newEffectiveValue);
            }
            else
            {
                var newEffectiveValue = new OcrItem() { Text = ocrItem.Text + " " + lastEffectiveValue.Text, Recognized = ocrItem.Recognized, Region = Rectangle.Union(ocrItem.Region, lastEffectiveValue.Region), Page = ocrItem.Page, Line = ocrItem.Line };
                effectiveValues.Add(newEffectiveValue);
            }
        }
        return effectiveValues;
    }

}
