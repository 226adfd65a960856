/*
 * Validates an OCR item against a regex supplied at run time. The configured Variable names an
 * entry in the shared Results.Variables, and that entry's ToString value is used as the pattern.
 * The raw text is tried first, then the pre-corrected text, and either match is scored 100 as a
 * Deduction. A missing name, a missing entry, or any exception returns null. ToString is not
 * overridden, so the class shows the base "Validation" label.
 */
using System;
using System.Text.RegularExpressions;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;

using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition
{
    [Serializable]
    public class ValidationScriptVariable : FieldValidationBase
    {
        private string variable;

        [ShowConfiguration(typeof(StringConfiguration), "", "", "The name of the variable:")]
        [SerializeToScript]
        public string Variable
        {
            get
            {
                return variable;
            }
            set
            {
                variable = value;
            }
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            if (!string.IsNullOrEmpty(variable) && Results.Variables != null && Results.Variables.ContainsKey(variable))
            {
                try
                {
                    // The pattern is read again on every call, so changes to the variable between
                    // calls take effect immediately.
                    string pattern = Results.Variables[variable].ToString();
                    string text = Item.Text;
                    if (Regex.IsMatch(text, pattern))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                    }

                    if (preCorrection != null)
                    {
                        text = preCorrection.Correct(text);
                        if (Regex.IsMatch(text, pattern))
                        {
                            // As with the raw match, the result is built from the item without the
                            // corrected text.
                            return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                        }
                    }
                }
                catch
                {
                }
            }

            return null;
        }
    }
}
