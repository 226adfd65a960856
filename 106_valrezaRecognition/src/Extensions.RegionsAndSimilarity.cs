/*
 * Extension helpers over OCR results of multi-page documents. They cut full-width page bands
 * between or beyond recognized items, join the words to the right of an item into one phrase,
 * compare and normalize strings with Levenshtein-based fuzzy matching, and group items into
 * columns by aligned edges. Region helpers take 1-based page numbers and pixel rectangles and
 * return Rectangle.Empty when the inputs do not fit. Most similarity helpers delegate to the
 * shared StaticVariables.FuzzySearch instance, so their results follow its settings. The grouping
 * methods read their input in order, so the same items in another order can group differently.
 */
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Levensthein;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.Data.Logging;
using valreza.Learning.Keyword;
using valreza.Learning.Core.Services.Keyword.KeywordRecognition;
using valreza.Recognition.LineItems.LineItemRules;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Image = System.Drawing.Image;

namespace valreza.Recognition
{
    public static partial class Extensions
    {
        /// <summary>
        /// Regular-expression alternation of subtotal, carry-over and tax-line wording in several
        /// languages. Alternatives such as (0|c|o) and (t|l) also accept letters that OCR commonly
        /// misreads. It is internal so other parts of the partial class can use it.
        /// </summary>
        internal static string badSentence = "zwischensu...?.?e|summe|(u|ü)bertrag|nettobetrag|subtotal|umsatzsteuer|mwst|rechnung beinhaltet|euro nachlass|in(0|c|o)l.?( )?us(t|l)|zusammenzug|nebenkosten|zusatzkosten|spengler|lackierkosten|sous-total|maler ?total|zwischentotal|lackarbeiten";
        /// <summary>
        /// Anchored at both ends, so it matches only a whole string equal to one of the listed
        /// tokens, never a token inside a longer word.
        /// </summary>
        private static string stufenRegex = "^(ST(UFE)?|KAT|KLASSE|CLASS)$";
        /// <summary>
        /// Returns the full-width band of the given page that lies between topItem and bottomItem,
        /// which may be on different pages. A page inside the span yields the whole page, and the
        /// first and last pages are clipped at the items. Pages are 1-based.
        /// </summary>
        public static System.Drawing.Rectangle GetSiteSpanningRegion(this MultiPageResultReader multiPage, OcrItem topItem, OcrItem bottomItem, int page)
        {
            if (multiPage.PageCount < page) return System.Drawing.Rectangle.Empty;
            if (page < 1) return System.Drawing.Rectangle.Empty;
            if (topItem == null || bottomItem == null) return System.Drawing.Rectangle.Empty;
            if (topItem.Page > bottomItem.Page) return System.Drawing.Rectangle.Empty;

            int y = 0;
            int width = multiPage.GetPage(page).ImageWidth;
            int height = 0;
            // Both items on the requested page: the band starts at the top item's bottom edge and
            // its height is measured from the top item's bottom edge to the bottom item's top
            // edge. With top 100..120 and bottom at 300 this gives y 120, height 180.
            if (topItem.Page == bottomItem.Page && topItem.Page == page)
            {
                y = topItem.Region.Bottom;
                height = bottomItem.Region.Top - topItem.Region.Bottom;
                return new System.Drawing.Rectangle(0, y, width, height);
            }

            // A page strictly between the two items' pages is covered completely.
            if ((topItem.Page < page && bottomItem.Page > page))
            {
                height = multiPage.GetPage(page).ImageHeight;
                return new System.Drawing.Rectangle(0, 0, width, height);
            }

            // Only the top item is on this page, so the band runs from its bottom edge to the page
            // end. With page height 3300 and item bottom 500 this gives y 500 and height 2800.
            if (page == topItem.Page)
            {
                y = topItem.Region.Bottom;
                height = multiPage.GetPage(page).ImageHeight - y;
                return new System.Drawing.Rectangle(0, y, width, height);
            }
            // Only the bottom item is on this page, so y stays 0 and the band ends at the item's
            // top edge.
            if (page == bottomItem.Page)
            {
                height = bottomItem.Region.Top;
                return new System.Drawing.Rectangle(0, y, width, height);
            }
            // Reached when the page is outside the items' page span, or when both items share a
            // page other than the requested one.
            return System.Drawing.Rectangle.Empty;
        }
        /// <summary>
        /// The region always covers the full page width; only the vertical extent depends on the
        /// orientation.
        /// </summary>
        /// <summary>
        /// As below, called on the item.
        /// </summary>
        public static System.Drawing.Rectangle GetRestOfPage(this OcrItem item, MultiPageResultReader multiPage, Oriantation oriantation)
        {
            return multiPage.GetRestOfPage(item, oriantation);
        }

