/*
 * Extension helpers that pick OCR items belonging to a line-item column from a header region and a
 * LineItemConfiguration. GetLineItemsBelow(items, region, sort, style) is the base filter: it
 * keeps unrecognized items under the header and sorts them. The configuration overload of
 * GetLineItemsBelow and GetLineItemBelow build on it, trying validator and regex checks in a fixed
 * order and returning the first non-empty result. GetLineItemBelow and
 * CheckAgainstLineItemConfigurationFormat set the validator's Configuration before validating.
 * GetLineItemBelow also reads the static TotalAmountSumRule._isMbs flag and may rewrite the Text
 * of the item it returns.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Validation;
using valreza.ValbeNor.Recognition.RuleProvider;
using valreza.Recognition.Configuration;
using valreza.Recognition.FieldValidator;
using valreza.Recognition.LineItems.LineItemRules;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Recognition.LineItems
{
    public static class LineItemExtensions
    {
       
        /// <summary>
        /// True only for an item on the line directly above or below, never the same line, whose
        /// bottom is similar to the region's bottom within half the item's height (integer
        /// division, so a height of 21 gives a tolerance of 10).
        /// </summary>
        public static bool CheckLineAndRegionRelation(this OcrItem item, Rectangle region, int line)
        {
            if (item.Line == line - 1 || item.Line == line + 1)
            {
                if (item.Region.Bottom.IsSimilar(region.Bottom, item.Region.Height / 2))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks that regions2 does not reverse the vertical order of regions1: wherever element i
        /// lies above element i+1 in regions1, regions2 must not have i below i+1. Pairs that are
        /// equal or descending in regions1 are not checked. Null input or different counts give
        /// false, while zero or one element gives true.
        /// </summary>
        public static bool CheckRectangleRelation(this IEnumerable<Rectangle> regions1, IEnumerable<Rectangle> regions2)
        {
            if (regions2 == null)
                return false;
            if (regions1 == null)
                return false;
            if (regions1.Count() != regions2.Count())
            {
                return false;
            }
            for (int i = 0; i < regions1.Count() - 1; i++)
            {
                if (regions1.ElementAt(i).Y < regions1.ElementAt(i + 1).Y)
                {
                    if (regions2.ElementAt(i).Y > regions2.ElementAt(i + 1).Y)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public static IEnumerable<OcrItem> GetRelatedItems(this Dictionary<int, RecognitionResult[]> headerFields, LineItemConfiguration config, SinglePageResultReader reader, WordType type, int currentLine)
        {
            if (headerFields != null)
            {
                if (headerFields != null && !string.IsNullOrEmpty(config.LinkedHeader))
                {
                    var result = headerFields.SelectMany(v => v.Value, (v, x) => new { v, x }).Where(a => a.x.ItemName == config.LinkedHeader).Select(a => a.v.Key);
                    if (result.Any() && result.ElementAt(0) != 1)
                    {
                        var newLine = currentLine + result.ElementAt(0) - 1;
                        return reader.GetShortGroupsAtLine(newLine, true);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The cell is built from the item's own recognition result, so it carries the item's data
        /// rather than a copy of the text alone.
        /// </summary>
        public static LineItemDataCell CreateDataCell(this OcrItem item)
        {
            RecognitionResult result = item.ToRecognitionResult("", 100);
            LineItemDataCell cell = new LineItemDataCell(result);
            return cell;
        }

        /// <summary>
        /// Builds the cell from the item first and then replaces only its Text.
        /// </summary>
        public static LineItemDataCell CreateDataCell(this OcrItem item, string text)
        {
            var cell = item.CreateDataCell();
            cell.Text = text;
            return cell;
        }

       
        /// <summary>
        /// Accepts on the first test that passes: for Number fields, one to ten digits (e.g.
        /// "12345"); otherwise a non-null validator result, then Regexes, then FormatRegexes.
        /// "12.5" in a Number field still falls through to the other tests.
        /// </summary>
        public static bool CheckAgaintLineItemConfiguration(this OcrItem item, LineItemConfiguration configuration)
        {
            var validator = configuration.FieldValidator as IFieldValidator;
            if (configuration.Fieldtype == FieldType.Number)
            {
                if (Regex.IsMatch(item.Text, "^\\d{1,10}$"))
                {
                    return true;
                }
            }
            if (validator != null)
            {
                if (validator.Validate(item) != null)
                {
                    return true;
                }
            }
            if (configuration.Regexes != null)
            {
                if (item.Text.IsMatch(configuration.Regexes))
                {
                    return true;
                }
            }
            if (configuration.FormatRegexes != null)
            {
                if (item.Text.IsMatch(configuration.FormatRegexes))
                {
                    return true;
                }
            }
            return false;
        }

        internal static BorderStyle SetFlag(this BorderStyle borderStyle, BorderStyle flag)
        {
            return borderStyle | flag;
        }

        /// <summary>
        /// Maps each Center, Right and Left flag to the matching BorderStyle flag. Other flags are
        /// ignored, and with no matching flags the result is BorderStyle.None.
        /// </summary>
        internal static BorderStyle GetStyle(this LineItemBorderStyle borderStyle)
        {
            BorderStyle border = BorderStyle.None;
            if ((borderStyle & LineItemBorderStyle.Center) == LineItemBorderStyle.Center)
            {
                border = border.SetFlag(BorderStyle.Center);
            }
            if ((borderStyle & LineItemBorderStyle.Right) == LineItemBorderStyle.Right)
            {
                border = border.SetFlag(BorderStyle.Right);
            }
            if ((borderStyle & LineItemBorderStyle.Left) == LineItemBorderStyle.Left)
            {
                border = border.SetFlag(BorderStyle.Left);
            }
            return border;
        }

        /// <summary>
        /// Items already marked Recognized are always excluded. With the NoBorder flag, vertical
        /// overlap with the header is enough and the border style is not checked. The Where is lazy
        /// and is only evaluated when the sorted result is enumerated.
        /// </summary>
        public static IEnumerable<OcrItem> GetLineItemsBelow(this IEnumerable<OcrItem> items, Rectangle headerRegion, SortingType type, LineItemBorderStyle style)
        {

            IEnumerable<OcrItem> results = null;
            if ((style & LineItemBorderStyle.NoBorder) == LineItemBorderStyle.NoBorder)
            {
                results = items.Where(v => !v.Recognized && v.Region.IntersectVertical(headerRegion));
            }
            else
            {
                results = items.Where(v => !v.Recognized && v.Region.CheckBorderStyle(headerRegion, style.GetStyle()));
            }
            return results.SortItems(type);
        }

      
        /// <summary>
        /// Priority is validator (or customRegexes), then FormatRegexes, then Regexes, and the
        /// first non-empty set wins. customRegexes are only consulted when a validator exists.
        /// Returns null when nothing matches. The returned sequence is deferred and is re-evaluated
        /// on each enumeration.
        /// </summary>
        public static IEnumerable<OcrItem> GetLineItemsBelow(this IEnumerable<OcrItem> items, Rectangle headerRegion, LineItemConfiguration configuration, LineItemBorderStyle style, SortingType sortingType, string[] customRegexes = null)
        {
            if (items == null || configuration == null)
                return null;
            var validator = configuration.FieldValidator as IFieldValidator;
            IEnumerable<OcrItem> results = GetLineItemsBelow(items, headerRegion, sortingType, style);
            if (validator != null)
            {
                var result2 = results.Where(v => validator.Validate(v) != null || (customRegexes != null && v.Text.IsMatch(customRegexes)));
                if (result2.Any())
                    return result2;
            }
            if (configuration.FormatRegexes != null)
            {
                var result3 = results.Where(v => v.Text.IsMatch(configuration.FormatRegexes));
                if (result3.Any())
                    return result3;
            }
            if (configuration.Regexes != null)
            {
                var result4 = results.Where(v => v.Text.IsMatch(configuration.Regexes));
                if (result4.Any())
                    return result4;
            }
            return null;
        }

        
        public static bool CheckAgainstLineItemConfigurationFormat(this OcrItem item, LineItemConfiguration configuration, IEnumerable<OcrItem> foundItems, ScriptConfiguration config)
        {
            
            // Setting Configuration here happens before the found-items check, so it occurs even
            // when the method returns false.
            var validator = configuration.FieldValidator as IFieldValidator;
            if (validator != null)
            {
                (validator as IRecognitionObject).Configuration = config;
            }
            // An item already taken for another column is rejected through Contains, before any
            // format test runs.
            if (foundItems != null)
            {
                if (foundItems.Contains(item))
                    return false;
            }
            // The test order differs from CheckAgaintLineItemConfiguration: FormatRegexes and
            // Regexes are tried before the validator.
            if (configuration.FormatRegexes != null)
            {
                if (item.Text.IsMatch(configuration.FormatRegexes))
                    return true;
            }
            if (configuration.Regexes != null)
            {
                if (item.Text.IsMatch(configuration.Regexes))
                    return true;
            }
            if (validator != null)
            {
                if (validator.Validate(item) != null)
                    return true;
            }
            if (configuration.Fieldtype == FieldType.Amount)
            {
                if (item.Text.Length > 2)
                {
                    if (!Regex.IsMatch(item.Text, "^\\d{1,5}[,.]\\d{1,3}$"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

       
        /// <summary>
        /// Returns the single widest candidate under the header. Candidates that overlap any
        /// already found item are removed first. Multi-word candidates whose words cross the
        /// configured header borders are removed next. Then FormatRegexes, Regexes and the
        /// validator are tried in that order.
        /// </summary>
        public static OcrItem GetLineItemBelow(this IEnumerable<OcrItem> items, Rectangle headerRegion, LineItemConfiguration configuration, LineItemBorderStyle style, IEnumerable<OcrItem> foundItems, ScriptConfiguration config)
        {
            if (items == null || configuration == null)
                return null;
            var validator = configuration.FieldValidator as IFieldValidator;
            if (validator != null)
            {
                (validator as IRecognitionObject).Configuration = config;
            }
            IEnumerable<OcrItem> results = GetLineItemsBelow(items, headerRegion, SortingType.MaxWidth, style);
            if (foundItems != null)
            {
                results = results.Where(v => foundItems.Count(x => x.Region.IntersectsWith(v.Region)) == 0);
            }
            // A candidate with several inner items is dropped if any inner item's right edge lies
            // past any right border. For example, border 500 and an inner right edge of 520 drops
            // it. Single-word candidates are always kept.
            if (configuration.HeaderBorders != null && configuration.HeaderBorders.Count > 0)
            {
                results = results.Where(v => v.InnerItems == null || v.InnerItems.Count == 1 || v.InnerItems.Where(c => configuration.HeaderBorders.Where(y => y < c.Region.Right).Any()).Count() == 0);
            }
            // This is the mirror of the right-border rule: a multi-word candidate is dropped if
            // any inner item starts left of any left border value.
            if (configuration.LeftHeaderBorders != null && configuration.LeftHeaderBorders.Count > 0)
            {
                results = results.Where(v => v.InnerItems == null || v.InnerItems.Count == 1 || v.InnerItems.Where(c => configuration.LeftHeaderBorders.Where(y => y > c.Region.Left).Any()).Count() == 0);
            }
            if (configuration.FormatRegexes != null)
            {
                var result4 = results.Where(v => v.Text.IsMatch(configuration.FormatRegexes)).OrderByDescending(v => v.Region.Width);
                if (result4.Any())
                    return result4.ElementAt(0);
            }
            if (configuration.Regexes != null)
            {
                var result5 = results.Where(v => v.Text.IsMatch(configuration.Regexes)).OrderByDescending(v => v.Region.Width);
                if (result5.Any())
                    return result5.ElementAt(0); ;
            }
            if (validator != null)
            {
                var result6 = results.Where(v => validator.Validate(v) != null).OrderByDescending(v => v.Region.Width);
                // For the "EUR" field with an amount validator, bare one-to-three-digit texts such
                // as "25" are not taken as amounts.
                if (configuration.Fieldname == "EUR"
                    && validator is ValidationAmount)
                {
                    result6 = result6.Where(c => !Regex.IsMatch(c.Text, "^\\d{1,3}$")).OrderByDescending(x => x.Region.Width);
                }
                // Quantity columns reject texts shaped like two-decimal amounts, such as "12,50"
                // or "1.234,56", even if the validator accepts them.
                if (configuration.Fieldtype == FieldType.Quantity)
                {
                    result6 = result6.Where(v => !Regex.IsMatch(v.Text, "^\\d{1,2}[,.]?\\d{3}[,.]\\d{2}$|^\\d{1,3}[,.]\\d{2}$")).OrderByDescending(v => v.Region.Width);
                }
                // When the static flag is set and nothing validated, the method falls back to
                // every candidate by width, skipping validation. The amount filter below still
                // applies to that fallback.
                if (TotalAmountSumRule._isMbs && !result6.Any())
                {
                    result6 = results.OrderByDescending(v => v.Region.Width);
                }
                // Amount candidates are dropped if they hold six consecutive digits or are longer
                // than nine characters. For example, "1234567,89" (ten characters) is dropped.
                if (validator is ValidationAmount)
                {
                    result6 = result6.Where(c => !Regex.IsMatch(c.Text, "[0-9]{6}") && c.Text.Length <= 9).OrderByDescending(x => x.Region.Width);
                }
                if (result6.Any())
                {
                    var item2 = result6.ElementAt(0);
                    // These text corrections change the OcrItem in place, so callers holding the
                    // same item see the new text. In the "B m'" case, the first inner item is
                    // changed to "8" and returned instead of the whole item.
                    if (item2.Text == "B m'" && item2.InnerItems !=null && item2.InnerItems.Any() && item2.InnerItems[0].Text == "B")
                    {
                        (item2.InnerItems[0] as OcrItem).Text = "8";
                        return item2.InnerItems[0] as OcrItem;
                    }
                    // One or two digits followed by "m2" keep only the digits, so "12m2" becomes
                    // "12".
                    if (Regex.IsMatch(item2.Text, "^\\d{1,2}m2$"))
                    {
                        item2.Text = item2.Text.Replace("m2", "");
                        return item2;
                    }
                    if (item2.Text == "8m'")
                    {
                        item2.Text = item2.Text.Replace("8m'", "8");
                        return item2;
                    }
                    return item2;
                }
            }
            return null;
        }
    }
}
