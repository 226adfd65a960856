/*
 * String rewrites for the normalizer. Each returns null or empty input unchanged, so chained calls
 * never throw on a missing value.
 */
using System;

namespace valreza.Validation.Core.Normalization
{
    public class SimpleNormalizations
    {
        /// <summary>
        /// An empty chars array makes TrimStart remove leading whitespace instead.
        /// </summary>
        public string VORNEENTFERNEN(string text, params char[] chars)
        {
            if(String.IsNullOrEmpty(text)) return text;
            return text.TrimStart(chars);
        }
        public string GLÄTTEN(string text)
        {
            if (String.IsNullOrEmpty(text)) return text;
            return text.Replace(" ", "");
        }

        public string HINTENABSCHNEIDEN(string text, int length)
        {
            if(String.IsNullOrEmpty(text)) return text;
            // A count larger than the text leaves it whole. A count equal to its length gives an
            // empty string: "AB" with 2 gives "".
            if(text.Length < length) return text;            
            return text.Substring(0, text.Length - length);
        }

        public string VORNEABSCHNEIDEN(string text, int length)
        {
            if(String.IsNullOrEmpty(text)) return text;
            if(text.Length < length) return text;
            return text.Substring(length);
        }
    }
}
