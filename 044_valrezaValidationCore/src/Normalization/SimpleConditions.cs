/*
 * Boolean tests on a single string that the normalizer uses to choose a rewrite rule. Each returns
 * false for null or empty text before testing anything else, so even a length of 0 or an empty
 * prefix gives false on empty input.
 */
using System;

namespace valreza.Validation.Core.Normalization
{
    public class SimpleConditions
    {
        public bool STARTETMIT(string text, string startsWith)
        {
            if(String.IsNullOrEmpty(text)) return false;
            // Throws ArgumentNullException if startsWith is null.
            return text.StartsWith(startsWith);
        }


        public bool ENDETMIT(string text, string endsWith)
        {
            if(String.IsNullOrEmpty(text)) return false;
            return text.EndsWith(endsWith);
        }

        public bool ENDETMITB(string text, int length)
        {
            if(String.IsNullOrEmpty(text)) return false;
            // True when the text ends in at least that many capitals A–Z, not exactly that many:
            // "AABC" passes for 3.
            return System.Text.RegularExpressions.Regex.IsMatch(text, "[A-Z]{" + length.ToString() + "}$");
        }

        public bool ENTHAELTREGEX(string text, string regex)
        {
            if(String.IsNullOrEmpty(text)) return false;
            return System.Text.RegularExpressions.Regex.IsMatch(text, regex);
        }

        public bool STARTETMITB(string text, int length)
        {
            if(String.IsNullOrEmpty(text)) return false;
            return System.Text.RegularExpressions.Regex.IsMatch(text, "^[A-Z]{" + length.ToString() + "}");
        }

        public bool HATLAENGE(string text, int length)
        {
            if(String.IsNullOrEmpty(text)) return false;
            return text.Length == length;
        }
        public bool ISTNUMERISCH(string text)
        {            
            if (String.IsNullOrEmpty(text)) return false;
            // With the empty-text guard above, this is true only for one or more digits; .NET's \d
            // also accepts non-ASCII Unicode digits.
            return System.Text.RegularExpressions.Regex.IsMatch(text, @"^\d*$");
        }
    }
}
