using System;

namespace valreza.CaptureThis.Common.Extensions
{
    /// <summary>
    /// Enumerates each corner of a rectangle
    /// </summary>
    [Flags]
    public enum Corner
    {
        /// <summary>
        /// The unknown.
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// The default.
        /// </summary>
        Default = TopLeft,

        /// <summary>
        /// Indicates the top left corner of the rectangle
        /// </summary>
        TopLeft = 0x03,

        /// <summary>
        /// Indicates the bottom right corner of the rectangle
        /// </summary>
        BottomRight = 0xC,

        TopRight = 0x09,
    }
}
