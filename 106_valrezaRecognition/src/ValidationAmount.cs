/*
 * Validates OCR text as a monetary amount. Validate first applies a fixed series of repairs for
 * common OCR misreads, such as "C", "D" or "(" in place of a trailing zero, doubled separators, or
 * stray suffixes. It then tries, in order: the BadRegex rejection, the JustWithPlaces-only check,
 * several shortcut patterns, the instance pattern, and finally the pre-corrected text. The first
 * branch that decides returns, and no match falls back to the base null. The static IsAmount
 * helper checks a string against regex2 and converts it through MathExtensions.ConvertAmount.
 */
using System;
using System.Text.RegularExpressions;

using valreza.Recognition.FieldValidator;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;

using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition
{
    [Serializable]
    public class ValidationAmount : FieldValidationBase
    {
        private bool mustHaveDecimalPlace = false;
        private bool allowNegative = false;
        private string badRegexes = "";
        public static string AmountRegex = "([$€£]|EUR(O)?|YEN|USD|SEK|DKK)";
        private bool justWithPlaces = false;
        /// <summary>
        /// regex1 accepts an optional leading or trailing minus, for example "12,50-". regex2 is
        /// the same pattern without both minus signs. In both, the second alternative matches zero
        /// amounts such as "0,00" or "$0.0 EUR".
        /// </summary>
        private static string regex1 = "^((\\$|€|£)?(-?[1-9]([0-9]{1,3})?(\\.|\\,)?[0-9]?))?[0-9]{1,2}((,|\\.)[0-9]{1,3})?(-)?([$€]|EUR(O)?|YEN|£)?$|^\\$?0?0(\\,|\\.)0(0)?(( )?([$€]|EUR(O)?|YEN|£))?$";
        private static string regex2 = "^((\\$|€|£)?([1-9]([0-9]{1,3})?(\\.|\\,)?[0-9]?))?[0-9]{1,2}((,|\\.)[0-9]{1,3})?([$€]|EUR(O)?|YEN|£)?$|^\\$?0?0(\\,|\\.)0(0)?(( )?([$€]|EUR(O)?|YEN|£))?$";
        // This instance's amount pattern: regex1, or regex2 once AllowNegative is set false.
        private string amountRegex = regex1;

        public override string ToString()
        {
            return "Amount";
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "", "", "Must have decimal places")]
        public bool MustHaveDecimalPlace
        {
            get
            {
                return mustHaveDecimalPlace;
            }
            set
            {
                mustHaveDecimalPlace = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "", "", "True, to allow negative amounts")]
        public bool AllowNegative
        {
            get
            {
                return allowNegative;
            }
            set
            {
                allowNegative = value;
                // Setting false makes this instance match with regex2, which has no minus sign;
                // setting true brings back regex1. Other instances keep their own pattern.
                amountRegex = value ? regex1 : regex2;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.StringConfiguration), "", "", "Regex to be ignored", 5)]
        public string BadRegex
        {
            get
            {
                return badRegexes;
            }
            set
            {
                badRegexes = value;
            }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), "", "", "True, to force the amount to have 2 places", 2)]
        public bool JustWithPlaces
        {
            get
            {
                return justWithPlaces;
            }
            set
            {
                justWithPlaces = value;
            }
        }

        public static bool IsAmount(string text)
        {
            // Uppercase "S" is read as "5". One leading and one trailing minus are stripped, so
            // the unsigned regex2 can still match a signed value. The value must also convert with
            // the culture that GetCulture returns for 1031.
            text = text.Replace("S", "5");
            text = Regex.Replace(text, "^\\-", "");
            text = Regex.Replace(text, "\\-$", "");
            if (Regex.IsMatch(text, regex2))
            {
                if (MathExtensions.ConvertAmount(text, StaticFunctions.GetCulture(1031)).HasValue)
                {
                    return true;
                }
            }

            return false;
        }
        public override RecognitionResult Validate(OcrItem item, string fieldname, bool removeStartingChar)
        {
            string text = item.Text;
            // Repairs a misread last zero, for example "12,0C" to "12,00". The period forms also
            // switch to a comma, so "7.0D" becomes "7,00".
            if (Regex.IsMatch(text, "^\\d{1,5}[,.]0(C|D|\\()$"))
            {
                text = text.Replace(",0C", ",00");
                text = text.Replace(",0D", ",00");
                text = text.Replace(",0(", ",00");
                text = text.Replace(".0C", ",00");
                text = text.Replace(".0D", ",00");
                text = text.Replace(".0(", ",00");
            }

            // "123 45" becomes "123,45" only when the item has exactly two inner items and the
            // horizontal gap between them is smaller than the item's height. This treats the space
            // as a lost separator.
            if (Regex.IsMatch(text, "^\\d{1,5} \\d{2}$") && item.InnerItems != null && item.InnerItems.Count == 2 && item.InnerItems[1].Region.Left - item.InnerItems[0].Region.Right < item.Region.Height)
            {
                text = text.Replace(" ", ",");
            }

            // The checks from here to the "B m'" case test the raw item.Text, not the repaired
            // text. Each one returns at once with an explicit result text, for example "12m2"
            // gives "12".
            if (item.Text == "8m2")
            {
                RecognitionResult result = item.ToRecognitionResult(fieldname, 100, RecognitionType.Deduction);
                result.Text = "8";
                return result;
            }

            if (Regex.IsMatch(item.Text, "^\\d{1,2}m2$"))
            {
                RecognitionResult result2 = item.ToRecognitionResult(fieldname, 100, RecognitionType.Deduction);
                result2.Text = item.Text.Replace("m2", "");
                return result2;
            }

            if (item.Text == "8m'")
            {
                RecognitionResult result3 = item.ToRecognitionResult(fieldname, 100, RecognitionType.Deduction);
                result3.Text = "8";
                return result3;
            }

            if (item.Text == "B m'")
            {
                // When the first inner item reads "B", the result is built from that inner item,
                // so it carries the inner item's region, while the text is still "8".
                if (item.InnerItems != null && System.Linq.Enumerable.Any(item.InnerItems) && item.InnerItems[0].Text == "B")
                {
                    RecognitionResult result4 = item.InnerItems[0].ToRecognitionResult(fieldname, 100, RecognitionType.Deduction);
                    result4.Text = "8";
                    return result4;
                }
                RecognitionResult result5 = item.ToRecognitionResult(fieldname, 100, RecognitionType.Deduction);
                result5.Text = "8";
                return result5;
            }

            // Each of these repairs applies only to the exact shape its pattern anchors. Examples:
            // "12,50E" becomes "12,50", "12,5D" becomes "12,50", "123,45_" becomes "123,45", and
            // "12,$0" becomes "12,50".
            if (Regex.IsMatch(text, "^\\d{1,5},[0-9]{2}E$"))
            {
                text = text.Replace("E", "");
            }

            if (Regex.IsMatch(text, "^\\d{1,5},[0-9](D)$"))
            {
                text = text.Replace("D", "0");
            }

            if (Regex.IsMatch(text, "^\\d{1,3},\\d{2}_$"))
            {
                text = text.Replace("_", "");
            }

            if (Regex.IsMatch(text, "^\\d{1,5},\\$\\d$"))
            {
                text = text.Replace("$", "5");
            }

            // BadRegex is tested against both the raw and the repaired text. A match on either
            // rejects the item, even if a later pattern would have accepted it.
            if (!string.IsNullOrEmpty(BadRegex) && (Regex.IsMatch(item.Text, BadRegex) || Regex.IsMatch(text, BadRegex)))
            {
                return null;
            }

            if (justWithPlaces)
            {
                // Exactly two decimals are required. An optional thousands group may be split by a
                // space, an apostrophe or a period, so "1 234,56" is returned as "1234,56". Any
                // other text returns null without reaching the checks below.
                if (Regex.IsMatch(text, "^((\\d( )?('|\\.)?( )?\\d{3})|(\\d{1,6}))[,.]\\d{2}$"))
                {
                    return item.ToRecognitionResult(fieldname, text.Replace(" ", ""), RecognitionType.Unknown);
                }

                return null;
            }

            if (Regex.IsMatch(text, "^\\d{1,5}[,.]-?-$"))
            {
                // A dash in place of the decimals, as in "12.-" or "12,--", becomes "12,00".
                text = Regex.Replace(text, "[,.]-?-", ",00");
                return item.ToRecognitionResult(fieldname, text, RecognitionType.Unknown);
            }

            // The pattern has no end anchor, so "12,,50abc" also collapses to "12,50abc" and
            // continues.
            if (Regex.IsMatch(text, "^\\d{1,4}[,.]{2}\\d{2,3}"))
            {
                text = Regex.Replace(text, "[,]{2}", ",");
                text = Regex.Replace(text, "[.]{2}", ".");
            }

            if (Regex.IsMatch(text, "^\\d{1,4}[„]\\d{2,3}"))
            {
                text = Regex.Replace(text, "„", ",");
            }

            // Spaces around the separator are removed, so "12 , 50" returns "12,50". This also
            // accepts three decimals, such as "1234.567".
            if (Regex.IsMatch(text, "^\\d{1,4} ?[,.] ?\\d{2,3}$"))
            {
                return item.ToRecognitionResult(fieldname, text.Replace(" ", ""), RecognitionType.Unknown);
            }

            // Strips one or two trailing lowercase letters, so "12,50ab" becomes "12,50". Text
            // ending in "o" keeps its letters.
            if (Regex.IsMatch(text, "^\\d{1,4}[,.]\\d{2,3}[a-z]{1,2}$") && !Regex.IsMatch(text, "[o]{1,2}$"))
            {
                text = Regex.Replace(text, "[a-z]{1,2}$", "");
            }

            if (mustHaveDecimalPlace && !Regex.IsMatch(text, "[,.]\\d{2}$"))
            {
                return base.Validate(item, fieldname, removeStartingChar);
            }

            // This result and the leading-separator result below are built without passing the
            // repaired text, unlike the pre-correction branch.
            if (Regex.IsMatch(text, amountRegex, RegexOptions.IgnoreCase))
            {
                return item.ToRecognitionResult(fieldname, 100, RecognitionType.Deduction);
            }

            // Accepts a bare decimal part such as ",50". There is no end anchor, so trailing
            // characters are allowed.
            if (Regex.IsMatch(text, "^(\\,|\\.)\\d{2}0?"))
            {
                return item.ToRecognitionResult(fieldname, 100, RecognitionType.Deduction);
            }

            if (preCorrection != null)
            {
                // Pre-correction runs on the repaired text, and a match carries the corrected text
                // with the FieldValidatorPreCorrection type.
                text = preCorrection.Correct(text);
                if (Regex.IsMatch(text, amountRegex, RegexOptions.IgnoreCase))
                {
                    return item.ToRecognitionResult(fieldname, 100, text, RecognitionType.FieldValidatorPreCorrection);
                }
            }

            return base.Validate(item, fieldname, removeStartingChar);
        }
    }
}
