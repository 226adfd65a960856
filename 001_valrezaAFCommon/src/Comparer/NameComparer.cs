/*
 * Scores person names like companies: upper-cased, Company field type, no minimum percent, and -1
 * when either side is null or empty.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class NameComparer : ComparerBase
    {
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            if(string.IsNullOrEmpty(referenceWord) || string.IsNullOrEmpty( wordFromRecognition))
            {
                return -1;
            }
            return Fuzzy.GetMatchingQuoteForWordsGeneral(referenceWord.ToUpper(), wordFromRecognition.ToUpper(), 0, FieldType.Company);
        }
    }
}
