/*
 * Base for OCR text normalizers. Subclasses supply TryNormalize and Clone, while OCR_Normalisation
 * offers a shared pass that maps dash-like characters to '-' and the typographic apostrophe to the
 * ASCII one. Two static helpers swap characters that OCR confuses, one toward digits and one
 * toward letters.
 */
using System;
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.ValueObjects.CI
{
    [Serializable]
    public abstract class OcrNormalizationBase : IOcrNormalizationProvider
    {
        #region methods

        public abstract object Clone();

        public abstract bool TryNormalize(string input, IFormatProvider provider, out string output);

        public string OCR_Normalisation(string inputText)
        {
            string result = inputText;

            result = ReplaceMinus(result);
            result = ReplaceApostroph(result);

            return result;
        }

        private static string ReplaceApostroph(string normalizedInputText)
        {
            char toReplace = '\'';
            // The character searched for and removed is '’'; the ASCII apostrophe takes its place.
            char toInsert = '’';
            normalizedInputText = normalizedInputText.Replace(toInsert, toReplace);

            return normalizedInputText;
        }

        private static string ReplaceMinus(string normalizedInputText)
        {
            // weiches Trennzeichen, Minuszeichen, Box-Linie und Halbgeviertstrich werden durch '-' ersetzt

            char toReplace = '-';
            // Here toInsert holds the character being removed and toReplace the '-' written in its
            // place.
            char toInsert = '\u00AD';
            normalizedInputText = normalizedInputText.Replace(toInsert, toReplace);
            toInsert = '−';
            normalizedInputText = normalizedInputText.Replace(toInsert, toReplace);
            toInsert = '─';
            normalizedInputText = normalizedInputText.Replace(toInsert, toReplace);
            toInsert = '–';
            normalizedInputText = normalizedInputText.Replace(toInsert, toReplace);

            return normalizedInputText;
        }

        public static string ChangeOcrTypingErrorToNumber(string value)
        {
            // Only lowercase 'z' changes, so "1z5" becomes "125" while "1Z5" stays as it is.
            value = value.Replace("z", "2");
            return value;
        }

        public static string ChangeOcrTypingErrorToLetter(string value)
        {
            // Strings that the IsNumeric extension accepts are returned unchanged.
            if (value.IsNumeric()) return value;

            value = value.Replace("4", "a");
            value = value.Replace("7", "t");
            value = value.Replace("8", "ß");
            value = value.Replace("3", "e");
            value = value.Replace("2", "z");
            value = value.Replace("0", "o");
            // The replacements run in sequence: "8tr4ss3" becomes "8trass3", then "ßtrass3", then
            // "ßtrasse".
            value = value.Replace("vv", "w");

            return value;
        }

        #endregion methods
    }
}
