/*
 * Grows an OCR item sideways along its line by merging neighbouring unrecognized words into a new
 * OcrItem whose text, inner items and bounding box cover the merged span. Each Fill method fetches
 * the item's line from the SinglePageResultReader and walks the line's other items outward from
 * the item. A rightward walk follows the line's own item order; a leftward walk goes nearest first
 * by descending right edge. A walk stops at the first recognized word, at a border, or at a gap or
 * token shape its rules reject. With nothing merged the original item is returned; otherwise the
 * new item is marked Recognized, the flag every walk here stops at.
 */
using valreza.AF.Common.PageOcr;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;

namespace valreza.Recognition
{
    public static partial class Extensions
    {

        /// <summary>
        /// Returns the right edge of the last inner item that lies on this item's line, or 0 when
        /// there are no inner items or none on that line. "Last" follows the order of InnerItems,
        /// not the largest Right value. The FillRight overloads use it as the x beyond which words
        /// count as lying to the right.
        /// </summary>
        public static int GetRightBorder(this OcrItem item)
        {
            if (item.InnerItems != null)
            {
                var subitems = item.InnerItems.Where(v => v.Line == item.Line);
                if (subitems != null && subitems.Any())
                {
                    return subitems.Last().Region.Right;
                }
            }
            // With 0 the callers' filter Left > 0 admits every line item that has a positive left
            // edge.
            return 0;
        }

        /// <summary>
        /// Appends words to the right and returns a merged item only if at least one word was added
        /// and some accumulated text matched the regexes. With useItemText the tested text starts
        /// from the item's own text; otherwise it starts empty, so only the appended words are
        /// tested, and GetNewText later joins the match onto the item's text. There is no gap check
        /// between words here: only a recognized word or the right border ends the walk.
        /// </summary>
        public static OcrItem FillRight(this OcrItem item, SinglePageResultReader reader,
            int rightBorder, string[] regexes, bool useItemText = false)
        {
            // Without a line there is nothing to merge, and the item is returned as it is.
            OcrLine line = reader.GetLine(item.Line);
            if (line != null)
            {
                OcrItem result;
                string text = item.Text;
                string newtext = "";
                if (useItemText)
                {
                    newtext = item.Text;
                }
                OcrItem tmpitem = new OcrItem();
                Rectangle newrect = item.Region;
                // ToList gives the merged item its own list, so the source item's InnerItems is
                // not extended.
                List<OcrItem> newinneritems = item.InnerItems.ToList();
                int right = item.GetRightBorder();
                var restOfLine = line.InnerItems.Where(v => v.Region.Left > right);
                bool hadNewItems = false;
                bool foundMatch = false;
                string regexMatch = "";
                if (restOfLine.Any())
                {
                    OcrItem current = item;
                    foreach (var v in restOfLine)
                    {
                        if (v.Recognized)
                        {
                            break;
                        }
                        if (rightBorder != 0)
                        {
                            if (v.Region.Right > rightBorder)
                            {
                                break;
                            }
                        }
                        // This runs before v is appended, so it tests the text collected so far.
                        // Together with the check after the loop, regexMatch ends as the longest
                        // accumulated text that matched. Example: words "12", "kg", "x" and a
                        // pattern that matches "12 kg". On reaching "x" the check on " 12 kg"
                        // succeeds. The final check on " 12 kg x" fails, so regexMatch stays " 12
                        // kg" while all three words still go into the inner items.
                        if (newtext.TrimStart(' ').IsMatch(regexes, RegexOptions.None))
                        {
                            foundMatch = true;
                            regexMatch = newtext;
                        }
                        hadNewItems = true;
                        newinneritems.Add(v);
                        newrect = newrect.ConnectRectangle(v.Region);
                        newtext = newtext + " " + v.Text;
                        current = v;
                    }
                }
                // The final check covers the full text, including the last appended word.
                if (newtext.TrimStart(' ').IsMatch(regexes, RegexOptions.None))
                {
                    foundMatch = true;
                    regexMatch = newtext;
                }
                // Both conditions are needed: a match on the item's own text alone, as with
                // useItemText and no new words, returns the original item.
                if (hadNewItems && foundMatch)
                {
                    tmpitem.Line = item.Line;
                    tmpitem.Page = item.Page;
                    tmpitem.InnerItems = newinneritems;
                    if (useItemText)
                    {
                        tmpitem.Text = regexMatch;
                    }
                    else
                    {
                        // The matched text is joined onto the first line of the item's possibly
                        // multi-line text.
                        tmpitem.Text = text.GetNewText(regexMatch);
                    }
                    tmpitem.Region = newrect;
                    tmpitem.Recognized = true;
                    result = tmpitem;
                }
                else
                {
                    result = item;
                }
                return result;
            }
            return item;
        }

