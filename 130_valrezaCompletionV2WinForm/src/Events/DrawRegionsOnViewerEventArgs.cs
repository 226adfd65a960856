using System;
using System.Collections.Generic;
using valreza.AF.Common.ImageViewer;

namespace valreza.CompletionV2.WinForm.Events;

/// <summary>
/// Arguments of <see cref="DrawRegionsOnViewerEventHandler"/>: the regions to draw on a page.
/// </summary>
public class DrawRegionsOnViewerEventArgs : EventArgs
{
    public DrawRegionsOnViewerEventArgs(List<HighlightRegion> highlightRegions, int page)
    {
        HighlightRegions = highlightRegions;
        Page = page;
    }

    public List<HighlightRegion> HighlightRegions { get; private set; }

    public int Page { get; private set; }
}
