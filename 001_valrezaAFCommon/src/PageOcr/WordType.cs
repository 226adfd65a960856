using System;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Members after Word are numbered implicitly, so inserting one shifts the stored values of all
    /// later members.
    /// </summary>
    [Serializable]
    public enum WordType
    {
        Word = 0,
        ShortGroup,
        LongGroup,
        MaxGroup,

        // used by the learning services (030)
        Ocr = 4,
        Small = 5,
        // the older classifiers (110): all three kinds, words, short groups and lines
        All = 6,
        // used by the line items and amounts (106): kinds that the reader filters from words or short groups by their text
        DigitWord = 1400,
        AlphaNumericWord = 1401,
        Number = 1402
    }
}
