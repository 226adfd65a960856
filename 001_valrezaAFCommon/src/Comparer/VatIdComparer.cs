/*
 * Compares VAT identifiers. Fuzzy scoring is inherited, while Compare ignores a two-letter country
 * prefix and spaces.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class VatIdComparer : ComparerBase
    {
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            return base.GetMatchingQuote(referenceWord, wordFromRecognition);
        }

        /// <summary>
        /// Returns 0 for raw equality. Otherwise values longer than three characters lose a leading
        /// two-letter prefix and their spaces before the second check.
        /// </summary>
        public override int Compare(string referenceWord, string wordFromRecognition)
        {
            if (referenceWord == null || wordFromRecognition == null) return -1;

            if (referenceWord == wordFromRecognition)
                return 0;

            // E.g. "DE 123456789" becomes "123456789", which then equals an unprefixed
            // "123456789".
            if (referenceWord.Length > 3)
                referenceWord = Regex.Replace(referenceWord, "^[A-Z]{2}", "", RegexOptions.IgnoreCase)
                    .Replace(" ", "");
            if (wordFromRecognition.Length > 3)
                wordFromRecognition = Regex.Replace(wordFromRecognition, "^[A-Z]{2}", "", RegexOptions.IgnoreCase)
                    .Replace(" ", "");
            // A reference that is empty at this point never matches.
            if (string.IsNullOrEmpty(referenceWord))
            {
                return -1;
            }
            if (referenceWord == wordFromRecognition)
                return 0;
            return -1;
        }
    }
}
