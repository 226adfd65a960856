/*
 * Text component over a span of text whose sequence character is the divider code from
 * SequenceCharacterMapper.
 */
using System;

namespace valreza.Learning.Core.Services.TextComponents
{
    public class DividerComponent : TextComponentBase
    {
        public DividerComponent(string text, int indexBegin, int indexEnd)
            : base(text, indexBegin, indexEnd)
        {
        }

        public override Char SequenceChar()
        {
            return SequenceCharacterMapper.DividerComponent;
        }
    }
}
