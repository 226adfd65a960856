/*
 * Accepts OCR text that matches a handful of country IBAN layouts and reports it as a
 * full-confidence field result, returning null otherwise. Text is length-checked, upper-cased and
 * optionally pre-corrected before the pattern test.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.FieldValidator;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable]
    public class ValidationIBAN : FieldValidationBase
    {
        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            var TestString = Item.Text;

            // The length bounds apply to the raw text, before any correction.
            if (TestString.Length < 20 || TestString.Length > 40)
            {
                return null;
            }

            TestString = TestString.ToUpper();
            if (this.preCorrection != null)
            {
                TestString = this.preCorrection.Correct(TestString);
            }

            // For example, "DE" plus 20 digits matches; the empty option in the first group also
            // lets 22 bare digits match.
            if (Regex.IsMatch(TestString, "^(CZ|SK|AD|ES|SE|)\\d{22}$|^(DE)\\d{20}$|IT\\d{2}[a-zA-Z]\\d{22}|^(FR)\\d{25}$|^CH\\d{19}$"))
            {
                // The result carries the corrected, upper-cased text.
                return Item.ToRecognitionResult(Fieldname, 100, TestString, RecognitionType.FieldValidator);
            }

            return null;
        }

        public override string ToString()
        {
            return "IBAN";
        }
    }
}