        /// <summary>
        /// Splits input at carriage returns and appends the trimmed addition, after a space, to the
        /// trimmed first segment. It strips each segment's leading line feed and rejoins the
        /// segments with Environment.NewLine. Example: "Qty\r\nSize" with " 12 kg" gives "Qty 12
        /// kg", a newline, then "Size".
        /// </summary>
        private static string GetNewText(this string input, string append)
        {
            string[] array = input.Split('\r');
            if (array != null)
            {
                string text = "";
                for (int i = 0; i < array.Length; i++)
                {
                    // A newline is only added between segments, never before the first.
                    if (!string.IsNullOrEmpty(text))
                    {
                        text += Environment.NewLine;
                    }
                    if (i == 0)
                    {
                        text = text + array[i].TrimStart('\n').Trim() +
                               " " + append.Trim();
                    }
                    else
                    {
                        text += array[i].TrimStart('\n');
                    }

                }
                return text;
            }
            return input + append;
        }

        /// <summary>
        /// Merges neighbouring words purely by spacing. Each next word must pass
        /// CheckWordGroupDistance against the previously taken word. The text is the item's text
        /// plus the new words, each joined with a space.
        /// </summary>
        public static OcrItem FillRight(this OcrItem item, SinglePageResultReader reader, int rightBorder)
        {
            OcrLine line = reader.GetLine(item.Line);
            if (line != null)
            {
                OcrItem result;
                string text = item.Text;
                OcrItem tmpitem = new OcrItem();
                Rectangle newrect = item.Region;
                List<OcrItem> newinneritems = item.InnerItems.ToList();
                int right = item.GetRightBorder();
                var restOfLine = line.InnerItems.Where(v => v.Region.Left > right);
                bool hadNewItems = false;
                if (restOfLine.Any())
                {
                    OcrItem current = item;
                    foreach (var v in restOfLine)
                    {
                        if (v.Recognized)
                        {
                            break;
                        }
                        if (rightBorder != 0)
                        {
                            if (v.Region.Right > rightBorder)
                            {
                                break;
                            }
                        }
                        // The comparison is with current, the last word taken, not with the merged
                        // box, so the chain can keep growing as long as each single gap stays
                        // small.
                        if (!RegionExtensions.CheckWordGroupDistance(current.Region, v.Region))
                        {
                            break;
                        }
                        hadNewItems = true;
                        newinneritems.Add(v);
                        newrect = newrect.ConnectRectangle(v.Region);
                        text = text + " " + v.Text;
                        current = v;
                    }
                }
                // Only when a word was added is a new item built; Line and Page are copied from
                // the source item.
                if (hadNewItems)
                {
                    tmpitem.Line = item.Line;
                    tmpitem.Page = item.Page;
                    tmpitem.InnerItems = newinneritems;
                    tmpitem.Text = text;
                    tmpitem.Region = newrect;
                    tmpitem.Recognized = true;
                    result = tmpitem;
                }
                else
                {
                    result = item;
                }
                return result;
            }
            return item;
        }

