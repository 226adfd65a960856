using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Extensions;

namespace valreza.Recognition
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Drawing;

    using valreza.AF.Common.PageOcr;
    using valreza.AF.Common.Extensions;

    public static partial class Extensions
    {
        #region Methoden

        /// <summary>
        /// Auffüllen der Artikelnummer (nach hinten und nach vorne)
        /// </summary>
        /// <param name="item">Artikelnummer</param>
        /// <param name="reader">Das Ergebnis von OCR</param>
        /// <param name="rightBorder">Bis zu welchen Rand muss die Artikelnummer erweitert werden</param>
        /// <param name="leftBorder">Bis zu welchen Rand muss die Artikelnummer erweitert werden</param>
        /// <param name="bestRightBorder">Bausatz </param>
        /// <returns>Erweiterte Artikelnummer </returns>
        public static OcrItem FillArticleNumber(this OcrItem item, SinglePageResultReader reader, int rightBorder, int leftBorder, int bestRightBorder)
        {
            // Without a line for the item there is nothing to extend, so the item is returned as
            // it is.
            OcrLine line = reader.GetLine(item.Line);
            if (line != null)
            {
                string text;
                var retVal = new OcrItem();
                var retRegion = item.Region;
                var items = item.InnerItems.ToList();
                // Only words that start right of the item qualify. The loop below relies on them
                // coming in line order from left to right, because each step measures the gap to
                // the previous word taken.
                var rightLines = from v in line.InnerItems
                                 where v.Region.Left > item.Region.Right
                                 select v;
                // Set once any word is added on either side. If it stays false, the original item
                // is returned, not a new one.
                bool success = false;


                #region Rechts

                text = item.Text;
                if (rightLines.Any())
                {
                    var lastRight = item;

                    // The largest normal gap between pieces is four times the item height. For
                    // example, a height of 12 px allows a gap of up to 48 px.
                    var columnWidth = item.Region.Height * 4;

                    foreach (var right in rightLines)
                    {
                        // A word already claimed by another field ends the extension, so one word
                        // never belongs to two fields.
                        if (right.Recognized) break;

                        // The joined text must stay within 16 characters. The check leaves out the
                        // space that is added on joining.
                        if ((text + right.Text).Length > 16)
                            break;

                        // A purely alphabetic word longer than six letters is taken as ordinary
                        // text and ends the extension.
                        if (right.Text.Length > 6 && Regex.IsMatch(right.Text, @"^[A-ZÜÖÄ]*$", RegexOptions.IgnoreCase))
                            break;

                        // A right border of 0 means no limit.
                        if (rightBorder != 0 && right.Region.Right > rightBorder) break;

                        var pixelDistance = right.Region.Left - lastRight.Region.Right;
                        // A gap wider than the column width is accepted only when bestRightBorder
                        // is set and the word starts left of it. Even then, a lone "1" more than
                        // twice the column width away ends the extension.
                        if (pixelDistance > columnWidth)
                        {
                            // Sonderfall: Artikelnummer unterbrochen von eingerücktem "1" am Zeilenanfang
                            if (bestRightBorder == default || bestRightBorder < right.Region.Left) break;
                            if (right.Text == "1" && pixelDistance > columnWidth * 2) break;
                        }

                        // A word that does not look like part of an article number is still taken
                        // if it lies close enough to the previous word to count as the same word
                        // group.
                        if (!right.Text.IsArticleNumber() && !RegionExtensions.CheckWordGroupDistance(lastRight.Region, right.Region)) break;

                        success = true;
                        items.Add(right);
                        retRegion = retRegion.ConnectRectangle(right.Region);
                        text = text + " " + right.Text;

                        lastRight = right;
                    }
                }
                #endregion
                #region links
                // Ordered by right edge, descending, so the nearest word on the left is tested
                // first and the number grows outward.
                var leftLines = from v in line.InnerItems
                                where v.Region.Right < item.Region.Left
                                orderby v.Region.Right descending
                                select v;

                if (leftLines.Any())
                {
                    var lastLeft = item;

                    foreach (var left in leftLines)
                    {
                        if (left.Recognized) break;

                        // The left side allows up to 22 characters because the text already
                        // includes what was added on the right.
                        if (text.Length > 22) break;

                        // A left border of 0 (default) means no limit.
                        if (leftBorder != default && left.Region.Right < leftBorder) break;

                        // Article-number pieces pass straight on to the general distance check
                        // below.
                        if (left.Text.IsArticleNumber())
                        {
                        }
                        // Prüfung, ob es sich um ein Auslandskennzeichnung von Autonummern handeln kann
                        else if (Regex.IsMatch(left.Text, @"^[A-Z]{2,3}$"))
                        {
                            // Two or three capital letters are accepted only when they lie within
                            // twice the item height. This is stricter than the four times allowed
                            // for number pieces.
                            if (!left.Region.CheckWordGroupDistance(lastLeft.Region, item.Region.Height * 2)) break;
                        }
                        else break;

                        // Every accepted left word must also lie within four times the item height
                        // of the previous one.
                        if (!left.Region.CheckWordGroupDistance(lastLeft.Region, item.Region.Height * 4)) break;

                        success = true;
                        // Inserted at the front so InnerItems stay in reading order.
                        items.Insert(0, left);
                        lastLeft = left;
                        retRegion = retRegion.ConnectRectangle(left.Region);
                        text = left.Text + " " + text;
                    }
                }

                #endregion

                if (success)
                {
                    retVal.Line = item.Line;
                    retVal.Page = item.Page;
                    // A trailing single digit is dropped when its gap to the word before it is
                    // more than twice its own height. Such a digit is taken as a separate value,
                    // such as a quantity, and not as part of the number.
                    if (items.Count > 1)
                    {
                        if (Regex.IsMatch(items.Last().Text, @"^\d$"))
                        {
                            if (items.Last().Region.Left - items.ElementAt(items.Count - 2).Region.Right > items.Last().Region.Height * 2)
                            {
                                // Text and region are rebuilt from the item itself. Every
                                // remaining added piece is placed before or after it, on the side
                                // where it lies.
                                text = item.Text;
                                var itemInner = item.InnerItems.ToList();
                                var leftText = string.Empty;
                                retRegion = item.Region;
                                items = items.Where(v => v != items.Last()).ToList();
                                foreach (var word2 in items)
                                {
                                    if (word2.Region != item.Region && !itemInner.Contains(word2))
                                    {
                                        if (word2.Region.Right < item.Region.Left) leftText += word2.Text + " ";
                                        else text += " " + word2.Text;
                                        retRegion = retRegion.ConnectRectangle(word2.Region);
                                    }
                                }
                                text = leftText + text;
                            }
                        }
                    }

                    retVal.InnerItems = items;
                    retVal.Text = text;
                    retVal.Region = retRegion;
                    // Marks the joined item as claimed, so later searches that skip recognized
                    // words leave it alone.
                    retVal.Recognized = true;
                    return retVal;
                }
            }
            return item;
        }
        /// <summary>
        /// Prüfen ob es sich um Preis handelt
        /// </summary>
        /// <param name="input">Text, welche geprüft soll</param>
        /// <returns>Ist Preis</returns>
        public static bool IsAmount(this string input)
        {
            // Null or empty text is never an amount. The validator is called only for non-empty
            // text.
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            if (valreza.Recognition.ValidationAmount.IsAmount(input))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Prüfen ob es sich um eine Artikelnummer handelt
        /// </summary>
        /// <param name="input">Text, welche geprüft soll</param>
        /// <returns></returns>
        public static bool IsArticleNumber(this string input)
        {
            if (string.IsNullOrEmpty(input)) return false;
            // The match is case-sensitive, so only capital letters count. The alternative ^\d*$
            // accepts any run of digits, of any length, as an article piece.
            if (Regex.IsMatch(input, @"^([A-Z])$|^([A-Z]\d)$|^(\d[A-Z])$|^\d*$|^\d[A-Z]\d$|^\d\d[A-Z]$|^[A-Z]\d\d$|^\d[A-Z][A-Z]$|^[A-Z]{1,7}\d{2,5}$|^[A-Z]OO ?\d$|^\d{2,4}[A-Z]\d[0-9A-Z]$"))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Prüfen ob es sich um Satz handelt
        /// </summary>
        /// <param name="input">Text, welche geprüft soll</param>
        /// <returns>Ist Satz</returns>
        public static bool IsSentence(this string input)
        {
            // All conditions must hold. The text must match the word pattern, and more than half
            // of it must remain after RemoveNonChar. It must contain no run of four digits and no
            // unit from unitRegex. It must not end in a space followed by one digit, as in "Pos
            // 3", which reads like a label with a count.
            return (Regex.IsMatch(input, @"^((\d{1,2})?.)?.?[A-Za-z][\w -—.\/\:]{3,45}$|^[A-Z]{2}\?$")
              && StaticFunctions.RemoveNonChar(input).Length > input.Length / 2
              && !Regex.IsMatch(input, @"\d{4}")
              && !Regex.IsMatch(input, StaticVariables.unitRegex, RegexOptions.IgnoreCase)
              && !Regex.IsMatch(input, @" \d$"));
        }
        /// <summary>
        /// Suchen nach Wörtern über dem Feldwert
        /// (Ermittelt einen Rechteck über den Feldwert mit festgelegter Größe und bestimmt worttypes innerhalb dieses Rechteckes
        /// </summary>
        /// <param name="item">Position des Feldes </param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <param name="wordType">Festgelegte Worttypes </param>
        /// <returns></returns>
        public static OcrItem[] GetAboveWords(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null) return null;
            // Fixed search area above the field, using the factors 20 and 6.
            var rect = Recognition.Regions.AboveField.CreateRectangle(item, 20, 6);
            return reader.GetItemsAtRectangle(rect, wordType.ToWordType());
        }
        /// <summary>
        /// Suchen nach Wörtern über dem Feldwert mit Änderbarer Größe des Rechteckes über den Feldwert entsprechen ihrem Multiplicator
        /// </summary>
        /// <param name="item">Position des Feldes</param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <param name="wordType">Festgelegte worttypes</param>
        /// <param name="height">Muliplicator auf die Höhe des Feldes</param>
        /// <param name="width">Multiplicator auf die Breite des Feldes</param>
        /// <returns></returns>
        public static OcrItem[] GetAboveWords(this OcrItem item, SinglePageResultReader reader, WordType wordType, int height, int width)
        {
            // Image sizes of 0 turn off the scaling by page size.
            return GetAboveWords(item, reader, wordType, height, width, default, default);
        }
        /// <summary>
        /// Suchen nach Wörtern über dem Feldwert mit Änderbarer Größe des Rechteckes über den Feldwert entsprechen ihrem Multiplicator
        /// </summary>
        /// <param name="item">Position des Feldes</param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <param name="wordType">Festgelegte worttypes</param>
        /// <param name="height">Muliplicator auf die Höhe des Feldes</param>
        /// <param name="width">Multiplicator auf die Breite des Feldes</param>
        /// <returns></returns>
        public static OcrItem[] GetAboveWords(this OcrItem item, SinglePageResultReader reader, WordType wordType, int height, int width, int imageHeight, int imageWidth)
        {
            if (reader == null || item == null) return null;
            // The field size as a fraction of the page size. It is 0 when no image size is given,
            // so the area is not shrunk.
            double scaleHeight = imageHeight > 0 ? (double)item.Region.Height / imageHeight : 0;
            double scaleWidth = imageWidth > 0 ? (double)item.Region.Width / imageWidth : 0;
            // A multiplier must be greater than 1 to enlarge the area; 0 or 1 keeps the field
            // size. For example, a height of 20 with multiplier 3 and no image size gives 60 px.
            // With an image height of 2000, the scale is 0.01, which gives (int)(20*3*0.99) = 59
            // px.
            var rectHeight = height > 0b1 ? (int)(item.Region.Height * height * (1 - scaleHeight)) : item.Region.Height;
            var rectWidth = width > 0b1 ? (int)(item.Region.Width * width * (1 - scaleWidth)) : item.Region.Width;

            // Centers the widened area over the field. For example, a field 100 px wide with a
            // search width of 300 px starts 100 px further left.
            var left = item.Region.Left - (rectWidth - item.Region.Width) / 2;
            // The area ends at the field's top edge, so the field itself is not inside it.
            var top = item.Region.Top - rectHeight;

            var rect = new Rectangle(left, top, rectWidth, rectHeight);
            // The search area is recorded for the learning trace only when a trace base exists.
            if (Learning.LearningTrace.LastBase != null)
            {
                Learning.LearningTrace.DetailLearningField = Learning.LearningTrace.LastBase
                    .AddDetail("Suche nach Keywords über Feldwert", rect, Learning.LearningTrace.DetailField, Learning.LearningTrace.Page);
            }
            return reader.GetItemsAtRectangleEqualAllowed(rect, wordType.ToWordType());
        }
        /// <summary>
        /// Suchen nach Wörtern links vom Feldwert
        /// (Ermittelt einen Rechteck links vom Feldwert mit festgelegter Größe 4*height 1*height und bestimmt die Anzahl von worttypes innerhalb dieses Rechteckes
        /// </summary>
        /// <param name="item">Position des Feldes</param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <returns>Anzahl der Wörter</returns>
        public static int GetLeftWordsCount(this OcrItem item, SinglePageResultReader reader)
        {
            if (reader == null) return 0;
            // The area is four times the field height wide and one line high, and it ends at the
            // field's left edge. For example, a height of 10 px gives a 40×10 px area.
            Rectangle rect = new Rectangle(item.Region.X - (item.Region.Height * 4), item.Region.Top, item.Region.Height * 4, item.Region.Height);
            // Counts words that only touch the area, of every word type.
            OcrItem[] words = reader.GetItemsIntersect(rect, default(valreza.AF.Common.PageOcr.WordType));
            if (words != null)
            {
                return words.Length;
            }

            return 0;
        }
        /// <summary>
        /// Suchen nach Wörtern rechts vom Feldwert
        /// (Ermittelt einen Rechteck rechts vom Feldwert mit festgelegter Größe width+4*height 1*height und bestimmt die Anzahl von worttypes innerhalb dieses Rechteckes
        /// </summary>
        /// <param name="item">Position des Feldes</param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <returns>Anzahl der Wörter</returns>
        public static int GetRightWordsCount(this OcrItem item, SinglePageResultReader reader)
        {
            if (reader == null) return 0;
            // The area is the field width plus four times its height wide, and one line high,
            // starting at the field's right edge.
            Rectangle rect = new Rectangle(item.Region.Right, item.Region.Top, item.Region.Width + (item.Region.Height * 4), item.Region.Height);
            OcrItem[] words = reader.GetItemsIntersect(rect, default(valreza.AF.Common.PageOcr.WordType));
            if (words != null)
            {
                return words.Length;
            }

            return 0;
        }
        /// <summary>
        /// Prüfen ob Tabelleformat vorhanden ist
        /// </summary>
        /// <param name="region">Position des Textfeldes</param>
        /// <param name="other">Position des anderen Text</param>
        /// <param name="borderSytle">Struktur im Dokument</param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static bool CheckBorderStyle(this Rectangle region, Rectangle other, valreza.ValbeNor.Recognition.RuleProvider.BorderStyle borderSytle, int tolerance)
        {
            // Each flag set in borderSytle is tested in turn. The first edge that matches within
            // the tolerance returns true.
            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Top) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Top)
            {
                if (region.Top.IsSimilar(other.Top, tolerance))
                {
                    return true;
                }
            }

            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Bottom) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Bottom)
            {
                if (region.Bottom.IsSimilar(other.Bottom, tolerance))
                {
                    return true;
                }
            }

            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Right) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Right)
            {
                if (region.Right.IsSimilar(other.Right, tolerance))
                {
                    return true;
                }
            }

            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Left) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Left)
            {
                if (region.Left.IsSimilar(other.Left, tolerance))
                {
                    return true;
                }
            }

            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Center) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Center)
            {
                if (region.GetHorizontalCenterPosition().IsSimilar(other.GetHorizontalCenterPosition(), tolerance))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Prüfen ob Tabelleformat vorhanden ist
        /// </summary>
        /// <param name="region">Position des Textfeldes</param>
        /// <param name="other">Position des anderen Text</param>
        /// <param name="borderSytle">Struktur im Dokument</param>
        /// <returns></returns>
        public static bool CheckBorderStyle(this Rectangle region, Rectangle other, valreza.ValbeNor.Recognition.RuleProvider.BorderStyle borderSytle)
        {
            // The tolerance is 1.5 times the smaller of the two heights. For example, heights of
            // 20 and 30 give 20 + 10 = 30 px.
            var minHeight = System.Math.Min(region.Height, other.Height);
            minHeight = minHeight / 2 + minHeight;
            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Top) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Top)
            {
                if (region.Top.IsSimilar(other.Top, minHeight))
                {
                    return true;
                }
            }

            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Bottom) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Bottom)
            {
                if (region.Bottom.IsSimilar(other.Bottom, minHeight))
                {
                    return true;
                }
            }

            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Right) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Right)
            {
                if (region.Right.IsSimilar(other.Right, minHeight))
                {
                    return true;
                }
            }

            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Left) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Left)
            {
                if (region.Left.IsSimilar(other.Left, minHeight))
                {
                    return true;
                }
            }

            if ((borderSytle & valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Center) == valreza.ValbeNor.Recognition.RuleProvider.BorderStyle.Center)
            {
                if (region.GetHorizontalCenterPosition().IsSimilar(other.GetHorizontalCenterPosition(), minHeight))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Suchen nach Wörtern rechts vom Feldwert
        /// (Ermittelt einen Rechteck rechts vom Feldwert mit festgelegter Größe.)
        /// </summary>
        /// <param name="item">Feldwert Position</param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <param name="wordType">Festgelegte worttypes</param>
        /// <param name="widthMultiplicator">Multiplicator auf die Feldwert-Breite</param>
        /// <returns></returns>
        public static OcrItem[] GetRightWords(this OcrItem item, SinglePageResultReader reader, WordType wordType, int widthMultiplicator)
        {
            if (reader == null)
            {
                return null;
            }

            // The area to the right is widthMultiplicator field widths wide and one field height
            // high.
            var rect = Recognition.Regions.RightFromField.CreateRectangle(item, widthMultiplicator, 1);

            return reader.GetItemsAtRectangle(rect, wordType.ToWordType());
        }

        /// <summary>
        /// Suchen nach Wörtern rechts vom Feldwert
        /// (Ermittelt einen Rechteck rechts vom Feldwert mit festgelegter größe.)
        /// </summary>
        /// <param name="item">Feldwert Position</param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <param name="wordType">Festgelegte worttypes</param>
        /// <returns></returns>
        public static OcrItem[] GetRightWords(this OcrItem item, SinglePageResultReader reader, WordType wordType = WordType.ShortGroup)
        {
            if (reader == null)
            {
                return null;
            }

            var rect = Recognition.Regions.RightFromField.CreateRectangle(item, 20, 1);

            return reader.GetItemsAtRectangle(rect, wordType.ToWordType());
        }

        public static OcrItem[] GetRightWords(this OcrItem item, SinglePageResultReader reader, WordType wordType, bool ignoreRecognized)
        {
            if (reader == null)
            {
                return null;
            }

            var rect = Recognition.Regions.RightFromField.CreateRectangle(item, 20, 1);

            // Passes ignoreRecognized on, so the caller decides whether words already claimed are
            // counted.
            return reader.GetItemsAtRectangle(rect, wordType.ToWordType(), ignoreRecognized);
        }

        /// <summary>
        /// Suchen nach Wörtern rechts vom Feldwert bis zum 4,5*breite des Feldwertes
        /// </summary>
        /// <param name="item">Feldwert</param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <param name="wordType">Festgelegte worttypes</param>
        /// <returns></returns>
        public static OcrItem[] GetRightWordsMediumArea(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (reader == null)
            {
                return null;
            }

            // Centered on the field vertically: it starts half a height above the field and is two
            // heights tall.
            int top = item.Region.Top - (item.Region.Height / 2);     // oberer Rand: halbe Feldhöhe über dem Feldwert
            int height = item.Region.Height * 2;                      // doppelte Feldhöhe
            int width = (int)(item.Region.Width * 4.5);                 // 4,5-fache Feldbreite
            Rectangle rect = new Rectangle(item.Region.Right, top, width, height);

            return reader.GetItemsAtRectangleEqualAllowed(rect, wordType.ToWordType());
        }
        /// <summary>
        /// Prüfen, ob mindestens ein Wort (Satz) in der Mitte von Feldert vorhanden ist
        /// </summary>
        /// <param name="item">Feldert</param>
        /// <param name="checkItem">Eine Position der Vergleichen</param>
        /// <param name="wordsTolerance">Mindestens x Wörter</param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <returns></returns>
        public static bool FindWordsBetweenVertical(this OcrItem item, OcrItem checkItem, int wordsTolerance, SinglePageResultReader reader)
        {
            try
            {
                if (checkItem != null && reader != null)
                {
                    var itemRect = item.Region;
                    var validateItemRegion = checkItem.Region;

                    int[] lineNumber = null;
                    lineNumber = new int[] { itemRect.Top, validateItemRegion.Top, itemRect.Bottom, validateItemRegion.Bottom };
                    // Sorted, the two inner values bound the vertical gap between the fields. For
                    // example, tops and bottoms 100, 120, 200, 220 give a gap from 120 to 200.
                    Array.Sort(lineNumber);

                    int[] rectWidth = null;
                    rectWidth = new int[] { itemRect.Left, validateItemRegion.Left, itemRect.Right, validateItemRegion.Right };
                    Array.Sort(rectWidth);

                    var minLeft = rectWidth[0];
                    // The width spans from the leftmost edge to the second-largest horizontal
                    // edge.
                    var maxWidth = rectWidth[2] - minLeft;
                    // This reduces to lineNumber[2] - lineNumber[1], which is the height of the
                    // gap. In the example above it is 80 px.
                    var maxHeight = lineNumber[3] - lineNumber[1] - (lineNumber[3] - lineNumber[2]);

                    Rectangle rect;

                    // Both orders of the fields use the same area, because the sorted values
                    // already describe the gap.
                    if (itemRect.Bottom < checkItem.Region.Top)
                    {
                        rect = new Rectangle(minLeft, lineNumber[1], maxWidth, maxHeight);
                    }
                    else if (checkItem.Region.Bottom < itemRect.Top)
                    {
                        rect = new Rectangle(minLeft, lineNumber[1], maxWidth, maxHeight);
                    }
                    else
                    {
                        // Fields that overlap vertically have no gap between them, and this is
                        // treated as words being present.
                        return true;
                    }

                    var words = reader.Words.Where(v => v.Region.IntersectsWith(rect)).ToArray();
                    // An empty gap is false. Otherwise, more than wordsTolerance words are needed
                    // for true.
                    if (words.Length == 0) return false;
                    if (words.Length > wordsTolerance)
                        return true;
                }

                return false;
            }
            catch
            {
                // Any exception counts as words found, so a failed check keeps the fields apart.
                return true;
            }
        }
        /// <summary>
        /// Prüfen, ob mindestens ein Wort (Satz) zwischen Feld und item1 vorhanden ist
        /// </summary>
        /// <param name="item">Feld</param>
        /// <param name="checkItem"></param>
        /// <param name="wordsTolerance"></param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <returns></returns>
        public static bool FindWordsBetweenHorizontal2(this OcrItem item, OcrItem checkItem, int wordsTolerance, SinglePageResultReader reader, string ignoreValueRegex)
        {
            return HasWordsBetweenHorizontal2(item, checkItem, wordsTolerance, reader, ignoreValueRegex, default);
        }
        /// <summary>
        /// Prüfen, ob mindestens ein Wort (Satz) zwischen Feld und item1 vorhanden ist
        /// </summary>
        /// <param name="item">Feld</param>
        /// <param name="checkItem"></param>
        /// <param name="wordsTolerance"></param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <returns></returns>
        public static bool HasWordsBetweenHorizontal2(this OcrItem item, OcrItem checkItem, int wordsTolerance, SinglePageResultReader reader, string ignoreValueRegex, string[] validWordsbetween)
        {
            try
            {
                if (checkItem != null && reader != null)
                {
                    var itemRect = item.Region;
                    var validateItemRegion = checkItem.Region;

                    int[] lineNumber = null;
                    lineNumber = new int[] { itemRect.Top, validateItemRegion.Top, itemRect.Bottom, validateItemRegion.Bottom };
                    Array.Sort(lineNumber);

                    var minHeight = System.Math.Min(validateItemRegion.Height, itemRect.Height);

                  Rectangle rect;
                    if (validateItemRegion.Right > itemRect.Right)
                    {
                        // Starts 5 px below the upper inner edge, so words that only graze the
                        // edge are less likely to count. The height spans the two inner edges.
                        rect = new Rectangle(itemRect.Right, lineNumber[1] + 5, validateItemRegion.Left - itemRect.Right, lineNumber[2] - lineNumber[1]);
                    }
                    else
                    {
                        rect = new Rectangle(validateItemRegion.Right, lineNumber[1] + 5, itemRect.Left - validateItemRegion.Right, lineNumber[2] - lineNumber[1]);
                    }

                    IEnumerable<OcrItem> words = null;
                    if (string.IsNullOrEmpty(ignoreValueRegex))
                    {
                        // Single-character words are always ignored, as stray marks.
                        words = reader.Words.Where(v => v.Region.IntersectsWith(rect) && v.Text.Length > 1).ToArray();
                    }
                    else
                    {
                        words = reader.Words.Where(v => v.Region.IntersectsWith(rect) && !Regex.IsMatch(v.Text, ignoreValueRegex) && v.Text.Length > 1).ToArray();
                    }

                    if (words.Count() == 0) return false;
                    int totalWidth = 0;

                    if (validWordsbetween != null)
                    {
                        // Words similar (90) to an allowed word may stand between the fields and
                        // are removed before counting.
                        words = words.Where(c => !c.Text.IsSimilar(validWordsbetween, 90, true));
                        if (words.Count() == 0) return false;
                    }
                    // At most wordsTolerance remaining words counts as no separation.
                    if (words.Count() <= wordsTolerance) return false;

                    foreach (var word in words)
                    {
                        totalWidth += word.Region.Width;
                        // Past the check above, the count already exceeds the tolerance, so the
                        // first word reaches the return unless it is a single word wider than the
                        // gap.
                        if (totalWidth > minHeight
                            || (words.Count() > wordsTolerance))
                        {
                            if (words.Count() > 1
                                || (words.Count() == 1 && words.ElementAt(0).Region.Width <= rect.Width))
                            {
                                return true;
                            }
                        }
                    }

                    if (totalWidth < minHeight)
                    {
                        return false;
                    }
                }

            }
            catch
            {
                // As with the other checks, an exception is read as words being present.
                return true;
            }

            // Reached also when checkItem or reader is null, which then counts as separated.
            return true;
        }
        /// <summary>
        /// Prüfen, ob mindestens ein Wort (Satz) zwischen Feld vertical und horizontal vorhanden ist
        /// </summary>
        /// <param name="item">Feld</param>
        /// <param name="wordsTolerance"></param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <returns></returns>
        public static bool FindWordsBetweenVerticalHorizontal(this OcrItem item, OcrItem checkItem, int wordsTolerance, SinglePageResultReader reader)
        {
            try
            {
                // The throws are caught below, so null arguments also yield true.
                if (checkItem == null) throw new ArgumentNullException("item");
                if (reader == null) throw new ArgumentNullException("reader");

                var itemRect = item.Region;
                var vldtRect = checkItem.Region;

                int[] left = new int[] { itemRect.Left, itemRect.Right, vldtRect.Left, vldtRect.Right };
                int[] top = new int[] { itemRect.Top, itemRect.Bottom, vldtRect.Top, vldtRect.Bottom };

                Array.Sort(left);
                Array.Sort(top);
                var rectLeft = left[0];
                var rectTop = top[0];

                var rectWidth = left[3] - rectLeft;
                var rectHeight = top[3] - rectTop;

                // The area is the bounding box around both fields, including the fields
                // themselves.
                var checkRegion = new Rectangle(rectLeft, rectTop, rectWidth, rectHeight);
                var words = reader.Words.Where(v => v.Region.IntersectsWith(checkRegion));
                var totalWords = words.Count();
                foreach (var word in words)
                {
                    // Words whose text appears within either field's text are taken as part of the
                    // fields and are not counted.
                    if (item.Text.Contains(word.Text) || checkItem.Text.Contains(word.Text)) totalWords--;
                }

                // Unlike the other checks, reaching wordsTolerance is enough; it does not have to
                // be exceeded.
                if (totalWords < wordsTolerance) return false;

            }
            catch
            {
                return true;
            }

            return true;
        }
        /// <summary>
        /// Prüfen, ob mindestens ein Wort (Satz) zwischen Feld und item1 vorhanden ist
        /// </summary>
        /// <param name="item">Feld</param>
        /// <param name="wordsTolerance"></param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <returns></returns>
        public static bool FindWordsBetweenHorizontal2(this OcrItem item, OcrItem checkItem, int wordsTolerance, SinglePageResultReader reader)
        {
            return FindWordsBetweenHorizontal2(item, checkItem, wordsTolerance, reader, null);
        }
        /// <summary>
        /// Prüfen, ob mindestens ein Wort (Satz) 4* Feldert
        /// </summary>
        /// <param name="item">Feld</param>
        /// <param name="wordsTolerance">Mindestens x Wörter</param>
        /// <param name="reader">Ergebnis von OCR</param>
        /// <returns></returns>
        public static bool FindWordsAround(this OcrItem item, int wordsTolerance, SinglePageResultReader reader, WordType wordType)
        {
            var words = FindWordsAround(item, reader, wordType);
            if (words != null)
            {
                // True only when strictly more than wordsTolerance words are found; a null result
                // is false.
                if (words.Count() > wordsTolerance) return true;
            }

            return false;
        }

        public static OcrItem[] FindWordsAroundIntersect(this OcrItem item, SinglePageResultReader reader, WordType wordType, int addSize, int tolerance)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (reader == null) throw new ArgumentNullException("reader");

            // The area grows by addSize/2 + tolerance on every side. For example, a field at
            // (100, 50) sized 80×20, with addSize 40 and tolerance 0, gives the area (80, 30)
            // sized 120×60.
            var pWidth = item.Region.Width + (addSize / 2 + tolerance) * 2;
            var pHeight = item.Region.Height + (addSize / 2 + tolerance) * 2;
            var pLeft = item.Region.Left - addSize / 2 - tolerance;
            var pTop = item.Region.Top - addSize / 2 - tolerance;

            var rect = new Rectangle(pLeft, pTop, pWidth, pHeight);

            // All words are searched whatever their type, and touching words count.
            return reader.Words.Where(v => v.Region.IntersectsWith(rect)).ToArray();
        }

        public static OcrItem[] FindWordsAroundIntersect(this OcrItem item, SinglePageResultReader reader, WordType wordType, int addSize)
        {
            return FindWordsAroundIntersect(item, reader, wordType, addSize, 0);
        }

        public static OcrItem[] FindWordsAroundIntersect(this OcrItem item, SinglePageResultReader reader, WordType wordType)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (reader == null) throw new ArgumentNullException("reader");

            // addSize is twice the larger side of the field. For example, 80×20 gives 160.
            var addSize = item.Region.Height * 2 > item.Region.Width * 2 ? item.Region.Height * 2 : item.Region.Width * 2;
            return FindWordsAroundIntersect(item, reader, wordType, addSize);
        }
        #endregion
    }
}
