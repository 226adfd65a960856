/*
 * Decides whether a recognized value matches a reference value by trying several checks in turn
 * and answering true if any one succeeds. A value row whose Key equals a non-empty string second
 * value, or a synonym hit on text1, returns at once. Otherwise object equality, decimal
 * similarity, amount parsing of text1, or exact or upper-cased text equality may each set the
 * result, and no later step resets it to false.
 */
using valreza.AF.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition
{
    public static class EqualityChecker
    {
        public static bool Compare(object internalValue1, object internalValue2, string text1, string text2, bool isAmountType, List<string> synonymsListForValue2)
        {
            var result = false;

            // A string second value is treated as a row key here; an empty string skips this
            // check.
            if (internalValue1 is IValueRow && internalValue2 is string && !string.IsNullOrEmpty(internalValue2.ToString()))
            {
                var valueRowA = internalValue1 as IValueRow;
                if (valueRowA.Key == internalValue2.ToString())
                    return true;
            }

            // Synonyms are only consulted when text2 is non-empty, yet they are compared with
            // text1; a null text1 skips the space-stripped comparison.
            if (synonymsListForValue2 != null && synonymsListForValue2.Any() && !string.IsNullOrEmpty(text2))
            {
                if (synonymsListForValue2.Contains(text1))
                    return true;
                if (text1 != null && synonymsListForValue2.Contains(text1.Replace(" ", "")))
                    return true;
            }

            if (internalValue1 != null && internalValue2 != null)
            {
                if (internalValue1.Equals(internalValue2))
                {
                    result = true;
                }

                // Two decimals get a second chance through IsSimilar with 0.01m, beyond exact
                // Equals.
                if (internalValue1 is decimal && internalValue2 is decimal)
                {
                    var amount1 = (decimal)internalValue1;
                    var amount2 = (decimal)internalValue2;
                    if (amount2.IsSimilar(amount1, 0.01m))
                        result = true;
                }
            }

            if (!String.IsNullOrEmpty(text1))
            {
                // For amount fields with a decimal second value, text1 is parsed as an amount and
                // the text comparisons below are skipped, even when the parse gives null.
                // Otherwise "ABC" against "abc" matches once both are upper-cased.
                if (isAmountType && internalValue2 is decimal)
                {
                    var res = text1.ConvertAmount(new CultureInfo(1031));
                    var decimalValue2 = (decimal)internalValue2;
                    if (res != null && decimalValue2.IsSimilar(res.Value, 0.01m))
                        result = true;
                }
                else if (text1 == text2)
                {
                    result = true;
                }
                else if (text1 != null && text2 != null && text1.ToUpper() == text2.ToUpper())
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
