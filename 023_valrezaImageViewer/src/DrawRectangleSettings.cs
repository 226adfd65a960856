using valreza.AF.Common.ImageViewer;

namespace valreza.ImageViewer
{
    /// <summary>
    /// The last input of the "draw rectangle" dialog (frmTestRect): the region, whether existing regions are erased, and whether the viewer jumps to its page.
    /// </summary>
    public class DrawRectangleSettings
    {
        public HighlightRegion Region { get; set; }

        public PaintMode Mode { get; set; }

        public bool PageJumping { get; set; }
    }
}
