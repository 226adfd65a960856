/*
 * Wraps a GdPicture GdViewer control behind the ExternalViewer contract, so callers can page,
 * zoom, rotate, mark regions and convert coordinates without touching the library directly. The
 * constructor builds the hosted control and forwards its mouse, key, page and rotation events to
 * this control. Rotations are tracked per page in ChangedPages, which DisplayFromFile empties and
 * HasChanges reads. Enum properties translate in both directions between the contract's enums and
 * the library's, and throw for any value that has no counterpart. DrawLine and DrawTextbox paint
 * overlays through GdPictureImaging, and DrawLine raises _noEvent while it runs so that
 * PageDisplayed is not forwarded.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using GdPicture;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.ComponentModel;
using valreza.AF.Common.ImageViewer;
using valreza.ImageViewer.ExternalViewer;
using DisplayQuality = valreza.ImageViewer.ExternalViewer.DisplayQuality;
using ForegroundMixMode = valreza.ImageViewer.ExternalViewer.ForegroundMixMode;

namespace valreza.ImageViewer.V8
{
	/// <summary>
	/// Hosts gdViewer docked to fill the whole control; most members below pass straight through to
	/// it.
	/// </summary>
	public class ViewerV8 : ExternalViewer.ExternalViewer
	{
		/// <summary>
		/// The designer container is disposed only on explicit disposal, but gdViewer is disposed
		/// on any call unless it is already disposing or disposed; the base class then finishes the
		/// work.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			if (gdViewer != null && !gdViewer.Disposing && !gdViewer.IsDisposed)
				gdViewer.Dispose();
			base.Dispose(disposing);
		}

        private static readonly ILog _log = LogManager.GetLogger(typeof(ViewerV8));
        /// <summary>
        /// Imaging helper that DrawLine creates on first use and keeps across calls, so the TIFF
        /// held in picID can receive more lines later; DrawTextbox and CreateDummyFile use their
        /// own local instances instead.
        /// </summary>
        private GdPictureImaging pic;

        /// <summary>
        /// Handle of the multipage TIFF that DrawLine loads from its file path; 0 means none is
        /// loaded, and it is released only when DrawLine is called with clearExistingArrows.
        /// </summary>
        private int picID = 0;

        /// <summary>
        /// While true, OnPageDisplayed does not raise PageDisplayed; only DrawLine sets it.
        /// </summary>
        private bool _noEvent;

		/// <summary>
		/// InitializeComponent must run first so gdViewer exists before any handler is attached;
		/// the settings after the subscriptions override designer values, e.g. PdfDisplayFormField
		/// and PdfEnableLinks, which the designer sets to false.
		/// </summary>
		public ViewerV8() : base()
		{
			InitializeComponent();
            gdViewer.PageDisplayed += gdViewer_PageDisplayed;
            gdViewer.KeyDown += gdViewer_KeyDown;
            gdViewer.KeyUp += gdViewer_KeyUp;
            gdViewer.MouseDown += gdViewer_MouseDown;
            gdViewer.MouseUp += gdViewer_MouseUp;
            gdViewer.MouseMove += gdViewer_MouseMove;
            gdViewer.Rotation += GdViewer_OnRotation;
            gdViewer.Load += gdViewer_Load;
			gdViewer.HorizontalScroll.Visible = true;
            gdViewer.Disposed += new System.EventHandler(this.gdViewer_Disposed);
            // Disposing this control also disposes gdViewer through ViewerDisposed, which is
            // guarded against a second disposal.
            Disposed += ViewerDisposed;

			gdViewer.EnabledProgressBar = true;
			gdViewer.LockViewer = false;
			gdViewer.PdfDisplayFormField = true;
			gdViewer.PdfEnableLinks = true;
			gdViewer.ScrollBars = true;
		}

        /// <summary>
        /// Records each page at most once, whatever the rotation type: rotating page 3 twice leaves
        /// a single 3 in ChangedPages.
        /// </summary>
        private void GdViewer_OnRotation(RotateFlipType rotation)
        {
	        if (ChangedPages.Contains(gdViewer.CurrentPage))
	        {
		        return;
	        }

	        ChangedPages.Add(gdViewer.CurrentPage);
        }

        /// <summary>
        /// True once any page has been rotated since the last DisplayFromFile.
        /// </summary>
        public override bool HasChanges => ChangedPages.Count > 0;

		private void gdViewer_Disposed(object sender, EventArgs e)
		{
		}

		private void ViewerDisposed(object sender, System.EventArgs e)
		{
			if (null != gdViewer && !gdViewer.Disposing && !gdViewer.IsDisposed)
				gdViewer.Dispose();
		}

		public override ViewerType ViewerType
		{
			get { return ViewerType.GDPictureV8; }
		}

		/// <summary>
		/// Width and Height report the hosted control's size, not this control's own.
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
		/// Five library qualities are mapped by matching names; any other value, in either
		/// direction, throws NotSupportedException carrying that value's name.
		/// </summary>
		public override DisplayQuality DisplayQuality
		{
			get
			{
				switch (gdViewer.DisplayQuality) {
					case GdPicture.DisplayQuality.DisplayQualityNearestNeighbor:
						return DisplayQuality.DisplayQualityNearestNeighbor;
					case GdPicture.DisplayQuality.DisplayQualityBicubic:
						return DisplayQuality.DisplayQualityBicubic;
					case GdPicture.DisplayQuality.DisplayQualityBilinear:
						return DisplayQuality.DisplayQualityBilinear;
					case GdPicture.DisplayQuality.DisplayQualityHighQualityBicubic:
						return DisplayQuality.DisplayQualityHighQualityBicubic;
					case GdPicture.DisplayQuality.DisplayQualityHighQualityBilinear:
						return DisplayQuality.DisplayQualityHighQualityBilinear;
					default:
						throw new NotSupportedException(gdViewer.DisplayQuality.ToString());
				}
			}
			set
			{
				switch (value) {
					case DisplayQuality.DisplayQualityNearestNeighbor:
						gdViewer.DisplayQuality = GdPicture.DisplayQuality.DisplayQualityNearestNeighbor;
						break;
					case DisplayQuality.DisplayQualityBicubic:
						gdViewer.DisplayQuality = GdPicture.DisplayQuality.DisplayQualityBicubic;
						break;
					case DisplayQuality.DisplayQualityBilinear:
						gdViewer.DisplayQuality = GdPicture.DisplayQuality.DisplayQualityBilinear;
						break;
					case DisplayQuality.DisplayQualityHighQualityBicubic:
						gdViewer.DisplayQuality = GdPicture.DisplayQuality.DisplayQualityHighQualityBicubic;
						break;
					case DisplayQuality.DisplayQualityHighQualityBilinear:
						gdViewer.DisplayQuality = GdPicture.DisplayQuality.DisplayQualityHighQualityBilinear;
						break;
					default:
						throw new NotSupportedException(value.ToString());
				}
			}
		}

		/// <summary>
		/// Area zooming maps to the library's zoom mode without magnifier, and default maps to
		/// mouse activation; unmapped values throw InvalidEnumArgumentException. The designer
		/// starts gdViewer in zoom without magnifier, so the getter first reports
		/// MouseModeAreaZooming.
		/// </summary>
		public override MouseMode MouseMode
		{
			get
			{
				switch (gdViewer.MouseMode) {
					case GdPicture.ViewerMouseMode.ViewerMouseModeZoomNoMagnifier:
						return MouseMode.MouseModeAreaZooming;
					case GdPicture.ViewerMouseMode.ViewerMouseModeMouseSelection:
						return MouseMode.MouseModeAreaSelection;
					case GdPicture.ViewerMouseMode.ViewerMouseModeMouseActivation:
						return MouseMode.MouseModeDefault;
					case GdPicture.ViewerMouseMode.ViewerMouseModeMagnifier:
						return MouseMode.MouseModeMagnifier;
					default:
						throw new InvalidEnumArgumentException(gdViewer.MouseMode.ToString());
				}
			}
			set
			{
				switch (value) {
					case MouseMode.MouseModeAreaZooming:
						gdViewer.MouseMode = GdPicture.ViewerMouseMode.ViewerMouseModeZoomNoMagnifier;
						break;
					case MouseMode.MouseModeAreaSelection:
						gdViewer.MouseMode = GdPicture.ViewerMouseMode.ViewerMouseModeMouseSelection;
						break;
					case MouseMode.MouseModeDefault:
						gdViewer.MouseMode = GdPicture.ViewerMouseMode.ViewerMouseModeMouseActivation;
						break;
					case MouseMode.MouseModeMagnifier:
						gdViewer.MouseMode = GdPicture.ViewerMouseMode.ViewerMouseModeMagnifier;
						break;
					default:
						throw new InvalidEnumArgumentException(value.ToString());
				}
			}
		}

		/// <summary>
		/// Page change corresponds to the library's original wheel behaviour. The designer sets
		/// zoom, but gdViewer_Load switches to vertical scrolling, so after load the getter reports
		/// MouseWheelModeVerticalScroll.
		/// </summary>
		public override MouseWheelMode MouseWheelMode
		{
			get
			{
				switch (gdViewer.MouseWheelMode) {
					case GdPicture.ViewerMouseWheelMode.ViewerMouseWheelModeOriginal:
						return MouseWheelMode.MouseWheelModePageChange;
					case GdPicture.ViewerMouseWheelMode.ViewerMouseWheelModeVerticalScrollBar:
						return MouseWheelMode.MouseWheelModeVerticalScroll;
					case GdPicture.ViewerMouseWheelMode.ViewerMouseWheelModeZoom:
						return MouseWheelMode.MouseWheelModeZoom;
					default:
						throw new InvalidEnumArgumentException(gdViewer.MouseWheelMode.ToString());
				}
			}
			set
			{
				switch (value) {
					case MouseWheelMode.MouseWheelModePageChange:
						gdViewer.MouseWheelMode = GdPicture.ViewerMouseWheelMode.ViewerMouseWheelModeOriginal;
						break;
					case MouseWheelMode.MouseWheelModeVerticalScroll:
						gdViewer.MouseWheelMode = GdPicture.ViewerMouseWheelMode.ViewerMouseWheelModeVerticalScrollBar;
						break;
					case MouseWheelMode.MouseWheelModeZoom:
						gdViewer.MouseWheelMode = GdPicture.ViewerMouseWheelMode.ViewerMouseWheelModeZoom;
						break;
					default:
						throw new InvalidEnumArgumentException(value.ToString());
				}
			}
		}

		/// <summary>
		/// A failed registration is only logged; the viewer stays usable and no exception reaches
		/// the caller.
		/// </summary>
		public override void RegisterKey()
		{
			bool status = gdViewer.SetLicenseNumber("YOUR-GDPICTURE-LICENSE-KEY");

			if (!status){
				_log.Error("Can not register key");
			}
		}

		/// <summary>
		/// Zooms in only while Zoom is below 3.0, so steps stop once that level is reached or
		/// passed. An AccessViolationException from the library is logged and swallowed, so a
		/// failed zoom step leaves the call without an exception.
		/// </summary>
		public override void ZoomPlus()
		{
			if (gdViewer.Zoom < 3.0) {
				try {
					gdViewer.ZoomIN();
				} catch (System.AccessViolationException ex) {
					_log.Error(ex.Message);
				}
			}
		}

		public override void ZoomMinus()
		{
			// Lower bound mirrors ZoomPlus: at 0.15 or less nothing happens.
			if (gdViewer.Zoom > 0.15) {
				try {
					gdViewer.ZoomOUT();
				} catch (System.AccessViolationException ex) {
					_log.Error(ex.Message);
				}
			}  
		}

		/// <summary>
		/// Fits only documents larger than the window; smaller ones keep their size.
		/// </summary>
		public override void Fit()
		{
			gdViewer.ZoomMode = ViewerZoomMode.ViewerZoomModeFitToWindowsIfBigger;
		}

		public override void Zoom100()
		{
			gdViewer.ZoomMode = ViewerZoomMode.ViewerZoomMode100;
		}

		/// <summary>
		/// Method will Zoom in on the area given by <see cref="Rectangle"/>.
		/// </summary>
		/// <param name="areaToBeDisplayed"></param>
		public override void ZoomArea(Rectangle areaToBeDisplayed)
		{
			// Fails fast with ObjectDisposedException when the hosted control is already disposed.
			if(gdViewer.IsDisposed)
				throw new ObjectDisposedException("gdViewer wurde disposed!");

			gdViewer.ZoomArea(areaToBeDisplayed.Left, areaToBeDisplayed.Top, areaToBeDisplayed.Width, areaToBeDisplayed.Height);
		}

		public override void ZoomWidth()
		{
			gdViewer.ZoomMode = ViewerZoomMode.ViewerZoomModeFitToWidth;
		}

		/// <summary>
		/// ZoomCustom selects fit-to-window without the if-bigger condition; no numeric zoom is set
		/// here.
		/// </summary>
		public override void SetZoom(ZoomSetting zoomSetting)
		{
			switch (zoomSetting) {
				case ZoomSetting.FitWidth:
					gdViewer.ZoomMode = ViewerZoomMode.ViewerZoomModeFitToWidth;
					break;
				case ZoomSetting.FitIfLarger:
					gdViewer.ZoomMode = ViewerZoomMode.ViewerZoomModeFitToWindowsIfBigger;
					break;
				case ZoomSetting.Zoom100:
					gdViewer.ZoomMode = ViewerZoomMode.ViewerZoomMode100;
					break;
				case ZoomSetting.ZoomCustom:
					gdViewer.ZoomMode = ViewerZoomMode.ViewerZoomModeFitToWindows;
					break;
				default:
					throw new InvalidEnumArgumentException(zoomSetting.ToString());
			}
		}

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
		/// A null bitmap throws only when the library's last status is not OK, with the status name
		/// as the message; a null with an OK status is returned to the caller as null.
		/// </summary>
		public override Bitmap GetPageThumbnailAsBitmap(int width, int height, int page, Color color)
		{
			Bitmap bmp = gdViewer.GetPageThumbnailAsBitmap(width, height, page, color);

			if (null == bmp) {
				GdPictureStatus status = gdViewer.GetStat();
				if (status != GdPictureStatus.OK) {
					throw new OperationCanceledException(status.ToString());
				}
			}

			return bmp;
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
		/// Both AddRegion variants accept only XorPixel; any other mix mode throws in
		/// MixModeMapping before a region is added.
		/// </summary>
		public override int AddRegion(string name, int left, int top, int width, int height, ForegroundMixMode mixmode, Color color)
		{
			return gdViewer.AddRegion(name, left, top, width, height, MixModeMapping(mixmode), color);
		}

		public override int AddRegionInches(string name, float left, float top, float width, float height, ForegroundMixMode mixmode, Color color)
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
		/// This check also selects the drawing path in DrawLine and whether SaveChanges writes
		/// anything.
		/// </summary>
		public override bool IsPdfFile()
		{
			return gdViewer.GetDocumentType() == DocumentType.DocumentTypePDF;
		}

		/// <summary>
		/// The status is mapped before ChangedPages is cleared, so a status with no ImageStatus
		/// counterpart throws and leaves the old list in place. A mapped failure status still
		/// clears the list.
		/// </summary>
		public override ImageStatus DisplayFromFile(string filePath)
		{
			GdPictureStatus status = gdViewer.DisplayFromFile(filePath);
			ImageStatus result = this.StatusMapping(status);
			ChangedPages.Clear();
			return result;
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
		/// Each rectangle describes a line from (X,Y) to (X+Width,Y+Height). For PDFs each line is
		/// painted onto the viewer's graphics from a temporary image; otherwise it is drawn into
		/// page line.Page of the TIFF loaded from filePath, which is redisplayed once after the
		/// loop.
		/// </summary>
		public override void DrawLine(List<Rectangle> lines, string filePath, Linie line, bool clearExistingArrows)
		{
			try {
				_noEvent = true;

				// free old picID
				if (clearExistingArrows && pic != null) {
					pic.ReleaseGdPictureImage(picID);
					picID = 0;
				}

				if (pic == null) {
					pic = new GdPictureImaging();
				}

				int tmpPicID = 0;
				bool needRedraw = false;

				foreach (var item in lines) {
					int pL = 0, pT = 0; // start

					// The start point in viewer coordinates is used only by the PDF path.
					gdViewer.CoordDocumentToViewer(item.X, item.Y, ref pL, ref pT);

					// On a PDF, a rectangle with zero width or height falls through to the TIFF
					// path.
					if (IsPdfFile() && item.Width != 0 && item.Height != 0) {
						// The temporary image is the line's bounding box on white, with the line
						// running from its top-left to its bottom-right corner: a 40x10 rectangle
						// gives a 40x10 image with a line from (0,0) to (40,10).
						tmpPicID = pic.CreateNewGdPictureImage(item.Width, item.Height, System.Drawing.Imaging.PixelFormat.Format16bppRgb565, System.Drawing.Color.White);

						if (line.Arrow) {
							pic.DrawLineArrow(tmpPicID, 0, 0, item.Width, item.Height, line.Thickness, line.Color, false);
						} else {
							pic.DrawLine(tmpPicID, 0, 0, item.Width, item.Height, line.Thickness, line.Color, false);
						}

						// zeichne
						pic.DrawGdPictureImageRectOnGraphics(tmpPicID, gdViewer.Graphics, pL, pT, item.Width, item.Height, 0, 0, item.Width + 3, item.Height + 3, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);

						gdViewer.Refresh();
						// A new temporary image is created and released for every rectangle.
						pic.ReleaseGdPictureImage(tmpPicID);
					} else {
						// The TIFF is loaded once and reused by later calls until
						// clearExistingArrows releases it.
						if (picID == 0) {
							picID = pic.TiffCreateMultiPageFromFile(filePath);
						}
						// Every rectangle of this call is drawn on the same page, line.Page.
						pic.TiffSelectPage(picID, line.Page);

						if (line.Arrow) {
							// Coordinates here are document coordinates; a rectangle
							// (100,50,30,-20) draws from (100,50) to (130,30).
							pic.DrawLineArrow(picID, item.X, item.Y, item.X + item.Width, item.Y + item.Height, line.Thickness, line.Color, false);
						} else {
							pic.DrawLine(picID, item.X, item.Y, item.X + item.Width, item.Y + item.Height, line.Thickness, line.Color, false);
						}

						needRedraw = true;
					}
				}

				// Redisplays only when at least one rectangle took the TIFF path, replacing the
				// displayed document with the edited TIFF image.
				if (needRedraw) {
					gdViewer.DisplayFromGdPictureImage(picID);
				}

				_noEvent = false;

			} catch (Exception ex) {
				_log.Error(ex);
				throw;
			} finally {
				_noEvent = false;
			}
		}

		/// <summary>
		/// Renders text into a bitmap whose size follows the text length, then stretches it to 1.8
		/// times the on-screen height of region and places it at the region's right edge.
		/// </summary>
		public override void DrawTextbox(string text, Rectangle region)
		{
			try {
				int pL = 0, pT = 0, pB = 0;

				const int uStamping_ViewerTextBox_Width = 17;
				const int uStamping_ViewerTextBox_Height = 38;
				const float uStamping_ViewerTextBox_LineSpacing = 20.0F;
				const GdPicture.TextAlign uStamping_ViewerTextBox_Align = GdPicture.TextAlign.TextAlignCenter;
				const GdPicture.FontStyle uStamping_ViewerTextBox_FontStyle = GdPicture.FontStyle.FontStyleBold;
				const string uStamping_ViewerTextBox_FontName = "Courier New";

				// Width grows by 17 per character plus 10: "ABC" gives 3*17+10 = 61, with a fixed
				// height of 38.
				int w = text.Length * uStamping_ViewerTextBox_Width + 10;
				int h = uStamping_ViewerTextBox_Height;

				// Both conversions use the right edge, so pL is the same after each; pT comes from
				// the top and pB from the bottom.
				gdViewer.CoordDocumentToViewer(region.X + region.Width, region.Y, ref pL, ref pT);
				gdViewer.CoordDocumentToViewer(region.X + region.Width, region.Y + region.Height, ref pL, ref pB);

				//bmp.Width / bmp.Height berechnen, damit um 90 Grad gedrehtes Rechteck passend gerechnet werden kann
				double bmpWHRatio = (double)w / (double)h;

				// With w=61 and h=38 the ratio is about 1.605; a region 100 viewer pixels tall
				// gives scaledHeight 180 and scaledWidth 288.
				int scaledHeight = (int)((pB - pT) * 1.8);
				int scaledWidth = (int)(bmpWHRatio * scaledHeight);

				// Shifts the top up by 40% of the region's height, so the 180-pixel box for a
				// 100-pixel region extends 40 above and 40 below it and stays vertically centred.
				pT = (int)(pT - (pB - pT) * 0.4);

				// These locals shadow the fields pic and picID; DrawLine's kept TIFF is untouched.
				GdPicture.GdPictureImaging pic = new GdPicture.GdPictureImaging();
				// The canvas is 5 pixels larger than the text box in each direction; the text is
				// drawn starting at (1,1).
				int picID = pic.CreateNewGdPictureImage(w + 5, h + 5, System.Drawing.Imaging.PixelFormat.Format32bppRgb, System.Drawing.Color.White);

				pic.DrawTextBox(picID, text, 1, 1, w, h, uStamping_ViewerTextBox_LineSpacing, uStamping_ViewerTextBox_Align, uStamping_ViewerTextBox_FontStyle, System.Drawing.Color.Black, uStamping_ViewerTextBox_FontName, true, true);

				// The (w+3) by (h+3) part of the canvas is stretched into the scaled rectangle at
				// (pL, pT).
				pic.DrawGdPictureImageRectOnGraphics(picID, gdViewer.Graphics, pL, pT, scaledWidth, scaledHeight, 0, 0, w + 3, h + 3, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);

				gdViewer.Refresh();
				pic.ReleaseGdPictureImage(picID);
			} catch (System.Exception ex) {
				_log.Error(ex);
				throw;
			}
		}

		/// <summary>
		/// Builds a JPEG-compressed multipage TIFF from the first pageCount bitmaps; bmps[0] is
		/// always read, and bmps needs at least pageCount entries.
		/// </summary>
		public override void CreateDummyFile(List<Bitmap> bmps, int pageCount, string filename, int dpi = 96)
		{
			GdPicture.GdPictureImaging pic = new GdPicture.GdPictureImaging();

			var picIds = new List<int>();
			var picID = pic.CreateGdPictureImageFromBitmap(bmps[0]);
			// The dpi is applied only to the first page's image.
			pic.SetHorizontalResolution(picID, dpi);
			pic.SetVerticalResolution(picID, dpi);
			picIds.Add(picID);

			for (var i = 1; i < pageCount; i++)
			{
				var tmpPicId = pic.CreateGdPictureImageFromBitmap(bmps[i]);
				picIds.Add(tmpPicId);
			}

			for (var i = 0; i < pageCount; i++)
			{
				// The first image starts the file; the later images are appended through the first
				// image's handle, which serves as the multipage file's handle until
				// TiffCloseMultiPageFile.
				if (i == 0)
					pic.TiffSaveAsMultiPageFile(picIds[i], filename, GdPicture.TiffCompression.TiffCompressionJPEG);
				else
					pic.TiffAddToMultiPageFile(picID, picIds[i]);
			}

			pic.TiffCloseMultiPageFile(picID);

			// The page images are released only after the file has been closed.
			for (var i = 0; i < pageCount; i++)
			{
				pic.ReleaseGdPictureImage(picIds[i]);
			}
		}

		public override void ActivateContextMenu(bool activate)
		{
			gdViewer.EnableMenu = activate;
		}

		#region EventHandling

	    public event PageDisplayedEventHandler PageDisplayed;


		public delegate void PageDisplayedEventHandler(object sender, System.EventArgs e);

		/// <summary>
		/// Suppressed while _noEvent is set, and skipped when no handler is attached.
		/// </summary>
		private void OnPageDisplayed()
		{
			if (_noEvent)
				return;

			if (PageDisplayed != null) {
				System.EventArgs a = new System.EventArgs();
				PageDisplayed(this, a);
			}
		}

        #endregion

        #region GdViewerEvents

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

        private void gdViewer_KeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void gdViewer_KeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        private void gdViewer_PageDisplayed()
        {
            OnPageDisplayed();
        }

        /// <summary>
        /// Runs after the constructor and overrides designer values: it keeps the document position
        /// and switches the wheel to vertical scrolling. It then removes context-menu entries and
        /// renames others by their numeric menu index, with German captions.
        /// </summary>
        private void gdViewer_Load(object sender, EventArgs e)
        {
            gdViewer.KeepDocumentPosition = true;
            gdViewer.MouseWheelMode = GdPicture.ViewerMouseWheelMode.ViewerMouseWheelModeVerticalScrollBar;
            gdViewer.RemoveItemMenu(6);
            gdViewer.RemoveItemMenu(7);
            gdViewer.RemoveItemMenu(12);
            gdViewer.RemoveItemMenu(13);
            gdViewer.RemoveItemMenu(14);
            gdViewer.RemoveItemMenu(15);
            gdViewer.RemoveItemMenu(27);
            gdViewer.RemoveItemMenu(32);
            gdViewer.RemoveItemMenu(22);
            gdViewer.RemoveItemMenu(23);
            gdViewer.RemoveItemMenu(24);
            gdViewer.SetItemMenuCaption(1, "Seitenauswahl");
            gdViewer.SetItemMenuCaption(2, "Erste Seite");
            gdViewer.SetItemMenuCaption(3, "Vorherige Seite");
            gdViewer.SetItemMenuCaption(4, "Nächste Seite");
            gdViewer.SetItemMenuCaption(5, "Letzte Seite");
            gdViewer.SetItemMenuCaption(8, "Rotation");
            gdViewer.SetItemMenuCaption(9, "Rotiere um 90°");
            gdViewer.SetItemMenuCaption(10, "Rotiere um 180°");
            gdViewer.SetItemMenuCaption(11, "Rotiere um 270°");
            gdViewer.SetItemMenuCaption(16, "Scrollbalken anzeigen");
            gdViewer.SetItemMenuCaption(17, "In Zwischenablage kopieren");
            gdViewer.SetItemMenuCaption(19, "Zoom +");
            gdViewer.SetItemMenuCaption(20, "Zoom -");
            gdViewer.SetItemMenuCaption(25, "An Bildbreite anpassen");
            gdViewer.SetItemMenuCaption(26, "An Bildhöhe anpassen");
        }

        #endregion

        #region Mappings

        /// <summary>
        /// Maps by member name: a library status maps to the ImageStatus member with the same name,
        /// and a status whose name has no such member throws InvalidEnumArgumentException.
        /// </summary>
        private ImageStatus StatusMapping(GdPictureStatus status)
		{
			string name = status.ToString();
			if (Enum.IsDefined(typeof(ImageStatus), name)) {
				return (ImageStatus)Enum.Parse(typeof(ImageStatus), name);
			}
			throw new InvalidEnumArgumentException(name);
		}

		private GdPicture.ForegroundMixMode MixModeMapping(ForegroundMixMode mode)
		{
			switch (mode) {
				case ForegroundMixMode.XorPixel:
					return GdPicture.ForegroundMixMode.ForegroundMixModeMASKPEN;
				default:
					throw new InvalidEnumArgumentException(mode.ToString());
			}
		}

		#endregion

		/// <summary>
		/// Converts the screen rectangle to client coordinates and then converts its two corners to
		/// document coordinates; width and height are the differences of the converted corners, so
		/// the current zoom scales them.
		/// </summary>
		public override Rectangle ScreenToRectangleOnImage(Rectangle region)
		{
			Rectangle regionRect = gdViewer.RectangleToClient(region);
			int px = 0, py = 0;
			gdViewer.CoordViewerToDocument(regionRect.Left, regionRect.Top, ref px, ref py);
			int qx = 0, qy = 0;
			gdViewer.CoordViewerToDocument(regionRect.Right, regionRect.Bottom, ref qx, ref qy);
			Rectangle res = new Rectangle(px, py, qx - px, qy - py);
			return res;
		}

		/// <summary>
		/// Goes through the system clipboard and clears it afterwards, so whatever was there before
		/// is lost; like all WinForms clipboard calls, it needs an STA thread.
		/// </summary>
		public override Bitmap GetRegionAsBitmap(Rectangle region)
		{
			gdViewer.CopyRegionToClipboard(region.Left, region.Top, region.Width, region.Height);
			Bitmap result = (Bitmap)System.Windows.Forms.Clipboard.GetImage();
			System.Windows.Forms.Clipboard.Clear();
			return result;
		}

		/// <summary>
		/// Inverse of ScreenToRectangleOnImage: document corners become viewer coordinates, then
		/// the rectangle is converted to screen coordinates.
		/// </summary>
		public override Rectangle RectangleOnImageToScreen(Rectangle regionInPixel)
		{
			Rectangle regionRect = regionInPixel;
			int px = 0, py = 0;
			gdViewer.CoordDocumentToViewer(regionRect.Left, regionRect.Top, ref px, ref py);
			int qx = 0, qy = 0;
			gdViewer.CoordDocumentToViewer(regionRect.Right, regionRect.Bottom, ref qx, ref qy);
			Rectangle res = new Rectangle(px, py, qx - px, qy - py);
			return gdViewer.RectangleToScreen(res);
		}

		/// <summary>
		/// Writes only PDFs; for other documents nothing is saved, and ChangedPages is not cleared
		/// here.
		/// </summary>
		public override void SaveChanges(string filePath)
		{
			if (this.IsPdfFile()) {
				gdViewer.SaveDocumentToPDF(filePath);
			}
		}

        #region Component Designer generierter Code

        private IContainer components = null;
        /// <summary>
        /// Internal, so other code in the same assembly can reach the hosted control.
        /// </summary>
        internal GdPicture.GdViewer gdViewer;

		/// <summary>
		/// Sets designer defaults for gdViewer. The constructor and gdViewer_Load later override
		/// several of them, including the PDF settings, the wheel mode and KeepDocumentPosition.
		/// </summary>
		private void InitializeComponent()
        {
            gdViewer = new GdPicture.GdViewer();
            SuspendLayout();
            // 
            // gdViewer
            // 
			gdViewer.AllowDropFile = false;
            gdViewer.AnimateGIF = false;
            gdViewer.BackColor = System.Drawing.Color.Gray;
            gdViewer.BackgroundImage = null;
            gdViewer.BackgroundImageLayout = ImageLayout.None;
            gdViewer.BorderStyle = BorderStyle.Fixed3D;
            gdViewer.ContinuousViewMode = true;
            gdViewer.Cursor = Cursors.Default;
            gdViewer.DisplayQuality = GdPicture.DisplayQuality.DisplayQualityBicubic;
            gdViewer.DisplayQualityAuto = false;
            gdViewer.Dock = DockStyle.Fill;
			gdViewer.DocumentAlignment = GdPicture.ViewerDocumentAlignment.ViewerDocumentAlignmentCenter;
			gdViewer.DocumentPosition = GdPicture.ViewerDocumentPosition.ViewerDocumentPositionCenter;
            gdViewer.EnabledProgressBar = true;
            gdViewer.EnableMenu = true;
            gdViewer.EnableMouseWheel = true;
            gdViewer.ForceScrollBars = true;
            gdViewer.ForceTemporaryModeForImage = false;
            gdViewer.ForceTemporaryModeForPDF = false;
            gdViewer.ForeColor = Color.Black;
            gdViewer.Gamma = 1F;
            gdViewer.HQAnnotationRendering = false;
            gdViewer.IgnoreDocumentResolution = true;
            gdViewer.KeepDocumentPosition = false;
            gdViewer.Location = new Point(0, 0);
            gdViewer.LockViewer = false;
            gdViewer.MagnifierHeight = 90;
            gdViewer.MagnifierWidth = 160;
            gdViewer.MagnifierZoomX = 2F;
            gdViewer.MagnifierZoomY = 2F;
            gdViewer.MouseButtonForMouseMode = GdPicture.MouseButton.MouseButtonLeft;
            gdViewer.MouseMode = GdPicture.ViewerMouseMode.ViewerMouseModeZoomNoMagnifier;
            gdViewer.MouseWheelMode = GdPicture.ViewerMouseWheelMode.ViewerMouseWheelModeZoom;
            gdViewer.Name = "gdViewer";
            gdViewer.OptimizeDrawingSpeed = false;
            gdViewer.PdfDisplayFormField = false;
            gdViewer.PdfEnableLinks = false;
            gdViewer.RectBorderColor = Color.Black;
            gdViewer.RectBorderSize = 1;
            gdViewer.RectIsEditable = false;
            gdViewer.RegionsAreEditable = false;
            gdViewer.ScrollBars = true;
            gdViewer.ScrollLargeChange = 50;
            gdViewer.ScrollSmallChange = 1;
            gdViewer.SilentMode = true;
            gdViewer.Size = new Size(249, 166);
            gdViewer.TabIndex = 8;
            gdViewer.Zoom = 0.001D;
            gdViewer.ZoomCenterAtMousePosition = true;
            gdViewer.ZoomMode = GdPicture.ViewerZoomMode.ViewerZoomModeFitToWindowsIfBigger;
            gdViewer.ZoomStep = 25;
            // 
            // ViewerV8
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gdViewer);
            Name = "ViewerV8";
            Size = new Size(249, 166);
            ResumeLayout(false);
        }

		#endregion

	}
}