        /// <summary>
        /// Extends the item rightward with words that read as the continuation of a sentence.
        /// Numbers of one to three digits may sit up to twice the taller word's height away. Other
        /// non-sentence words must keep normal word spacing unless they are short uppercase or
        /// numeric codes. Without allowWideDistances, any gap wider than four times the word's
        /// height ends the walk. A trailing lone digit that stands apart is dropped at the end.
        /// </summary>
        public static OcrItem FillSentenceRight(this OcrItem item, SinglePageResultReader reader, int rightBorder, bool allowWideDistances)
        {
            OcrLine line = reader.GetLine(item.Line);
            OcrItem result;
            if (line != null)
            {
                string text = item.Text;
                OcrItem tmpitem = new OcrItem();
                List<OcrItem> newinneritems = item.InnerItems.ToList();
                // Candidates start at the item's own right edge (>=), not at GetRightBorder as in
                // FillRight.
                var restOfLine = line.InnerItems.Where(v => v.Region.Left >= item.Region.Right);
                bool hadNewItems = false;
                if (restOfLine.Any())
                {
                    OcrItem current = item;
                    foreach (var v in restOfLine)
                    {
                        if (v.Recognized)
                        {
                            break;
                        }
                        if (rightBorder != 0)
                        {
                            if (v.Region.Right > rightBorder)
                            {
                                break;
                            }
                        }

                        // Example: heights 20 and 24 give an allowed distance of 48 for a numeric
                        // token.
                        int distance = Math.Max(v.Region.Height, current.Region.Height) * 2;
                        if (Regex.IsMatch(v.Text, @"^[0-9]{1,3}$"))
                        {
                            if (!RegionExtensions.CheckWordGroupDistance(current.Region, v.Region, distance))
                            {
                                break;
                            }
                        }
                        // The gap is measured from the last word taken; at height 20, a gap of 81
                        // or more stops the walk.
                        int space = v.Region.Left - current.Region.Right;
                        if (!allowWideDistances)
                        {
                            if (space > v.Region.Height * 4)
                            {
                                break;
                            }
                        }
                        // Words that pass IsSentence skip the spacing check. Others need normal
                        // word spacing or must be one to three uppercase letters or digits.
                        if (!IsSentence(v.Text))
                        {
                            if (!RegionExtensions.CheckWordGroupDistance(current.Region, v.Region))
                            {
                                if (!Regex.IsMatch(v.Text, @"^[A-Z0-9]{1,3}$"))
                                {
                                    break;
                                }
                            }
                        }
                        hadNewItems = true;
                        newinneritems.Add(v);
                        text = text + " " + v.Text;
                        current = v;
                    }
                }
                
                if (hadNewItems)
                {
                    // The box is built after the trim below, so a dropped trailing digit does not
                    // widen it.
                    Rectangle newrect = item.Region;
                    tmpitem.Line = item.Line;
                    tmpitem.Page = item.Page;
                    if (newinneritems.Count > 1)
                    {
                        // Drops a final single digit if it is farther from the previous word than
                        // its own height, unless the previous word matches stufenRegex. Substring
                        // removes two characters, the digit and the space before it. Example:
                        // "Size" plus "4" with a gap of 30 at height 20 becomes "Size" again.
                        if (Regex.IsMatch(newinneritems.Last().Text, @"^\d{1}$"))
                        {
                            if (!Regex.IsMatch(newinneritems.ElementAt(newinneritems.Count - 2).Text, stufenRegex, RegexOptions.IgnoreCase))
                            {
                                int space = newinneritems.Last().Region.Left - newinneritems.ElementAt(newinneritems.Count - 2).Region.Right;
                                if (space > newinneritems.Last().Region.Height)
                                {
                                    newinneritems.Remove(newinneritems.Last());
                                    text = text.Substring(0, text.Length - 2);
                                }
                            }
                        }
                    }
                    foreach (var v in newinneritems)
                    {
                        newrect = newrect.ConnectRectangle(v.Region);
                    }
                    tmpitem.InnerItems = newinneritems;
                    tmpitem.Text = text;
                    tmpitem.Region = newrect;
                    tmpitem.Recognized = true;
                    result = tmpitem;
                }
                else
                {
                    result = item;
                }
            }
            else
            {
                result = item;
            }
            return result;
        }

