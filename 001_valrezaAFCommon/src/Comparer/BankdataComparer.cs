/*
 * Scores bank account numbers by fuzzy similarity after stripping leading zeros, so "00123" and
 * "123" compare as equal digits. Null input scores 0.
 */
using System;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class BankdataComparer : ComparerBase
    {
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            if(referenceWord==null || wordFromRecognition==null)
                return 0;
            referenceWord = referenceWord.TrimStart(new[] {'0'});
            wordFromRecognition = wordFromRecognition.TrimStart(new[] {'0'});
            // 40 is the minimum percent handed to the fuzzy search.
            var result = Fuzzy.GetMatchingQuoteForWordsGeneral(referenceWord, wordFromRecognition, 40, FieldType.BankAccountNo);
            return result;
        }

    }
}
