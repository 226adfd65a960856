using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition
{
    /// <summary>
    /// Extension class for recognition related classes
    /// </summary>
    public static partial class Extensions 
    {
        /// <summary>
        /// return true if the item has a number of items (with a min number of words) intersecting around it
        /// </summary>
        /// <param name="reader">the reader which read it</param>
        public static bool WordsAroundIntersect(this OcrItem item, SinglePageResultReader reader, WordType wordType, int wordsTolerance, int addSize)
        {
            // Each text-matching neighbour raises the threshold, so neighbours whose text is part
            // of this item's text (such as a ")" inside "(A)") do not count as other words.
            OcrItem[] items = FindWordsAroundIntersect(item, reader, wordType, addSize);
            if (items != null)
            {
                if (items.Any())
                {
                    // A neighbour whose Text is empty also matches, because every string contains
                    // the empty string, so it raises the tolerance as well.
                    foreach (var c in items)
                    {
                        // if the filter text is found (like a ")" ), take it into the wordTolerance
                        if (item.Text.Contains(c.Text)) wordsTolerance++;
                    }
                }

                // The count must be strictly greater than the adjusted tolerance; with tolerance
                // 0, one neighbour that is not part of the item's own text is enough.
                if (items.Count() > wordsTolerance) return true;
            }

            return false;
        }

        /// <summary>
        /// Same test as the overload above, with an extra pixel tolerance passed through to widen
        /// the search area.
        /// </summary>
        public static bool WordsAroundIntersect(this OcrItem item, SinglePageResultReader reader, WordType wordType, int wordsTolerance, int addSize, int tolerance)
        {
            OcrItem[] items = FindWordsAroundIntersect(item, reader, wordType, addSize, tolerance);
            if (items != null)
            {
                if (items.Any())
                {
                    foreach (var c in items)
                    {
                        // if the filter text is found (like a ")" ), take it into the wordTolerance
                        if (item.Text.Contains(c.Text)) wordsTolerance++;
                    }
                }

                if (items.Count() > wordsTolerance) return true;
            }

            return false;
        }

        /// <summary>
        /// return true if the item has a number of items (with a min number of words) around it
        /// </summary>
        public static bool WordsAround(this OcrItem item, int wordsTolerance, SinglePageResultReader reader, WordType wordType, int addSize, int tolerance)
        {
            // The search area includes the item itself, so the item may appear among its own
            // neighbours; its own text always contains itself and so only raises the tolerance.
            OcrItem[] items = FindWordsAround(item, reader, wordType, addSize, tolerance);
            if (items != null)
            {
                if (items.Any())
                {
                    foreach (var c in items)
                    {
                        // if the filter text is found (like a ")" ), take it into the wordTolerance
                        if (item.Text.Contains(c.Text)) wordsTolerance++;
                    }
                }

                if (items.Count() > wordsTolerance) return true;
            }

            return false;
        }

        /// <summary>
        /// return true if the item has a number of items (with a min number of words) around it
        /// </summary>
        public static bool WordsAround(this OcrItem item, int wordsTolerance, SinglePageResultReader reader, WordType wordType, int addSize)
        {
            OcrItem[] items = FindWordsAround(item, reader, wordType, addSize);
            if (items != null)
            {
                if (items.Any())
                {
                    foreach (var c in items)
                    {
                        // if the filter text is found (like a ")" ), take it into the wordTolerance
                        if (item.Text.Contains(c.Text)) wordsTolerance++;
                    }
                }

                if (items.Count() > wordsTolerance) return true;
            }

            return false;
        }

        /// <summary>
        /// find all OcrItems around the current word. The has a distance of addSize/2 + width of the Item (see valreza.AF.Common)
        /// </summary>
        /// <param name="item">item at which the surrounding will be find</param>
        /// <param name="reader">reader to find it</param>
        /// <param name="addSize">additional pixels added (divided by 2 to each side)</param>
        /// <returns>all found OCR items around or null if no words are arround</returns>
        public static OcrItem[] FindWordsAround(this OcrItem item, SinglePageResultReader reader, WordType wordType, int addSize)
        {
            return FindWordsAround(item, reader, wordType, addSize, 0);
        }

        /// <summary>
        /// find all OcrItems around the current word. The has a distance of addSize/2 + width of the Item (see valreza.AF.Common)
        /// </summary>
        /// <param name="item">item at which the surrounding will be find</param>
        /// <param name="reader">reader to find it</param>
        /// <param name="addSize">additional pixels added (divided by 2 to each side)</param>
        /// <returns>all found OCR items around or null if no words are arround</returns>
        public static OcrItem[] FindWordsAround(this OcrItem item, SinglePageResultReader reader, WordType wordType, int addSize, int tolerance)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (reader == null) throw new ArgumentNullException("reader");
            // Half of addSize is subtracted from Left and Top and added again to each far side
            // through Width and Height, so the box grows equally in all directions. With Region
            // (100,50,40,10), addSize 20 and tolerance 0 the box is (90,40,60,30), so its right
            // and bottom edges move to 150 and 70.
            var tmpWidth = item.Region.Width + (addSize / 2) * 2 + tolerance * 2;
            var tmpHeight = item.Region.Height + (addSize / 2) * 2 + tolerance * 2;
            // tolerance moves the left and top edges outward by its full value, in addition to
            // half of addSize.
            var tmpLeft = item.Region.Left - addSize / 2 - tolerance;
            var tmpTop = item.Region.Top - addSize / 2 - tolerance;
            return reader.GetItemsAtRectangle(new Rectangle(tmpLeft, tmpTop, tmpWidth, tmpHeight), wordType.ToWordType());
        }

        /// <summary>
        /// find all OcrItems around the current word with automatic adjustment of addSize depending on the item size. The has a distance of addSize/2 + width of the Item (see valreza.AF.Common)
        /// </summary>
        /// <param name="item">item at which the surrounding will be find</param>
        /// <param name="reader">reader to find it</param>
        /// <returns>all found OCR items around or null if no words are arround</returns>
        public static OcrItem[] FindWordsAround(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (reader == null) throw new ArgumentNullException("reader");
            // addSize is twice the larger side of the item; for a 40x10 word this is 80, which
            // gives 40 pixels of extra reach on each side.
            var addSize = item.Region.Height * 2 > item.Region.Width * 2 ? item.Region.Height * 2 : item.Region.Width * 2;
            return FindWordsAround(item, reader, wordType, addSize);
        }

        public static bool IsAbove(this OcrItem item, OcrItem aboveItem)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (aboveItem == null) throw new ArgumentNullException("aboveItem");

            // The test is strict, so an item that touches the other's bottom edge does not count
            // as above. IsAboveLeft and IsAboveRight use >= instead.
            if (item.Region.Top > aboveItem.Region.Bottom)
            {
                // The four checks cover overlap at the right edge, overlap at the left edge, full
                // span and containment. Any horizontal overlap that includes a shared edge counts;
                // a column that only touches at the edge does not.
                if (aboveItem.Region.Right >= item.Region.Right && aboveItem.Region.Left < item.Region.Right) return true;
                if (aboveItem.Region.Left <= item.Region.Left && aboveItem.Region.Right > item.Region.Left) return true;

                if (aboveItem.Region.Left <= item.Region.Left && aboveItem.Region.Right >= item.Region.Right) return true;
                if (aboveItem.Region.Left >= item.Region.Left && aboveItem.Region.Right <= item.Region.Right) return true;
            }
            return false;
        }

        public static bool IsAboveLeft(this OcrItem item, OcrItem aboveItem)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (aboveItem == null) throw new ArgumentNullException("aboveItem");

            // Diagonal placement is allowed to touch on both axes, because the comparisons use >=
            // and <=.
            if (item.Region.Top >= aboveItem.Region.Bottom && aboveItem.Region.Right <= item.Region.Left) return true;
            return false;
        }
        public static bool IsAboveRight(this OcrItem item, OcrItem aboveItem)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (aboveItem == null) throw new ArgumentNullException("aboveItem");

            if (item.Region.Top >= aboveItem.Region.Bottom && aboveItem.Region.Left >= item.Region.Right) return true;
            return false;
        }

        public static bool IsBelow(this OcrItem item, OcrItem belowItem)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (belowItem == null) throw new ArgumentNullException("belowItem");

            // A below item may touch the item's bottom edge, since >= is used, unlike IsAbove.
            if (belowItem.Region.Top >= item.Region.Bottom)
            {
                if (belowItem.Region.Right >= item.Region.Right && belowItem.Region.Left <= item.Region.Left) return true;
                if (belowItem.Region.Right <= item.Region.Right && belowItem.Region.Left >= item.Region.Left) return true;
                // overhang right
                if (belowItem.Region.Right >= item.Region.Right && belowItem.Region.Left < item.Region.Right) return true;
                // overhang left
                if (belowItem.Region.Left <= item.Region.Left && belowItem.Region.Right > item.Region.Left) return true;
            }

            return false;
        }

        public static bool IsBelowLeft(this OcrItem item, OcrItem belowItem)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (belowItem == null) throw new ArgumentNullException("belowItem");

            if (belowItem.Region.Top >= item.Region.Bottom && belowItem.Region.Right <= item.Region.Left) return true;

            return false;
        }

        public static bool IsBelowRight(this OcrItem item, OcrItem belowItem)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (belowItem == null) throw new ArgumentNullException("belowItem");

            // Left is compared strictly here, while IsBelowLeft allows the right edge to touch.
            if (belowItem.Region.Top >= item.Region.Bottom && belowItem.Region.Left > item.Region.Right) return true;
            return false;
        }

        public static bool IsLeft(this OcrItem item, OcrItem leftItem)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (leftItem == null) throw new ArgumentNullException("leftItem");

            // The gap must be strict, so touching boxes are neither left nor right. The four
            // checks that follow accept any vertical overlap in the same way IsAbove does.
            if (leftItem.Region.Right < item.Region.Left)
            {
                if (leftItem.Region.Top <= item.Region.Top && leftItem.Region.Bottom >= item.Region.Bottom) return true;
                if (leftItem.Region.Top >= item.Region.Top && leftItem.Region.Bottom <= item.Region.Bottom) return true;
                if (leftItem.Region.Top <= item.Region.Top && leftItem.Region.Bottom > item.Region.Top) return true;
                if (leftItem.Region.Bottom >= item.Region.Bottom && leftItem.Region.Top < item.Region.Bottom) return true;
            }
            return false;
        }

        public static bool IsRight(this OcrItem item, OcrItem rightItem)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (rightItem == null) throw new ArgumentNullException("rightItem");

            // This mirrors IsLeft, with a strict gap on the right side.
            if (rightItem.Region.Left > item.Region.Right)
            {
                if (rightItem.Region.Top <= item.Region.Top && rightItem.Region.Bottom >= item.Region.Bottom) return true;
                if (rightItem.Region.Top >= item.Region.Top && rightItem.Region.Bottom <= item.Region.Bottom) return true;
                if (rightItem.Region.Top <= item.Region.Top && rightItem.Region.Bottom > item.Region.Top) return true;
                if (rightItem.Region.Bottom >= item.Region.Bottom && rightItem.Region.Top < item.Region.Bottom) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when nothing matches, and also when any exception is thrown inside, such as
        /// an invalid pattern or a null text. CleanText, Text and LookEx are tried in that order,
        /// and a later one is used only when the earlier ones gave no match.
        /// </summary>
        public static OcrItem FindItem(this SinglePageResultReader reader, string regex, Rectangle region, WordType wordType = WordType.ShortGroup, SortingType sorting = SortingType.MaxWidth, TextType textType = TextType.CleanText | TextType.Text | TextType.LookEx)
        {
            try
            {
                var checkItems = reader.GetItemsAtRectangle(region, wordType.ToWordType());
                // lookExRegex is built only when the LookEx flag is set, and it is used only under
                // that same flag.
                string lookExRegex = "";
                if ((textType & TextType.LookEx) == TextType.LookEx)
                {
                    lookExRegex = regex.ToLookEx(true);
                }
                if (checkItems != null && checkItems.Any())
                {
                    // newItems is lazy, so each Count, Any and Max call runs the regex filter
                    // again over checkItems.
                    IEnumerable<OcrItem> newItems = null;
                    switch (sorting)
                    {
                        case SortingType.BottomMost:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                // The line-based branches sort by width ascending. This makes
                                // the tie-break among items on the same line the narrowest one.
                                newItems = checkItems.Where(v => Regex.IsMatch(v.CleanText, regex))
                                    .OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.Text) == TextType.Text) 
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.Text, regex))
                                    .OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.LookEx) == TextType.LookEx)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.LookExText, lookExRegex))
                                    .OrderBy(v => v.Region.Width);
                            }
                            if (newItems != null && newItems.Any())
                            {
                                // The result is the narrowest match on the highest line number.
                                // The inner Max is evaluated again for each candidate.
                                return newItems.FirstOrDefault(c => c.Line == newItems.Max(x => x.Line));
                            }
                            break;
                        case SortingType.MaxWidth:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.CleanText, regex))
                                    .OrderByDescending(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.Text) == TextType.Text)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.Text, regex))
                                    .OrderByDescending(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.LookEx) == TextType.LookEx)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.LookExText, lookExRegex))
                                    .OrderByDescending(v => v.Region.Width);
                            }
                            if (newItems != null && newItems.Any())
                            {
                                // Because of the descending sort, this returns the widest match.
                                return newItems.ElementAt(0);
                            }
                            break;
                        case SortingType.TopMost:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.CleanText, regex))
                                    .OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.Text) == TextType.Text)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.Text, regex))
                                    .OrderBy(v => v.Region.Width);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.LookEx) == TextType.LookEx)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.LookExText, lookExRegex))
                                    .OrderBy(v => v.Region.Width);
                            }
                            if (newItems != null && newItems.Any())
                            {
                                // The result is the narrowest match on the lowest line number.
                                return newItems.FirstOrDefault(c => c.Line == newItems.Min(x => x.Line));
                            }
                            break;
                        // FirstHit keeps the reader's order and stops at the first match for each
                        // text type. Unlike the other modes, every flagged type is checked here,
                        // even after an earlier type has already been tried.
                        case SortingType.FirstHit:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                var item = checkItems.FirstOrDefault(c => Regex.IsMatch(c.CleanText, regex));
                                if (item != null)
                                {
                                    return item;
                                }
                            }
                            if ((textType & TextType.Text) == TextType.Text)
                            {
                                var item = checkItems.FirstOrDefault(c => Regex.IsMatch(c.Text, regex));
                                if (item != null)
                                {
                                    return item;
                                }
                            }
                            if ((textType & TextType.LookEx) == TextType.LookEx)
                            {
                                var item = checkItems.FirstOrDefault(c => Regex.IsMatch(c.LookExText, lookExRegex));
                                if (item != null)
                                {
                                    return item;
                                }
                            }
                            break;
                        case SortingType.MaxRight:
                            if ((textType & TextType.CleanText) == TextType.CleanText)
                            {
                                // Sorting by Right descending makes the first element the match
                                // that reaches furthest right.
                                newItems = checkItems.Where(v => Regex.IsMatch(v.CleanText, regex))
                                    .OrderByDescending(v => v.Region.Right);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.Text) == TextType.Text)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.Text, regex))
                                    .OrderByDescending(v => v.Region.Right);
                            }
                            if ((newItems == null || newItems.Count() == 0) && (textType & TextType.LookEx) == TextType.LookEx)
                            {
                                newItems = checkItems.Where(v => Regex.IsMatch(v.LookExText, lookExRegex))
                                    .OrderByDescending(v => v.Region.Right);
                            }
                            if (newItems != null && newItems.Any())
                            {
                                return newItems.ElementAt(0);
                            }
                            break;
                    }
                }
            }
            catch
            {
                return null;
            }
            // nothing found
            return null;
        }
    }
}
