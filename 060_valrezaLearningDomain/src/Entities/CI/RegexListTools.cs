/*
 * Converts string lists element by element in either direction through the imported string
 * extensions, keeping the input's order and count.
 */
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.Entities.CI
{
    using System.Collections.Generic;

    public class RegexListTools
    {
        /// <summary>
        /// Builds a new list and leaves the input unchanged; a null list throws when the loop
        /// starts.
        /// </summary>
        public static List<string> ToValueList(List<string> listOfRegexes)
        {
            var result = new List<string>();
            foreach (var regex in listOfRegexes)
            {
                var converted = regex.ToStringForRegexList();
                result.Add(converted);
            }

            return result;
        }

        /// <summary>
        /// Mirrors ToValueList with the other extension, so empty input yields an empty list.
        /// </summary>
        public static List<string> ToRegexList(List<string> textlist)
        {
            var result = new List<string>();
            foreach (var textZeile in textlist)
            {
                var regex = textZeile.ToRegexForRegexList();
                result.Add(regex);
            }

            return result;
        }
    }
}
