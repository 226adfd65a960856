/*
 * Checks whether OCR text reads as a phone or fax number. Initialize must run after
 * UseCountryPrefix and LCID are set, because it builds the country pattern that the OcrItem
 * overload of Validate reads. With the prefix option off, that overload corrects the text, checks
 * its length, strips spaces and tries a general pattern with extra heuristics, then a UK pattern.
 * With it on, only the country pattern is tried. The string overload stands apart and simply tests
 * four fixed formats.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.AF.Common.Attributes;
using valreza.AF.Common;
using valreza.Recognition.FieldValidator;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable]
    public class ValidationPhoneFax : FieldValidationBase
    {
        /// <summary>
        /// Chooses between the country-pattern path and the general-pattern path, both in
        /// Initialize and in Validate.
        /// </summary>
        private bool useCountryPreFix = false;

        [ShowConfigurationAttribute(typeof(ConfigurationForms.BooleanConfiguration), "", "", "Use the country specific prefix", 0)]
        [SerializeToScriptAttribute()]
        public bool UseCountryPrefix
        {
            get { return useCountryPreFix; }
            set { useCountryPreFix = value; }
        }

        private string regex1 = @"^(([+]|00)?(\d{1,2})?\(?\d{1,6}\)?(\d{1,8}\/?\-?)(\d{2,10})(((-|—))\d{1,4})?)$";
        /// <summary>
        /// Same as regex1 but without the ^ anchor and without the optional dash after the slash,
        /// so it can match a number at the end of longer text.
        /// </summary>
        private string regex1WithoutStart = @"(([+]|00)?(\d{1,2})?\(?\d{1,6}\)?(\d{1,8}\/?)(\d{2,10})(((-|—))\d{1,4})?)$";

        /// <summary>
        /// UK numbers with a +44 or 0 prefix and an optional # extension of three or four digits.
        /// </summary>
        private string regex2 = @"^(((\+44\s?\d{4}|\(?0\d{4}\)?)\s?\d{3}\s?\d{3})|((\+44\s?\d{3}|\(?0\d{3}\)?)\s?\d{3}\s?\d{4})|((\+44\s?\d{2}|\(?0\d{2}\)?)\s?\d{4}\s?\d{4}))(\s?\#(\d{4}|\d{3}))?$";
        private string regex2WithoutStart = @"(((\+44\s?\d{4}|\(?0\d{4}\)?)\s?\d{3}\s?\d{3})|((\+44\s?\d{3}|\(?0\d{3}\)?)\s?\d{3}\s?\d{4})|((\+44\s?\d{2}|\(?0\d{2}\)?)\s?\d{4}\s?\d{4}))(\s?\#(\d{4}|\d{3}))?$";

        /// <summary>
        /// An empty value means no country pattern, so Validate returns null whenever the prefix
        /// option is on.
        /// </summary>
        private string countryRegex = "";

        /// <summary>
        /// Returns true on the first of four patterns that matches. Spaces are not stripped here,
        /// so the patterns allow for them themselves.
        /// </summary>
        public bool Validate(string text)
        {
            // international or national format with optional area code in brackets
            if (Regex.IsMatch(text, @"^([+]|00)?(\d{1,2})?( )?(\()?(\d{2,6})(\))?( )?(\d{1,8}(/|\()?)?(\d{2,10})((-)?\d{1,2}?)$"))
                return true;

            // UK format
            if (Regex.IsMatch(text, @"^(((\+44\s?\d{4}|\(?0\d{4}\)?)\s?\d{3}\s?\d{3})|((\+44\s?\d{3}|\(?0\d{3}\)?)\s?\d{3}\s?\d{4})|((\+44\s?\d{2}|\(?0\d{2}\)?)\s?\d{4}\s?\d{4}))(\s?\#(\d{4}|\d{3}))?$"))
                return true;

            // Chinese mobile format
            if (Regex.IsMatch(text, @"^(?<national>\+?(?:86)?)(?<separator>\s?-?)(?<phone>(?<vender>13[0-4])(?<area>\d{4})(?<id>\d{4}))$"))
                return true;

            // US format with optional area code
            if (Regex.IsMatch(text, @"^\(\d{3}\) ?\d{3}( |-)?\d{4}|^\d{3}( |-)?\d{3}( |-)?\d{4}$"))
                return true;

            return false;
        }


        public override void Initialize()
        {
            if (useCountryPreFix)
            {
                // Each branch builds the general pattern but requires the country code, 49 or 27,
                // after an optional + or 00.
                if (LCID == 1031) // german
                {
                    countryRegex = @"^(([+]|00)?(49)\(?\d{1,6}\)?(\d{1,8}\/?\-?)(\d{2,10})(((-|—))\d{1,4})?)$";
                }
                else if (LCID == 7177) // sa
                {
                    countryRegex = @"^(([+]|00)?(27)\(?\d{1,6}\)?(\d{1,8}\/?\-?)(\d{2,10})(((-|—))\d{1,4})?)$";
                }
                else
                {
                    countryRegex = "";
                }
            }

            base.Initialize();
        }


        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            String s = Item.Text;

            if (!useCountryPreFix)
            {
                if (RemoveStartingChar == false)
                {
                    // The length is checked on the raw text and again after correction, since
                    // correction can change it. Spaces still count here because they are removed
                    // only afterwards.
                    if (s.Length < 4 || s.Length > 25) return null;
                    if (preCorrection != null)
                        s = preCorrection.Correct(s);

                    if (s.Length < 4 || s.Length > 25) return null;

                    s = s.Replace(" ", "");
    
                    if (Regex.IsMatch(s, regex1))
                    {
                        // Accepts when the stripped text is under 14 characters, for example
                        // "0891234-567" at 11, or when the raw text does not end in a dash and
                        // 5–10 digits, or when it has a bracketed area code followed by 1–3 digits
                        // and a dash.
                        if (s.Length < 14 || !Regex.IsMatch(Item.Text.Replace(" ", ""), @"[-—]\d{5,10}$") || // if Item ends with character we accept only 5 or more digits as line number
                            Regex.IsMatch(Item.Text.Replace(" ", ""), @"\(\d{1,6}\)\d{1,3}[-—]"))
                        {
                            // Rejects a bracketed area code with a long number when the raw text
                            // ends in a slash or backslash and digits.
                            if (!Regex.IsMatch(s, @"\(\d{3,6}\)\d{3,8}") || !Regex.IsMatch(Item.Text.Replace(" ", ""), @"[\/\\]\d{1,10}$"))
                            {
                                return Item.ToRecognitionResult(Fieldname, 100, s, RecognitionType.Accepted);
                            }
                        }
                    }

                    // The UK pattern is tried even when the regex1 heuristics rejected the text.
                    if (Regex.IsMatch(s, regex2))
                        return Item.ToRecognitionResult(Fieldname, 100, s, RecognitionType.Accepted);
                }
                else
                {
                    // Unlike the other branch, there is no length check before correction here.
                    if (preCorrection != null)
                        s = preCorrection.Correct(s);

                    if (s.Length < 4 || s.Length > 25) return null;

                    s = s.Replace(" ", "");

                    if (Regex.IsMatch(s, regex1WithoutStart))
                    {
                        // Texts of 14 or more characters that end in a slash or dash and 4–10
                        // digits are rejected.
                        if (s.Length < 14 || !Regex.IsMatch(Item.Text.Replace(" ", ""), @"[\/\-—]\d{4,10}$"))
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, s, RecognitionType.Accepted);
                        }
                    }

                    if (Regex.IsMatch(s, regex2WithoutStart))
                        return Item.ToRecognitionResult(Fieldname, 100, s, RecognitionType.Accepted);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(countryRegex))
                {
                    // This path runs no pre-correction and no length check.
                    s = s.Replace(" ", "");

                    if (Regex.IsMatch(s, countryRegex))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, s, RecognitionType.Accepted);
                    }
                }
            }

            // Null means the text was not recognized as a number.
            return null;
        }


        public override string ToString()
        {
            return "Phone or Fax number";
        }
    }
}
