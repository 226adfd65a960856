using System;
using System.Text.RegularExpressions;

using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition
{
    /// <summary>
    /// Field validator for e-mail addresses: the text (after the pre-correction, without a leading label such as
    /// "E-Mail:" when RemoveStartingChar is set) must be one address.
    /// </summary>
    [Serializable]
    public class ValidationEmail : FieldValidationBase
    {
        private const string EmailPattern = @"[A-Za-z0-9._%+\-]+@[A-Za-z0-9.\-]+\.[A-Za-z]{2,}";

        public override string ToString()
        {
            return "E-Mail";
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string text = Item.Text.Trim();
            if (preCorrection != null)
                text = preCorrection.Correct(text);

            Match match = Regex.Match(text, RemoveStartingChar ? EmailPattern + "$" : "^" + EmailPattern + "$");
            if (!match.Success)
                return null;
            return Item.ToRecognitionResult(Fieldname, match.Value.TrimEnd('.'), RecognitionType.Text);
        }
    }
}
