/*
 * Extracts an eight-digit bank code from space-stripped OCR text in exactly two shapes. The first
 * is eight digits followed by ")" anywhere in the text. The second is the whole text being "BLZ:"
 * followed by eight digits. When neither fits, the same two checks run again on pre-corrected
 * text. Both passes report a single-layered regex result, and null means no match.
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
    public class ValidationBankSpecial : FieldValidationBase
    {
        public override string ToString()
        {
            return "Bank code special";
        }

        public override valreza.CaptureThis.Common.Recognition.RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string ocrText = Item.Text.Replace(" ", "");
            // This pattern is not anchored, so "x12345678)y" yields "12345678"; the ")" is cut off
            // by taking the first eight characters of the match.
            if (Regex.IsMatch(ocrText, @"\d{8}\)"))
                return Item.ToRecognitionResult(Fieldname, 100, Regex.Match(ocrText, @"\d{8}\)").Value.Substring(0, 8), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

            else if (Regex.IsMatch(ocrText, @"^BLZ\:\d{8}$"))
                return Item.ToRecognitionResult(Fieldname, 100, Regex.Match(ocrText, @"\d{8}").Value.Substring(0, 8), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

            // A match found after correction is still tagged single-layered, not additive, and the
            // corrected text is used only to extract the digits.
            if (preCorrection != null)
            {
                ocrText = preCorrection.Correct(ocrText);
                if (Regex.IsMatch(ocrText, @"\d{8}\)"))
                    return Item.ToRecognitionResult(Fieldname, 100, Regex.Match(ocrText, @"\d{8}\)").Value.Substring(0, 8), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

                if (Regex.IsMatch(ocrText, @"^BLZ\:\d{8}$"))
                    return Item.ToRecognitionResult(Fieldname, 100, Regex.Match(ocrText, @"\d{8}").Value.Substring(0, 8), valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);
            }

            return null;
        }
    }
}