        /// <summary>
        /// Builds a merged item from this item and other. The text is joined with a space, the
        /// region spans both, and Line and Page come from this item. The chained assignment also
        /// writes the joined text back into item.Text, so the source item changes as well. The
        /// result is marked Recognized.
        /// </summary>
        public static OcrItem AddItem(this OcrItem item, OcrItem other)
        {
            OcrItem result = new OcrItem();
            result.Line = item.Line;
            result.Page = item.Page;
            result.InnerItems.AddRange(other.InnerItems);
            result.Text = item.Text = item.Text + " " + other.Text;
            result.Region = item.Region.ConnectRectangle(other.Region);
            result.Recognized = true;
            return result;
        }

        /// <summary>
        /// Two-sided version of FillSentenceRight. It first extends rightward under much the same
        /// rules, then walks leftward nearest first and prepends words. Finally it trims a trailing
        /// lone digit and rebuilds the box. Left words at or past the goodLeftBorder column are
        /// taken without the shape and spacing checks. For words ending left of leftBorder, the
        /// checks are stricter. A value of 0 turns either border off.
        /// </summary>
        public static OcrItem FillSentence(this OcrItem item, SinglePageResultReader reader,
            int rightBorder, int leftBorder, int goodLeftBorder, bool allowWideDistances)
        {
            OcrLine line = reader.GetLine(item.Line);
            OcrItem result;
            if (line != null)
            {
                string text = item.Text;
                OcrItem tmpitem = new OcrItem();
                List<OcrItem> newinneritems = item.InnerItems.ToList();
                var restOfLine = line.InnerItems.Where(v => v.Region.Left > item.Region.Right);
                bool hadNewItems = false;
                Rectangle newrect = item.Region;
                if (restOfLine.Any())
                {
                    OcrItem current = item;
                    foreach (var v in restOfLine)
                    {
                        if (v.Recognized)
                        {
                            break;
                        }
                        // The gap is measured from the right edge of the merged box so far, not
                        // from the last word alone.
                        int space = v.Region.Left - newrect.Right;
                        
                        // A word that crosses rightBorder is still taken if it is a sentence word
                        // lying close by. At height 20 the gap must be at most 30 (20*3/2).
                        if (rightBorder != 0)
                        {
                            if (v.Region.Right > rightBorder)
                            {
                                if (space > v.Region.Height * 3 / 2 || !IsSentence(v.Text))
                                {
                                    break;
                                }
                            }
                        }
                        if (!allowWideDistances)
                        {
                            if (space > v.Region.Height * 4)
                            {
                                break;
                            }
                        }
                        int distance = Math.Max(v.Region.Height, current.Region.Height) * 2;
                        if (Regex.IsMatch(v.Text, @"^[0-9]{1,3}$"))
                        {
                            if (!RegionExtensions.CheckWordGroupDistance(current.Region, v.Region, distance))
                            {
                                break;
                            }
                        }

                        if (!IsSentence(v.Text))
                        {
                            if (!RegionExtensions.CheckWordGroupDistance(current.Region, v.Region))
                            {
                                if (!Regex.IsMatch(v.Text, @"^[A-Z0-9]{1,3}$"))
                                {
                                    break;
                                }
                            }
                        }
                        hadNewItems = true;
                        newinneritems.Add(v);
                        newrect = newrect.ConnectRectangle(v.Region);
                        text = text + " " + v.Text;
                        current = v;
                    }
                }

                // Gap between the first two words of the item, or of the merged list when the item
                // has a single word. The left walk below uses it as its reference spacing.
                int what = 0;
                if (item.InnerItems != null && item.InnerItems.Count > 1)
                {
                    what = item.InnerItems[1].Region.Left - item.InnerItems[0].Region.Right;
                }
                else if (newinneritems != null && newinneritems.Count > 1)
                {
                    what = newinneritems[1].Region.Left - newinneritems[0].Region.Right;
                }
                // Words lying entirely left of the original item, nearest first.
                restOfLine = line.InnerItems.Where(v => v.Region.Right < item.Region.Left).OrderByDescending(v => v.Region.Right);
                int foundheight = 0;
                // needed is 1.5 times the item's height, for example 30 at height 20.
                int needed = item.Region.Height * 3 / 2;

                if (restOfLine.Any())
                {
                    foreach (var v in restOfLine)
                    {
                        if (v.Recognized)
                        {
                            break;
                        }
                        // Distance from the merged box's left edge. foundheight is the height of
                        // the last word taken on this side. At height 20 a gap above 80 stops the
                        // walk.
                        var newdistance = newrect.Left - v.Region.Right;
                        if (newdistance > Math.Max(v.Region.Height, foundheight) * 4)
                        {
                            break;
                        }
                        // The checks inside apply when goodLeftBorder is 0, or when the word ends
                        // before it and its left edge is not near it within the word's height. A
                        // word at that column skips them and is taken directly.
                        if( goodLeftBorder == 0 || (v.Region.Right < goodLeftBorder && !MathExtensions.IsSimilar(v.Region.Left, goodLeftBorder, v.Region.Height)))
                        {
                            if (leftBorder != 0)
                            {
                                // Beyond leftBorder a word ends the walk if it is farther away
                                // than both 1.5 times its own height and needed. It also ends the
                                // walk unless it is a sentence word, a single character from the
                                // pattern's set, or one uppercase letter or digit.
                                if (v.Region.Right < leftBorder)
                                {
                                    if (newdistance > v.Region.Height * 3 / 2 && newdistance > needed)
                                    {
                                        break;
                                    }
                                    if (!IsSentence(v.Text) &&
                                        !Regex.IsMatch(v.Text, @"^[,.;:'#+-A-Za-zöäü0-9*•\(]$"))
                                    {
                                        if (!Regex.IsMatch(v.Text, @"^[A-Z0-9]$"))
                                        {
                                            break;
                                        }
                                    }

                                }
                            }
                            // A non-sentence word longer than two characters, and not three
                            // characters with word characters at both ends, is kept only if it is
                            // one to four letters within three heights of the box.
                            if (!IsSentence(v.Text) && !Regex.IsMatch(v.Text, @"^.{1,2}$") && !Regex.IsMatch(v.Text, @"^\w.\w$"))
                            {
                                int space = newrect.Left - v.Region.Right;
                                if (space < v.Region.Height * 3 && Regex.IsMatch(v.Text, "^[A-ZÜÖÄ]{1,4}$", RegexOptions.IgnoreCase))
                                {
                                    //allowing almost sentence words which could be wrongly recognized
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // A number of one or two digits must lie within twice its own height.
                            if (Regex.IsMatch(v.Text, @"^\d{1,2}$"))
                            {
                                if(newrect.Left - v.Region.Right > v.Region.Height * 2)
                                {
                                    break;
                                }
                            }
                            // When the reference spacing exceeds half the word's height, a gap of
                            // more than twice that spacing stops the walk. Example: with a spacing
                            // of 12 and height 20, a gap of 26 gives 13 > 12 and breaks; a gap of
                            // 25 gives 12 and passes.
                            if (what > v.Region.Height / 2)
                            {
                                if ((newrect.Left - v.Region.Right) / 2 > what)
                                {
                                    break;
                                }
                            }
                        }
                        // Inserting at the front keeps the inner items and the text in
                        // left-to-right order.
                        foundheight = v.Region.Height;
                        hadNewItems = true;
                        newinneritems.Insert(0, v);
                        newrect = newrect.ConnectRectangle(v.Region);
                        text = v.Text + " " + text;
                    }
                }
                if (hadNewItems)
                {
                    tmpitem.Line = item.Line;
                    tmpitem.Page = item.Page;
                    // The box is rebuilt from the item's region and the final inner items, after
                    // the optional trim of a trailing digit.
                    Rectangle newrect2 = item.Region;
                    if (newinneritems.Count > 1)
                    {
                        if (Regex.IsMatch(newinneritems.Last().Text, @"^\d{1}$"))
                        {
                            if (!Regex.IsMatch(newinneritems.ElementAt(newinneritems.Count - 2).Text, stufenRegex, RegexOptions.IgnoreCase))
                            {
                                int space = newinneritems.Last().Region.Left - newinneritems.ElementAt(newinneritems.Count - 2).Region.Right;
                                if (space > newinneritems.Last().Region.Height)
                                {
                                    newinneritems.Remove(newinneritems.Last());
                                    // Removes the digit and its preceding space, as in
                                    // FillSentenceRight.
                                    text = text.Substring(0, text.Length - 2);
                                }
                            }
                        }
                    }
                    foreach (var v in newinneritems)
                    {
                        newrect2 = newrect2.ConnectRectangle(v.Region);
                    }
                    tmpitem.InnerItems = newinneritems;
                    tmpitem.Text = text;
                    tmpitem.Region = newrect2;
                    tmpitem.Recognized = true;
                    result = tmpitem;
                }
                else
                {
                    result = item;
                }
            }
            else
            {
                result = item;
            }
            return result;
        }

        /// <summary>
        /// Prepends words from the left, nearest first, while they look like parts of an article
        /// number. Each word must not be recognized and must not end left of leftBorder (0 means no
        /// border). It must also pass IsArticleNumber or be one to five uppercase letters or
        /// digits. No spacing check is made, so the joined tokens may be far apart.
        /// </summary>
        public static OcrItem FillArticleNumberLeft(this OcrItem item, SinglePageResultReader reader, int leftBorder)
        {
            OcrLine line = reader.GetLine(item.Line);
            OcrItem result;
            if (line != null)
            {
                string text = item.Text;
                OcrItem tmpitem = new OcrItem();
                Rectangle newrect = item.Region;
                List<OcrItem> newinneritems = item.InnerItems.ToList();
                var restOfLine = line.InnerItems.Where(v => v.Region.Right < item.Region.Left)
                    .OrderByDescending(v => v.Region.Right);
                bool hadNewItems = false;
                if (restOfLine.Any())
                {
                    foreach (var v in restOfLine)
                    {
                        if (v.Recognized)
                        {
                            break;
                        }
                        if (leftBorder != 0)
                        {
                            if (v.Region.Right < leftBorder)
                            {
                                break;
                            }
                        }
                        
                        if (!IsArticleNumber(v.Text))
                        {
                            if (!Regex.IsMatch(v.Text, @"^[A-Z0-9]{1,5}$"))
                            {
                                break;
                            }
                        }
                        hadNewItems = true;
                        // Inserting at the front keeps the inner items in left-to-right order,
                        // matching the prepended text.
                        newinneritems.Insert(0, v);
                        newrect = newrect.ConnectRectangle(v.Region);
                        text = v.Text + " " + text;
                    }
                }
                if (hadNewItems)
                {
                    tmpitem.Line = item.Line;
                    tmpitem.Page = item.Page;
                    tmpitem.InnerItems = newinneritems;
                    tmpitem.Text = text;
                    tmpitem.Region = newrect;
                    tmpitem.Recognized = true;
                    result = tmpitem;
                }
                else
                {
                    result = item;
                }
            }
            else
            {
                result = item;
            }
            return result;
        }
    }
}
