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
        Text = Word
    }
}
