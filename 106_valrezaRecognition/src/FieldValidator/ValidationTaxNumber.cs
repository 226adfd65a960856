using System;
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
    ///  Validator for tax numbers, that are in certain regexp
    /// </summary>
    [Serializable]
    public class ValidationTaxNumber : FieldValidationBase
    {
        //2-8 numbers followed by a slash and then 2-8 numbers for Germany plus up to 2 additional numbers after a / for the rest
        private string regexDe = @"^[0-9]{2,8}\/[0-9]{2,8}(\/[0-9]{1,8})?(\/[0-9]{1,8})?$";

        //Alternative German Regexp: 9-15 numbers without separators
        private string regexDeUnsafe = @"^[0-9]{9,15}$";

        // A tax number for Germany, very tricky to avoid false positives.
        //Examples
        //    a) 22/534/00825
        //    a1) 22/609/90914
        //    b) 22534/00825
        //    c) 225/3400/82500
        //    d) 2253/400/82500
        //Alle betroffenen Einträge haben Schrägstrich(e),
        // also "/" in der Länge 3-6 Zeichen.
        private string regexDeUnsafe2 = @"^[0-9A-Z]{2,6}(\/)?[0-9]{2,6}\/[0-9]{1,6}$|^[0-9]{2,6}(\/)?[0-9A-Z]{2,6}\/[0-9]{1,6}$|^[0-9]{2,6}\/[0-9]{2,6}(\/)?[0-9A-Z]{1,6}$";


        //The CH Regexp is seperated, since it does not have to be safe for other fields
        //Some Vat ids like CH-059.012.345 got detected as tax numbers, and are now avoided with a new regexp
        //[0-9]{15} moved to unsafe validation, as a german regexp
        private string regexCH = @"^[0-9]{5,8}$";
        

        /// <summary>
        /// French tax numbers are 14 digits with no separators.
        /// </summary>
        private string regexFr = @"^[0-9]{14}$";
        private bool safe = true;
        private bool returnSubString = false;

        private string globalRegex = "";
        private string globalRegexWithoutStarting = "";

        

        public ValidationTaxNumber()
            : base()
        {
            BuildRegex();
        }

        public override string ToString()
        {
            return "Tax number";
        }
        /// <summary>
        /// Must run after each change to safe, since Validate only reads the built strings.
        /// </summary>
        internal void BuildRegex()
        {
            if (safe)
            {
                // Safe mode uses only the German slash form and the French form.
                globalRegex = regexDe + "|" + regexFr;
                // Without the leading ^ the pattern can match inside longer text; used when a
                // starting character is to be removed.
                globalRegexWithoutStarting = regexDe.TrimStart(new char[] { '^' }) + "|" + regexFr.TrimStart(new char[] { '^' });
            }
            else
            {
                // Unsafe mode adds the Swiss, plain-digit German and mixed-slash patterns, which
                // match more text and so more wrong fields.
                globalRegex = regexDe + "|" + regexCH + "|" + regexDeUnsafe + "|" + regexDeUnsafe2;
                globalRegexWithoutStarting = regexDe.TrimStart(new char[] { '^' }) + "|" + regexCH.TrimStart(new char[] { '^' }) + "|" + regexDeUnsafe.TrimStart(new char[] { '^' }) + "|" + regexFr.TrimStart(new char[] { '^' });
            }
        }
        //Das andere Regex ist dem Risiko von Fehlerkennungen für andere Felder nicht mehr ausgesetzt
        [SerializeToScript]
        [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "", "", "searchs for safe strings", 0)]
        public bool SafeValidation 
        {
            get { return safe; }
            // The setter rebuilds the patterns, so the setting applies at once.
            set 
            {
                safe = value;
                BuildRegex();
            }
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string Text = Item.Text;

            if (RemoveStartingChar == false)
            {
                if (returnSubString == false)
                {
                    // Only texts of 8 to 20 characters are tested in this mode.
                    if (Text.Length > 20 || Text.Length < 8)
                        return null;
                    if (Regex.IsMatch(Text, globalRegex))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Data);
                    }
                    if (preCorrection != null)
                    {
                        Text = preCorrection.Correct(Text);
                        if (Regex.IsMatch(Text, globalRegex))
                        {
                            // Returns the corrected text, not the raw item text.
                            return Item.ToRecognitionResult(Fieldname, 100, Text, RecognitionType.Data);
                        }
                    }
                }
                else
                {
                    if (Regex.IsMatch(Text, globalRegex))
                    {
                        // Returns only the matched part, not the whole item text.
                        Match m = System.Text.RegularExpressions.Regex.Match(Text, globalRegex);
                        return Item.ToRecognitionResult(Fieldname, 100, m.Value, RecognitionType.Data);
                    }
                    if (preCorrection != null)
                    {
                        Text = preCorrection.Correct(Text);
                        if (Regex.IsMatch(Text, globalRegex))
                        {
                            Match m = System.Text.RegularExpressions.Regex.Match(Text, globalRegex);
                            return Item.ToRecognitionResult(Fieldname, 100, m.Value, RecognitionType.Data);
                        }
                    }
                }
            }
            else
            {
                if (Regex.IsMatch(Text, globalRegexWithoutStarting))
                {
                    Match m = System.Text.RegularExpressions.Regex.Match(Text, globalRegexWithoutStarting);
                    // Matches of 7 characters or fewer are rejected, e.g. "12/3456".
                    if (m.Value.Length > 7)
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, m.Value, RecognitionType.Data);
                    }
                }
                if (preCorrection != null)
                {
                    Text = preCorrection.Correct(Text);
                    if (Regex.IsMatch(Text, globalRegexWithoutStarting))
                    {
                        Match m = System.Text.RegularExpressions.Regex.Match(Text, globalRegexWithoutStarting);
                        if (m.Value.Length > 7)
                        {
                            return Item.ToRecognitionResult(Fieldname, 100, m.Value, RecognitionType.Data);
                        }
                    }
                }
            }
            return null;
        }
    }
}
