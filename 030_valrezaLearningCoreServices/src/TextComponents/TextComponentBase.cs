using System;

namespace valreza.Learning.Core.Services.TextComponents
{
    /// <summary>
    /// Piece of a text with its position in the text; its kind is told by <see cref="SequenceChar"/>.
    /// IndexEnd is the index of the piece's last character.
    /// </summary>
    public abstract class TextComponentBase
    {
        protected TextComponentBase(string text, int indexBegin, int indexEnd)
        {
            Text = text;
            IndexBegin = indexBegin;
            IndexEnd = indexEnd;
        }

        public string Text { get; private set; }

        public int IndexBegin { get; private set; }

        public int IndexEnd { get; private set; }

        public abstract Char SequenceChar();
    }
}
