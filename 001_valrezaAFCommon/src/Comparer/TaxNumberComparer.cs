/*
 * Compares tax numbers exactly after stripping separators from both values.
 */
using System;
using System.Text.RegularExpressions;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class TaxNumberComparer : ComparerBase
    {   
        /// <summary>
        /// Removes hyphens, spaces, dots, colons, apostrophes, asterisks and slashes, e.g.
        /// "12/345/67890" becomes "1234567890". Unlike the IBAN comparer, commas and double quotes
        /// are kept.
        /// </summary>
        public override int CompareExact(string referenceWord, string wordFromRecognition, bool ignoreCase = false)
        {
            if (!string.IsNullOrEmpty(referenceWord))
            {
                referenceWord = Regex.Replace(referenceWord, @"[- .:'*\/]", "",
                    RegexOptions.IgnoreCase).Trim();
            }

            if (!string.IsNullOrEmpty(wordFromRecognition))
            {
                wordFromRecognition = Regex.Replace(wordFromRecognition, @"[- .:'*\/]", "",
                    RegexOptions.IgnoreCase).Trim();
            }

            return base.CompareExact(referenceWord, wordFromRecognition, ignoreCase);
        }
    }
}
