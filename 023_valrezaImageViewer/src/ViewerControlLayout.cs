/*
 * A bit-flag set that picks which parts of the viewer are shown besides the image.
 */
using System;

namespace valreza.ImageViewer
{
    [Flags]
    public enum ViewerControlLayout
    {
        /// <summary>
        /// Default and ShowBottomAndHeadline both equal 7 (1|2|4); All is -1, so every bit is set.
        /// </summary>
        Default = ShowHeadLine | ShowBottomline | ShowExtras,
        ShowHeadLine = 1,
        ShowBottomline = 2,
        ShowBottomAndHeadline = ShowHeadLine | ShowBottomline | ShowExtras,
        ShowExtras = 4,
        OnlyImage = 0,
        All = -1
    }
}
