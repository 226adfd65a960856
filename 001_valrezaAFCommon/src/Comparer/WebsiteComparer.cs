/*
 * Scores website addresses with the base fuzzy matching, which is case-sensitive, uses 40 percent
 * and the Custom field type.
 */
using System;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class WebsiteComparer : ComparerBase
    {
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            return base.GetMatchingQuote(referenceWord, wordFromRecognition);
        }
    }
}
