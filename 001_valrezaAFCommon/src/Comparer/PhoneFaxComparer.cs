/*
 * Matches phone and fax numbers after removing punctuation, spaces and a leading international
 * prefix of "00" or "+" plus two digits.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class PhoneFaxComparer : ComparerBase
    {
        /// <summary>
        /// Default replacement string regex
        /// </summary>
        public const string PhoneFaxReplacement = @"\.|-|&|,| |\:|\>|\*|'|\<|!|\(|\)|^(00|\+)[1-9][0-9]|\/";

        /// <summary>
        /// Tries steps in order: raw equality gives 100, normalised equality gives 100, a raw
        /// prefix of either gives 50, then fuzzy scoring with a 51 percent minimum, otherwise 0.
        /// </summary>
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {   
            if (string.IsNullOrEmpty(referenceWord) || string.IsNullOrEmpty(wordFromRecognition))
            {
                return -1;
            }

            if(referenceWord==wordFromRecognition)
                return 100;

            // E.g. "+49 30/12345" and "0049 30 12345" both reduce to "3012345" and score 100.
            if (Regex.Replace(referenceWord, PhoneFaxReplacement, "") == Regex.Replace(wordFromRecognition, PhoneFaxReplacement, ""))
            {
                return 100;
            }

            // The prefix test works on the raw strings, so "030" against "030 12345" scores 50.
            if(referenceWord.StartsWith(wordFromRecognition) || wordFromRecognition.StartsWith(referenceWord))
            {
                return 50;
            }

            var matchingQuote = Fuzzy.GetMatchingQuoteForWordsGeneral(referenceWord, wordFromRecognition, 51, FieldType.Custom);
            if (matchingQuote != 0)
            {
                return matchingQuote;
            }

            return 0;
        }
        /// <summary>
        /// Returns 0 for raw or normalised equality and -1 otherwise, with no partial or fuzzy
        /// result.
        /// </summary>
        public override int Compare(string referenceWord, string wordFromRecognition)
        {   
            if (string.IsNullOrEmpty(referenceWord) || string.IsNullOrEmpty(wordFromRecognition))
            {
                return -1;
            }

            if(referenceWord==wordFromRecognition)
                return 0;

            if (Regex.Replace(referenceWord, PhoneFaxReplacement, "") == Regex.Replace(wordFromRecognition, PhoneFaxReplacement, ""))
            {
                return 0;
            }

            return -1;
        }
    }
}