        /// <summary>
        /// Uses the item's own page. Only Oriantation.ToBottom gives the area below the item; every
        /// other value gives the area above it. With item bottom 800 and page height 3000, ToBottom
        /// gives y 800 and height 2200.
        /// </summary>
        public static System.Drawing.Rectangle GetRestOfPage(this MultiPageResultReader multiPage, OcrItem item, Oriantation oriantation)
        {
            if (item == null) return System.Drawing.Rectangle.Empty;
            var page = item.Page;
            if (multiPage.PageCount < item.Page) return System.Drawing.Rectangle.Empty;
            if (oriantation == Oriantation.ToBottom)
            {
                int y = item.Region.Bottom;
                int width = multiPage.GetPage(page).ImageWidth;
                int height = multiPage.GetPage(page).ImageHeight - y;
                return new System.Drawing.Rectangle(0, y, width, height);
            }
            else
            {
                int y = 0;
                int width = multiPage.GetPage(page).ImageWidth;
                int height = item.Region.Top;
                return new System.Drawing.Rectangle(0, y, width, height);
            }
        }
        /// <summary>
        /// Builds a composite item from the sequence. Page and Region come from the first element
        /// only, InnerItems holds all of them, and null or empty input returns null.
        /// </summary>
        public static OcrItem CreateNewItem(this IEnumerable<OcrItem> items, string text)
        {
            if (items != null && items.Any())
            {
                var resultOcrItem = new OcrItem();
                resultOcrItem.Page = items.ElementAt(0).Page;
                resultOcrItem.Region = items.ElementAt(0).Region;
                resultOcrItem.InnerItems = items.ToList();
                resultOcrItem.Text = text;

                return resultOcrItem;
            }
            else
            { return null; }
        }
        /// <summary>
        /// Collects the words on the item's line that start right of it, in left-to-right order,
        /// and joins them with single spaces until a gap is too wide. Returns null when the line is
        /// missing or nothing lies to the right.
        /// </summary>
        public static OcrItem GetSentenceRight(this OcrItem item, SinglePageResultReader reader)
        {
            var innerLine = reader.GetLine(item.Line);

            string line = string.Empty;
            if (innerLine != null)
            {
                var innerItemsFar = innerLine.InnerItems.Where(v => v.Region.Left > item.Region.Right).OrderBy(v => v.Region.Left);
                if (innerItemsFar != null && innerItemsFar.Any())
                {
                    int pos = 0;
                    // The allowed gap is three times the tallest candidate's height. Heights up to
                    // 20 give a limit of 60 pixels.
                    var maxLength = innerItemsFar.Max(c => c.Region.Height) * 3;
                    if (innerItemsFar != null)
                    {
                        Rectangle resultingRegion = Rectangle.Empty;
                        foreach (var innerItemFar in innerItemsFar)
                        {
                            // Gap between this word's left edge and the previous accepted word's
                            // right edge. The first word is taken regardless, because pos is still
                            // 0.
                            var distance = innerItemFar.Region.Left - pos;
                            if (pos == 0 || distance < maxLength)
                            {
                                if (line != string.Empty)
                                {
                                    line = $"{line} ";
                                }
                                if (Rectangle.Empty == resultingRegion)
                                    resultingRegion = innerItemFar.Region;
                                else
                                    resultingRegion = resultingRegion.ConnectRectangle(innerItemFar.Region);

                                line = $"{line}{innerItemFar.Text}";
                                pos = innerItemFar.Region.Height;
                            }
                            else
                            {
                                // The first gap at or above the limit ends the phrase. With the
                                // previous right edge at 400 and a limit of 60, a word starting at
                                // 470 stops the scan.
                                if (pos != 0)
                                {
                                    break;
                                }
                            }
                            // Stores the right edge that the next word's gap is measured from.
                            pos = innerItemFar.Region.Right;

                        }

                        if (!string.IsNullOrEmpty(line))
                        {
                            // The new item carries only Text and the union of the joined regions.
                            // Page and Line are not set.
                            return new OcrItem() { Text = line, Region = resultingRegion };
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first reference value, in array order, that fuzzy-matches the word with at
        /// least minPoints. Returns null if none matches. The case-insensitive path passes
        /// FieldType.Custom.
        /// </summary>
        public static string IsSimilarGetMatch(this string wordFromRecognition, string[] referenceValues, int minPoints, bool ignoreCase)
        {
            foreach (var refValue in referenceValues)
            {
                if (ignoreCase)
                {
                    if (StaticVariables.FuzzySearch.AreWordsEqualByLevenshteinWithoutCase(refValue, wordFromRecognition, minPoints, FieldType.Custom))
                    {
                        return refValue;
                    }
                }
                else
                {
                    if (StaticVariables.FuzzySearch.AreWordsEqualByLevenshteinWithCase(refValue, wordFromRecognition, minPoints))
                    {
                        return refValue;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns true when the strings are equal or their VectorLevenshtein distance is at most
        /// maxDistance. A length check through MathExtensions.IsSimilar runs first, so no distance
        /// is computed when it rejects. For example, RECHNUNG against RECHNUN6 with maxDistance 1
        /// succeeds.
        /// </summary>
        public static bool GetDistance(this string a, string compareTo, int maxDistance, bool ignoreCase)
        {
            if (MathExtensions.IsSimilar(a.Length, compareTo.Length, maxDistance) == false) return false;
            if (ignoreCase)
            {
                a = a.ToUpper();
                compareTo = compareTo.ToUpper();
                if (a == compareTo) return true;
                int distanceIgnoreCase = LevenstheinFunctions.VectorLevenshtein(a.ToUpper(), compareTo.ToUpper());
                if (distanceIgnoreCase <= maxDistance) return true;
            }
            else
            {
                if (a == compareTo) return true;
                int distance = LevenstheinFunctions.VectorLevenshtein(a, compareTo);
                if (distance <= maxDistance) return true;
            }
            return false;
        }
        public static bool CompareCompany(this string a, string compareTo, string cityOfCompany)
        {
            return StaticVariables.FuzzySearch.AreWordsEqualByLevenshtein(a, compareTo, cityOfCompany);
        }
        /// <summary>
        /// Reduces a company name to a comparable core by removing dealer words, legal-form
        /// suffixes, a leading DEUTSCHE, words ending in BÜRO, Dipl/Dr Ing prefixes and the city
        /// name, then uppercases the result. Null or empty input is returned unchanged.
        /// </summary>
        public static string NormalizeCompany(this string input, string city)
        {
            if (string.IsNullOrEmpty(input)) return input;

            // The city is later used as a regex pattern, so parentheses and backslashes are
            // stripped and it is uppercased with umlauts replaced.
            city = valreza.AF.Common.Extensions.CoreExtensions.ReplaceUmlaut(valreza.AF.Common.Extensions.StringNormalizationAndCorrectionExtensions.CorrectRegex(city.Replace(")", "").Replace("(", "").Replace("\\", "")).ToUpper());

            // AUTOHAUS Müller GmbH & Co. KG loses AUTOHAUS here and GmbH & Co. KG in the next
            // step, leaving Müller.
            var company = Regex.Replace(input, @"AUTOH(AUS)? ?|(AU)?TOHAUS | AUTO |^AUTO ", "", RegexOptions.IgnoreCase).Trim();
            // The alternatives 8 and R stand in for & and S where OCR misreads them, as in GMBH 8
            // CO KG.
            company = Regex.Replace(company, @"(GMBH(( )?((&|8|R)(\.)?( )?CO\.?( )?K?G?)?)?|( )KG|( )AG|LTD\.?|LIMITED|(S|8)\.?A\.?(S|8)\.?|S\.?A\.?R\.?L\.?|E(\.)?G(\.)?$|O\.?H\.?G\.?|GBR| SA$)", "", RegexOptions.IgnoreCase).Trim();
            company = Regex.Replace(company, @"^DEUTSCHE ", "", RegexOptions.IgnoreCase);
            company = Regex.Replace(company, @" [A-Z-ÜÖÄ]{1,25}-?B(Ü|U|UE)RO ", "", RegexOptions.IgnoreCase);
            company = Regex.Replace(company, @"^D(ipl|r).?Ing", "", RegexOptions.IgnoreCase).Trim();

            // The city is removed from the umlaut-replaced name, then again in a variant with ss
            // turned into ß.
            company = Regex.Replace(company.ReplaceUmlaut(), city, "", RegexOptions.IgnoreCase);
            company = Regex.Replace(company, city.Replace("ss", "ß"), "", RegexOptions.IgnoreCase);

            // If the steps removed everything, the uppercased input is returned instead of an
            // empty string.
            if (!string.IsNullOrEmpty(company))
            {
                return company.ToUpper().Trim();
            }
            else
            { return input.ToUpper(); }
        }
        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise RemoveSpecialChars(true) does the
        /// normalizing.
        /// </summary>
        public static string NormalizePhoneFax(this string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            return input.RemoveSpecialChars(true);
        }
        public static bool IsSimilar(this string a, string compareTo, int minPoints, FieldType type)
        {
            return StaticVariables.FuzzySearch.AreWordsEqualByLevenshteinWithoutCase(a, compareTo, minPoints, type);
        }
        /// <summary>
        /// Case-insensitive match against several values. Returns true on the first value that
        /// reaches minPoints and false for an empty array.
        /// </summary>
        public static bool IsSimilar(this string a, string[] compareTo, int minPoints, FieldType type)
        {
            foreach (var refValue in compareTo)
            {
                if (StaticVariables.FuzzySearch.AreWordsEqualByLevenshteinWithoutCase(a, refValue, minPoints, type))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Null stays null. Any other value becomes its absolute value.
        /// </summary>
        public static decimal? Abs(this decimal? value)
        {
            if (value.HasValue)
            {
                return Math.Abs(value.Value);
            }
            return null;
        }
        /// <summary>
        /// Spaces are removed from both strings before scoring. Items below the threshold are
        /// dropped, and the rest are ordered by percent, highest first, with ties kept in input
        /// order.
        /// </summary>
        public static IEnumerable<MatchItem> GetMatchItems(this IEnumerable<OcrItem> items, string text, int tresholdPercent)
        {
            List<MatchItem> matchItems = new List<MatchItem>();
            foreach (var item in items)
            {
                var percent = StaticVariables.FuzzySearch.GetPercentMatching(text.Replace(" ", ""), item.Text.Replace(" ", ""), FieldType.Custom);
                if (percent >= tresholdPercent)
                {
                    matchItems.Add(new MatchItem() { Item = item, PercentWithoutSpecialChars = percent });
                }
            }
            return matchItems.OrderByDescending(v => v.PercentWithoutSpecialChars);
        }
        /// <summary>
        /// Each item is scored against every text and keeps its best percentage. Because percentMax
        /// starts at 0, an empty texts list keeps items only when the threshold is 0 or less.
        /// </summary>
        public static IEnumerable<MatchItem> GetMatchItems(this IEnumerable<OcrItem> items, IEnumerable<string> texts, int tresholdPercent)
        {
            List<MatchItem> matchItems = new List<MatchItem>();
            foreach (var item in items)
            {
                int percentMax = 0;
                foreach (var text in texts)
                {
                    var percent = StaticVariables.FuzzySearch.GetPercentMatching(text.Replace(" ", ""), item.Text.Replace(" ", ""), FieldType.Custom);

                    if (percent > percentMax)
                    {
                        percentMax = percent;
                    }
                }
                if (percentMax >= tresholdPercent)
                {
                    matchItems.Add(new MatchItem() { Item = item, PercentWithoutSpecialChars = percentMax });
                }
            }
            return matchItems.OrderByDescending(v => v.PercentWithoutSpecialChars);
        }
        /// <summary>
        /// Wraps each item without scoring, so PercentWithoutSpecialChars keeps its default.
        /// </summary>
        public static IEnumerable<MatchItem> ToMatchItems(this IEnumerable<OcrItem> items)
        {
            List<MatchItem> matchItems = new List<MatchItem>();
            foreach (var item in items)
            {
                matchItems.Add(new MatchItem() { Item = item });
            }
            return matchItems;
        }
        /// <summary>
        /// Groups consecutive items whose right edges are similar to the right edge of the first
        /// item in their run, keyed by that edge. IsSimilar gets the cell's height as its third
        /// argument.
        /// </summary>
        public static Dictionary<int, List<OcrItem>> GroupByRightBorder(this IEnumerable<OcrItem> items)
        {
            if (items == null) return null;

            var dictionary = new Dictionary<int, List<OcrItem>>();

            List<OcrItem> innerList = new List<OcrItem>();
            int xLast = 0;
            foreach (var cell in items)
            {
                // A cell whose Line already appears in the current run is skipped entirely and
                // cannot start a new run.
                if (innerList.Where(c => c.Line == cell.Line).Count() == 0)
                    if (xLast != 0 && cell.Region.Right.IsSimilar(xLast, cell.Region.Height))
                    {
                        innerList.Add(cell);
                    }
                    else
                    {
                        innerList = new List<OcrItem>();
                        xLast = cell.Region.Right;

                        // When a new run starts at an edge value already used as a key, the
                        // earlier list stays in the dictionary and the cells of the new run are
                        // absent from the result.
                        if (!dictionary.ContainsKey(xLast))
                        {
                            dictionary.Add(xLast, innerList);
                        }
                        innerList.Add(cell);
                    }
            }
            return dictionary;

        }
        /// <summary>
        /// Works like GroupByRightBorder but on left edges. The duplicate check uses RowIndex and
        /// applies only inside a matching run, so a cell with a dissimilar edge always starts a new
        /// run.
        /// </summary>
        public static Dictionary<int, List<OcrItem>> GroupByLeftBorder(this IEnumerable<OcrItem> items)
        {
            if (items == null) return null;

            var dictionary = new Dictionary<int, List<OcrItem>>();

            List<OcrItem> innerList = null;
            int xLast = 0;
            foreach (var cell in items)
            {
                if (xLast != 0 && cell.Region.Left.IsSimilar(xLast, cell.Region.Height))
                {
                    // The xLast check fails on the first cell, so innerList is never used before
                    // it is created.
                    if (innerList.Where(c => c.RowIndex == cell.RowIndex).Count() == 0)
                        innerList.Add(cell);
                }

                else
                {
                    innerList = new List<OcrItem>();
                    xLast = cell.Region.Left;

                    if (!dictionary.ContainsKey(xLast))
                    {
                        dictionary.Add(xLast, innerList);
                    }
                    innerList.Add(cell);
                }
            }
            return dictionary;
        }
    }
}
