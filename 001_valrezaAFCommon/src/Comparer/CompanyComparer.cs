/*
 * Scores company names by fuzzy matching on upper-cased text, returning -1 when either side is
 * null or empty.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class CompanyComparer : ComparerBase
    {
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            if(string.IsNullOrEmpty(referenceWord) || string.IsNullOrEmpty( wordFromRecognition))
            {
                return -1;
            }
            // The two-argument form uses the Company field type with no minimum percent.
            return Fuzzy.GetMatchingQuoteForWordsGeneral(referenceWord.ToUpper(), wordFromRecognition.ToUpper(), 0, FieldType.Company);
        }

        /// <summary>
        /// Overload that routes through the company-specific fuzzy routine and also passes the
        /// city. The city itself is not checked for empty.
        /// </summary>
        public int GetMatchingQuote(string referenceWord, string wordFromRecognition, string city)
        {
            if (string.IsNullOrEmpty(referenceWord) || string.IsNullOrEmpty(wordFromRecognition))
            {
                return -1;
            }
            return Fuzzy.GetMatchingQuoteForCompany(referenceWord.ToUpper(), wordFromRecognition.ToUpper(), 0, city);
        }

    }
}
