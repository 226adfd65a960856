/*
 * Recognises a phone or fax number written behind its label in one OCR item and returns only the
 * number part. SearchPhone picks the label pattern, while the number pattern stays the same.
 * Validate pre-corrects the text, filters it by length and label position, strips spaces, matches
 * a number at the end and cuts off the label. Items failing the number checks go to the base
 * validator.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using valreza.CaptureThis.Common.Extensions;

using valreza.Recognition.FieldValidator;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using System.Text.RegularExpressions;

using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition.FieldValidator
{
    /// <summary>
    /// Validator for phone and fax number with label on it
    /// </summary>
    [Serializable]
    public class ValidationPhoneFaxWithLabel : FieldValidationBase
    {
        private bool isPhone = true;
        private string phoneFaxRegex = "";
        private string phoneRegex = @"(PHONE|FON|TEL|DURCHWAHL)";
        private string faxRegex = @"(FAX)";
        private string searchRegex = "";

        private string regex1WithoutStart = @"(([+]|00)?(\d{1,2})?\(?\d{1,6}\)?(\d{1,8}\/?)(\d{2,10})(((-|—))\d{1,4})?)$";

        public ValidationPhoneFaxWithLabel()
            : base()
        {
            phoneFaxRegex = phoneRegex;
            searchRegex = regex1WithoutStart;
        }

        /// <summary>
        /// Both branches set the same number pattern and only the label changes, so a fax item is
        /// checked against the same number syntax.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "True, if you search for phone, false for fax", 0)]
        public bool SearchPhone
        {
            get { return isPhone; }
            set
            {
                isPhone = value;
                if (value)
                {
                    searchRegex = regex1WithoutStart;
                    phoneFaxRegex = phoneRegex;
                }
                else
                {
                    searchRegex = regex1WithoutStart;
                    phoneFaxRegex = faxRegex;
                }
            }
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string Text = Item.Text;
            if (preCorrection != null) Text = preCorrection.Correct(Text);
            if (Text.Length < 10 || Text.Length > 45)
            {
                return null;
            }
            else if (!Regex.IsMatch(Text, phoneFaxRegex, RegexOptions.IgnoreCase))
            {
                return null;
            }
            else if (Regex.IsMatch(Text, @"( ).*(" + phoneFaxRegex + ")", RegexOptions.IgnoreCase))
            {
                return null;
            }
            else
            {
                Text = Text.Replace(" ", "");

                if (Regex.IsMatch(Text, searchRegex, RegexOptions.IgnoreCase))
                {
                    // Longer strings ending in a dash and 5-10 digits are skipped unless a
                    // bracketed area code is followed by 1-3 digits and a dash. Bracketed area
                    // codes followed by a number that ends in a slash and digits are skipped too.
                    if (Text.Length < 14 || (!Regex.IsMatch(Item.Text.Replace(" ", ""), @"[-—]\d{5,10}$") || Regex.IsMatch(Item.Text.Replace(" ", ""), @"\(\d{3,6}\)\d{1,3}[-—]")))
                        if (!Regex.IsMatch(Text, @"\(\d{3,6}\)\d{3,8}") || !Regex.IsMatch(Item.Text.Replace(" ", ""), @"[\/\\]\d{1,10}$"))
                        {
                            Match m = Regex.Match(Text, phoneFaxRegex, RegexOptions.IgnoreCase);
                            Text = Text.Substring(m.Index + m.Length);
                            // Trace: "Tel: +49 711 123456" becomes "Tel:+49711123456", then
                            // ":+49711123456" after the label, then "+49711123456" from the first
                            // '(', '+' or digit.
                            m = Regex.Match(Text, @"[(]|\+|[0-9]");
                            if (m.Success) Text = Text.Substring((m.Index));
                            return Item.ToRecognitionResult(Fieldname, 100, Text, RecognitionType.Correction);
                        };
                }

                return base.Validate(Item, Fieldname, RemoveStartingChar);
            }
        }
        public override string ToString()
        {
            return "Phone or Fax number with label";
        }
    }
}
