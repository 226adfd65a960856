/*
 * Wraps a GdPicture12 GdViewer control, docked to fill this user control, behind the
 * ExternalViewer contract so the rest of the program can display, zoom, page through and mark up
 * documents without touching the library. Most members forward straight to gdViewer, and where the
 * two sides use different enums the code maps them in both directions and throws on any value it
 * has no case for. The constructor hooks the viewer's mouse, key and page events onto this
 * control's own events. When the viewer loads, gdViewer_Load switches the wheel to zoom and trims
 * and relabels the context menu. DrawLine and DrawTextbox draw overlays, either straight onto the
 * viewer's Graphics or onto a cached multipage image held in pic, picID and picPath that is then
 * shown in the viewer. The _noEvent flag hides PageDisplayed while DrawLine runs.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Presentation;
using valreza.ImageViewer.ExternalViewer;
using GdPicture12;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace valreza.ImageViewer.V12
{
    /// <summary>
    /// Each ExternalViewer member is implemented by this control against the single gdViewer
    /// instance, so all state (the open document, zoom, regions, mouse mode) lives in that control
    /// rather than here.
    /// </summary>
    public class ViewerV12 : ExternalViewer.ExternalViewer
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ViewerV12));

        /// <summary>
        /// Carries a point list to PolygonSelection handlers; the list is stored as given, so
        /// handlers and the raiser share the same instance.
        /// </summary>
        public class PolygonSelectionEventArgs : EventArgs
        {
            private List<PointF> arg1;
            public List<PointF> Message
            {
                get { return arg1; }
                set { arg1 = value; }
            }
        }

        /// <summary>
        /// Signature of PageDisplayed; the EventArgs passed is always a fresh empty instance.
        /// </summary>
        public delegate void PageDisplayedEventHandler(object sender, EventArgs e);
        public delegate void PolygonSelectionEventHandler(object sender, PolygonSelectionEventArgs e);

        /// <summary>
        /// Created lazily by DrawLine and kept between calls so that the image identified by picID
        /// stays valid; DrawTextbox and CreateDummyFile declare their own local instance of the
        /// same name instead.
        /// </summary>
        private GdPictureImaging pic;
        /// <summary>
        /// While true, OnPageDisplayed drops the event; DrawLine sets it for its whole run and
        /// clears it again in both the normal path and the finally block.
        /// </summary>
        private bool _noEvent;
        /// <summary>
        /// Zero means no cached image is held; DrawLine tests for zero before loading and resets to
        /// zero after each release.
        /// </summary>
        private int picID = 0;
        /// <summary>
        /// Path of the file that picID was loaded from.
        /// </summary>
        private string picPath;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created and configured in InitializeComponent, so the constructor must call that before
        /// touching this field.
        /// </summary>
        internal GdViewer gdViewer;

        /// <summary>
        /// Runs InitializeComponent first because every later line dereferences gdViewer. The
        /// property values set after it win over the designer values, so PDF form fields, PDF links
        /// and the password dialog end up enabled even though InitializeComponent turns them off.
        /// </summary>
        public ViewerV12()
        {
            InitializeComponent();
            // Routes the library's page notification through OnPageDisplayed, where _noEvent can
            // suppress it.
            gdViewer.PageDisplayed += gdViewer_PageDisplayed;
            gdViewer.KeyDown += gdViewer_KeyDown;
            gdViewer.KeyUp += gdViewer_KeyUp;
            gdViewer.MouseDown += gdViewer_MouseDown;
            gdViewer.MouseUp += gdViewer_MouseUp;
            gdViewer.MouseMove += gdViewer_MouseMove;
            gdViewer.BeforeRotation += gdViewer_BeforeRotation;
            // Ties the inner viewer's disposal to this control's Disposed event rather than to the
            // Dispose override below.
            Disposed += ViewerDisposed;
            gdViewer.EnabledProgressBar = true;
            gdViewer.LockViewer = false;
            gdViewer.PdfDisplayFormField = true;
            gdViewer.PdfEnableFileLinks = true;
            gdViewer.PdfEnableLinks = true;
            gdViewer.PdfShowDialogForPassword = true;
            gdViewer.ScrollBars = true;

            // Replaces the designer's gray background with the color from the current layout
            // container; the explicit cast throws InvalidCastException if that container is some
            // other type.
            SetColors();
        }
        private void SetColors()
        {
            // Reads the color once at construction, so later changes to the layout container's
            // color do not reach an existing viewer.
            this.gdViewer.BackColor = ((LayoutContainerBase)LayoutContainer.CurrentLayoutContainer).ViewerBackcolor;
        }

        private void gdViewer_BeforeRotation(RotateFlipType rotation)
        {
        }

        /// <summary>
        /// The guard skips the call when gdViewer is already being torn down or is gone, so
        /// disposal happens at most once from this path.
        /// </summary>
        private void ViewerDisposed(object sender, EventArgs e)
        {
            if (gdViewer != null && !gdViewer.Disposing && !gdViewer.IsDisposed)
                gdViewer.Dispose();
        }

        public override ViewerType ViewerType
        {
            get
            {
                return ViewerType.GDPictureV12;
            }
        }

        /// <summary>
        /// Reports the inner viewer's size rather than this control's; the two match only while the
        /// docked viewer fills the control.
        /// </summary>
        public override int Width
        {
            get { return gdViewer.Width; }
        }

        public override int Height
        {
            get { return gdViewer.Height; }
        }

        public override int PageWidth
        {
            get { return gdViewer.PageWidth; }
        }

        public override int PageHeight
        {
            get { return gdViewer.PageHeight; }
        }

        public override int PageCount
        {
            get { return gdViewer.PageCount; }
        }

        public override int CurrentPage
        {
            get { return gdViewer.CurrentPage; }
        }

        public override float HorizontalResolution
        {
            get { return gdViewer.HorizontalResolution; }
        }

        public override float VerticalResolution
        {
            get { return gdViewer.VerticalResolution; }
        }

        /// <summary>
        /// RegionCount is a method call on the library, evaluated on every read of the property.
        /// </summary>
        public override int RegionCount
        {
            get { return gdViewer.RegionCount(); }
        }

        public override float Gamma
        {
            get { return gdViewer.Gamma; }
            set { gdViewer.Gamma = value; }
        }

        public override double Zoom
        {
            get { return gdViewer.Zoom; }
            set { gdViewer.Zoom = value; }
        }

        public override bool ContinuousViewMode
        {
            get { return gdViewer.ContinuousViewMode; }
            set { gdViewer.ContinuousViewMode = value; }
        }

        public override bool EnableMenu
        {
            get { return gdViewer.EnableMenu; }
            set { gdViewer.EnableMenu = value; }
        }

        /// <summary>
        /// Maps the five quality levels one-to-one in both directions; any other library value
        /// read, or any other application value assigned, throws NotSupportedException carrying the
        /// value's name.
        /// </summary>
        public override ImageViewer.ExternalViewer.DisplayQuality DisplayQuality
        {
            get
            {
                switch (gdViewer.DisplayQuality)
                {
                    case GdPicture12.DisplayQuality.High:
                        return ImageViewer.ExternalViewer.DisplayQuality.High;
                    case GdPicture12.DisplayQuality.HighQuality:
                        return ImageViewer.ExternalViewer.DisplayQuality.HighQuality;
                    case GdPicture12.DisplayQuality.Better:
                        return ImageViewer.ExternalViewer.DisplayQuality.Better;
                    case GdPicture12.DisplayQuality.Quality:
                        return ImageViewer.ExternalViewer.DisplayQuality.Quality;
                    case GdPicture12.DisplayQuality.Optimized:
                        return ImageViewer.ExternalViewer.DisplayQuality.Optimized;
                    default:
                        throw new NotSupportedException(gdViewer.DisplayQuality.ToString());
                }
            }
            set
            {
                switch (value)
                {
                    case ImageViewer.ExternalViewer.DisplayQuality.High:
                        gdViewer.DisplayQuality = GdPicture12.DisplayQuality.High;
                        break;
                    case ImageViewer.ExternalViewer.DisplayQuality.HighQuality:
                        gdViewer.DisplayQuality = GdPicture12.DisplayQuality.HighQuality;
                        break;
                    case ImageViewer.ExternalViewer.DisplayQuality.Better:
                        gdViewer.DisplayQuality = GdPicture12.DisplayQuality.Better;
                        break;
                    case ImageViewer.ExternalViewer.DisplayQuality.Quality:
                        gdViewer.DisplayQuality = GdPicture12.DisplayQuality.Quality;
                        break;
                    case ImageViewer.ExternalViewer.DisplayQuality.Optimized:
                        gdViewer.DisplayQuality = GdPicture12.DisplayQuality.Optimized;
                        break;
                    default:
                        throw new NotSupportedException(value.ToString());
                }
            }
        }

        /// <summary>
        /// Area selection corresponds to the library's Area mode, and the application's default
        /// mode is the library's Pan mode. Any unmapped value throws InvalidEnumArgumentException
        /// in either direction.
        /// </summary>
        public override ImageViewer.ExternalViewer.MouseMode MouseMode
        {
            get
            {
                switch (gdViewer.MouseMode)
                {
                    case ViewerMouseMode.Cursor:
                        return ImageViewer.ExternalViewer.MouseMode.Cursor;
                    case ViewerMouseMode.Area:
                        return ImageViewer.ExternalViewer.MouseMode.MouseModeAreaSelection;
                    case ViewerMouseMode.Pan:
                        return ImageViewer.ExternalViewer.MouseMode.MouseModeDefault;
                    case ViewerMouseMode.Magnifier:
                        return ImageViewer.ExternalViewer.MouseMode.MouseModeMagnifier;
                    default:
                        throw new InvalidEnumArgumentException(gdViewer.MouseMode.ToString());
                }
            }
            set
            {
                switch (value)
                {
                    case ImageViewer.ExternalViewer.MouseMode.Cursor:
                        gdViewer.MouseMode = ViewerMouseMode.Cursor;
                        break;
                    case ImageViewer.ExternalViewer.MouseMode.MouseModeAreaSelection:
                        gdViewer.MouseMode = ViewerMouseMode.Area;
                        break;
                    case ImageViewer.ExternalViewer.MouseMode.MouseModeDefault:
                        gdViewer.MouseMode = ViewerMouseMode.Pan;
                        break;
                    case ImageViewer.ExternalViewer.MouseMode.MouseModeMagnifier:
                        gdViewer.MouseMode = ViewerMouseMode.Magnifier;
                        break;
                    default:
                        throw new InvalidEnumArgumentException(value.ToString());
                }
            }
        }

        /// <summary>
        /// Three modes map one-to-one. The designer starts the viewer at None, and gdViewer_Load
        /// later sets Zoom, so a value assigned here before that handler runs is overwritten.
        /// </summary>
        public override ImageViewer.ExternalViewer.MouseWheelMode MouseWheelMode
        {
            get
            {
                switch (gdViewer.MouseWheelMode)
                {
                    case ViewerMouseWheelMode.Scroll:
                        return ImageViewer.ExternalViewer.MouseWheelMode.MouseWheelModeVerticalScroll;
                    case ViewerMouseWheelMode.Zoom:
                        return ImageViewer.ExternalViewer.MouseWheelMode.MouseWheelModeZoom;
                    case ViewerMouseWheelMode.None:
                        return ImageViewer.ExternalViewer.MouseWheelMode.None;
                    default:
                        throw new InvalidEnumArgumentException(gdViewer.MouseWheelMode.ToString());
                }
            }
            set
            {
                switch (value)
                {
                    case ImageViewer.ExternalViewer.MouseWheelMode.MouseWheelModeVerticalScroll:
                        gdViewer.MouseWheelMode = ViewerMouseWheelMode.Scroll;
                        break;
                    case ImageViewer.ExternalViewer.MouseWheelMode.MouseWheelModeZoom:
                        gdViewer.MouseWheelMode = ViewerMouseWheelMode.Zoom;
                        break;
                    case ImageViewer.ExternalViewer.MouseWheelMode.None:
                        gdViewer.MouseWheelMode = ViewerMouseWheelMode.None;
                        break;
                    default:
                        throw new InvalidEnumArgumentException(value.ToString());
                }
            }
        }

        /// <summary>
        /// Initialization amounts to one repaint of the inner viewer; no other state is set up
        /// here.
        /// </summary>
        public override void Initialize()
        {
            gdViewer.Refresh();
        }

        public override void RegisterKey()
        {
            string APIAccessKey = "YOUR_GDPICTURE_API_ACCESS_KEY";
            string DocumentimagingAPIAccessKey = "YOUR_DOCUMENT_IMAGING_API_ACCESS_KEY";
            string EOCRIntelligentCaptureAPIAccessKey = "YOUR_OCR_INTELLIGENT_CAPTURE_API_ACCESS_KEY";
            // Registers the three keys with one fresh LicenseManager, one after another in the
            // order listed.
            GdPicture12.LicenseManager _LicenseManager = new GdPicture12.LicenseManager();
            bool ok = _LicenseManager.RegisterKEY(APIAccessKey);
            ok = _LicenseManager.RegisterKEY(DocumentimagingAPIAccessKey);
            ok = _LicenseManager.RegisterKEY(EOCRIntelligentCaptureAPIAccessKey);
        }

        /// <summary>
        /// The check happens before the step, so zoom can end above 3: at 2.9 the test passes and
        /// one more ZoomIN step is applied from there.
        /// </summary>
        public override void ZoomPlus()
        {
            if (gdViewer.Zoom < 3)
            {
                // Zoom more than 300% has no effect
                gdViewer.ZoomIN();
            }
        }

        public override void ZoomMinus()
        {
            // As with ZoomPlus, the bound is tested before stepping, so one ZoomOUT step taken
            // from just above 0.15 can land below it.
            if (gdViewer.Zoom > 0.15)
            {
                // Zoom less than 15% has no effect
                gdViewer.ZoomOUT();
            }

        }

        /// <summary>
        /// Setting ZoomMode lets the library recompute the zoom factor, so Zoom reads back whatever
        /// value the fit produced.
        /// </summary>
        public override void Fit()
        {
            gdViewer.ZoomMode = ViewerZoomMode.FitInWindow;
        }

        public override void Zoom100()
        {
            gdViewer.ZoomMode = ViewerZoomMode.Zoom100;
        }

        /// <summary>
        /// Passes the rectangle as left, top, width and height in that order; the rectangle is
        /// handed to the library as given.
        /// </summary>
        public override void ZoomArea(Rectangle areaToBeDisplayed)
        {
            gdViewer.ZoomArea(areaToBeDisplayed.Left, areaToBeDisplayed.Top,
                areaToBeDisplayed.Width, areaToBeDisplayed.Height);
        }

        /// <summary>
        /// Same effect as SetZoom with ZoomSetting.Auto, which also selects FitToWidth.
        /// </summary>
        public override void ZoomWidth()
        {
            gdViewer.ZoomMode = ViewerZoomMode.FitToWidth;
        }

        /// <summary>
        /// Auto chooses fit-to-width, AutoFitAccordingToImageSize chooses the library's NoneOrAuto
        /// mode, Actual chooses 100 percent and Fit chooses fit-in-window. Every other setting
        /// reaches the default branch.
        /// </summary>
        public override void SetZoom(AF.Common.ImageViewer.ZoomSetting zoomSetting)
        {
            switch (zoomSetting)
            {
                case AF.Common.ImageViewer.ZoomSetting.Auto:
                    gdViewer.ZoomMode = ViewerZoomMode.FitToWidth;
                    break;
                case AF.Common.ImageViewer.ZoomSetting.AutoFitAccordingToImageSize:
                    gdViewer.ZoomMode = ViewerZoomMode.NoneOrAuto;
                    break;
                case AF.Common.ImageViewer.ZoomSetting.Actual:
                    gdViewer.ZoomMode = ViewerZoomMode.Zoom100;
                    break;
                case AF.Common.ImageViewer.ZoomSetting.Fit:
                    gdViewer.ZoomMode = ViewerZoomMode.FitInWindow;
                    break;
                default:
                    throw new NotSupportedException(zoomSetting.ToString(zoomSetting.ToString()));
            }
        }

        /// <summary>
        /// Rotation is applied by the viewer itself; the BeforeRotation handler hooked in the
        /// constructor has an empty body.
        /// </summary>
        public override void Rotate(RotateFlipType type)
        {
            gdViewer.Rotate(type);
        }

        public override void DisplayPage(int page)
        {
            gdViewer.DisplayPage(page);
        }

        public override void DisplayNextPage()
        {
            gdViewer.DisplayNextPage();
        }

        public override void DisplayPreviousPage()
        {
            gdViewer.DisplayPreviousPage();
        }

        public override void CloseDocument()
        {
            gdViewer.CloseDocument();
        }

        public override void SetRegionColor(int regionId, Color color)
        {
            gdViewer.SetRegionColor(regionId, color);
        }

        /// <summary>
        /// Converts a position among the regions into the region ID that the other region methods
        /// take as their argument.
        /// </summary>
        public override int GetRegionID(int number)
        {
            return gdViewer.GetRegionID(number);
        }

        public override int GetRegionPage(int regionId)
        {
            return gdViewer.GetRegionPage(regionId);
        }

        public override float GetRegionLeft(int regionId)
        {
            return gdViewer.GetRegionLeft(regionId);
        }

        public override float GetRegionTop(int regionId)
        {
            return gdViewer.GetRegionTop(regionId);
        }

        public override float GetRegionWidth(int regionId)
        {
            return gdViewer.GetRegionWidth(regionId);
        }

        public override float GetRegionHeight(int regionId)
        {
            return gdViewer.GetRegionHeight(regionId);
        }

        /// <summary>
        /// Fills all four reference arguments with the library's values; the values passed in are
        /// not used by this wrapper.
        /// </summary>
        public override void GetDisplayedArea(ref int x, ref int y, ref int w, ref int h)
        {
            gdViewer.GetDisplayedArea(ref x, ref y, ref w, ref h);
        }

        public override void Refresh()
        {
            gdViewer.Refresh();
        }

        public override void Redraw()
        {
            gdViewer.Redraw();
        }

        /// <summary>
        /// The same conversion is used by DrawLine, DrawTextbox and RectangleOnImageToScreen to
        /// place overlays on screen.
        /// </summary>
        public override void CoordDocumentToViewer(int docX, int docY, ref int viewerX, ref int viewerY)
        {
             gdViewer.CoordDocumentToViewer(docX, docY, ref viewerX, ref viewerY);
        }

        public override void CoordViewerToDocument(int viewerX, int viewerY, ref int docX, ref int docY)
        {
             gdViewer.CoordViewerToDocument(viewerX, viewerY, ref docX, ref docY);
        }

        public override string PdfGetPageText()
        {
            return gdViewer.PdfGetPageText();
        }

        /// <summary>
        /// A null bitmap is only an error when the library's last status is not OK. In that case
        /// the status name becomes the message of an OperationCanceledException; a null with status
        /// OK is returned to the caller as null.
        /// </summary>
        public override Bitmap GetPageThumbnailAsBitmap(int width, int height, int page, Color color)
        {
            Bitmap bitmapToReturn = gdViewer.GetPageThumbnailAsBitmap(width, height, page, color);
            if (bitmapToReturn == null)
            {
                GdPictureStatus status = gdViewer.GetStat();
                if (status != GdPictureStatus.OK)
                    throw new OperationCanceledException(status.ToString());
            }
            return bitmapToReturn;
        }

        public override void RemoveAllRegions()
        {
            gdViewer.RemoveAllRegions();
        }

        public override void RemoveRegionByName(string name)
        {
            gdViewer.RemoveRegionByName(name);
        }

        /// <summary>
        /// The mix mode passes through MixModeMapping before the library is called, so any mode
        /// other than Clear throws and no region is added.
        /// </summary>
        public override int AddRegion(string name, int left, int top, int width, int height, ImageViewer.ExternalViewer.ForegroundMixMode mixmode, Color color)
        {
            return gdViewer.AddRegion(name, left, top, width, height, MixModeMapping(mixmode), color);
        }

        /// <summary>
        /// Same as AddRegion, but the position and size are in inches; the same mix-mode
        /// restriction applies.
        /// </summary>
        public override int AddRegionInches(string name, float left, float top, float width, float height, ImageViewer.ExternalViewer.ForegroundMixMode mixmode, Color color)
        {
            return gdViewer.AddRegionInches(name, left, top, width, height, MixModeMapping(mixmode), color);
        }

        public override string GetRegionName(int id)
        {
            return gdViewer.GetRegionName(id);
        }

        public override bool SetRegionName(int id, string name)
        {
            return gdViewer.SetRegionName(id, name);
        }

        public override bool SetRegionPage(int id, int page)
        {
            return gdViewer.SetRegionPage(id, page);
        }

        public override int GetMouseLeftInDocument()
        {
            return gdViewer.GetMouseLeftInDocument();
        }

        public override int GetMouseTopInDocument()
        {
            return gdViewer.GetMouseTopInDocument();
        }

        public override void ClearRect()
        {
            gdViewer.ClearRect();
        }

        /// <summary>
        /// Reports the rubber-band rectangle drawn by the user, converted into document coordinates
        /// through the reference arguments.
        /// </summary>
        public override void GetRectCoordinatesOnDocument(ref int left, ref int top, ref int width, ref int height)
        {
            gdViewer.GetRectCoordinatesOnDocument(ref left, ref top, ref width, ref height);
        }

        public override int GetVScrollBarPosition()
        {
            return gdViewer.GetVScrollBarPosition();
        }

        public override int GetVScrollBarMaxPosition()
        {
            return gdViewer.GetVScrollBarMaxPosition();
        }

        public override void SetVScrollBarPosition(int position)
        {
            gdViewer.SetVScrollBarPosition(position);
        }

        /// <summary>
        /// Asks about the document currently in the viewer, not about a file path; DrawLine calls
        /// it once for every rectangle.
        /// </summary>
        public override bool IsPdfFile()
        {
            return gdViewer.GetDocumentType() == DocumentType.PDFDocument;
        }

        /// <summary>
        /// The library status is mapped before it is returned, so a status with no case in
        /// StatusMapping throws InvalidEnumArgumentException instead of producing a value.
        /// </summary>
        public override ImageStatus DisplayFromFile(string filePath)
        {
            GdPictureStatus status = gdViewer.DisplayFromFile(filePath);
            ImageStatus statusToReturn = StatusMapping(status);
            return statusToReturn;
        }

        /// <summary>
        /// Normalizes every page of a PDF and overwrites the same file with the result. Any
        /// exception is logged and swallowed, so the caller gets no signal that the call failed.
        /// </summary>
        public void NormalizePages(string filePath)
        {
            try
            {
                GdPicturePDF pdf = new GdPicturePDF();

                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();

                // The file is read from the same path that SaveToFile writes back to further down.
                GdPictureStatus loadresult = pdf.LoadFromFile(filePath, true);
                // PDF pages are counted from 1 here, so the loop runs 1 to GetPageCount inclusive;
                // GetPageCount is called again on every iteration.
                for (int i = 1; i <= pdf.GetPageCount(); i++)
                {
                    loadresult = pdf.SelectPage(i);
                    // NormalizePage acts on the page chosen by the SelectPage call just before it,
                    // so the two calls must stay in this order.
                    loadresult = pdf.NormalizePage();
                }
                pdf.SaveToFile(filePath);
                sw.Stop();
                // Logs only the elapsed milliseconds for the load, the normalization and the save.
                _log.DebugFormat("{0}ms", sw.ElapsedMilliseconds);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public override double PdfGetPageHeight()
        {
            return gdViewer.PdfGetPageHeight();
        }

        public override double PdfGetPageWidth()
        {
            return gdViewer.PdfGetPageWidth();
        }

        /// <summary>
        /// Draws one line per rectangle, each running from the rectangle's top-left corner to its
        /// bottom-right corner. A PDF rectangle with non-zero width and height is drawn straight
        /// onto the viewer's Graphics. Every other rectangle is drawn into the cached TIFF image of
        /// filePath, which is shown in the viewer once after the loop.
        /// </summary>
        public override void DrawLine(List<Rectangle> lines, string filePath, Linie line, bool clearExistingArrows)
        {
            try
            {
                // Set before the viewer's document is replaced at the end, so the page change this
                // causes does not reach PageDisplayed subscribers.
                _noEvent = true;

                // Throwing away the cached image drops all lines drawn by earlier calls; the next
                // TIFF-branch draw reloads the file fresh.
                if (clearExistingArrows && pic != null)
                {
                    pic.ReleaseGdPictureImage(picID);
                    picID = 0;
                }
                // Created on first use and then kept for later calls, because picID refers to an
                // image owned by this instance.
                if (pic == null)
                    pic = new GdPictureImaging();
                int id = 0;
                bool display = false;
                foreach (Rectangle rectangle in lines)
                {
                    int viewerX = 0;
                    int viewerY = 0;
                    // Computed for every rectangle, but only the PDF branch uses viewerX and
                    // viewerY.
                    gdViewer.CoordDocumentToViewer(rectangle.X, rectangle.Y, ref viewerX, ref viewerY);
                    // Both the document type and the size are tested per rectangle. In a PDF a
                    // rectangle with Width or Height zero, such as a purely horizontal line, falls
                    // to the TIFF branch.
                    if (IsPdfFile() && rectangle.Width != 0 && rectangle.Height != 0)
                    {
                        // The scratch image is exactly the rectangle's size, so a line from (0,0)
                        // to (Width,Height) runs corner to corner. For a 50 by 30 rectangle that
                        // is (0,0) to (50,30).
                        id = pic.CreateNewGdPictureImage(rectangle.Width, rectangle.Height, PixelFormat.Format16bppRgb565, Color.White);
                        if (line.Arrow)
                            pic.DrawLineArrow(id, 0, 0, rectangle.Width, rectangle.Height, line.Thickness, line.Color, false);
                        else
                            pic.DrawLine(id, 0, 0, rectangle.Width, rectangle.Height, line.Thickness, line.Color, false);
                        // Paints onto the viewer's Graphics at the viewer position of the
                        // rectangle's top-left corner. The source area is 3 pixels larger than the
                        // destination in each direction; a 50 by 30 rectangle reads 53 by 33 and
                        // draws it into 50 by 30.
                        pic.DrawGdPictureImageRectOnGraphics(id, gdViewer.Graphics, viewerX, viewerY,
                                                             rectangle.Width, rectangle.Height, 0, 0, rectangle.Width + 3, rectangle.Height + 3,
                                                             InterpolationMode.HighQualityBicubic);
                        gdViewer.Refresh();
                        // The scratch image is released right after painting; only picID outlives
                        // the loop.
                        pic.ReleaseGdPictureImage(id);
                    }
                    else
                    {
                        // The file is loaded only once per path and reused, so several rectangles and
                        // calls for the same file draw onto the same image.
                        if (picID != 0 && picPath != filePath)
                        {
                            // A different file invalidates the cached image, so it is released
                            // before the new path is loaded.
                            pic.ReleaseGdPictureImage(picID);
                            picID = 0;
                        }
                        if (picID == 0)
                        {
                            // Loads the file as a multipage image and records its path, so later
                            // rectangles and later calls with the same path draw onto this same
                            // image.
                            picID = pic.TiffCreateMultiPageFromFile(filePath);
                            picPath = filePath;
                        }
                        // Every rectangle in the list is drawn on line.Page, because this
                        // selection is repeated with the same page for each rectangle.
                        pic.TiffSelectPage(picID, line.Page);
                        // Here coordinates are document pixels: rectangle (10,20,100,0) draws from
                        // (10,20) to (110,20), a horizontal line.
                        if (line.Arrow)
                            pic.DrawLineArrow(picID, rectangle.X, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height, line.Thickness, line.Color, false);
                        else
                            pic.DrawLine(picID, rectangle.X, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height, line.Thickness, line.Color, false);
                        // Set only by the TIFF branch, so a list made only of PDF rectangles never
                        // replaces the displayed document.
                        display = true;
                    }
                }
                // Shows the cached image once, after all rectangles have been drawn, instead of
                // redisplaying it for each one.
                if (display)
                    gdViewer.DisplayFromGdPictureImage(picID);

                _noEvent = false;
            }
            catch (Exception ex)
            {
                // Logged and then rethrown unchanged, so callers still see the failure; the
                // finally block still clears _noEvent.
                _log.Error(ex);
                throw;
            }
            finally
            {
                _noEvent = false;
            }
        }

        /// <summary>
        /// Draws text into an off-screen image sized from the character count and stretches it onto
        /// the viewer's Graphics, just right of the region. The height is 1.8 times the region's
        /// on-screen height, and the box is centered vertically on the region.
        /// </summary>
        public override void DrawTextbox(string text, Rectangle region)
        {
            try
            {
                // Init all values you need
                int viewerX = 0;
                int viewerTop = 0;
                int viewerBottom = 0;
                // The width assumes roughly 17 pixels per character plus a 10 pixel margin; "ABC"
                // gives 3 * 17 + 10 = 61.
                int textsize = text.Length * 17 + 10;
                // Fixed height of the off-screen text area, matched to the 20 pixel font.
                int sizeY = 38;
                float fontsizePixel = 20;
                int H = 0;
                int W = 0;

                // get the upper and lower right corners of the region
                gdViewer.CoordDocumentToViewer(region.Left + region.Width, region.Top, ref viewerX, ref viewerTop);
                // Both conversions use the region's right edge, so viewerX holds the same value
                // after each call, and only the two Y values differ.
                gdViewer.CoordDocumentToViewer(region.Left + region.Width, region.Top + region.Height,
                    ref viewerX, ref viewerBottom);

                // calculate height and width of the textbox
                double factor = (double)textsize / sizeY;             // Ratio of width and height
                // With a region 50 viewer pixels high, H = 90; for "ABC" the ratio 61/38 is about
                // 1.605, so W = (int)(1.605 * 90) = 144.
                H = (int)((viewerBottom - viewerTop) * 1.8);
                W = (int)(factor * H);

                // move Top up by 40% of the region height
                viewerTop = (int)(viewerTop - (viewerBottom - viewerTop) * 0.4);

                // A local GdPictureImaging distinct from the field, so the cached DrawLine image
                // is not touched.
                GdPictureImaging pic = new GdPictureImaging();
                // Allocated 5 pixels larger than the text area in each direction around the text
                // drawn at offset (1,1).
                int textbox = pic.CreateNewGdPictureImage(textsize + 5, sizeY + 5, PixelFormat.Format32bppRgb, Color.White);

                // The bold style is cast from the System.Drawing enum to the GdPicture12 enum by
                // numeric value, so it only keeps its meaning while the two enums give bold the
                // same number.
                pic.DrawTextBox(textbox, text, 1, 1, textsize, sizeY, fontsizePixel, TextAlignment.textAlignLeft,
                                          (GdPicture12.FontStyle)System.Drawing.FontStyle.Bold,
                                          Color.Black, "Courier New", true, true);
                // Stretches a (textsize + 3) by (sizeY + 3) source area into W by H, so the text
                // scales with the region's on-screen height whatever the text's pixel size.
                pic.DrawGdPictureImageRectOnGraphics(textbox, gdViewer.Graphics, viewerX, viewerTop, W, H, 0, 0, textsize + 3, sizeY + 3,
                                          InterpolationMode.HighQualityBicubic);

                gdViewer.Refresh();
                // Released after the Refresh call; the text stays visible only as pixels already
                // painted onto the viewer.
                pic.ReleaseGdPictureImage(textbox);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds a JPEG-compressed multipage TIFF at filename from the first pageCount bitmaps.
        /// bmps must hold at least pageCount items, and at least one even when pageCount is zero,
        /// because bmps[0] is always read.
        /// </summary>
        public override void CreateDummyFile(List<Bitmap> bmps, int pageCount, string filename, int dpi = 96)
        {
            GdPictureImaging pic = new GdPictureImaging();
            List<int> ids = new List<int>();

            int first = pic.CreateGdPictureImageFromBitmap(bmps[0]);
            // Only the first image receives the dpi value; the remaining pages keep whatever
            // resolution their bitmap carried.
            pic.SetHorizontalResolution(first, dpi);
            pic.SetVerticalResolution(first, dpi);

            ids.Add(first);
            for (int i = 1; i < pageCount; i++)
            {
                int id = pic.CreateGdPictureImageFromBitmap(bmps[i]);
                ids.Add(id);
            }
            for (int i = 0; i < pageCount; i++)
            {
                if (i == 0)
                    pic.TiffSaveAsMultiPageFile(ids[i], filename, TiffCompression.TiffCompressionJPEG);

                else
                    pic.TiffAddToMultiPageFile(first, ids[i]);
            }

            // Closing finishes the file through the same first-image handle used to start it; the
            // images are only released after that.
            pic.TiffCloseMultiPageFile(first);

            // Releases every image created above, the first one included, since it was added to
            // ids as well.
            for (int i = 0; i < pageCount; i++)
            {
                pic.ReleaseGdPictureImage(ids[i]);
            }
        }

        /// <summary>
        /// Equivalent to setting EnableMenu; the items removed in gdViewer_Load stay removed either
        /// way.
        /// </summary>
        public override void ActivateContextMenu(bool activate)
        {
            gdViewer.EnableMenu = activate;
        }

        public event PageDisplayedEventHandler PageDisplayed;

        /// <summary>
        /// Events arriving while DrawLine holds _noEvent are dropped, not queued, so subscribers do
        /// not see them later.
        /// </summary>
        private void OnPageDisplayed()
        {
            if (_noEvent) return;
            if (PageDisplayed != null)
            {
                EventArgs ea = new EventArgs();
                PageDisplayed(this, ea);
            }
        }

        /// <summary>
        /// Raises this control's own MouseMove for input on the docked viewer, so subscribers to
        /// ViewerV12 see mouse activity even though the child control receives it.
        /// </summary>
        private void gdViewer_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        private void gdViewer_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        private void gdViewer_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        /// <summary>
        /// Key events are forwarded the same way, so key handlers attached to this control fire for
        /// input on the viewer.
        /// </summary>
        private void gdViewer_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void gdViewer_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        /// <summary>
        /// The library's parameterless page notification is turned into the standard sender and
        /// EventArgs form here.
        /// </summary>
        private void gdViewer_PageDisplayed()
        {
            OnPageDisplayed();
        }

        public event PolygonSelectionEventHandler PolygonSelection;

        private void OnPolygonSelection(List<PointF> Message)
        {
            if (PolygonSelection != null)
            {
                // The list is passed on as given, not copied, so handlers see the caller's own
                // list instance.
                PolygonSelectionEventArgs ea = new PolygonSelectionEventArgs();
                ea.Message = Message;
                PolygonSelection(this, ea);
            }
        }

        /// <summary>
        /// Hooked up in InitializeComponent and run when the viewer loads. It overrides the
        /// designer's KeepDocumentPosition and wheel settings, removes eleven context-menu items,
        /// and gives fifteen others German captions.
        /// </summary>
        private void gdViewer_Load(object sender, EventArgs e)
        {
            gdViewer.KeepDocumentPosition = true;
            gdViewer.MouseWheelMode = GdPicture12.ViewerMouseWheelMode.Zoom;
            // Items are removed by casting the library's menu enum to int, the form that
            // RemoveItemMenu takes.
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.PrintDocument);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.RemoveText);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.TotalAreaZoomOutputQuality);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.CropView);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.SetLicenseKey);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.StampImage);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.Annotations);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.RemoveVisibleRegions);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.PdfProperties);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.PdfLinks);
            gdViewer.RemoveItemMenu((int)GdPicture12.ViewerMenuItem.PdfFormFields);

            // The captions are fixed German strings, so this menu does not follow any other UI
            // language setting.
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.PageSelection, "Seitenauswahl");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.FirstPage, "Erste Seite");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.PrevPage, "Vorherige Seite");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.NextPage, "Nächste Seite");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.LastPage, "Letzte Seite");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.PageRotation, "Rotation");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.RotateRight, "Rotiere um 90°");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.Flip, "Rotiere um 180°");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.RotateLeft, "Rotiere um 270°");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.ShowScrollbar, "Scrollbalken anzeigen");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.CopyVisibleAreaToClipboard, "In Zwischenablage kopieren");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.ZoomIn, "Zoom +");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.ZoomOut, "Zoom -");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.FitToWidth, "An Bildbreite anpassen");
            gdViewer.SetItemMenuCaption((int)GdPicture12.ViewerMenuItem.FitToHeight, "An Bildhöhe anpassen");
        }

        /// <summary>
        /// Translates a GdPicture status to the application's ImageStatus. Each numeric case ties a
        /// library code to a member of ImageStatus by value, so renumbering the library enum changes the
        /// mapping without any error. Any status not listed throws.
        /// </summary>
        private ImageStatus StatusMapping(GdPictureStatus status)
        {
            switch (status)
            {
                // Named members and cast numbers are mixed in one switch; should a named member
                // and a cast number ever share a value, the duplicate case label would stop the
                // code from compiling.
                case GdPictureStatus.Aborted:
                    return ImageViewer.ExternalViewer.ImageStatus.Aborted;
                case GdPictureStatus.AccessDenied:
                    return ImageViewer.ExternalViewer.ImageStatus.AccessDenied;
                case (GdPictureStatus)32:
                    return ImageViewer.ExternalViewer.ImageStatus.BadTwainState;
                case (GdPictureStatus)1100:
                    return ImageViewer.ExternalViewer.ImageStatus.Barcode1DReaderPluginNotLoaded;
                case (GdPictureStatus)1101:
                    return ImageViewer.ExternalViewer.ImageStatus.Barcode1DReaderUnknownError;
                case (GdPictureStatus)1019:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeBarcodeLengthMustBe12;
                case (GdPictureStatus)1023:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeBarcodeLengthMustBe2;
                case (GdPictureStatus)1024:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeBarcodeLengthMustBe5;
                case (GdPictureStatus)1018:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeBarcodeLengthMustBe5or6or9or11;
                case (GdPictureStatus)1020:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeBarcodeLengthMustBe8or12;
                case (GdPictureStatus)1021:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeBarcodeMustBinaryChar;
                case (GdPictureStatus)1006:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeCanNotDetermineStart;
                case (GdPictureStatus)1009:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeCouldNotInsertStart;
                case (GdPictureStatus)1200:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeDataMatrixReaderPluginNotLoaded;
                case (GdPictureStatus)1201:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeDataMatrixReaderUnknownError;
                case (GdPictureStatus)1022:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeIllegalUPCA;
                case (GdPictureStatus)1011:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeInvalidData;
                case (GdPictureStatus)1012:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeInvalidDestinationSize;
                case (GdPictureStatus)1001:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeInvalidLength;
                case (GdPictureStatus)1013:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeInvalidManufacturerCode;
                case (GdPictureStatus)1002:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeInvalidStart;
                case (GdPictureStatus)1003:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeInvalidStop;
                case (GdPictureStatus)1026:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeLengthMustBe11or12;
                case (GdPictureStatus)1025:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeLengthMustBe12or13;
                case (GdPictureStatus)1004:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeLengthMustBe13or14;
                case (GdPictureStatus)1014:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeLengthMustBe7or8;
                case (GdPictureStatus)1015:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeLengthMustBeMultipleOf2;
                case (GdPictureStatus)1017:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeMustStartWith49;
                case (GdPictureStatus)1016:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeMustStartWith978orBadLength;
                case (GdPictureStatus)1010:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeNoEncodingValueFound;
                case (GdPictureStatus)1008:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeNoStartInCurrentCodeSet;
                case (GdPictureStatus)1005:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeNotNumeric;
                case (GdPictureStatus)1400:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodePDF417ReaderPluginNotLoaded;
                case (GdPictureStatus)1300:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeQRCodeReaderPluginNotLoaded;
                case (GdPictureStatus)1007:
                    return ImageViewer.ExternalViewer.ImageStatus.BarcodeUnknownStartType;
                case (GdPictureStatus)41:
                    return ImageViewer.ExternalViewer.ImageStatus.CanNotCreateFile;
                case (GdPictureStatus)901:
                    return ImageViewer.ExternalViewer.ImageStatus.CertificateWrongFormat;
                case (GdPictureStatus)900:
                    return ImageViewer.ExternalViewer.ImageStatus.CertificateWrongPassword;
                case (GdPictureStatus)902:
                    return ImageViewer.ExternalViewer.ImageStatus.CertificateWrongPrivateKey;
                case (GdPictureStatus)4000:
                    return ImageViewer.ExternalViewer.ImageStatus.DocumentAnalyzerDllRequired;
                case (GdPictureStatus)2000:
                    return ImageViewer.ExternalViewer.ImageStatus.EncryptionSchemeNotSupported;
                case GdPictureStatus.FileNotFound:
                    return ImageViewer.ExternalViewer.ImageStatus.FileNotFound;
                case GdPictureStatus.FontFamilyNotFound:
                    return ImageViewer.ExternalViewer.ImageStatus.FontFamilyNotFound;
                case GdPictureStatus.FontStyleNotFound:
                    return ImageViewer.ExternalViewer.ImageStatus.FontStyleNotFound;
                case GdPictureStatus.GdiplusNotInitialized:
                    return ImageViewer.ExternalViewer.ImageStatus.GdiplusNotInitialized;
                case GdPictureStatus.GenericError:
                    return ImageViewer.ExternalViewer.ImageStatus.GenericError;
                case GdPictureStatus.InsufficientBuffer:
                    return ImageViewer.ExternalViewer.ImageStatus.InsufficientBuffer;
                case (GdPictureStatus)101:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetConnectError;
                case (GdPictureStatus)300:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetFtpGetFileError;
                case (GdPictureStatus)301:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetFtpWriteFileError;
                case (GdPictureStatus)107:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetHTTPWriteFileError;
                case (GdPictureStatus)105:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetHttpInvalidFileLength;
                case (GdPictureStatus)102:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetHttpOpenRequestError;
                case (GdPictureStatus)103:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetHttpQueryError;
                case (GdPictureStatus)104:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetHttpSendRequestError;
                case (GdPictureStatus)106:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetHttpTransferError;
                case (GdPictureStatus)100:
                    return ImageViewer.ExternalViewer.ImageStatus.InternetOpenError;
                case (GdPictureStatus)50:
                    return ImageViewer.ExternalViewer.ImageStatus.InvalidBarCode;
                case (GdPictureStatus)9999:
                    return ImageViewer.ExternalViewer.ImageStatus.InvalidLicense;
                case (GdPictureStatus)63:
                    return ImageViewer.ExternalViewer.ImageStatus.InvalidPDFHandle;
                case GdPictureStatus.InvalidParameter:
                    return ImageViewer.ExternalViewer.ImageStatus.InvalidParameter;
                case (GdPictureStatus)3000:
                    return ImageViewer.ExternalViewer.ImageStatus.JBIG2PluginNotLoaded;
                case GdPictureStatus.NotImplemented:
                    return ImageViewer.ExternalViewer.ImageStatus.NotImplemented;
                case (GdPictureStatus)61:
                    return ImageViewer.ExternalViewer.ImageStatus.NotIndexedPixelFormat;
                case GdPictureStatus.NotTrueTypeFont:
                    return ImageViewer.ExternalViewer.ImageStatus.NotTrueTypeFont;
                case (GdPictureStatus)801:
                    return ImageViewer.ExternalViewer.ImageStatus.OCRDictionaryNotFound;
                case (GdPictureStatus)800:
                    return ImageViewer.ExternalViewer.ImageStatus.OCRTesseractDllRequired;
                case (GdPictureStatus)802:
                    return ImageViewer.ExternalViewer.ImageStatus.OCRUnhandledException;
                case GdPictureStatus.OK:
                    return ImageViewer.ExternalViewer.ImageStatus.OK;
                case GdPictureStatus.ObjectBusy:
                    return ImageViewer.ExternalViewer.ImageStatus.ObjectBusy;
                case GdPictureStatus.OutOfMemory:
                    return ImageViewer.ExternalViewer.ImageStatus.OutOfMemory;
                case (GdPictureStatus)503:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfBadPassword;
                case (GdPictureStatus)501:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfCanNotBeDecrypted;
                case (GdPictureStatus)504:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfCanNotOpenFile;
                case (GdPictureStatus)500:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfDocumentMustBeUnencrypted;
                case (GdPictureStatus)507:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfErrorAddingImage;
                case (GdPictureStatus)506:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfGenericError;
                case (GdPictureStatus)512:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfInvalidContent;
                case (GdPictureStatus)502:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfPasswordNeeded;
                case (GdPictureStatus)505:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfRenderingPageError;
                case (GdPictureStatus)511:
                    return ImageViewer.ExternalViewer.ImageStatus.PdfUnsupportedInPdfA;
                case (GdPictureStatus)24:
                    return ImageViewer.ExternalViewer.ImageStatus.PrintingException;
                case GdPictureStatus.ProfileNotFound:
                    return ImageViewer.ExternalViewer.ImageStatus.ProfileNotFound;
                case GdPictureStatus.PropertyNotFound:
                    return ImageViewer.ExternalViewer.ImageStatus.PropertyNotFound;
                case GdPictureStatus.PropertyNotSupported:
                    return ImageViewer.ExternalViewer.ImageStatus.PropertyNotSupported;
                case (GdPictureStatus)23:
                    return ImageViewer.ExternalViewer.ImageStatus.TemplateNotFound;
                case (GdPictureStatus)30:
                    return ImageViewer.ExternalViewer.ImageStatus.TwainError;
                case (GdPictureStatus)36:
                    return ImageViewer.ExternalViewer.ImageStatus.TwainInvalidTransferMode;
                case (GdPictureStatus)33:
                    return ImageViewer.ExternalViewer.ImageStatus.TwainTransferCanceled;
                case (GdPictureStatus)34:
                    return ImageViewer.ExternalViewer.ImageStatus.TwainTransferError;
                case GdPictureStatus.UnknownImageFormat:
                    return ImageViewer.ExternalViewer.ImageStatus.UnknownImageFormat;
                case GdPictureStatus.UnsupportedGdiplusVersion:
                    return ImageViewer.ExternalViewer.ImageStatus.UnsupportedGdiplusVersion;
                case (GdPictureStatus)22:
                    return ImageViewer.ExternalViewer.ImageStatus.UnsupportedImageFormat;
                case (GdPictureStatus)62:
                    return ImageViewer.ExternalViewer.ImageStatus.UnsupportedPixelFormat;
                case GdPictureStatus.ValueOverflow:
                    return ImageViewer.ExternalViewer.ImageStatus.ValueOverflow;
                case (GdPictureStatus)20000:
                    return ImageViewer.ExternalViewer.ImageStatus.WIAGenericError;
                case GdPictureStatus.Win32Error:
                    return ImageViewer.ExternalViewer.ImageStatus.Win32Error;
                case (GdPictureStatus)31:
                    return ImageViewer.ExternalViewer.ImageStatus.WrongGdTwainVersion;
                case GdPictureStatus.WrongState:
                    return ImageViewer.ExternalViewer.ImageStatus.WrongState;
                default:
                    throw new InvalidEnumArgumentException(status.ToString());
            }
        }

        /// <summary>
        /// Only Clear has a counterpart; every other mode throws InvalidEnumArgumentException,
        /// which is how AddRegion and AddRegionInches reject it.
        /// </summary>
        private GdPicture12.ForegroundMixMode MixModeMapping(ImageViewer.ExternalViewer.ForegroundMixMode mode)
        {
             switch (mode)
            {
                case ImageViewer.ExternalViewer.ForegroundMixMode.Clear:
                    return GdPicture12.ForegroundMixMode.Clear;
                default:
                    throw new InvalidEnumArgumentException(mode.ToString());
            }
        }

        /// <summary>
        /// Converts a screen rectangle to document coordinates by mapping it to the viewer's client
        /// area, then converting the top-left and bottom-right corners separately. The size is the
        /// difference between the two converted corners, so it follows the current zoom and scroll.
        /// </summary>
        public override Rectangle ScreenToRectangleOnImage(Rectangle region)
        {
            Rectangle regionToClient = gdViewer.RectangleToClient(region);
            int viewerLeft =0;
            int viewerTop=0;
            // Right and Bottom of a Rectangle are Left + Width and Top + Height, so the far corner
            // converted is just outside the last pixel.
            gdViewer.CoordViewerToDocument(regionToClient.Left, regionToClient.Top, ref viewerLeft, ref viewerTop);
            int viewerRight = 0;
            int viewerBottom=0;
            gdViewer.CoordViewerToDocument(regionToClient.Right, regionToClient.Bottom, ref viewerRight, ref viewerBottom);
            Rectangle regionImage = new Rectangle(viewerLeft, viewerTop, viewerRight-viewerLeft, viewerBottom - viewerTop);

            return regionImage;
        }

        public override Bitmap GetRegionAsBitmap(Rectangle region)
        {
            // Copies the region through the system clipboard, so whatever the clipboard held
            // before is replaced and then cleared. Clipboard access needs an STA thread.
            gdViewer.CopyRegionToClipboard(region.Left, region.Top, region.Width, region.Height);
            // Clipboard.GetImage returns null when no image is on the clipboard, and the cast
            // passes that null through to the caller.
            Bitmap bmp = (Bitmap)Clipboard.GetImage();
            Clipboard.Clear();
            return bmp;
        }

        /// <summary>
        /// Inverse of ScreenToRectangleOnImage: both document corners are converted to viewer
        /// coordinates, and the rebuilt rectangle is then mapped to screen coordinates.
        /// </summary>
        public override Rectangle RectangleOnImageToScreen(Rectangle regionInPixel)
        {
            Rectangle region = regionInPixel;
            int viewerLeft = 0;
            int viewerTop = 0;
            gdViewer.CoordDocumentToViewer(region.Left, region.Top, ref viewerLeft, ref viewerTop);
            int viewerRight = 0;
            int viewerBottom = 0;
            gdViewer.CoordDocumentToViewer(region.Right, region.Bottom, ref viewerRight, ref viewerBottom);
            Rectangle regionImage = new Rectangle(viewerLeft, viewerTop, viewerRight - viewerLeft, viewerBottom - viewerTop);
            return gdViewer.RectangleToScreen(regionImage);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // gdViewer is not handled here; the ViewerDisposed handler hooked in the constructor
            // takes care of it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gdViewer = new GdPicture12.GdViewer();
            this.SuspendLayout();
            // 
            // gdViewer
            // 
            this.gdViewer.AllowDropFile = false;
            this.gdViewer.AnimateGIF = false;
            this.gdViewer.BackColor = System.Drawing.Color.Gray;
            this.gdViewer.BackgroundImage = null;
            this.gdViewer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.gdViewer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.gdViewer.ContinuousViewMode = true;
            this.gdViewer.Cursor = System.Windows.Forms.Cursors.Default;
            this.gdViewer.DisplayQuality = GdPicture12.DisplayQuality.HighQuality;
            this.gdViewer.DisplayQualityAuto = false;
            this.gdViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gdViewer.DocumentAlignment = GdPicture12.ViewerDocumentAlignment.MiddleCenter;
            this.gdViewer.DocumentPosition = GdPicture12.ViewerDocumentPosition.MiddleCenter;
            this.gdViewer.EnabledProgressBar = true;
            this.gdViewer.EnableMenu = true;
            this.gdViewer.EnableMouseWheel = true;
            this.gdViewer.ForceScrollBars = true;
            this.gdViewer.ForceTemporaryModeForImage = false;
            this.gdViewer.ForceTemporaryModeForPDF = false;
            this.gdViewer.ForeColor = System.Drawing.Color.Black;
            this.gdViewer.Gamma = 1F;
            this.gdViewer.HQAnnotationRendering = false;
            this.gdViewer.IgnoreDocumentResolution = true;
            this.gdViewer.KeepDocumentPosition = false;
            this.gdViewer.Location = new System.Drawing.Point(0, 0);
            this.gdViewer.LockViewer = false;
            this.gdViewer.MagnifierHeight = 90;
            this.gdViewer.MagnifierWidth = 160;
            this.gdViewer.MagnifierZoomX = 2F;
            this.gdViewer.MagnifierZoomY = 2F;
            this.gdViewer.MouseButtonForMouseMode = GdPicture12.MouseButton.Left;
            this.gdViewer.MouseMode = GdPicture12.ViewerMouseMode.Cursor;
            this.gdViewer.MouseWheelMode = GdPicture12.ViewerMouseWheelMode.None;
            this.gdViewer.Name = "gdViewer";
            this.gdViewer.OptimizeDrawingSpeed = false;
            this.gdViewer.PdfDisplayFormField = false;
            this.gdViewer.PdfEnableFileLinks = true;
            this.gdViewer.PdfEnableLinks = false;
            this.gdViewer.PdfShowDialogForPassword = false;
            this.gdViewer.RectBorderColor = System.Drawing.Color.Black;
            this.gdViewer.RectBorderSize = 1;
            this.gdViewer.RectIsEditable = false;
            this.gdViewer.RegionsAreEditable = false;
            this.gdViewer.ScrollBars = true;
            this.gdViewer.ScrollLargeChange = ((short)(50));
            this.gdViewer.ScrollSmallChange = ((short)(1));
            this.gdViewer.SilentMode = true;
            this.gdViewer.Size = new System.Drawing.Size(250, 167);
            this.gdViewer.TabIndex = 7;
            this.gdViewer.Zoom = 0.001D;
            this.gdViewer.ZoomCenterAtMousePosition = true;
            this.gdViewer.ZoomMode = GdPicture12.ViewerZoomMode.FitInWindow;
            this.gdViewer.ZoomStep = 25;
            this.gdViewer.Load += new System.EventHandler(this.gdViewer_Load);
            // 
            // ViewerV12
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gdViewer);
            this.Name = "ViewerV12";
            this.Size = new System.Drawing.Size(250, 167);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
