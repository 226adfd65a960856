using System;

namespace valreza.AF.Common.Fuzzy
{
    /// <summary>
    /// Marked obsolete; All is the bit union Safe | Unsafe, value 3.
    /// </summary>
    [Obsolete("Nicht mehr verwenden")]
    public enum KeywordType
    {
        Safe = 1,
        Unsafe = 2,
        /// <summary>
        /// Value 3 combines both flags, so Safe and Unsafe must stay distinct bits.
        /// </summary>
        All = Safe | Unsafe,
        // used by the recognition engine (106): line items, amounts, validations
        Word = 4,
        // used by the recognition engine (106): exact-text keyword
        SimpleKeyword = 8,
        // used by the portal split (027)
        Simple = SimpleKeyword,
        // used by the recognition engine (106), core classes
        Positive = Safe,
        Negative = Unsafe,
        Both = All,
        Mixed = All,
        FirstPatternHit = 16,
        EntireField = 32,
        // used by the PropertyExpert plug-in (036): article-number keywords
        Nearest = 64
    }
}
