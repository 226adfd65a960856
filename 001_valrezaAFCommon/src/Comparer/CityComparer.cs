/*
 * Scores city names without regard to case by upper-casing both and using the City field type with
 * no minimum percent.
 */
using System;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class CityComparer : ComparerBase
    {

        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            if(string.IsNullOrEmpty(referenceWord) || string.IsNullOrEmpty( wordFromRecognition))
            {
                // -1 marks a missing value, distinct from a score of 0.
                return -1;
            }

            return Fuzzy.GetMatchingQuoteForWordsGeneral(referenceWord.ToUpper(), wordFromRecognition.ToUpper(), 0, FieldType.City);
        }
    }
}
