/*
 * Accepts text that matches one of several phone number patterns and rewrites it with the
 * NormalizePhoneFax extension. Text that matches none stays unchanged and gives false. Clone
 * returns a fresh instance because the class keeps no state.
 */
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.CI;
using System;
using System.Text.RegularExpressions;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    public class SimplePhoneFaxNormalizationProvider : OcrNormalizationBase
    {
        public override object Clone()
        {
            SimplePhoneFaxNormalizationProvider copy = new SimplePhoneFaxNormalizationProvider();

            return copy;
        }

        /// <summary>
        /// Validates the phone and fax. Source
        /// http://www.codeproject.com/Articles/22777/Everything-You-Wanted-to-Know-About-Phone-Number-V
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public bool Validate(string text)
        {
            // Validating phone number with optional country code and extension.
            // Follows this format: [(Intl.Code)] (Area/City Code) Number[-Extension]
            if (string.IsNullOrEmpty(text))
                return false;

            // The general pattern allows an optional + or 00, a country code, an area code in
            // optional parentheses, a number and a short extension. For example, "+49 (30)
            // 1234567" matches.
            if (Regex.IsMatch(text, @"^([+]|00)?(\d{1,2})?( )?(\()?(\d{2,6})(\))?( )?(\d{1,8}(/|\()?)?(\d{2,10})((-)?\d{1,2}?)$"))
            {
                return true;
            }

            // UK forms: +44 or a leading 0, grouped digits and an optional three- or four-digit
            // #extension.
            if (Regex.IsMatch(text, @"^(((\+44\s?\d{4}|\(?0\d{4}\)?)\s?\d{3}\s?\d{3})|((\+44\s?\d{3}|\(?0\d{3}\)?)\s?\d{3}\s?\d{4})|((\+44\s?\d{2}|\(?0\d{2}\)?)\s?\d{4}\s?\d{4}))(\s?\#(\d{4}|\d{3}))?$"))
            {
                return true;
            }

            // An optional +86, then eleven digits starting with 130 to 134.
            if (Regex.IsMatch(text, @"^(?<national>\+?(?:86)?)(?<separator>\s?-?)(?<phone>(?<vender>13[0-4])(?<area>\d{4})(?<id>\d{4}))$"))
            {
                return true;
            }

            // North American ten-digit forms such as "(555) 123-4567" or "555-123-4567".
            if (Regex.IsMatch(text, @"^\(\d{3}\) ?\d{3}( |-)?\d{4}|^\d{3}( |-)?\d{3}( |-)?\d{4}$"))
            {
                return true;
            }

            return false;
        }

        public override bool TryNormalize(string input, IFormatProvider provider, out string output)
        {
            output = input;

            // Validate returns false for null or empty text, so NormalizePhoneFax is only called
            // on non-empty input.
            if (Validate(input))
            {
                output = input.NormalizePhoneFax();
                return true;
            }

            return false;
        }
    }
}
