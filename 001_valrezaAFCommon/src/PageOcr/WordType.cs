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

        // Namen der älteren Klassifizierer: Einzelwort, Wortgruppe, Zeile; All liefert alle drei Arten
        SINGLEWORD = Word,
        WORD = ShortGroup,
        LINE = LongGroup,
        Line = LongGroup,
        All,
        // used by the learning services (030)
        Ocr = 4,
        Small = 5,
        // used by the recognition engine (106)
        Text = Word,
        // used by the learning (106): a whole OCR line
        Row = LongGroup,
        // used by the line items and amounts (106): plural names, words inside lines, and kinds
        // that the reader filters from words or short groups by their text
        ShortGroups = ShortGroup,
        Groups = ShortGroup,
        InnerItem = Word,
        Before = Word,
        DigitWord = 1400,
        AlphaNumericWord = 1401,
        Number = 1402
    }
}
