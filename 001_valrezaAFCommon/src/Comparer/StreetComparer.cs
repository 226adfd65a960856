/*
 * Scores address parts by fuzzy matching on upper-cased text, returning -1 when either side is
 * null or empty.
 */
using System;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class StreetComparer : ComparerBase
    {
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            if (string.IsNullOrEmpty(referenceWord) || string.IsNullOrEmpty(wordFromRecognition))
            {
                return -1;
            }
            // Streets use the Street field type with no minimum percent.
            return Fuzzy.GetMatchingQuoteForWordsGeneral(referenceWord.ToUpper(), wordFromRecognition.ToUpper(), 0, FieldType.Street);
        }
    }
    /// <summary>
    /// Post-office boxes use the same steps with the generic Custom field type.
    /// </summary>
    [Serializable]
    public class PoBoxComparer : ComparerBase
    {
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            if (string.IsNullOrEmpty(referenceWord) || string.IsNullOrEmpty(wordFromRecognition))
            {
                return -1;
            }
            return Fuzzy.GetMatchingQuoteForWordsGeneral(referenceWord.ToUpper(), wordFromRecognition.ToUpper(), 0, FieldType.Custom);
        }
    }
}
