/*
 * Finds tax-number candidates. Spaces are removed, runs of digits joined by slashes or hyphens are
 * matched, and each distinct match becomes a PossibleSenderAttribute.
 */
using valreza.AF.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace valreza.Learning.Core.Services.SupplierFinder.TaxNo
{
    public class TaxNoRegex : IRegexFinder
    {
        static readonly string[] regexes = new string[] {
            "[0-9]{2,8}(\\/|-)[0-9]{2,8}((\\/|-)[0-9]{1,8})?((\\/|-)[0-9]{1,8})?"
        };

        /// <summary>
        /// Wraps each pattern in a group once, before the class is first used.
        /// </summary>
        static TaxNoRegex()
        {
            for(int i = 0; i < regexes.Count(); i++)
            {
                regexes[i] = "(" + regexes[i] + ")";
            }
        }
        public PossibleSenderAttribute[] Get(string input)
        {
            var list = new List<PossibleSenderAttribute>();
            // Removing spaces lets "12 / 345" match as "12/345".
            input = input.Replace(" ", "");
            foreach (string regStr in regexes)
            {
                // Each match needs at least one separator: "12/345/6789" is one match, and a bare
                // "2024" gives none.
                var result = Regex.Matches(input, regStr, RegexOptions.IgnoreCase);
                foreach (Match match in result)
                {
                    list.Add(new PossibleSenderAttribute(match.Value));
                }

            }
            return list.Distinct().ToArray();
        }
    }
}
