/*
 * Text component over a span of text whose sequence character is the number code from
 * SequenceCharacterMapper.
 */
using System;

namespace valreza.Learning.Core.Services.TextComponents
{
    public class NumberComponent : TextComponentBase
    {
        public NumberComponent(string text, int indexBegin, int indexEnd)
            : base(text, indexBegin, indexEnd)
        {
        }

        public override Char SequenceChar()
        {
            return SequenceCharacterMapper.NumberComponent;
        }
    }
}
