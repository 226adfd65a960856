/*
 * Full image viewer contract. It adds OCR result readers, rotation, zoom, page rendering to
 * bitmap, navigation to a rectangle on a page and DPI values to the simple viewer and its region
 * painting. It also raises events when an image loads, a region is chosen, a rectangle is reported
 * or OCR items are reported.
 */
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;

namespace valreza.AF.Common.ImageViewer
{
    public interface IImageviewer : ISimpleImageviewer, IRectangeOnPagePainter
    {
        event ReportOCRItemEventHandler ReportItems;

        MultiPageResultReader OcrResults
        {
            get;
            set;
        }

        MultiPageResultReaderQuick OcrResultsQuick
        {
            get;
            set;
        }

        bool ConvertTwips { get; set; }

        /// <summary>
        /// Renders one page scaled by the zoom factor.
        /// </summary>
        Bitmap GetPageAsBitmap(int page, double zoomFactor);
        event LoadedImageEventHandler LoadedImage;
        event ChoosedRegionEventHandler ChoosedRegion;
        event ReportRecEventHandler ReportRec;

        void RotateLeft();
        void RotateRight();
        void ZoomPlus();
        void ZoomMinus();

        void Goto(Rectangle rectangle, int page);
        int DpiY { get; }
        int DpiX { get; }
        string FileName { get; }
        string Text { get; }
        string Name { get; }
    }


    public delegate void ChoosedRegionEventHandler(object sender, System.EventArgs e);
    /// <summary>
    /// Reports a rectangle together with the horizontal and vertical DPI it was measured at.
    /// </summary>
    public delegate void ReportRecEventHandler(Rectangle rect, int dpiX, int dpiY);
}
