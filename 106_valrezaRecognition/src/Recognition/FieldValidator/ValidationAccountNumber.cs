/*
 * Accepts an OCR value as an account number when it is 4 to 12 digits and nothing else. It tries
 * the text as read, then again after the optional pre-correction, and returns null otherwise. A
 * raw match keeps the item's own text and is tagged single-layered regex. A corrected match
 * carries the corrected text and is tagged additive validation.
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
    public class ValidationAccountNumber :  FieldValidationBase
    {
        public override valreza.CaptureThis.Common.Recognition.RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string ocrText = Item.Text;
            if (Regex.IsMatch(ocrText, @"^\d{4,12}$"))
                return Item.ToRecognitionResult(Fieldname, 100, valreza.CaptureThis.Common.Recognition.RecognitionType.ReferenceFieldRegexSingleLayered);

            // Without a pre-correction there is no second attempt, so anything that is not already
            // pure digits is rejected.
            if (preCorrection == null)
                return null;

            ocrText = preCorrection.Correct(ocrText);
            if (Regex.IsMatch(ocrText, @"^\d{4,12}$"))
                return Item.ToRecognitionResult(Fieldname, 100, ocrText, valreza.CaptureThis.Common.Recognition.RecognitionType.AdditiveFieldValidation);
            return null;
        }

        public override string ToString()
        {
            return "Bankaccount Number";
        }
    }
}
