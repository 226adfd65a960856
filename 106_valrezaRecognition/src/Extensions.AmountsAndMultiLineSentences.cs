/*
 * Parses monetary amounts out of OCR items, tidies the case and umlauts of recognized text, and
 * tests whether OCR results line up on a common edge. It also grows a single OCR item into a
 * multi-line text block, either by collecting the lines above it or the lines below it. The block
 * builders share one set of stop rules: a vertical gap larger than the tolerance, a line matching
 * `badSentence` or `TotalAmountSumRule.zwischenSumme`, or a line that reaches a configured column
 * border. Each collected piece is extended to the right with `FillSentenceRight` before it is
 * merged. Tolerances are multiples of the item's height, so they scale with the font size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Configuration;
using valreza.Recognition.LineItems.LineItemRules;

namespace valreza.Recognition {
    /// <summary>
    ///     Diverse Extensions
    /// </summary>
    public static partial class Extensions {
        #region Amounts

        /// <summary>
        ///     Helperfunction to get amount contained in an ocritem if more than one ocritem assign combination of amount and
        ///     ocritem.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="ci"></param>
        /// <param name="unitRegex"></param>
        /// <param name="scriptconfig"></param>
        /// <returns></returns>
        public static IEnumerable<ItemAmountCombination> ExtractAmountCombinations(this IEnumerable<OcrItem> items,
                                                                                   CultureInfo ci,
                                                                                   string unitRegex,
                                                                                   ScriptConfiguration scriptconfig = null) {
            // A null pattern becomes an empty one because `Regex.Replace` throws
            // `ArgumentNullException` on a null pattern.
            if (unitRegex == null) {
                unitRegex = "";
            }

            // A null sequence and a sequence with no parsable amount both return null rather than
            // an empty list, so callers must test for null.
            if (items != null) {
                var result = new List<ItemAmountCombination>();
                decimal? amount = null;
                foreach (OcrItem item in items) {
                    // Only items not yet claimed by another result are parsed, unlike
                    // `ExtractAmounts`, which reads every item.
                    if (!item.Recognized) {
                        string value = item.Text;

                        //remove the unit and up to two trailing lowercase letters (ocr errors for amounts)
                        value = Regex.Replace(Regex.Replace(item.Text, unitRegex, ""), @"[a-z]{1,2}$", "");

                        // Eprinzip, g-Prinzip etc. should be handled by eg. MedikamentZeile 015
                        if (scriptconfig != null) {
                            // Only a leading '^' is trimmed, so a trailing '$' in the configured
                            // pattern still anchors the match to the end of the text;
                            // `ExtractAmounts` trims both anchors.
                            value = Regex.Replace(value, scriptconfig.UnitRegex.TrimStart('^'), "");
                        }

                        // The culture decides how `ConvertAmount` reads the cleaned text; a null
                        // result means the text is not an amount, and the item is skipped without
                        // ending the loop.
                        amount = value.ConvertAmount(ci);
                        if (amount != null) {
                            // Each pair keeps its source item, so the caller can later mark that
                            // item or use its region.
                            result.Add(new ItemAmountCombination(item, amount.Value));
                        }
                    }
                }

                // Example: "12,50kg" with no unit pattern loses the trailing "kg" to the lowercase
                // rule and becomes "12,50" before conversion, while "12,50abc" loses only "bc".
                if (result.Count > 0) {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Calls the main overload with an empty unit pattern and no script configuration, so only
        /// the trailing-lowercase cleanup runs.
        /// </summary>
        public static IEnumerable<ItemAmountCombination> ExtractAmountCombinations(this IEnumerable<OcrItem> items, CultureInfo ci) {
            return ExtractAmountCombinations(items, ci, "");
        }

        /// <summary>
        ///     Helperfunction to get all amounts in a bunch of ocritems
        /// </summary>
        /// <param name="items"></param>
        /// <param name="ci"></param>
        /// <returns></returns>
        public static IEnumerable<decimal> ExtractAmounts(this IEnumerable<OcrItem> items, CultureInfo ci, ScriptConfiguration scriptconfig = null) {
            // Unlike `ExtractAmountCombinations`, recognized items are parsed too, no unit pattern
            // or trailing-letter cleanup is applied, and only the amounts are returned.
            if (items != null) {
                var result = new List<decimal>();
                decimal? amount = null;
                foreach (OcrItem item in items) {
                    string value = item.Text;

                    // Eprinzip, g-Prinzip etc. should be handled by eg. MedikamentZeile 015
                    if (scriptconfig != null) {
                        // Both anchors are trimmed here, so the unit text is removed wherever it
                        // occurs in the item text.
                        value = Regex.Replace(value, scriptconfig.UnitRegex.TrimStart('^').TrimEnd('$'), "");
                    }

                    amount = value.ConvertAmount(ci);
                    if (amount != null) {
                        result.Add(amount.Value);
                    }
                }

                // As with the combination variant, no match at all gives null, not an empty
                // sequence.
                if (result.Count > 0) {
                    return result;
                }
            }

            return null;
        }

        #endregion

        #region Text

        /// <summary>
        ///     Converts the given string to lowercase and ToUpper the firstLetter of each word. (e.g. Jane Doe)
        /// </summary>
        /// <param name="input"></param>
        /// <param name="firstToUpper"></param>
        /// <returns></returns>
        public static string CorrectCase(this string input, bool firstToUpper = false) {
            // Delegates to `StaticFunctions.CorrectCase`, which holds the casing rules.
            return StaticFunctions.CorrectCase(input, firstToUpper);
        }

        /// <summary>
        ///     Corrects the Umlaut(i.e. ä,ü,ö) and the case if needed(converts to lower and then makes intially every word, every group of word seperated by "-" and every group of words after a "." Capital))
        /// </summary>
        /// <param name="recognitionResult"></param>
        public static void CorrectCaseAndUmlaut(this RecognitionResult recognitionResult) {
            // A null result is ignored so callers can pass optional fields directly.
            if (recognitionResult == null) {
                return;
            }

            // Null or empty text is left unchanged, and the case correction is skipped as well.
            if (!String.IsNullOrEmpty(recognitionResult.Text)) {
                // restore "real" Umlaut (e.g. ü instead of ue) unless OcrText is different (recognition/script)
                if (recognitionResult.LinkedOcrItem != null && (recognitionResult.Text.ToLower().RestoreUmlaut() == recognitionResult.LinkedOcrItem.Text.ToLower())) {
                    recognitionResult.Text = recognitionResult.Text.RestoreUmlaut();
                }

                // Case is corrected after the umlaut step, so a restored umlaut at the start of a
                // word is also capitalized.
                string temp = recognitionResult.Text.CorrectCase(true);
                recognitionResult.Text = temp;
            }
        }

        #endregion

        #region Recognition common

        /// <summary>
        /// Tests whether results stacked from top to bottom share a left edge. Items are sorted by
        /// their bottom edge, and each left edge is compared with the previous one. Because the
        /// reference moves to every item in turn, a slow drift across many lines can pass even when
        /// the first and last items are far apart.
        /// </summary>
        public static bool CheckOnLineLeft(this IEnumerable<RecognitionResult> items) {
            try {
                // An empty sequence is not treated as aligned.
                if (items.Count() == 0) {
                    return false;
                }

                IOrderedEnumerable<RecognitionResult> sortedItems = items.OrderBy(c => c.Region.Bottom);
                int left = sortedItems.ElementAt(0).Region.Left;
                // The tolerance is twice the height of the topmost item and stays fixed for the
                // whole check.
                int tol = (sortedItems.ElementAt(0).Region.Height * 2);
                foreach (RecognitionResult item in sortedItems) {
                    if (item != null) {
                        if (!left.IsSimilar(item.Region.Left, tol)) {
                            return false;
                        }

                        left = item.Region.Left;
                    }
                }

                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Mirrors `CheckOnLineLeft` for a horizontal row: items are sorted left to right, and each
        /// bottom edge is compared with its neighbour's using the caller's tolerance. An empty
        /// sequence or any exception gives false.
        /// </summary>
        public static bool CheckOnLine(this IEnumerable<OcrItem> items, int tolerence) {
            try {
                if (items.Count() == 0) {
                    return false;
                }

                IOrderedEnumerable<OcrItem> sortedItems = items.OrderBy(c => c.Region.Left);
                int bottom = sortedItems.ElementAt(0).Region.Bottom;
                foreach (OcrItem item in sortedItems) {
                    if (item != null) {
                        if (!bottom.IsSimilar(item.Region.Bottom, tolerence)) {
                            return false;
                        }

                        bottom = item.Region.Bottom;
                    }
                }

                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        ///     Helper to handle wrapping text blocks above current Item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="reader"></param>
        /// <param name="sentenceDistance"></param>
        /// <param name="rightBorder"></param>
        /// <param name="topBorder"></param>
        /// <returns></returns>
        public static string FillMultiLineSentenceAbove(this OcrItem item, SinglePageResultReader reader, int sentenceDistance, int rightBorder, int topBorder, bool checkToleranceForFirstLine, bool allowWideDistances) {
            // Returns only the text found above the item, joined top to bottom, without the item's
            // own text; an empty string means nothing was collected.
            int tolerance = item.Region.Height * sentenceDistance;
            // The gap to the next candidate line is measured from this edge, which moves up to
            // each accepted line's top.
            int bottom = item.Region.Top;

            // Candidates are the lines above the item and below `topBorder`, visited nearest first
            // through the descending line index.
            IEnumerable<OcrLine> ocrLines = reader.OcrLines
                                                 .Where(v => v.LineIndex < item.Line
                                                             && v.Region.Top > topBorder)
                                                 .OrderByDescending(v => v.LineIndex);
            if (ocrLines.Count() == 0) {
                return string.Empty;
            }

            var result = new List<string>();

            foreach (OcrLine line in ocrLines) {
                //check vertical
                if (checkToleranceForFirstLine && bottom - line.Region.Bottom > tolerance) {
                    break;
                }

                // A line matching `badSentence` or a subtotal pattern ends the block, so such
                // labels are never merged into the text.
                if (Regex.IsMatch(line.Text, badSentence, RegexOptions.IgnoreCase)) {
                    break;
                }

                if (Regex.IsMatch(line.Text, TotalAmountSumRule.zwischenSumme, RegexOptions.IgnoreCase)) {
                    break;
                }

                checkToleranceForFirstLine = true;
                // The continuation is the first unclaimed item that either starts near the item's
                // left edge or starts more than six tolerances to the right while ending inside
                // the item's right edge. Example: a height of 20 and a distance of 1 give a
                // tolerance of 20, so the second case needs a left edge beyond item.Left + 120.
                OcrItem nextItem = line.InnerItems.FirstOrDefault(c => !c.Recognized
                                                                       && (c.Region.Left.IsSimilar(item.Region.Left, tolerance) ||
                                                                           (c.Region.Left > item.Region.Left + (tolerance * 6) && c.Region.Right < item.Region.Right)));
                if (nextItem == null) {
                    break;
                }

                // While calculation parsing is active, a line with a short 2–5 digit number to the
                // left of the continuation is treated as a separate table row, and collection
                // stops.
                if (TotalAmountSumRule._IsCalculationParsing && line.InnerItems.Any(c => c.Region.Right < nextItem.Region.Left && Regex.IsMatch(c.Text, @"^\d{2,5}$"))) {
                    break;
                }

                // The piece is widened with the items to its right, up to `rightBorder`, before
                // its text is stored.
                nextItem = FillSentenceRight(nextItem, reader, rightBorder, allowWideDistances);
                result.Add(nextItem.Text);

                bottom = line.Region.Top;
            }

            if (result.Count > 0) {
                string final = string.Empty;
                // Texts were collected from the nearest line upward, so they are read back in
                // reverse. Example: ["B", "A"] becomes "A" + newline + "B".
                for (int i = result.Count - 1; i > -1; i--) {
                    if (!string.IsNullOrEmpty(final)) {
                        final += Environment.NewLine;
                    }

                    final += result[i];
                }

                return final;
            }

            return string.Empty;
        }

        /// <summary>
        ///     Helper to handle wrapping text blocks after current Item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="reader"></param>
        /// <param name="sentenceDistance"></param>
        /// <returns></returns>
        public static OcrItem FillMultiLineSentence(this OcrItem item, SinglePageResultReader reader, int bottomBorder, int sentenceDistance, int rightBorder, int totalColumnBorder, int articleColumnBorder, bool allowWideDistances, int sentenceDistanceToRight = -1) {
            // Example: a height of 20 and a `sentenceDistance` of 2 give a vertical tolerance of
            // 40. A positive `sentenceDistanceToRight` of 3 widens only the horizontal window to
            // 60.
            int tolerance = item.Region.Height * sentenceDistance;
            int widthTolerance = tolerance;
            if (sentenceDistanceToRight > 0) {
                widthTolerance = (item.Region.Height * sentenceDistanceToRight);
            }

            // The gap to each candidate line is measured from this edge, which moves down to every
            // accepted line's bottom.
            int bottom = item.Region.Bottom;

            IEnumerable<OcrLine> ocrLines = null;
            if (bottomBorder != 0) {
                // Candidates lie below the item and horizontally overlap the window from item.Left
                // to item.Left + widthTolerance. A nonzero `bottomBorder` also bounds them, with a
                // slack of a quarter of the item's height (integer division).
                ocrLines = reader.OcrLines.Where(v => v.LineIndex > item.Line
                                                      && v.Region.Bottom < bottomBorder + (item.Region.Height / 4)
                                                      && v.Region.Left < item.Region.Left + widthTolerance && v.Region.Right > item.Region.Left);
            } else {
                ocrLines = reader.OcrLines.Where(v => v.LineIndex > item.Line
                                                      && v.Region.Left < item.Region.Left + widthTolerance && v.Region.Right > item.Region.Left);
            }

            // With no candidate lines, the original instance is returned unchanged.
            if (ocrLines.Count() == 0) {
                return item;
            }

            var result = new List<OcrItem>();

            foreach (OcrLine line in ocrLines) {
                //check vertical
                if (line.Region.Top - bottom > tolerance) {
                    break;
                }

                if (Regex.IsMatch(line.Text, badSentence, RegexOptions.IgnoreCase)) {
                    break;
                }

                if (Regex.IsMatch(line.Text, TotalAmountSumRule.zwischenSumme, RegexOptions.IgnoreCase)) {
                    break;
                }

                // A line with any item whose right edge lies within that item's height of the
                // total column is a new line item, so collection stops there.
                if (totalColumnBorder != 0) {
                    if (line.InnerItems.Where(c => c.Region.Right.IsSimilar(totalColumnBorder, c.Region.Height)).Any()) {
                        break;
                    }
                }

                // Likewise, an item starting at the article column marks the start of a new
                // article.
                if (articleColumnBorder != 0) {
                    if (line.InnerItems.Where(c => c.Region.Left.IsSimilar(articleColumnBorder, c.Region.Height)).Any()) {
                        break;
                    }
                }

                // Same continuation rule as the upward search, but using `widthTolerance`, and the
                // far-right case is capped at six widths past the item's left edge.
                OcrItem nextItem = line.InnerItems.FirstOrDefault(c => !c.Recognized
                                                                       && (c.Region.Left.IsSimilar(item.Region.Left, widthTolerance) ||
                                                                           (c.Region.Left > item.Region.Left && c.Region.Left < item.Region.Left + (widthTolerance * 6) && c.Region.Right < item.Region.Right)));

                if (nextItem == null) {
                    break;
                }

                if (TotalAmountSumRule._IsCalculationParsing && line.InnerItems.Any(c => c.Region.Right < nextItem.Region.Left && Regex.IsMatch(c.Text, @"^\d{2,5}$"))) {
                    break;
                }

                // Each accepted piece is widened to the right before merging, so the block can be
                // wider than the starting item.
                nextItem = FillSentenceRight(nextItem, reader, rightBorder, allowWideDistances);
                result.Add(nextItem);

                bottom = line.Region.Bottom;
            }

            // A new item is built rather than changing the input. Text is appended line by line
            // after a newline, inner items are concatenated, and the region grows to the union of
            // all pieces.
            if (result.Count > 0) {
                Rectangle newRect = item.Region;

                var oi = new OcrItem();
                oi.InnerItems.Clear();
                oi.Line = item.Line;
                oi.Page = item.Page;
                oi.Text = item.Text;
                oi.InnerItems.AddRange(item.InnerItems);
                foreach (OcrItem itemToAdd in result) {
                    oi.Text += Environment.NewLine;
                    oi.Text += itemToAdd.Text;
                    oi.InnerItems.AddRange(itemToAdd.InnerItems);
                    newRect = newRect.ConnectRectangle(itemToAdd.Region);
                }

                oi.Region = newRect;
                // The merged item is flagged as recognized so that later searches skip it; the
                // input item's own flag is not changed.
                oi.Recognized = true;

                return oi;
            }

            // Without any continuation line, the same instance comes back, so callers can compare
            // references to see whether anything was merged.
            return item;
        }

        /// <summary>
        ///     Helper to handle wrapping text blocks after current Item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="reader"></param>
        /// <param name="sentenceDistance"></param>
        /// <returns></returns>
        public static OcrItem FillMultiLineSentence(this OcrItem item, SinglePageResultReader reader, Rectangle endRegion, int sentenceDistance, int rightBorder, int totalColumnBorder, int articleColumnBorder, bool allowWideDistances, int sentenceDistanceToRight = -1) {
            // Works like the `bottomBorder` overload, but the lower limit comes from `endRegion`,
            // and the subtotal wording is also checked on the chosen item itself.
            int tolerance = item.Region.Height * sentenceDistance;
            int widthTolerance = tolerance;
            if (sentenceDistanceToRight > 0) {
                widthTolerance = (item.Region.Height * sentenceDistanceToRight);
            }

            int bottom = item.Region.Bottom;

            IEnumerable<OcrLine> ocrLines = null;
            // `Rectangle.Empty` disables the lower limit. Otherwise lines must end above
            // `endRegion.Top` plus a quarter of its height.
            if (endRegion != Rectangle.Empty) {
                ocrLines = reader.OcrLines.Where(v => v.LineIndex > item.Line
                                                      && v.Region.Bottom < endRegion.Top + (endRegion.Height / 4)
                                                      && v.Region.Left < item.Region.Left + widthTolerance && v.Region.Right > item.Region.Left);
            } else {
                ocrLines = reader.OcrLines.Where(v => v.LineIndex > item.Line
                                                      && v.Region.Left < item.Region.Left + widthTolerance && v.Region.Right > item.Region.Left);
            }

            if (ocrLines.Count() == 0) {
                return item;
            }

            var result = new List<OcrItem>();

            foreach (OcrLine line in ocrLines) {
                //check vertical
                if (line.Region.Top - bottom > tolerance) {
                    break;
                }

                if (Regex.IsMatch(line.Text, badSentence, RegexOptions.IgnoreCase)) {
                    break;
                }

                if (Regex.IsMatch(line.Text, TotalAmountSumRule.zwischenSumme, RegexOptions.IgnoreCase)) {
                    break;
                }

                if (totalColumnBorder != 0) {
                    if (line.InnerItems.Where(c => c.Region.Right.IsSimilar(totalColumnBorder, c.Region.Height)).Any()) {
                        break;
                    }
                }

                if (articleColumnBorder != 0) {
                    if (line.InnerItems.Where(c => c.Region.Left.IsSimilar(articleColumnBorder, c.Region.Height)).Any()) {
                        break;
                    }
                }

                OcrItem nextItem = line.InnerItems.FirstOrDefault(c => !c.Recognized
                                                                       && (c.Region.Left.IsSimilar(item.Region.Left, widthTolerance) ||
                                                                           (c.Region.Left > item.Region.Left && c.Region.Left < item.Region.Left + (widthTolerance * 6) && c.Region.Right < item.Region.Right)));

                if (nextItem == null) {
                    break;
                }

                // A continuation item containing "zwischensumme" or "uebertrag" (any case) ends
                // the block, even when the whole line did not match the subtotal pattern.
                if (Regex.IsMatch(nextItem.Text, "zwischensumme|uebertrag", RegexOptions.IgnoreCase)) {
                    break;
                }

                if (TotalAmountSumRule._IsCalculationParsing && line.InnerItems.Any(c => c.Region.Right < nextItem.Region.Left && Regex.IsMatch(c.Text, @"^\d{2,5}$"))) {
                    break;
                }

                nextItem = FillSentenceRight(nextItem, reader, rightBorder, allowWideDistances);
                result.Add(nextItem);

                bottom = line.Region.Bottom;
            }

            // Merging is identical to the other overload: a new recognized item with joined text,
            // all inner items and the union region.
            if (result.Count > 0) {
                Rectangle newRect = item.Region;


                var oi = new OcrItem();
                oi.InnerItems.Clear();
                oi.Line = item.Line;
                oi.Page = item.Page;
                oi.Text = item.Text;
                oi.InnerItems.AddRange(item.InnerItems);
                foreach (OcrItem itemToAdd in result) {
                    oi.Text += Environment.NewLine;
                    oi.Text += itemToAdd.Text;
                    oi.InnerItems.AddRange(itemToAdd.InnerItems);
                    newRect = newRect.ConnectRectangle(itemToAdd.Region);
                }

                oi.Region = newRect;
                oi.Recognized = true;

                return oi;
            }

            return item;
        }


        /// <summary>
        ///     Helperfunction to get the X-Coord in the center of the Region
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        public static int Center(this Rectangle region) {
            // Integer division makes odd widths round toward the right. Example: Left 100 and
            // Width 51 give Right 151 and a center of 151 − 25 = 126.
            return (region.Right - (region.Width / 2));
        }


        /// <summary>
        ///     Helperfunction to fill multiline OCRItem
        /// </summary>
        /// <param name="item"></param>
        /// <param name="reader"></param>
        /// <param name="rightBorder"></param>
        /// <param name="originalText">The OCR text of the item where the neighbours should be added</param>
        /// <returns></returns>
        public static OcrItem FillSentenceRightForMultiLineItem(this OcrItem item, SinglePageResultReader reader, int rightBorder, string originalText) {
            // Without inner items, the lines cannot be mapped to OCR lines, so the item is
            // returned as is.
            if (item.InnerItems == null) {
                return item;
            }

            // Each distinct OCR line touched by the item's inner items, in ascending order, stands
            // for one line of the block.
            List<int> mainLiness = item.InnerItems.Select(c => c.Line)
                                       .Distinct()
                                       .OrderBy(x => x)
                                       .ToList();

            // `originalText` must not be null, since `Split` is called on it. Its
            // newline-separated segments are matched to the OCR lines by position.
            String[] originalTexts = originalText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            // When the segment count differs from the line count, the pairing would be wrong, so
            // the item is returned unchanged.
            if (originalTexts.Length != mainLiness.Count) {
                return item;
            }

            int currentItem = 0;
            var newItems = new List<OcrItem>();

            foreach (int lineIndex in mainLiness) {
                OcrLine line = reader.GetLine(lineIndex);

                string currentText = originalTexts[currentItem];
                // This list is never empty, because the line index was taken from these same
                // items, so the `Max` below cannot fail.
                List<OcrItem> mainItemsOfLine = item.InnerItems.Where(c => c.Line == lineIndex).ToList();
                newItems.AddRange(mainItemsOfLine);

                int maxRight = mainItemsOfLine.Max(c => c.Region.Right);

                if (line != null) {
                    // Neighbour candidates start at or after the right edge of the item's own
                    // pieces on that line.
                    IEnumerable<OcrItem> itemsOfLine = line.InnerItems.Where(v => v.Region.Left >= maxRight);
                    if (itemsOfLine.Any()) {
                        foreach (OcrItem lineItem in itemsOfLine) {
                            // The scan ends at the first claimed item, so text owned by another
                            // result is never appended, even if free items follow it.
                            if (lineItem.Recognized) {
                                break;
                            }

                            // With a nonzero `rightBorder`, an item whose center lies past the
                            // border ends the scan for this line.
                            if (rightBorder != 0 && lineItem.Region.Center() > rightBorder) {
                                break;
                            }

                            if (currentItem == 0 && rightBorder != 0 && lineItem.Region.Left > rightBorder) {
                                break;
                            }

                            newItems.Add(lineItem);
                            // Neighbour text is appended to the caller's segment instead of being
                            // rebuilt from OCR text, so each segment keeps the caller's wording
                            // and only gains its right-hand neighbours.
                            currentText += " " + lineItem.Text;
                        }
                    }
                }

                // The extended segment replaces the original one at the same position, keeping the
                // line order.
                originalTexts[currentItem] = currentText;
                currentItem++;
            }

            var lineText = new OcrItem();

            string text = "";
            // No separator is added while the joined text is still empty, so empty leading
            // segments leave no blank lines.
            foreach (string s in originalTexts) {
                if (!string.IsNullOrEmpty(text)) {
                    text += Environment.NewLine;
                }

                text += s;
            }

            lineText.Line = item.Line;
            lineText.Page = item.Page;
            lineText.InnerItems = newItems;
            if (newItems.Any()) {
                // The region is the union of every inner item's region, starting from the first
                // one.
                lineText.Region = newItems.FirstOrDefault().Region.ConnectRectangles(newItems.Select(c => c.Region));
            }

            lineText.Text = text;
            // The result is a new recognized item; the input item is not modified.
            lineText.Recognized = true;

            return lineText;
        }

        #endregion
    }
}
