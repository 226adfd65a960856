/*
 * Compares IBANs exactly after removing formatting characters from both values.
 */
using System;
using System.Text.RegularExpressions;

namespace valreza.AF.Common.Comparer
{
    public class IbanComparer : ComparerBase

    {
        /// <summary>
        /// Strips hyphens, spaces, dots, colons, apostrophes, asterisks, slashes, commas and double
        /// quotes, e.g. "DE12 3456-78" becomes "DE12345678". Null or empty values pass through to
        /// the base comparison unchanged.
        /// </summary>
        public override int CompareExact(string referenceWord, string wordFromRecognition, bool ignoreCase = false)
        {
            if (!string.IsNullOrEmpty(referenceWord))
            {
                referenceWord = Regex.Replace(referenceWord, @"[- .:'*\/,""]", "",
                    RegexOptions.IgnoreCase).Trim();
            }

            if (!string.IsNullOrEmpty(wordFromRecognition))
            {
                wordFromRecognition = Regex.Replace(wordFromRecognition, @"[- .:'*\/,""]", "",
                    RegexOptions.IgnoreCase).Trim();
            }

            return base.CompareExact(referenceWord, wordFromRecognition, ignoreCase);
        }
    }
}
