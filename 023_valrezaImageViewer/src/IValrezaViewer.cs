/*
 * Declares the full viewer contract on top of the basic viewer and rectangle-painter interfaces.
 * It covers zoom, page and view navigation, highlight regions, the magnifier and mouse modes, save
 * events, change tracking and read-only mode.
 */
using valreza.AF.Common.ImageViewer;
using System;
using System.Collections.Generic;

namespace valreza.ImageViewer
{
    public interface IValrezaViewer : IImageviewer, ISimpleImageviewer, IRectangeOnPagePainter
    {
        double Zoom { get; set; }
        bool IsMagnifierEnabled { get; }
        bool IsZoomFixed { get; }
        /// <summary>
        /// The flag chooses whether regions already shown are cleared before this one is drawn.
        /// </summary>
        void DrawSizableRectangle(HighlightRegion highlightRegion, bool clearExistingRegions);
        void NextPage();
        void PreviousPage();
        void SetCreateTableAvailability(bool tableMode);
        void ClearRegionByName(string regionName);
        /// <summary>
        /// Overload that takes several region names in one call.
        /// </summary>
        void ClearRegionByName(string[] bezeichner);
        bool RegionsExist(int page);
        void SetFileNameLabel(string name);
        bool RegionExistiert(HighlightRegion region);
        HighlightRegion GetRegion(string name);
        /// <summary>
        /// Overload that finds a region by its rectangle instead of its name.
        /// </summary>
        HighlightRegion GetRegion(System.Drawing.Rectangle region);
        void ZoomToRegion(System.Drawing.Rectangle areaToBeDisplayed);
        /// <summary>
        /// Callers that omit the argument get the DPI-aware result, since it defaults to true.
        /// </summary>
        System.Drawing.Size GetImageResolution(bool withDPI = true);
        void MagnifierSelectionByMouse(bool active);
        void ViewUp();
        void ViewDown();
        void ViewTop();
        void ViewBottom();
        bool ViewArea(int number);
        bool FitPageWidth();
        bool FitPageFull();
        void SetFixPage();
        /// <summary>
        /// Sets, whether the mouse wheel should be controlling the zoom or not.
        /// </summary>
        void SetMouseMode(bool setMouseWheelZoom);

        event EventHandler MouseUp;
        /// <summary>
        /// BeforeSave and AfterSave each carry their own event-args type.
        /// </summary>
        event EventHandler<ValrezaViewerBeforeSaveEventArgs> BeforeSave;
        event EventHandler<ValrezaViewerAfterSaveEventArgs> AfterSave;
        bool HasChanges { get; }
        List<int> ChangedPages { get; }
        bool IsReadOnly { get; set; }
    }
}
