/*
 * Text component over a span of text whose sequence character is the crap-component code from
 * SequenceCharacterMapper.
 */
using System;

namespace valreza.Learning.Core.Services.TextComponents
{
    public class CrapComponent : TextComponentBase
    {
        public CrapComponent(string text, int indexBegin, int indexEnd)
            : base(text, indexBegin, indexEnd)
        {
        }

        public override Char SequenceChar()
        {
            return SequenceCharacterMapper.CrapComponent;
        }
    }
}
