/*
 * Abstract base for the field comparers. Fuzzy scoring defaults to a 40 percent minimum with the
 * Custom field type, plain Compare is an equality test, and CompareExact gives a null-aware
 * ordering. Subclasses mostly override GetMatchingQuote to normalise input or to pick another
 * field type.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Fuzzy;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Recognition;

namespace valreza.AF.Common.Comparer
{
    /// <summary>
    /// Very Simple comparer
    /// </summary>
    [Serializable]
    public abstract class ComparerBase  :  IComparer
    {
        /// <summary>
        /// Each comparer instance owns its own fuzzy search object.
        /// </summary>
        protected FuzzySearch Fuzzy  = new FuzzySearch();

        public virtual int GetMatchingQuote(string referenceWord, string wordFromRecognition)
        {
            // 40 percent is the minimum passed on when a subclass does not override this overload.
            int minPercent = 40; // default
            return GetMatchingQuote(referenceWord, wordFromRecognition, minPercent);
        }

        /// <summary>
        /// Marked obsolete as an error, so any call to it fails to compile.
        /// </summary>
        [Obsolete("Use GetMatchingQuote",  true)]
        public virtual int CompareFuzzy(string referenceWord, string wordFromRecognition)
        {
            return GetMatchingQuote(referenceWord, wordFromRecognition);
        }

        public virtual int GetMatchingQuote(string referenceWord, string wordFromRecognition, int minPercent)
        {
            var result = Fuzzy.GetMatchingQuoteForWordsGeneral(referenceWord, wordFromRecognition, minPercent, FieldType.Custom);
            return result;
        }

        /// <summary>
        /// Returns only 0 or -1, so the result says match or no match and does not sort.
        /// </summary>
        public virtual int Compare(string referenceWord, string wordFromRecognition)
        {
            if (referenceWord == null || wordFromRecognition == null) return -1;
            return referenceWord == wordFromRecognition ? 0 : -1;
        }

        public virtual int CompareExact(string referenceWord, string wordFromRecognition, bool ignoreCase = false)
        {
            if (referenceWord == null && wordFromRecognition == null)
            {
                return 0;
            }

            if (referenceWord == null)
            {
                // A null reference value is ordered after any non-null recognised value.
                return int.MaxValue;
            }

            if (wordFromRecognition == null)
            {
                // A null recognised value is ordered before any non-null reference.
                return int.MinValue;
            }

            if (referenceWord == wordFromRecognition)
            {
                return 0;
            }

            // Uses the culture-sensitive string.Compare, optionally ignoring case.
            return string.Compare(referenceWord, wordFromRecognition, ignoreCase);
        }
    }
}
