/*
 * Recognises postal codes by testing the text against a fixed sequence of regular expressions.
 * IsZipCode answers yes or no, and Validate wraps a match as a MetaInformation result with
 * confidence 100. Shapes include five digits with an optional D/O/0 prefix, 4–5 digits with a
 * country prefix, "DK-1234", letter-digit forms such as "AB1 2CD", "12345-6789", and "S-123 45".
 */
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.FieldValidator;
using System;
using System.Text.RegularExpressions;
using CaptureThisRecognitionResult = valreza.CaptureThis.Common.Recognition.RecognitionResult;

namespace valreza.Recognition.Recognition.FieldValidator
{
    [Serializable()]
    public class ValidationZipCode : FieldValidationBase
    {
        public bool IsZipCode(string text)
        {
            // Length is checked on the uncorrected text, so only 3 to 10 characters are tried, for
            // example "D-12345" (7).
            if (text.Length > 10 || text.Length < 3)
                return false;

            if (preCorrection != null)
                text = preCorrection.Correct(text);

            // "D - 12345" matches: the spaces around the hyphen are optional.
            if (Regex.IsMatch(text, "^((D|O|0)( )?-( )?)?\\d{5}$"))
                return true;
            else if (Regex.IsMatch(text, "^(CH(-)?|(NL|PL)(-)?|(O|D)E(-)?|A(-)?)?\\d{4,5}$"))
                return true;
            else if (Regex.IsMatch(text, "^[D-d][K-k]( |-)[1-9]{1}[0-9]{3}$"))
                return true;
            else if (Regex.IsMatch(text, "^(GB-)?[A-Za-z]{1,2}[\\d]{1,2}([A-Za-z])?\\s?[\\d][A-Za-z]{2}$"))
                return true;
            else if (Regex.IsMatch(text, "^((\\d{5}-\\d{4})|(\\d{5})|([AaBbCcEeGgHhJjKkLlMmNnPpRrSsTtVvXxYy]\\d[A-Za-z]\\s?\\d[A-Za-z]\\d))$"))
                return true;
            else if (Regex.IsMatch(text, "^[S-s]( |-)?[1-9]{1}[0-9]{2}( |-)?[0-9]{2}$"))
                return true;
            else
                return false;
        }

        public override CaptureThisRecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            #region local variables
            string item = Item.Text;
            #endregion

            // There is no minimum length here, unlike IsZipCode.
            if (item.Length > 10)
                return null;

            if (preCorrection != null)
                item = preCorrection.Correct(item);

            // Maybe there are spaces in form of a '-' (which is not a '-', but normally replaced by the corrector)
            item = item.Replace("—", "-");


            // The dash replacement above runs first, so "D—12345" is tested as "D-12345".
            if (Regex.IsMatch(item, "^((D|O|0)( )?(-)( )?)?\\d{5}$"))
                return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
            else if (Regex.IsMatch(item, "^(CH(-)?|(O|D)E(-)?|A(-)?)?\\d{4,5}$"))
                return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
            else if (Regex.IsMatch(item, "^[D-d][K-k]( |-)[1-9]{1}[0-9]{3}$"))
                return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
            else if (Regex.IsMatch(Item.Text, "^(GB-)?[A-Za-z]{1,2}[\\d]{1,2}([A-Za-z])?\\s?[\\d][A-Za-z]{2}$"))
                return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
            else if (Regex.IsMatch(item, "^((\\d{5}-\\d{4})|(\\d{5})|([AaBbCcEeGgHhJjKkLlMmNnPpRrSsTtVvXxYy]\\d[A-Za-z]\\s?\\d[A-Za-z]\\d))$"))
                return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
            else if (Regex.IsMatch(item, "^[S-s]( |-)?[1-9]{1}[0-9]{2}( |-)?[0-9]{2}$"))
                return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
            else if (Regex.IsMatch(item, "^[1-9]{1}[0-9]{3}\\s?[A-Z]{2}$"))
                return Item.ToRecognitionResult(Fieldname, 100, item, RecognitionType.MetaInformation);
            else
                return null;
        }

        public override string ToString()
        {
            return "Postal code";
        }
    }
}
