using System;

namespace valreza.Learning.Core.Services.TextComponents
{
    /// <summary>
    /// Piece of text classed as a word (two letters or more). It is marked 'W' in a sequence.
    /// </summary>
    public class WordComponent : TextComponentBase
    {
        public WordComponent(string text, int indexBegin, int indexEnd)
            : base(text, indexBegin, indexEnd)
        {
        }

        public override Char SequenceChar()
        {
            return SequenceCharacterMapper.WordComponent;
        }
    }
}
