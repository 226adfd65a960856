/*
 * Text component over a span of text whose sequence character is the letter code from
 * SequenceCharacterMapper.
 */
using System;

namespace valreza.Learning.Core.Services.TextComponents
{
    public class LetterComponent : TextComponentBase
    {
        public LetterComponent(string text, int indexBegin, int indexEnd)
            : base(text, indexBegin, indexEnd)
        {
        }

        public override Char SequenceChar()
        {
            return SequenceCharacterMapper.LetterComponent;
        }
    }
}
