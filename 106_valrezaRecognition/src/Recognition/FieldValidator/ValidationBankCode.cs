/*
 * Extracts an eight-digit bank code from OCR text after removing all spaces. It tries a fixed
 * sequence of patterns that tolerate stray characters around the digits. The first pattern that
 * fits supplies the returned value. If none fits, the strict eight-digit pattern is retried on
 * pre-corrected text, and unmatched text yields null.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Extensions;
using valreza.Recognition.FieldValidator;

namespace valreza.Recognition.Recognition.FieldValidator
{
	[Serializable()]
    public class ValidationBankCode :  FieldValidationBase
    {
        public override string ToString()
        {
            return "Bank code";
        }

        public override valreza.CaptureThis.Common.Recognition.RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string ocrText = Item.Text.Replace(" ", "");
            // The anchored exact form is tried first, so a clean code such as "1234 5678" comes
            // back as "12345678". The fallbacks that follow, in order, are: eight digits plus ")"
            // at the start or anywhere in the text, keeping only the digits; seven digits plus
            // "(", where the "(" becomes a trailing 0, so "1234567(" gives "12345670"; and nine
            // digits with a trailing or leading 1 dropped, so "123456781" gives "12345678" and
            // "112345678" gives "12345678".
            if (Regex.IsMatch(ocrText, @"^\d{8}$"))
                return Item.ToRecognitionResult(Fieldname, 100, ocrText, valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

            else if (Regex.IsMatch(ocrText, @"^\d{8}\)"))
                return Item.ToRecognitionResult(Fieldname, 100, ocrText.Substring(0, 8), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

            else if (Regex.IsMatch(ocrText, @"\d{8}\)"))
                return Item.ToRecognitionResult(Fieldname, 100, Regex.Match(ocrText, @"\d{8}\)").Value.Substring(0, 8), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

            else if (Regex.IsMatch(ocrText, @"^\d{7}\($"))
                return Item.ToRecognitionResult(Fieldname, 100, ocrText.Substring(0, ocrText.IndexOf("(")) + "0", valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

            else if (Regex.IsMatch(ocrText, @"^\d{8}[1]$"))
                return Item.ToRecognitionResult(Fieldname, 100, ocrText.Substring(0, 8), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

            else if (Regex.IsMatch(ocrText, @"^[1]\d{8}$"))
                return Item.ToRecognitionResult(Fieldname, 100, ocrText.Substring(1, 8), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

            // After correction only the strict eight-digit form is accepted, and it is tagged as
            // additive validation rather than single-layered.
            if (preCorrection != null)
            {
                ocrText = preCorrection.Correct(ocrText);
                if (Regex.IsMatch(ocrText, @"^\d{8}$"))
                    return Item.ToRecognitionResult(Fieldname, 100, ocrText, valreza.CaptureThis.Common.Recognition.RecognitionType.AdditiveFieldValidation);
            }
            return null;
        }
    }
}
