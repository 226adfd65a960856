/*
 * Stores a control's width and height, each with its own flag saying whether the number is a
 * percentage rather than an absolute value. Every constructor chains down to the four-argument
 * one. A dimension counts as empty at zero or below, and the whole size counts as empty if either
 * dimension is.
 */
using System.Drawing;

namespace valreza.CompletionV2.Common.ConfiguredLayout
{
    public class ControlSize
    {

        /// <summary>
        /// Defaults to 0 by 0, so IsEmpty is true.
        /// </summary>
        public ControlSize() : this(0, 0) {}

        public ControlSize(int width, int height) : this(width, height, false)
        {
        }

        /// <summary>
        /// One flag covers both dimensions, e.g. (50, 30, true) gives Width 50 percent and Height
        /// 30 percent.
        /// </summary>
        public ControlSize(int width, int height, bool isBothInPercent) : this(width, isBothInPercent, height, isBothInPercent)
        {
        }

        /// <summary>
        /// Only the width gets a percent flag; the height is always absolute.
        /// </summary>
        public ControlSize(int width, bool isWidthInPercent, int height) : this(width, isWidthInPercent, height, false)
        {
        }

        public ControlSize(int width, bool isWidthInPercent, int height, bool isHeightInPercent)
        {
            Width = width;
            Height = height;
            IsWidthInPercent = isWidthInPercent;
            IsHeigthInPercent = isHeightInPercent;
        }

        public int Width { get; set; }

        public int Height { get; set; }
        public bool IsHeigthEmpty
        {
            get { return Height <= 0; }
        }
        public bool IsWidthEmpty
        {
            get { return Width <= 0; }
        }

        public bool IsHeigthInPercent { get; set; }
        public bool IsWidthInPercent { get; set; }

        public bool IsEmpty
        {
            get { return IsWidthEmpty || IsHeigthEmpty; }
        }

        /// <summary>
        /// Copies the raw numbers and ignores the percent flags, so a Width of 50 percent comes out
        /// as a Size width of 50.
        /// </summary>
        public Size Size
        {
            get { return new Size(Width, Height); }
        }
    }
}
