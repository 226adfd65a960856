/*
 * Extension methods that locate OCR items by position and by text. The directional helpers build a
 * search rectangle to the left or right of an OcrItem, scaled from that item's height or width.
 * They then pass it to the reader's GetItemsAtRectangle or GetItemsAtRectangleEqualAllowed. The
 * GetItemsForText overloads fan out from a multi-page reader to each page, then to each line,
 * where a cascade of match stages stops at the first stage that finds anything. ConnectItemsCore
 * merges single-word items into per-line items and returns them together with the original inputs,
 * sorted by left position. The methods keep no state between calls.
 */
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace valreza.AF.Common.Extensions
{
    public static class OcrItemExtensions
    {
        /// <summary>
        /// Returns the bounding box of all items, or Rectangle.Empty for an empty sequence; e.g.
        /// (10,20,30,10) and (50,15,20,20) give left 10, top 15, right 70, bottom 35, so
        /// (10,15,60,20).
        /// </summary>
        public static Rectangle ToRectangle(this IEnumerable<OcrItem> items)
        {
            if (!items.Any())
                return Rectangle.Empty;

            var minLeft = items.Min(c => c.Region.X);
            var minTop = items.Min(c => c.Region.Y);
            var maxBottom = items.Max(c => c.Region.Bottom);
            var maxRight = items.Max(c => c.Region.Right);

            return new Rectangle(minLeft, minTop, maxRight - minLeft, maxBottom - minTop);
        }

        /// <summary>
        /// Builds a rectangle that ends at the item's left edge; width and height are multipliers
        /// of the item's height, not pixels. For Region (200,100,50,10) with width 20 and height 1
        /// it gives X 0, Y 95, width 200, height 20. A null item yields a fixed 1x1 rectangle at
        /// (1,1).
        /// </summary>
        public static Rectangle CreateLeftRegion(this OcrItem item, int width, int height)
        {
            if (item == null)
                return new Rectangle(1, 1, 1, 1);

            // The vertical band starts half an item height above the top and spans two item
            // heights, so it stays centred on the item's line when height is 1.
            var regionForSearch = new Rectangle(item.Region.Left - (item.Region.Height * width),
                item.Region.Top - ((int)(item.Region.Height / 2) * height),
                item.Region.Height * width,
                (item.Region.Height * 2) * height);

            return regionForSearch;
        }

        /// <summary>
        /// Tests the edges in a fixed order (left, right, top, bottom, horizontal centre) and
        /// returns the first that IsSimilar accepts, so two items that share both left and right
        /// edges report Left.
        /// </summary>
        public static Alignment getAlignment(this OcrItem item, OcrItem checkItem)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (checkItem == null)
            {
                throw new ArgumentNullException("checkItem");
            }

            // The larger of the two heights is the tolerance argument for every IsSimilar test, so
            // taller text gets a looser alignment check.
            var maxHeight = Math.Max(item.Region.Height, checkItem.Region.Height);


            if (item.Region.Left.IsSimilar(checkItem.Region.Left, maxHeight))
                return Alignment.Left;

            if (item.Region.Right.IsSimilar(checkItem.Region.Right, maxHeight))
                return Alignment.Right;

            if (item.Region.Top.IsSimilar(checkItem.Region.Top, maxHeight))
                return Alignment.Top;

            if (item.Region.Bottom.IsSimilar(checkItem.Region.Bottom, maxHeight))
                return Alignment.Bottom;


            if (item.Region.GetHorizontalCenterPosition().IsSimilar(checkItem.Region.GetHorizontalCenterPosition(), maxHeight))
                return Alignment.Center;

            return Alignment.Unknown;
        }

        /// <summary>
        /// Searches a band 20 item heights wide directly left of the item; a null item reaches the
        /// reader with CreateLeftRegion's 1x1 rectangle.
        /// </summary>
        public static OcrItem[] GetLeftWords(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null)
                return null;

            var regionLeftFromItem = CreateLeftRegion(item, 20, 1);

            return reader.GetItemsAtRectangle(regionLeftFromItem, wordType);
        }

        public static OcrItem[] GetLeftWordsMediumArea(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null)
                return null;


            // Despite the names, heigth is the band's top (half an item height above the item) and
            // heigth2 is its height (two item heights).
            var heigth = item.Region.Top - ((int)(item.Region.Height / 2));
            var heigth2 = item.Region.Height * 2;
            // Width is 4.5 item widths, truncated; for Region (300,100,40,10) the band is X 120, Y
            // 95, width 180, height 20.
            var width = (int)((double)item.Region.Width * 4.5);

            var regionX = item.Region.Left - width;

            var regionForSearch = new Rectangle(regionX,
                heigth,
                width,
                heigth2);

            return reader.GetItemsAtRectangleEqualAllowed(regionForSearch, wordType);
        }

        public static OcrItem[] GetLeftWordsLargeArea(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null)
                return null;


            var heigth = item.Region.Top - (item.Region.Height / 2);
            var heigth2 = item.Region.Height * 2;
            // Same band as the medium variant but nine item widths wide.
            var width = item.Region.Width * 9;

            var regionX = item.Region.Left - width;

            var regionForSearch = new Rectangle(regionX,
                heigth,
                width,
                heigth2);

            return reader.GetItemsAtRectangleEqualAllowed(regionForSearch, wordType);
        }


        /// <summary>
        /// Like GetLeftWords but 100 item heights wide, reaching far across the line.
        /// </summary>
        public static OcrItem[] GetLeftWordsWide(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null)
                return null;

            var regionLeftFromItem = CreateLeftRegion(item, 100, 1);

            return reader.GetItemsAtRectangle(regionLeftFromItem, wordType);
        }

        /// <summary>
        /// Passing 0 for the image size turns off both the shrink factor and the clamping in the
        /// full overload.
        /// </summary>
        public static OcrItem[] GetLeftWords(this OcrItem item, SinglePageResultReader reader, WordType wordType, int height, int width)
        {
            return GetLeftWords(item, reader, wordType, height, width, 0, 0);
        }

        /// <summary>
        /// Multipliers of 1 or less keep the item's own size. Larger multipliers are reduced by the
        /// share of the image the item already covers. With width 100, multiplier 5 and imageWidth
        /// 1000, the band is 100*5*0.9 = 450 wide.
        /// </summary>
        public static OcrItem[] GetLeftWords(this OcrItem item, SinglePageResultReader reader, WordType wordType, int height, int width, int imageWidth, int imageHeight)
        {
            if (reader == null || item == null)
                return null;


            // Fractions of the image the item covers; they stay 0 when the image size is unknown,
            // so the multiplier applies unchanged.
            var itemProzentHeigth = imageHeight > 0 ? (double)item.Region.Height / imageHeight : 0;
            var itemProzentWidth = imageWidth > 0 ? (double)item.Region.Width / imageWidth : 0;

            var itemWidth = width > 1 ? (int)(item.Region.Width * width * (1d - itemProzentWidth)) : item.Region.Width;
            var itemHeigt = height > 1 ? (int)(item.Region.Height * height * (1d - itemProzentHeigth)) : item.Region.Height;


            // When the scaled size still exceeds the image, it is cut to the image size minus the
            // item's size.
            if (imageHeight > 0 && itemHeigt > imageHeight)
            {
                itemHeigt = imageHeight - item.Region.Height;
            }

            if (imageWidth > 0 && itemWidth > imageWidth)
            {
                itemWidth = imageWidth - item.Region.Width;
            }

            var regionX = item.Region.Left - itemWidth;

            // Centres the band vertically on the item; with item height 20 and band height 59, the
            // top moves up by (59-20)/2 = 19.5, truncated to 19.
            var itemTop = item.Region.Top - (int)((itemHeigt - item.Region.Height) / 2d);

            var regionForSearch = new Rectangle(regionX,
                itemTop,
                itemWidth,
                itemHeigt);

            return reader.GetItemsAtRectangleEqualAllowed(regionForSearch, wordType);
        }

        /// <summary>
        /// Mirrors GetLeftWordsLargeArea on the right side; the band starts at the item's right
        /// edge and spans nine item widths.
        /// </summary>
        public static OcrItem[] GetRightWordsLargeArea(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null)
                return null;


            var heigth = item.Region.Top - (item.Region.Height / 2);
            var heigth2 = item.Region.Height * 2;
            var width = item.Region.Width * 9;

            var regionForSearch = new Rectangle(item.Region.Right,
                heigth,
                width,
                heigth2);

            return reader.GetItemsAtRectangleEqualAllowed(regionForSearch, wordType);
        }


        /// <summary>
        /// Same as GetRightWordsLargeArea but 100 item widths wide.
        /// </summary>
        public static OcrItem[] GetRightWordsLargeArea2(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null)
                return null;


            var heigth = item.Region.Top - (item.Region.Height / 2);
            var heigth2 = item.Region.Height * 2;
            var width = item.Region.Width * 100;

            var regionForSearch = new Rectangle(item.Region.Right,
                heigth,
                width,
                heigth2);

            return reader.GetItemsAtRectangleEqualAllowed(regionForSearch, wordType);
        }

        /// <summary>
        /// Right-hand band only 2.5 item widths wide, truncated to int.
        /// </summary>
        public static OcrItem[] GetRightWordsSmallArea(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null)
                return null;


            var heigth = item.Region.Top - (item.Region.Height / 2);
            var heigth2 = item.Region.Height * 2;
            var width = (int)(item.Region.Width * 2.5);

            var regionForSearch = new Rectangle(item.Region.Right,
                heigth,
                width,
                heigth2);

            return reader.GetItemsAtRectangleEqualAllowed(regionForSearch, wordType);
        }


        /// <summary>
        /// Tries match stages in order and returns the first non-empty result: exact text,
        /// substring, then both again on normalized text when normalize is given. Later stages are
        /// reached only if every earlier one found nothing. A null input or no match gives an empty
        /// list.
        /// </summary>
        public static List<OcrItem> GetItemsForText(this IEnumerable<OcrItem> input, string text, Func<string, string> normalize = null)
        {
            if (input == null)
            {
                return new List<OcrItem>();
            }

            var linesWithText = input.Where(c => c.Text == text).ToList();

            if (linesWithText.Count > 0)
                return linesWithText;

            linesWithText = input.Where(c => c.Text.IndexOf(text) > -1).ToList();

            if (linesWithText.Count > 0)
                return linesWithText;

            if (normalize != null)
            {
                // The query is normalized once, and each item's text is normalized per comparison,
                // so both sides go through the same function.
                text = normalize(text);

                linesWithText = input.Where(c => normalize(c.Text) == text).ToList();

                if (linesWithText.Count > 0)
                    return linesWithText;

                linesWithText = input.Where(c => normalize(c.Text).IndexOf(text) > -1).ToList();

                if (linesWithText.Count > 0)
                    return linesWithText;

            }


            return linesWithText;
        }

        /// <summary>
        /// The per-line cascade mixes sources. It first looks for an exact match in
        /// InnerShortGroups, then a substring in InnerItems, then a substring in InnerShortGroups,
        /// then a space-free match on generated word runs. When normalize is given, the same four
        /// stages repeat on normalized text. Only InnerShortGroups is null-checked here.
        /// </summary>
        public static List<OcrItem> GetItemsForText(this OcrLine line, string text, Func<string, string> normalize = null)
        {
            if (line == null || line.InnerShortGroups == null)
                return new List<OcrItem>();


            var linesWithText = line.InnerShortGroups.Where(c => c.Text == text).ToList();

            if (linesWithText.Count > 0)
                return linesWithText;

            linesWithText = line.InnerItems.Where(c => c.Text.IndexOf(text) > -1).ToList();

            if (linesWithText.Count > 0)
                return linesWithText;

            linesWithText = line.InnerShortGroups.Where(c => c.Text.IndexOf(text) > -1).ToList();

            if (linesWithText.Count > 0)
                return linesWithText;


            // Handles a query that OCR split into several words: if the line contains it once
            // spaces are removed, generated runs of adjacent words are tried shortest text first.
            // Only the first, shortest matching run is returned.
            if (line.Text.Replace(" ", "").Contains(text))
            {
                foreach (var item in GetCombinationsForWordsOnLine(line).OrderBy(x => x.Text.Length).ToArray())
                {
                    if (item.Text.Replace(" ", "").Contains(text))
                    {
                        return new List<OcrItem>() { item };
                    }
                }
            }

            if (normalize != null)
            {
                text = normalize(text);

                linesWithText = line.InnerShortGroups.Where(c => normalize(c.Text) == text).ToList();

                if (linesWithText.Count > 0)
                    return linesWithText;

                linesWithText = line.InnerItems.Where(c => normalize(c.Text).IndexOf(text) > -1).ToList();

                if (linesWithText.Count > 0)
                    return linesWithText;

                linesWithText = line.InnerShortGroups.Where(c => normalize(c.Text).IndexOf(text) > -1).ToList();

                if (linesWithText.Count > 0)
                    return linesWithText;

                // Spaces are removed before normalize runs, so normalize sees the joined line
                // text.
                if (normalize(line.Text.Replace(" ", "")).Contains(text))
                {
                    foreach (var item in GetCombinationsForWordsOnLine(line).OrderBy(x => x.Text.Length).ToArray())
                    {
                        if (normalize(item.Text.Replace(" ", "")).Contains(text))
                        {
                            return new List<OcrItem>() { item };
                        }
                    }
                }
            }

            return new List<OcrItem>();
        }

        /// <summary>
        /// Generates, for each start word in left-to-right order, the word alone plus every run
        /// extending it to the right. A run stops at the line's end, at a gap too large, or at a
        /// combined text of 200 characters or more. A run that reaches the limit is not added.
        /// </summary>
        private static List<OcrItem> GetCombinationsForWordsOnLine(OcrLine line)
        {
            var ocrOrderdByLeftPos = line.InnerItems.OrderBy(x => x.Region.Left).ToArray();

            var results = new List<OcrItem>(ocrOrderdByLeftPos.Length * ocrOrderdByLeftPos.Length);

            // The gap limit is three times the average word height, but never below 500; average
            // height 30 gives 500 and 200 gives 600. Average needs InnerItems to be non-empty.
            var maxPosition = Math.Max((int)ocrOrderdByLeftPos.Average(x => x.Region.Height) * 3, 500);

            for (var i = 0; i < ocrOrderdByLeftPos.Length; i++)
            {
                var olditem = ocrOrderdByLeftPos.ElementAt(i).Clone(false);

                var connectItems = olditem.Clone(false);

                results.Add(olditem);

                var lookat = i + 1;

                var endWhile = false;

                var lengthLimit = 200;

                do
                {
                    if (ocrOrderdByLeftPos.Length > lookat)
                    {
                        var toadd = ocrOrderdByLeftPos.ElementAt(lookat).Clone(false);

                        // The gap is measured from the running combination's right edge to the
                        // next word's left edge, so each word is compared with the run so far.
                        if (toadd.Region.Left - connectItems.Region.Right <= maxPosition)
                        {
                            connectItems.Join(toadd);

                            if (connectItems.Text.Length < lengthLimit)
                                results.Add(connectItems.Clone(false));
                            else
                                endWhile = true;

                        }
                        else
                        {
                            endWhile = true;
                        }
                    }
                    else
                    {
                        endWhile = true;
                    }

                    lookat++;

                } while (!endWhile);

            }

            return results;
        }

        /// <summary>
        /// Collects per-line results from every non-null line; each line runs its own cascade, so
        /// one line may contribute exact matches while another contributes substring matches.
        /// </summary>
        public static List<OcrItem> GetItemsForText(this SinglePageResultReader reader, string text, Func<string, string> normalize = null)
        {
            if (reader == null || reader.OcrLines == null)
            {
                return new List<OcrItem>();
            }

            var results = new List<OcrItem>();

            foreach (var item in reader.OcrLines)
            {
                if (item != null)
                {
                    var linesWithText = GetItemsForText(item, text, normalize);

                    if (linesWithText != null && linesWithText.Any())
                    {
                        results.AddRange(linesWithText);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Applies GetItemsForText to each non-null page and concatenates the results in page
        /// order.
        /// </summary>
        public static List<OcrItem> GetItemsForText(this MultiPageResultReader reader, string text, Func<string, string> normalize = null)
        {
            if (reader == null)
            {
                return new List<OcrItem>();
            }

            var results = new List<OcrItem>();

            foreach (var item in reader.OcrPages)
            {
                if (item != null)
                {
                    var linesWithText = GetItemsForText(item, text, normalize);

                    if (linesWithText != null && linesWithText.Any())
                    {
                        results.AddRange(linesWithText);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Builds every contiguous run of texts, joined by single spaces: A, B, C give "A", "A B",
        /// "A B C", "B", "B C", "C", which is n(n+1)/2 strings.
        /// </summary>
        public static List<string> GetCombinations(this IEnumerable<OcrItem> items)
        {
            var results = new List<string>();


            for (int i = 0; i < items.Count(); i++)
            {
                var firstText = items.ElementAt(i).Text;

                results.Add(firstText);

                for (int i2 = 0; i2 < items.Count(); i2++)
                {
                    if (i2 > i)
                    {
                        var ocritem = items.ElementAtOrDefault(i2);

                        if (ocritem != null)
                        {
                            firstText = firstText + " " + ocritem.Text;

                            results.Add(firstText);
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Searches a band 20 item heights wide to the right of the item. Results are sorted by
        /// left edge, with wider items first where left edges tie.
        /// </summary>
        public static OcrItem[] GetRightWordsOrderByMaxWidth(this OcrItem ocrItem, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null)
                return null;


            var temp = reader.GetItemsAtRectangle(CreateRectangle(ocrItem, 20, 1), wordType);

            if (temp != null)
            {
                return temp.OrderBy(v => v.Region.Left).ThenByDescending(v => v.Region.Width).ToArray();
            }

            return null;
        }

        /// <summary>
        /// Right-hand counterpart of CreateLeftRegion, starting at the item's right edge; a null
        /// item yields Rectangle.Empty here rather than a 1x1 rectangle.
        /// </summary>
        private static Rectangle CreateRectangle(OcrItem ocrItem, int width, int height)
        {
            if (ocrItem == null)
                return Rectangle.Empty;

            var regionAfterItem = new Rectangle(ocrItem.Region.Right,
                ocrItem.Region.Top - ((int)(ocrItem.Region.Height / 2) * height),
                ocrItem.Region.Height * width,
                ocrItem.Region.Height * 2 * height);

            return regionAfterItem;
        }

        /// <summary>
        /// Returns the widest long group with more than one character lying in the horizontal gap
        /// between the two items. A null checkItem or reader, no candidate, or any exception gives
        /// null; a null item also ends in the catch.
        /// </summary>
        public static OcrItem FindWordsBetweenHorizontal(this OcrItem item, OcrItem checkItem, SinglePageResultReader reader)
        {
            try
            {
                if (checkItem == null)
                    return null;

                if (reader == null)
                    return null;

                var rect = item.Region;
                var checkRect = checkItem.Region;

            

                // After sorting, points[1] and points[2] are the middle two edges. For vertically
                // overlapping items they bound the shared band; tops 100 and 105 with bottoms 120
                // and 125 give 105 and 120.
                var points = new int[] { rect.Top, checkRect.Top, rect.Bottom, checkRect.Bottom };

                Array.Sort(points);

                Rectangle itemInBetween;

                // Whichever item reaches further right decides the direction, so the gap always
                // spans from the left item's right edge to the right item's left edge.
                if (checkRect.Right > rect.Right)
                {
                    // The band is moved 5 down without shrinking its height; for the example above
                    // it runs from 110 with height 15.
                    itemInBetween = new Rectangle(rect.Right, points[1] + 5, checkRect.Left - rect.Right, points[2] - points[1]);
                }
                else
                {
                    itemInBetween = new Rectangle(checkRect.Right, points[1] + 5, rect.Left - checkRect.Right, points[2] - points[1]);
                }

                var results = reader.LongGroups.Where(v => v.Region.IntersectsWith(itemInBetween) && v.Text.Length > 1).ToArray();

                if (results.Length == 0)
                    return null;

                return results.OrderByDescending(c => c.Region.Width).First();
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// True when at least one item's region intersects the given rectangle.
        /// </summary>
        public static bool IntersectsWithItem(this Rectangle region, IEnumerable<OcrItem> items)
        {
            return items.Where(c => c.Region.IntersectsWith(region)).Count() > 0;
        }

        /// <summary>
        /// Returns the first item after ConnectItemsCore's final sort, i.e. the one with the
        /// smallest left edge, or null when the input is null or empty.
        /// </summary>
        public static OcrItem CombineItems(this IEnumerable<OcrItem> ocrItems)
        {
            return ConnectItems(ocrItems).FirstOrDefault();
        }

        public static List<OcrItem> ConnectItems(this IEnumerable<OcrItem> ocrItems)
        {
            return ConnectItemsCore(ocrItems);
        }

        public static List<OcrItem> ConnectItems2(this IEnumerable<OcrItem> ocrItems)
        {
            return ConnectItemsCore(ocrItems, true);
        }

        /// <summary>
        /// Identical to ConnectItems2: every grouped prefix is added to the result.
        /// </summary>
        public static List<OcrItem> ConnectItemsAddGroups(this IEnumerable<OcrItem> ocrItems)
        {
            return ConnectItemsCore(ocrItems, true);
        }

        /// <summary>
        /// The single item is appended after the params items; order does not matter because
        /// ConnectItemsCore sorts its output.
        /// </summary>
        public static List<OcrItem> ConnectItems(this OcrItem ocrItem, params OcrItem[] ocrItems)
        {
            return ConnectItemsCore(new List<OcrItem>(ocrItems) { ocrItem });
        }

        /// <summary>
        /// Merges single-word items line by line into one item per line, joined by spaces. The
        /// optional flag also adds each growing prefix of a line. With allowMultiLine and more than
        /// one line, one further item spans all lines, separated by newlines. Every input item is
        /// then added too, and a null or empty input gives an empty list.
        /// </summary>
        public static List<OcrItem> ConnectItemsCore(this IEnumerable<OcrItem> ocrItemsToConnect, bool addEachGroupedOcrLineToResult = false, bool allowMultiLine = false)
        {
            var toAdd = new List<OcrItem>();

            if (ocrItemsToConnect == null || !ocrItemsToConnect.Any())
                return toAdd;

            // Items containing a space are left out of merging but still reach the result through
            // the final loop. The second OrderBy makes the left edge the primary key, and the
            // stable sort keeps line order for ties. GroupBy keeps that order, so each group lists
            // its words left to right.
            var togrouped = ocrItemsToConnect.Where(c => !c.Text.Contains(" ")).OrderBy(x => x.Line).OrderBy(x => x.Region.Left).GroupBy(c => c.Line).ToList();

            var checkMultiline = allowMultiLine && togrouped.Count > 1;


            OcrItem sumItem = null;

            foreach (var ocrItemsOnLine in togrouped)
            {
                if (checkMultiline && sumItem == null)
                {
                    sumItem = new OcrItem();
                }

                var firstInGroup = ocrItemsOnLine.ElementAt(0);

                var currentLineOcrItem = new OcrItem();
                currentLineOcrItem.Page = firstInGroup.Page;
                currentLineOcrItem.Region = firstInGroup.Region;
                currentLineOcrItem.Line = firstInGroup.Line;
                currentLineOcrItem.BaseLine = firstInGroup.BaseLine;
                currentLineOcrItem.Text = string.Empty;

                if (checkMultiline)
                {

                    // The combined item keeps the smallest page number seen, while Line and
                    // BaseLine are overwritten by each group, so the last group's values remain.
                    sumItem.Page = firstInGroup.Page < sumItem.Page ? firstInGroup.Page : sumItem.Page;

                    if (sumItem.Region == Rectangle.Empty)
                    {
                        sumItem.Region = firstInGroup.Region;
                    }

                    sumItem.Line = firstInGroup.Line;
                    sumItem.BaseLine = firstInGroup.BaseLine;

                    // A newline is placed before each new line's words once the combined text
                    // holds anything, and trailing spaces are trimmed first.
                    if (ocrItemsOnLine.Any() && !string.IsNullOrWhiteSpace(sumItem.Text))
                    {
                        sumItem.Text = sumItem.Text.Trim(' ') + Environment.NewLine;
                    }
                }

                foreach (var ocrItem in ocrItemsOnLine)
                {
                    if (!string.IsNullOrWhiteSpace(ocrItem.Text))
                    {
                        // Words with empty or whitespace text are skipped entirely, so they
                        // neither add text nor widen the region.
                        currentLineOcrItem.Text = !string.IsNullOrWhiteSpace(currentLineOcrItem.Text) ? currentLineOcrItem.Text + " " + ocrItem.Text : ocrItem.Text;

                        if (firstInGroup != ocrItem)
                        {
                            currentLineOcrItem.Region = currentLineOcrItem.Region.ConnectRectangle(ocrItem.Region);
                        }

                        currentLineOcrItem.InnerItems.Add(ocrItem);

                        if (checkMultiline)
                        {
                            if (!string.IsNullOrWhiteSpace(sumItem.Text))
                            {
                                if (!sumItem.Text.EndsWith(Environment.NewLine))
                                    sumItem.Text = sumItem.Text + " " + ocrItem.Text;
                                else
                                    sumItem.Text = sumItem.Text + ocrItem.Text;
                            }
                            else
                                sumItem.Text = ocrItem.Text;

                            sumItem.Region = sumItem.Region.ConnectRectangle(ocrItem.Region);

                            sumItem.InnerItems.Add(ocrItem);
                        }

                        // With the flag set, a snapshot is added after every word past the first,
                        // so words A, B, C on a line add "A B" and then "A B C".
                        if (firstInGroup != ocrItem)
                        {
                            if (addEachGroupedOcrLineToResult)
                            {
                                var itemToAdd = currentLineOcrItem.Clone(false);
                                toAdd.Add(itemToAdd);
                            }
                        }
                    }
                }

                // The merged line item is added only when its region equals no input region. A
                // one-word line's region matches that word's own region, so no duplicate of the
                // word is added.
                if (ocrItemsToConnect.All(c => c.Region != currentLineOcrItem.Region) && !toAdd.Contains(currentLineOcrItem))
                    toAdd.Add(currentLineOcrItem);
            }

            if (checkMultiline && sumItem != null)
                toAdd.Add(sumItem);

            // Every input item, including those left out for containing spaces, is appended unless
            // the list already contains it.
            foreach (var item in ocrItemsToConnect)
            {
                if (!toAdd.Contains(item))
                {
                    toAdd.Add(item);
                }
            }

            // Successive OrderBy calls with a stable sort make left edge the primary key, then
            // line, then larger area first.
            return toAdd.OrderByDescending(c => c.Region.Width * c.Region.Height).OrderBy(c => c.Line).OrderBy(c => c.Region.Left).ToList();
        }
    }
}
