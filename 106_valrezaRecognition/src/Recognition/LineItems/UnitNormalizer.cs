/*
 * Returns the Targetname of the first keyword whose text equals the input ignoring case, after
 * commas become dots; when that name is empty, it returns the dot-converted input.
 */
using System;
using System.Linq;

namespace valreza.Recognition.Recognition.LineItems
{
    public class UnitNormalizer
    {
        internal static string Normalize(string input, KeywordAnalyzer keywordAnalyzer)
        {
            input = input.Replace(",", ".");
            var normalized = keywordAnalyzer.Container.KeyWords.FirstOrDefault(kw => kw.Text.ToLower() == input.ToLower());
            if (!string.IsNullOrEmpty(normalized.Targetname))
            {
                return normalized.Targetname;
            }

            return input;
        }
    }
}
