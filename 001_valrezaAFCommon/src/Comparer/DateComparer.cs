/*
 * Treats two date strings as matching (100) only when both normalise and parse to the same
 * DateTime. Any other case scores 0.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class DateComparer : ComparerBase
    {   
        public override int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            referenceWord = referenceWord.NormalizeDate();
            wordFromRecognition = wordFromRecognition.NormalizeDate();
            DateTime ref1,ref2;
            // Parsing uses the current culture, so an ambiguous day/month order is read by that
            // culture's rules.
            if (DateTime.TryParse(referenceWord, out ref1) && DateTime.TryParse(wordFromRecognition, out ref2) && ref1 == ref2)
            {
                return 100;
            }
            return 0;
        }
    }
}
