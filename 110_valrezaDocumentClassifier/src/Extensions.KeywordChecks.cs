/*
 * Tests OCR text and OCR items for whether they look like usable keyword, subject or heading
 * features on a page. HasToManyDigits, HasBadStart, HasToManySpecialChars and the pattern in
 * Statics.badRegex together make up IsBadKeyword. ContainsColon, ContainsKeyword and
 * ContainsSubjectKeyword each run their own pattern test first and then use IsBadKeyword as the
 * final veto. The OcrItem checks combine bold or underline styling with position and line context
 * taken from a SinglePageResultReader. Letter tests use [a-z] with IgnoreCase, so umlauts and
 * other non-ASCII letters count as non-letters throughout.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.DocumentClassifier.Configuration;
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.DocumentClassifier
{
    public static partial class Extensions
    {
        /// <summary>
        /// Counts characters outside a-z and 0-9, spaces included, against the alphanumeric ones
        /// and flags the text when the others outnumber them or exceed five. Example: "Betreff:"
        /// gives 1 against 7, so false; "Nr. / Datum / Ort" has seven such characters, so true.
        /// </summary>
        public static bool HasToManySpecialChars(this string input)
        {
            if (string.IsNullOrEmpty(input)) return false;

            // A trailing run of 3 to 20 dots before a final colon, as in a form label
            // "Name.....:", is dropped first so the fill dots are not counted as special
            // characters.
            input = Regex.Replace(input, @"\.{3,20}\:$", "");

            int len1 = Regex.Replace(input, "[a-z0-9]", "", RegexOptions.IgnoreCase).Length;
            int len2 = Regex.Replace(input, "[^a-z0-9]", "", RegexOptions.IgnoreCase).Length;

            if (len1 > len2 || len1 > 5)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flags text with more than three digits when it is longer than nine characters, and with
        /// more than one digit otherwise; the digit count is the length lost when digits are
        /// removed. Example: "Rechnung12" (10 chars, 2 digits) passes, while "Nr12" (4 chars, 2
        /// digits) is flagged.
        /// </summary>
        public static bool HasToManyDigits(this string input)
        {
            if (string.IsNullOrEmpty(input)) return false;

            if (input.Length > 9)
            {
                if (Regex.Replace(input, @"\d", "").Length < input.Length - 3)
                {
                    return true;
                }
            }
            else
            {
                if (Regex.Replace(input, @"\d", "").Length < input.Length - 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null or empty text counts as bad here, unlike in the single checks it combines, which
        /// return false for it.
        /// </summary>
        public static bool IsBadKeyword(this string input)
        {
            if (string.IsNullOrEmpty(input)) return true;

            if (HasToManyDigits(input) ||
                HasBadStart(input) ||
                HasToManySpecialChars(input) || Regex.IsMatch(input, Statics.badRegex, RegexOptions.IgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts text only when a colon appears after position 0 and no space follows it, so
        /// "Betreff:" is true while "Betreff: Rechnung" and ":Betreff" are false.
        /// </summary>
        public static bool ContainsColon(this string input)
        {
            if (input.IndexOf(':') > 0)
            {
                // When the text has no space at all, IndexOf returns -1 and this test fails, so a
                // single word like "Betreff:" goes on to the next check.
                if (input.IndexOf(' ') > input.IndexOf(':'))
                {
                    return false;
                }
                else if (input.IsBadKeyword() || System.Text.RegularExpressions.Regex.IsMatch(input, @"(\:)(.*)?( )", RegexOptions.IgnoreCase))
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Treats a bold or underlined item as a centred heading when it starts below the top fifth
        /// of the image and straddles the horizontal midpoint. Its left and right margins must also
        /// pass IsSimilar with a tolerance of one and a half times the item height.
        /// </summary>
        public static bool IsMiddlePageFeature(this OcrItem item, SinglePageResultReader reader)
        {
            if (item.Underlined != "none" || item.Bold)
            {
                //Mittelpunkt
                int mp = reader.ImageWidth / 2;
                if (item.Region.Top > reader.ImageHeight / 5)
                {
                    if (item.Region.Left < mp && item.Region.Right > mp)
                    {
                        int left = item.Region.Left;
                        int right = reader.ImageWidth - item.Region.Right;
                        if (left.IsSimilar(right, (item.Region.Height*3)/2))
                        {
                            var nonchars = item.Text.RemoveNumberChars();
                            // At most four characters may be lost to RemoveNumberChars and more
                            // than three must remain; for example, a 12-character item must keep
                            // at least 8.
                            if (nonchars.Length > item.Text.Length - 5 && nonchars.Length > 3)
                            {
                                var line = reader.GetLine(item.Line);
                                // The rest of the item's line, with the item text removed and
                                // trimmed, must be under 11 characters, so the item is nearly
                                // alone on its line.
                                if (line.Text.Replace(item.Text, "").Trim().Length < 11)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The second pattern rejects text in which a space follows the matched doctype term, so
        /// the term must sit in the last word; IsBadKeyword then has the final say. ContainsKeyword
        /// works the same way with Statics.regex.
        /// </summary>
        public static bool ContainsSubjectKeyword(this string input)
        {
            if (Regex.IsMatch(input, Statics.doctypeRegex, RegexOptions.IgnoreCase) && !Regex.IsMatch(input, $@"({Statics.doctypeRegex})(.*)?( )", RegexOptions.IgnoreCase))
            {
                if (input.IsBadKeyword())
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the other checks, this match is case-sensitive and applies no bad-keyword filter.
        /// </summary>
        public static bool ContainsRegex(this string input, string regex)
        {
            if (Regex.IsMatch(input, regex))
            {
                return true;
            }
            return false;
        }

        public static bool ContainsKeyword(this string input)
        {
            if (Regex.IsMatch(input, Statics.regex, RegexOptions.IgnoreCase) && !Regex.IsMatch(input, $@"({Statics.regex})(.*)?( )", RegexOptions.IgnoreCase))
            {
                if (input.IsBadKeyword())
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requires bold or underline, a line found by the reader that holds exactly one item, and
        /// fewer than five characters lost to RemoveNumberChars.
        /// </summary>
        public static bool StandsAlone(this OcrItem input, SinglePageResultReader reader)
        {
            if (input.Bold || input.Underlined != "none")
            {
                var line = reader.GetLine(input.Line);
                if (line != null && line.InnerItems.Count == 1)
                {
                    var nonchars = input.Text.RemoveNumberChars();
                    if (nonchars.Length > input.Text.Length - 5)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike StandsAlone, this does not check what else is on the line. Instead the text must
        /// be longer than five characters, and at least two entries of reader.Words must share the
        /// item's CleanText, meaning the term repeats on the page.
        /// </summary>
        public static bool StandsAloneMulti(this OcrItem input, SinglePageResultReader reader)
        {
            if (input.Bold || input.Underlined != "none")
            {
                var line = reader.GetLine(input.Line);
                var nonchars = input.Text.RemoveNumberChars();
                if (nonchars.Length > input.Text.Length - 5 && input.Text.Length > 5)
                {
                    var others = reader.Words.Where(v => v.CleanText == input.CleanText);
                    if (others.Count() > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Looks at the line text right after the first occurrence of the item text and returns
        /// true when it begins with a colon, optionally after one space, as in "Betreff :" or
        /// "Betreff:".
        /// </summary>
        public static bool NextWordStartsWithColon(this OcrItem input, SinglePageResultReader reader)
        {
            var line = reader.GetLine(input.Line);
            if (line != null)
            {
                int i = line.Text.IndexOf(input.Text);
                string text = line.Text.Substring(i + input.Text.Length);
                if (Regex.IsMatch(text, @"^( )?\:"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the first space is preceded only by non-letters, as in "12 Rechnung", "-
        /// Betreff" or text with a leading space; "Rechnung Nr" is false.
        /// </summary>
        public static bool HasBadStart(this string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            if (Regex.IsMatch(input, @"^[^a-z]*( )", RegexOptions.IgnoreCase))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Removes at most one non-letter at each end, so "(Betreff)" becomes "Betreff" but "((x))"
        /// becomes "(x)"; a trailing degree sign is always kept.
        /// </summary>
        public static string TrimNonChars(this string input)
        {
            input = Regex.Replace(input, @"^[^a-z]", "", RegexOptions.IgnoreCase);
            if (!input.EndsWith("°"))
            {
                input = Regex.Replace(input, @"[^a-z]$", "", RegexOptions.IgnoreCase);
            }
            return input;
        }
    }
}
