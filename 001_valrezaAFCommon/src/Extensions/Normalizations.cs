/*
 * Extracts a phone or fax number from free text after removing its spaces. The first match of a
 * broad number pattern is returned if it has more than eight characters apart from parentheses.
 * Otherwise the result runs from a plus sign, an opening parenthesis before digits, or the first
 * digit, up to the last digit. Empty input and input without digits are returned as given, and an
 * exception returns the text with its spaces removed.
 */
using System;
using System.Text.RegularExpressions;

namespace valreza.AF.Common.Extensions
{
    public static class Normalizations
    {
        #region Methods

        // extracts the phone or fax number from the input
        public static string NormalizePhoneFax(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            if (!Regex.IsMatch(input, @"[0-9]")) // no numbers we need this
            {
                return input;
            }
            try
            {
                input = input.Replace(" ", "");
                int start = 0;
                int end = input.Length;

                Match modelMatch = null;

                if (Regex.IsMatch(input, @"(([+]|00)?(\d{1,2})?\(?\d{1,6}\)?(\d{1,8}\/?\-?)(\d{2,10})(((-|—))\d{1,4})?)"))
                {
                    modelMatch = Regex.Match(input, @"(([+]|00)?(\d{1,2})?\(?\d{1,6}\)?(\d{1,8}\/?\-?)(\d{2,10})(((-|—))\d{1,4})?)");
                    // For example, Tel:+49(0)891234567 matches as +49(0)891234567, which is 13
                    // characters without parentheses, so it is returned. Fax123-45 matches only
                    // 123-45 and falls through.
                    if(modelMatch.Value.Replace("(", "").Replace(")", "").Length > 8)
                    {
                        return modelMatch.Value;
                    }
                }

                // A plus sign counts as the start only if at least six characters follow it.
                if (input.IndexOf("+") >= 0 && input.IndexOf("+") < input.Length - 6)
                {
                    start = input.IndexOf("+");
                }
                else
                {
                    if (Regex.IsMatch(input, @"[0-9]"))
                    {
                        modelMatch = Regex.Match(input, @"[0-9]");
                        start = modelMatch.Index;
                    }
                }
                if (Regex.IsMatch(input, @"\([0-9]{2,6}"))
                {
                    // An opening parenthesis followed by two to six digits overrides either start.
                    start = Regex.Match(input, @"\([0-9]{2,6}").Index;
                }
                if (Regex.IsMatch(input, @"[0-9]"))
                {
                    modelMatch = Regex.Match(input, @"[0-9]", RegexOptions.RightToLeft);
                    end = modelMatch.Index + modelMatch.Length;
                }


                if (start == -1)
                {
                    return input;
                }

                return input.Substring(start, end - start);
            }
            catch
            {
                return input;
            }

        }

        #endregion
    }
}
