using System.Collections.Generic;

namespace valreza.AF.Common.ImageViewer
{
    /// <summary>
    /// Region painting shared by all viewers; PaintMode decides whether earlier regions are
    /// cleared.
    /// </summary>
    public interface IRectangeOnPagePainter
    {
        /// <summary>
        ///  Draws a rectangle for TableRecognition
        /// </summary>
        void DrawRectangle(ICollection<HighlightRegion> regions, PaintMode paintMode, bool onlyCurrentPage);
        
        /// <summary>
        /// Draws a rectangle for the given region(s)
        /// </summary>
        /// <param name="regions">list of regions to paint</param>
        void DrawRectangle(ICollection<HighlightRegion> regions);
        
        /// <summary>
        /// onlyCurrentPage limits drawing to the page now shown.
        /// </summary>
        void DrawRectangle(HighlightRegion region, PaintMode paintMode, bool onlyCurrentPage);
        void DrawRectangle(ICollection<HighlightRegion> tableRegions, PaintMode clearExistingRegions,
                           bool onlyCurrentPage, bool focusRegion);
        /// <summary>
        /// tryCurrentPage is an extra option beyond the four-argument overload.
        /// </summary>
        void DrawRectangle(ICollection<HighlightRegion> tableRegions, PaintMode clearExistingRegions,
                           bool onlyCurrentPage, bool focusRegion, bool tryCurrentPage);
        void DrawRectangle(HighlightRegion region);
        void ClearRegions();

        /// <summary>
        /// If true, the image viewer will always show the same page (and does not jump to the page where a new region should be highlighted)
        /// </summary>
        bool FixPage { get; set; }

        /// <summary>
        /// sets the current page number
        /// </summary>
        int Page { get; set; }

        /// <summary>
        /// removed any region from the imageviewer by the given region name
        /// </summary>
        /// <param name="name">the name of the region</param>
        void ClearRegionByName(string name);
    }
}
