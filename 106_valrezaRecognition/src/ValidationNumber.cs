/*
 * Accepts an OCR item as a number when its text is made of ASCII digits, and retries with the
 * pre-corrected text if one is configured. With RemoveStartingChar false, the whole text must be 1
 * to 50 digits. With it true, the text only has to end in digits.
 */
using System;
using System.Text.RegularExpressions;

using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition
{
    [Serializable]
    public class ValidationNumber : FieldValidationBase
    {
        public override string ToString()
        {
            return "Number";
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string arg = Item.Text;
            if (!RemoveStartingChar)
            {
                if (Regex.IsMatch(arg, "^[0-9]{1,50}$"))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                }

                if (preCorrection != null)
                {
                    arg = preCorrection.Correct(arg);
                    // An empty corrected string is rejected at once.
                    if (arg == "")
                    {
                        return null;
                    }

                    if (Regex.IsMatch(arg, "^[0-9]{1,50}$"))
                    {
                        return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                    }
                }

                return null;
            }

            // Without the "^" anchor, any prefix is allowed, so "Nr. 12345" passes. The result
            // still takes its text from the item, not from the match.
            if (Regex.IsMatch(arg, "[0-9]{1,50}$"))
            {
                return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
            }

            if (preCorrection != null)
            {
                arg = preCorrection.Correct(arg);
                if (Regex.IsMatch(arg, "[0-9]{1,50}$"))
                {
                    return Item.ToRecognitionResult(Fieldname, 100, RecognitionType.Deduction);
                }
            }

            return null;
        }
    }
}
