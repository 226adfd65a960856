using System;
using System.Text.RegularExpressions;

using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Recognition
{
    /// <summary>
    /// Field validator for a short text (a sentence field): at most MaxWords words, at least one of them with
    /// two letters or more.
    /// </summary>
    [Serializable]
    public class ValidationShortSentence : FieldValidationBase
    {
        private int maxWords = 10;

        public int MaxWords
        {
            get { return maxWords; }
            set { maxWords = value; }
        }

        public override string ToString()
        {
            return "Short sentence";
        }

        public override RecognitionResult Validate(OcrItem Item, string Fieldname, bool RemoveStartingChar)
        {
            string text = Item.Text.Trim();
            if (preCorrection != null)
                text = preCorrection.Correct(text);

            if (text.Length == 0 || text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length > maxWords)
                return null;
            if (!Regex.IsMatch(text, @"\p{L}{2,}"))
                return null;
            return Item.ToRecognitionResult(Fieldname, text, RecognitionType.Text);
        }
    }
}
