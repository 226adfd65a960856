/*
 * Scores postal codes after cleaning both values, then applies the base fuzzy matching with 40
 * percent.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class ZipCodeComparer : ComparerBase
    {
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            // Two empty values count as a full match (100). Exactly one empty value scores 0.
            if(string.IsNullOrEmpty(referenceWord) && string.IsNullOrEmpty(wordFromRecognition)) return 100;
            if(string.IsNullOrEmpty(referenceWord) || string.IsNullOrEmpty(wordFromRecognition)) return 0;

            // Keeps only letters, digits and hyphens, so spaces and dots vanish.
            referenceWord = Regex.Replace(referenceWord, "[^0-9A-Za-z-]", "");
            wordFromRecognition = Regex.Replace(wordFromRecognition, "[^0-9A-Za-z-]", "");
            // Strips a single-character prefix followed by a hyphen (a letter, 0 or 1), e.g.
            // "D-12345" becomes "12345".
            if(Regex.IsMatch(referenceWord, "^[A-Za-z01]-", RegexOptions.IgnoreCase))
            {
                referenceWord = Regex.Replace(referenceWord, "^[A-Za-z01]-", "", RegexOptions.IgnoreCase);
            }
            if(Regex.IsMatch(wordFromRecognition, "^[A-Za-z01]-", RegexOptions.IgnoreCase))
            {
                wordFromRecognition = Regex.Replace(wordFromRecognition, "^[A-Za-z01]-", "", RegexOptions.IgnoreCase);
            }
            return base.GetMatchingQuote(referenceWord,wordFromRecognition);
        }
    }
}
