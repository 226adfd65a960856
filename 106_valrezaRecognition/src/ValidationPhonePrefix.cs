/*
 * Accepts an OCR item as a phone prefix with an area code in parentheses. The code may be preceded
 * by an optional "+" or "00", a one- or two-digit country code, and a space, as in "+49 (30)" or
 * "(030)". The pattern is tried on the raw text and then on the pre-corrected text.
 * RemoveStartingChar true drops the start anchor, so only the end of the text has to match.
 */
using System;
using System.Text.RegularExpressions;

using valreza.AF.Common.PageOcr;

using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition
{
    [Serializable]
    public class ValidationPhonePrefix : FieldValidationBase
    {
        public override string ToString()
        {
            return "Phone number prefix";
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string arg = Item.Text;
            if (!RemoveStartingChar)
            {
                if (Regex.IsMatch(arg, "^(([+]|00)?(\\d{1,2})?( )?\\(\\d{1,6}\\))$"))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                }

                if (preCorrection != null)
                {
                    arg = preCorrection.Correct(arg);
                    if (Regex.IsMatch(arg, "^(([+]|00)?(\\d{1,2})?( )?\\(\\d{1,6}\\))$"))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                    }
                }

                return null;
            }

            // Without the "^" anchor, "Tel. (030)" also passes, because only its end must fit.
            if (Regex.IsMatch(arg, "(([+]|00)?(\\d{1,2})?( )?\\(\\d{1,6}\\))$"))
            {
                return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
            }

            if (preCorrection != null)
            {
                arg = preCorrection.Correct(arg);
                if (Regex.IsMatch(arg, "(([+]|00)?(\\d{1,2})?( )?\\(\\d{1,6}\\))$"))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                }
            }

            return null;
        }
    }
}
