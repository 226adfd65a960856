/*
 * Wraps a GdPicture 14 GdViewer control behind the ExternalViewer API, so the rest of the program
 * can show PDFs and raster images, zoom, rotate, mark regions and draw overlays through one set of
 * calls. DisplayFromFile closes any open document first. It then loads a PDF into a GdPicturePDF
 * object, or any other file into a GdPictureImaging image, and hands it to gdViewer; CloseDocument
 * releases those again. Most members forward directly to gdViewer and translate enums between the
 * library's types and the program's own. Rotations change the loaded PDF page and record the page
 * number in ChangedPages, which drives HasChanges, is cleared on each load, and is the basis for
 * SaveChanges writing the PDF back. The viewer's mouse, key and page events are raised again as
 * this control's own, and _noEvent mutes PageDisplayed while DrawLine redisplays an image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.ImageViewer.ExternalViewer;
using GdPicture14;
using RotateFlipType = System.Drawing.RotateFlipType;
using ZoomSetting = valreza.AF.Common.ImageViewer.ZoomSetting;
using DisplayQuality = valreza.ImageViewer.ExternalViewer.DisplayQuality;
using ForegroundMixMode = valreza.ImageViewer.ExternalViewer.ForegroundMixMode;

namespace valreza.ImageViewer.V14
{
	/// <summary>
	/// Owns the gdViewer child control and the GdPicture objects of the open document; only one
	/// document is open at a time, and each load replaces the previous one.
	/// </summary>
	public class ViewerV14 : ExternalViewer.ExternalViewer
	{
		#region Variables/Properties

	    /// <summary>
	    /// Handle of the multipage TIFF image that DrawLine opens from its file path and draws
	    /// into; 0 means none is open, and DrawLine reopens the file only while it is 0.
	    /// </summary>
	    private int picID = 0;
		/// <summary>
		/// Shared logger for the exceptions that the coordinate, drawing and load handlers catch
		/// and do not rethrow.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(typeof (ViewerV14));
		/// <summary>
		/// Created anew by each DisplayFromFile and set to null by CloseDocument; only after a
		/// successful PDF load does it hold the displayed document that rotations and SaveChanges
		/// act on.
		/// </summary>
		private GdPicturePDF m_oGdPicturePDF;
		/// <summary>
		/// Imaging object that created _originalImage; CloseDocument uses it to release that image
		/// before the next document is loaded.
		/// </summary>
		private GdPictureImaging m_oGdPictureImg;
        /// <summary>
        /// GdPicture image handle of a loaded non-PDF file; 0 means no image is held, which
        /// CloseDocument checks before releasing it.
        /// </summary>
        private int _originalImage;
        /// <summary>
        /// Content of the current PDF page, read on each page change; RotateByAngle writes it back
        /// before rotating, so every free-angle rotation starts from this stored content and
        /// applies the running total instead of adding to the previous result.
        /// </summary>
        private string m_PageContent;

        /// <summary>
        /// Separate imaging object for DrawLine's overlays, created on first use and kept between
        /// calls together with picID.
        /// </summary>
        private GdPictureImaging pic;
        /// <summary>
        /// Set while DrawLine works so that OnPageDisplayed raises no PageDisplayed for the image
        /// it redisplays.
        /// </summary>
        bool _noEvent = false;

		/// <summary>
		/// GdPicture viewer docked to fill this control; created in InitializeComponent and
		/// disposed through ViewerDisposed.
		/// </summary>
		internal GdViewer gdViewer;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Events

		/// <summary>
		/// Signature of PageDisplayed; the EventArgs passed carry no data.
		/// </summary>
		public delegate void PageDisplayedEventHandler(object sender, EventArgs e);
		public event PageDisplayedEventHandler PageDisplayed;
		/// <summary>
		/// Raises PageDisplayed unless _noEvent is set; the null check skips it when no handler is
		/// attached.
		/// </summary>
		private void OnPageDisplayed()
		{
            if (_noEvent)
                return;

			if (PageDisplayed != null)
			{
				EventArgs ex = new EventArgs();
				PageDisplayed(this, ex);
			}
		}

		/// <summary>
		/// The viewer's mouse and key handlers pass the events to this control's protected On...
		/// methods, so subscribers of this control also see input made over the child viewer.
		/// </summary>
		private void gdViewer_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnMouseMove(e);
		}

		private void gdViewer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnMouseUp(e);
		}

		private void gdViewer_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			OnMouseDown(e);
		}

		private void gdViewer_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			OnKeyUp(e);
		}

		private void gdViewer_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			OnKeyDown(e);
		}

		/// <summary>
		/// Relays the viewer's PageDisplayed through OnPageDisplayed, where _noEvent can suppress
		/// it.
		/// </summary>
		private void gdViewer_PageDisplayed()
		{
			OnPageDisplayed();
		}

		#endregion

		#region Polygonauswahl Events

		public delegate void PolygonSelectionEventHandler(object sender, PolygonSelectionEventArgs e);
		public event PolygonSelectionEventHandler PolygonSelection;
		/// <summary>
		/// Wraps the points in PolygonSelectionEventArgs and raises PolygonSelection only when a
		/// handler is attached; the list reference is handed over as is, so handlers see the
		/// caller's list.
		/// </summary>
		void OnPolygonSelection(List<PointF> Message)
		{
			if (PolygonSelection != null)
			{
				PolygonSelectionEventArgs e = new PolygonSelectionEventArgs();
				e.Message = Message;
				PolygonSelection(this, e);
			}
		}

		/// <summary>
		/// Event data for PolygonSelection; Message returns whatever list was assigned, null if
		/// none.
		/// </summary>
		public class PolygonSelectionEventArgs : EventArgs
		{
			#region Properties

            List<PointF> m_oList;
            public List<PointF> Message
            {
                get
                {
                    return m_oList;
                }
                set
                {
                    m_oList = value;
                }
            }

			#endregion
		}
        
		#endregion

		/// <summary>
		/// Builds the child viewer first, because the handlers below attach to it and
		/// InitializeComponent itself hooks only Load. Disposed is hooked so the viewer goes away
		/// with this control, and SetColors runs last to replace the designer's back color.
		/// </summary>
		public ViewerV14()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            this.gdViewer.PageDisplayed += this.gdViewer_PageDisplayed;
		    this.gdViewer.KeyDown += this.gdViewer_KeyDown;
            this.gdViewer.KeyUp += this.gdViewer_KeyUp;
            this.gdViewer.MouseDown += this.gdViewer_MouseDown;
            this.gdViewer.MouseUp += this.gdViewer_MouseUp;
            this.gdViewer.MouseMove += this.gdViewer_MouseMove;
		    this.gdViewer.Rotation += this.gdViewer_OnRotation;
		    this.gdViewer.PageChanged += this.gdViewer_OnPageChanged;
            this.Disposed += this.ViewerDisposed;
            SetColors();
		}

		/// <summary>
		/// Takes the viewer back color from the current layout container, overriding the gray set
		/// in InitializeComponent, so it has to run after that method.
		/// </summary>
		private void SetColors()
		{
			this.gdViewer.BackColor =  CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.ViewerBackcolor;
		}

        /// <summary>
        /// Runs on each page change. It stores the new page's content for RotateByAngle and resets
        /// the free-angle total to 0, so rotation starts fresh on every page. It also reapplies
        /// rendering, link and PDF dialog settings; form fields, links and the password dialog end
        /// up on here although InitializeComponent turned them off.
        /// </summary>
        private void gdViewer_OnPageChanged()
        {
            m_PageContent = m_oGdPicturePDF.GetPageContent();
            _currentRotationByAngle = 0;
            gdViewer.RenderGdPictureAnnots = true;    
            gdViewer.EnableDeferredPainting = true;
            gdViewer.EnabledProgressBar = true;            
            gdViewer.LockViewer = false;            
            gdViewer.PdfDisplayFormField = true;
            gdViewer.PdfEnableFileLinks = true;
            gdViewer.PdfEnableLinks = true;
            gdViewer.PdfIncreaseTextContrast = false;
            gdViewer.PdfShowDialogForPassword = true;
            gdViewer.PdfShowOpenFileDialogForDecryption = true;
            gdViewer.PdfVerifyDigitalCertificates = false;
            gdViewer.ScrollBars = true;
        }

        /// <summary>
        /// Called when the viewer reports a rotation it performed itself; only records the current
        /// page as changed.
        /// </summary>
        private void gdViewer_OnRotation(RotateFlipType rotation)
        {
            AddPageToChangedPages(gdViewer.CurrentPage); 
        }

	    /// <summary>
	    /// True once any page was rotated since the last DisplayFromFile, which clears
	    /// ChangedPages.
	    /// </summary>
	    public override bool HasChanges
	    {
	        get { return ChangedPages.Count > 0; }
	    }

	    /// <summary>
	    /// Disposes gdViewer with this control, skipping it when the viewer is already disposing or
	    /// disposed so it is not disposed twice.
	    /// </summary>
	    private void ViewerDisposed(object sender, EventArgs e)
		{
			if (this.gdViewer != null && !this.gdViewer.Disposing && !this.gdViewer.IsDisposed)
				this.gdViewer.Dispose();
		}

		#region Properties
        /// <summary>
        /// Identifies this implementation to code that chooses between viewer types.
        /// </summary>
        public override ViewerType ViewerType
        {
            get
            {
                return ViewerType.GDPictureV14;
            }
        }

        /// <summary>
        /// The size and page properties report the child viewer's values rather than this control's
        /// own bounds.
        /// </summary>
        public override int Width
        {
            get
            {
                return gdViewer.Width;
            }
        }

        public override int Height
        {
            get
            {
                return gdViewer.Height;
            }
        }

        public override int PageWidth
        {
            get
            {
                return gdViewer.PageWidth;
            }
        }

        public override int PageHeight
        {
            get
            {
                return gdViewer.PageHeight;
            }
        }

        public override int PageCount
        {
            get
            {
                return gdViewer.PageCount;
            }
        }

        public override int CurrentPage
        {
            get
            {
                return gdViewer.CurrentPage;
            }
        }

        public override float HorizontalResolution
        {
            get
            {
                return gdViewer.HorizontalResolution;
            }
        }

        public override float VerticalResolution
        {
            get
            {
                return gdViewer.VerticalResolution;
            }
        }

        /// <summary>
        /// Asks the viewer each time; no count is kept in this class.
        /// </summary>
        public override int RegionCount
        {
            get
            {
                return gdViewer.RegionCount();
            }
        }

        public override float Gamma
        {
            get
            {
                return gdViewer.Gamma;
            }
            set
            {
                gdViewer.Gamma = value;
            }
        }

        public override double Zoom
        {
            get
            {
                return gdViewer.Zoom;
            }
            set
            {
                gdViewer.Zoom = value;
            }
        }

        public override bool ContinuousViewMode
        {
            get
            {
                return gdViewer.ContinuousViewMode;
            }
            set
            {
                gdViewer.ContinuousViewMode = value;
            }
        }

        public override bool EnableMenu
        {
            get
            {
                return gdViewer.EnableMenu;
            }
            set
            {
                gdViewer.EnableMenu = value;
            }
        }

        /// <summary>
        /// Maps the five quality values one to one between the viewer's enum and the program's; any
        /// other value throws NotSupportedException in either direction.
        /// </summary>
        public override DisplayQuality DisplayQuality
        {
            get
            {
                switch (gdViewer.DisplayQuality)
                {
                    case GdPicture14.DisplayQuality.HighQuality:
                        return DisplayQuality.HighQuality;
                    case GdPicture14.DisplayQuality.NearestNeighbor:
                        return DisplayQuality.NearestNeighbor;
                    case GdPicture14.DisplayQuality.Normal:
                        return DisplayQuality.Normal;
                    case GdPicture14.DisplayQuality.Fastest:
                        return DisplayQuality.Fastest;
                    case GdPicture14.DisplayQuality.None:
                        return DisplayQuality.None;
                    default:
                        throw new NotSupportedException(gdViewer.DisplayQuality.ToString());
                }
            }
            set
            {
                switch (value)
                {
                    case DisplayQuality.HighQuality:
                        gdViewer.DisplayQuality = GdPicture14.DisplayQuality.HighQuality;
                        break;
                    case DisplayQuality.NearestNeighbor:
                        gdViewer.DisplayQuality = GdPicture14.DisplayQuality.NearestNeighbor;
                        break;
                    case DisplayQuality.Normal:
                        gdViewer.DisplayQuality = GdPicture14.DisplayQuality.Normal;
                        break;
                    case DisplayQuality.Fastest:
                        gdViewer.DisplayQuality = GdPicture14.DisplayQuality.Fastest;
                        break;
                    case DisplayQuality.None:
                        gdViewer.DisplayQuality = GdPicture14.DisplayQuality.None;
                        break;
                    default:
                        throw new NotSupportedException(value.ToString());
                }
            }
        }

        /// <summary>
        /// Viewer None is the program's Cursor, Pan is MouseModeDefault, SelectRegion is area
        /// selection and CustomShape keeps its name; any other value throws
        /// InvalidEnumArgumentException both ways.
        /// </summary>
        public override MouseMode MouseMode
        {
            get
            {
                switch (gdViewer.MouseMode)
                {
                    case ViewerMouseMode.None:
                        return MouseMode.Cursor;
                    case ViewerMouseMode.Pan:
                        return MouseMode.MouseModeDefault;
                    case ViewerMouseMode.SelectRegion:
                        return MouseMode.MouseModeAreaSelection;
                    case ViewerMouseMode.CustomShape:
                        return MouseMode.CustomShape;
                    default:
                        throw new InvalidEnumArgumentException(gdViewer.MouseMode.ToString());
                }
            }
            set
            {
                switch (value)
                {
                    case MouseMode.Cursor:
                        gdViewer.MouseMode = ViewerMouseMode.None;
                        break;
                    case MouseMode.MouseModeDefault:
                        gdViewer.MouseMode = ViewerMouseMode.Pan;
                        break;
                    case MouseMode.MouseModeAreaSelection:
                        gdViewer.MouseMode = ViewerMouseMode.SelectRegion;
                        break;
                    case MouseMode.CustomShape:
                        gdViewer.MouseMode = ViewerMouseMode.CustomShape;
                        break;
                    default:
                        throw new InvalidEnumArgumentException(value.ToString());
                }
            }
        }

        /// <summary>
        /// Zoom, Scroll and NextPage correspond to the program's zoom, vertical scroll and page
        /// change modes; other values throw InvalidEnumArgumentException.
        /// </summary>
        public override MouseWheelMode MouseWheelMode
        {
            get
            {
                switch (gdViewer.MouseWheelMode)
                {
                    case ViewerMouseWheelMode.Zoom:
                        return MouseWheelMode.MouseWheelModeZoom;
                    case ViewerMouseWheelMode.Scroll:
                        return MouseWheelMode.MouseWheelModeVerticalScroll;
                    case ViewerMouseWheelMode.NextPage:
                        return MouseWheelMode.MouseWheelModePageChange;
                    default:
                        throw new InvalidEnumArgumentException(gdViewer.MouseWheelMode.ToString());
                }
            }
            set
            {
                switch (value)
                {
                    case MouseWheelMode.MouseWheelModeZoom:
                        gdViewer.MouseWheelMode = ViewerMouseWheelMode.Zoom;
                        break;
                    case MouseWheelMode.MouseWheelModeVerticalScroll:
                        gdViewer.MouseWheelMode = ViewerMouseWheelMode.Scroll;
                        break;
                    case MouseWheelMode.MouseWheelModePageChange:
                        gdViewer.MouseWheelMode = ViewerMouseWheelMode.NextPage;
                        break;
                    default:
                        throw new InvalidEnumArgumentException(value.ToString());
                }
            }
        }
		#endregion

		#region public methods

        /// <summary>
        /// Only refreshes the viewer; no state is prepared here.
        /// </summary>
        public override void Initialize()
        {
            gdViewer.Refresh();
        }

		/// <summary>
		/// Has no effect in this viewer.
		/// </summary>
		public override void RegisterKey()
		{
		}

		/// <summary>
		/// Steps in only while the zoom factor is below 3; at 2.9 one more step still runs and can
		/// go past 3, after which further calls do nothing.
		/// </summary>
		public override void ZoomPlus()
		{
			if (gdViewer.Zoom < 3)
			{
				gdViewer.ZoomIN();
			}
		}

		/// <summary>
		/// Mirror of ZoomPlus with a floor of 0.15: the last step may go below it, and later calls
		/// then stop.
		/// </summary>
		public override void ZoomMinus()
		{
			if (gdViewer.Zoom > 0.15)
			{
				gdViewer.ZoomOUT();
			}
		}

		/// <summary>
		/// Fit, Zoom100 and ZoomWidth set a zoom mode on the viewer rather than a fixed zoom
		/// factor.
		/// </summary>
		public override void Fit()
		{
			gdViewer.ZoomMode = ViewerZoomMode.FitPage;
		}

		public override void Zoom100()
		{
			gdViewer.ZoomMode = ViewerZoomMode.Zoom100;
		}

		/// <summary>
		/// Passes the rectangle's left, top, width and height to the viewer unchanged.
		/// </summary>
		public override void ZoomArea(Rectangle areaToBeDisplayed)
		{
			gdViewer.ZoomArea(areaToBeDisplayed.Left, areaToBeDisplayed.Top, areaToBeDisplayed.Width, areaToBeDisplayed.Height);
		}

		public override void ZoomWidth()
		{
			gdViewer.ZoomMode = ViewerZoomMode.FitWidth;
		}

		/// <summary>
		/// ZoomArea maps only to the Custom zoom mode, with no area given; unknown settings throw
		/// NotSupportedException.
		/// </summary>
		public override void SetZoom(ZoomSetting zoomSetting)
		{
			switch (zoomSetting)
			{
				case ZoomSetting.FitWidth:
					gdViewer.ZoomMode = ViewerZoomMode.FitWidth;
					break;
				case ZoomSetting.ZoomArea:
					gdViewer.ZoomMode = ViewerZoomMode.Custom;
					break;
				case ZoomSetting.Zoom100:
					gdViewer.ZoomMode = ViewerZoomMode.Zoom100;
					break;
				case ZoomSetting.FitPage:
					gdViewer.ZoomMode = ViewerZoomMode.FitPage;
					break;
				default:
					throw new NotSupportedException(zoomSetting.ToString());
			}
		}

	    /// <summary>
	    /// Adds angle to the page's running total, clamped to -180..180, and then re-renders the
	    /// page from its stored content at that total. Example: two calls with 30 give 60; a
	    /// further call with 150 clamps the total to 180.
	    /// </summary>
	    public override void RotateByAngle(float angle)
	    {
            AdjustCurrentRotationAngle(angle);
	        RotateByAngle();
	    }

        /// <summary>
        /// Restores the page content saved at the last page change before rotating, so repeated
        /// calls apply the total once instead of stacking rotations. Needs a loaded PDF in
        /// m_oGdPicturePDF; the page is then redrawn and marked changed.
        /// </summary>
        private void RotateByAngle()
        {
            m_oGdPicturePDF.SetPageContent(m_PageContent);
            m_oGdPicturePDF.RotatePageEx(GetRotationByAngleValue());
            gdViewer.Redraw();
            AddPageToChangedPages(gdViewer.CurrentPage);
        }

        /// <summary>
        /// Keeps the total within half a turn either way: from 170, adding 20 gives 190, which is
        /// stored as 180.
        /// </summary>
        private void AdjustCurrentRotationAngle(float angle)
        {
            _currentRotationByAngle += angle;
            if (_currentRotationByAngle < -180) { _currentRotationByAngle = -180; }
            if (_currentRotationByAngle > 180) { _currentRotationByAngle = 180; }
            Console.WriteLine(_currentRotationByAngle);
        }

        /// <summary>
        /// Turns the signed total into a value from 0 to 360 for RotatePageEx: a positive total
        /// becomes 360 minus it, a negative one its magnitude. Example: 30 gives 330, -30 gives 30,
        /// and 0 stays 0.
        /// </summary>
        private float GetRotationByAngleValue()
        {
            if (_currentRotationByAngle > 0)
            {
                return 360 - _currentRotationByAngle;
            }
            else if (_currentRotationByAngle < 0)
            {
                return _currentRotationByAngle * -1;
            }
            return 0;
        }

        /// <summary>
        /// Applies a quarter-turn rotation to the current PDF page through RotatePage; flip
        /// variants throw ArgumentOutOfRangeException. Unlike RotateByAngle it neither restores the
        /// stored page content first nor changes the free-angle total.
        /// </summary>
        public override void Rotate(RotateFlipType type)
        {
            switch (type)
            {
                case RotateFlipType.RotateNoneFlipNone:
                    m_oGdPicturePDF.RotatePage(0);
                    break;
                case RotateFlipType.Rotate90FlipNone:
                    m_oGdPicturePDF.RotatePage(90);
                    break;
                case RotateFlipType.Rotate180FlipNone:
                    m_oGdPicturePDF.RotatePage(180);
                    break;
                case RotateFlipType.Rotate270FlipNone:
                    m_oGdPicturePDF.RotatePage(270);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }

            // RotateNoneFlipNone reaches this point too, so even a zero rotation marks the page as
            // changed.
            gdViewer.Redraw();
            AddPageToChangedPages(gdViewer.CurrentPage);
        }

		/// <summary>
		/// Keeps each page number at most once, so ChangedPages.Count is the number of distinct
		/// changed pages.
		/// </summary>
		private void AddPageToChangedPages(int pageNumber)
		{
			if (this.ChangedPages.Contains(pageNumber))
				return;

			this.ChangedPages.Add(pageNumber);
		}

		/// <summary>
		/// Navigation forwards to the viewer; when the viewer raises PageChanged for it,
		/// gdViewer_OnPageChanged resets the rotation state for the new page.
		/// </summary>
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

		/// <summary>
		/// Releases the open document in order: the raster image handle, then the PDF object and
		/// its stored page content, then the viewer's document. With nothing open, the 0 and null
		/// checks skip the first two steps.
		/// </summary>
		public override void CloseDocument()
		{
            if (_originalImage != 0)
            {
                m_oGdPictureImg.ReleaseGdPictureImage(_originalImage);
                _originalImage = 0;
            }
            if (m_oGdPicturePDF != null)
            {
                m_oGdPicturePDF.Dispose();
                m_oGdPicturePDF = null;
                m_PageContent = "";
            }

            // The viewer's CloseDocument is marshalled to the UI thread when called from another
            // thread, as WinForms controls require.
            if (gdViewer.InvokeRequired)
            {
                gdViewer.Invoke(new Action(gdViewer.CloseDocument));
            }
            else
            {
                gdViewer.CloseDocument();
            }
		}

		/// <summary>
		/// The region methods forward to the viewer by region id; GetRegionID turns a position
		/// number into such an id.
		/// </summary>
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

		/// <summary>
		/// Converts a document point to viewer coordinates; on an exception it logs the error and
		/// leaves viewerX and viewerY as the caller passed them.
		/// </summary>
		public override void CoordDocumentToViewer(int docX, int docY, ref int viewerX, ref int viewerY)
		{
			try
			{
				gdViewer.CoordDocumentToViewer(docX, docY, ref viewerX, ref viewerY);
			}
			catch(Exception ex)
			{
				_log.Error(ex);
			}
		}

		/// <summary>
		/// Reverse conversion with the same handling: on error docX and docY keep the caller's
		/// values.
		/// </summary>
		public override void CoordViewerToDocument(int viewerX, int viewerY, ref int docX, ref int docY)
		{
			try
			{
				gdViewer.CoordViewerToDocument(viewerX, viewerY, ref docX, ref docY);
			}
			catch(Exception ex)
			{
				_log.Error(ex);
			}
		}

		/// <summary>
		/// Returns an empty string for every document; no text is read.
		/// </summary>
		public override string PdfGetPageText()
		{
			return "";
		}

		/// <summary>
		/// A null bitmap counts as an error only when the viewer's last status is not OK; that
		/// status is then thrown by name as OperationCanceledException, while a null with status OK
		/// is returned as null.
		/// </summary>
		public override Bitmap GetPageThumbnailAsBitmap(int width, int height, int page, Color color)
		{
			Bitmap result = gdViewer.GetPageThumbnailAsBitmap(width, height, page, color);

			if (result == null)
			{
				GdPicture14.GdPictureStatus status = gdViewer.GetStat();

				if (status != GdPicture14.GdPictureStatus.OK)
					throw new OperationCanceledException(status.ToString());
			}

			return result;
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
		/// The mix mode goes through MixModeMapping, so only Copy is accepted; any other mode
		/// throws before a region is added.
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

		/// <summary>
		/// SetRegionName and SetRegionPage return true only when the viewer reports OK.
		/// </summary>
		public override bool SetRegionName(int id, string name)
		{
			GdPictureStatus res = gdViewer.SetRegionName(id, name);
			return (res == GdPicture14.GdPictureStatus.OK);
		}

		public override bool SetRegionPage(int id, int page)
		{
			GdPictureStatus res = gdViewer.SetRegionPage(id, page);
			return (res == GdPicture14.GdPictureStatus.OK);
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
		/// Reads the viewer's selection rectangle in document coordinates; exceptions are logged
		/// and leave the ref values as passed.
		/// </summary>
		public override void GetRectCoordinatesOnDocument(ref int left, ref int top, ref int width, ref int height)
		{
			try
			{
				gdViewer.GetRectCoordinatesOnDocument(ref left, ref top, ref width, ref height);
			}
			catch(Exception ex)
			{
				_log.Error(ex);
			}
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
		/// True only when the loaded document is a PDF; PdfGetPageHeight, PdfGetPageWidth, DrawLine
		/// and SaveChanges branch on it.
		/// </summary>
		public override bool IsPdfFile()
		{
			return (gdViewer.GetDocumentType() == DocumentType.Pdf);
		}


		/// <summary>
		/// Closes the current document, creates fresh PDF and imaging objects and picks the loader
		/// by extension: "pdf" in any letter case goes to GdPicturePDF, everything else to
		/// GdPictureImaging. A successful load switches to fit-page zoom and displays the result; a
		/// failed one closes the document again. The final status is mapped to ImageStatus.
		/// </summary>
		public override ImageStatus DisplayFromFile(string filePath)
		{
            CloseDocument();

            m_oGdPicturePDF = new GdPicturePDF();
		    m_oGdPictureImg = new GdPictureImaging();
			
			// Example: "Scan.PDF" gives the extension ".PDF", which is trimmed and lowered to
			// "pdf".
			string extension = new FileInfo(filePath).Extension.Trim('.').ToLower();
			GdPictureStatus oStatus = GdPictureStatus.GenericError; 

			if (extension.Equals("pdf"))
			{
				oStatus = m_oGdPicturePDF.LoadFromFile(filePath, true);
				if (oStatus == GdPictureStatus.OK)
				{
					gdViewer.ZoomMode = ViewerZoomMode.FitPage;
					gdViewer.DisplayFromGdPicturePDF(m_oGdPicturePDF);
				}
				else
				{
					// Disposes the PDF object just created and resets the viewer, so nothing from
					// the failed load stays open.
					CloseDocument();
				}
			}
			else
			{
                // The handle goes into _originalImage so that CloseDocument can release it later;
                // GetStat then reports whether creating it succeeded.
                _originalImage = m_oGdPictureImg.CreateGdPictureImageFromFile(filePath);

                oStatus = m_oGdPictureImg.GetStat();
				if (oStatus == GdPictureStatus.OK)
				{
					float horizontalResolution = m_oGdPictureImg.GetHorizontalResolution(_originalImage);
					float verticalResolution = m_oGdPictureImg.GetHorizontalResolution(_originalImage);
					gdViewer.ZoomMode = ViewerZoomMode.FitPage;
                    gdViewer.DisplayFromGdPictureImage(_originalImage);
				}
				else
				{
					CloseDocument();
				}
			}


            // ChangedPages is cleared after every load, successful or not, so HasChanges starts as
            // false for the new document.
            ImageStatus result = StatusMapping(oStatus);
            ChangedPages.Clear();
			return result;
		}

        /// <summary>
        /// Returns 0 for non-PDF documents instead of asking the viewer; PdfGetPageWidth does the
        /// same.
        /// </summary>
        public override double PdfGetPageHeight()
        {
            if (!IsPdfFile())
            {
                return 0;
            }
            return gdViewer.PdfGetPageHeight();
        }

        public override double PdfGetPageWidth()
        {
            if (!IsPdfFile())
            {
                return 0;
            }
            return gdViewer.PdfGetPageWidth();
        }

        /// <summary>
        /// Draws line segments over the displayed page. For a PDF, each rectangle becomes a line
        /// from its top-left to its bottom-right corner, drawn into a temporary white image and
        /// painted onto the viewer's surface at that corner's viewer position. For other files the
        /// lines go into the TIFF at filePath, opened once into picID, and the edited image is then
        /// shown in the viewer. Exceptions are logged, not thrown.
        /// </summary>
        public override void DrawLine(List<Rectangle> lines, string filePath, Linie line, bool clearExistingArrows)
        {
            try
            {
                // Set first so the redisplay at the end raises no PageDisplayed; the finally block
                // clears it again even after an error.
                _noEvent = true;

                // With clearExistingArrows the TIFF holding earlier lines is released and picID
                // reset, so the next non-PDF line reopens the file without them.
                if (clearExistingArrows && pic != null)
                {
                    pic.ReleaseGdPictureImage(picID);
                    picID = 0;
                }

                if (pic == null)
                    pic = new GdPictureImaging();

                int id = 0;

                bool clearViewer = false;

                foreach (Rectangle l in lines)
                {
                    int x = 0;
                    int y = 0;

                    // The viewer coordinates are used only in the PDF branch; the TIFF branch
                    // draws in document pixels.
                    gdViewer.CoordDocumentToViewer(l.X, l.Y, ref x, ref y);
                    if (IsPdfFile())
                    {
                        // Rectangles with zero width or height are skipped for PDFs, so no empty
                        // image is created.
                        if (l.Width != 0 && l.Height != 0)
                        {
                            // The temporary image has the rectangle's size, so a line from (0,0)
                            // to (Width,Height) runs corner to corner across it.
                            id = pic.CreateNewGdPictureImage(l.Width, l.Height, PixelFormat.Format16bppRgb565, Color.White);
                            if (line.Arrow)
                                pic.DrawLineArrow(id, 0, 0, l.Width, l.Height, line.Thickness, line.Color, false);
                            else
                                pic.DrawLine(id, 0f, 0f, l.Width, l.Height, line.Thickness, line.Color, false);

                            // Update first processes any pending paint of the viewer, so that
                            // paint does not cover the overlay drawn right after.
                            this.gdViewer.Update();

                            // The source rectangle reaches 3 pixels past the image in each
                            // direction while the destination keeps the rectangle's size; for a
                            // 100x50 rectangle, a 103x53 source is fitted into 100x50.
                            pic.DrawGdPictureImageRectOnGraphics(id, this.gdViewer.CreateGraphics(), x, y, l.Width, l.Height,
                                0f, 0f, l.Width + 3, l.Height + 3, InterpolationMode.HighQualityBicubic);

                            pic.ReleaseGdPictureImage(id);
                        }
                    }
                    else
                    {
                        // The TIFF is opened only while picID is 0, so lines drawn by later calls
                        // add to the same image until it is cleared.
                        if (picID == 0)
                            picID = pic.TiffCreateMultiPageFromFile(filePath);

                        // line.Page selects the TIFF frame to draw on.
                        pic.TiffSelectPage(picID, line.Page);

                        // Document pixel coordinates: the line runs from (X,Y) to
                        // (X+Width,Y+Height).
                        if (line.Arrow)
                            pic.DrawLineArrow(picID, l.X, l.Y, l.X + l.Width, l.Y + l.Height, line.Thickness, line.Color, false);
                        else
                            pic.DrawLine(picID, l.X, l.Y, l.X + l.Width, l.Y + l.Height, line.Thickness, line.Color, false);

                        clearViewer = true;
                    }
                }

                // Only the TIFF branch sets clearViewer, so the viewer redisplays the edited image
                // only when a non-PDF line was drawn.
                if (clearViewer)
                    this.gdViewer.DisplayFromGdPictureImage(picID);

                _noEvent = false;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            finally
            {
                _noEvent = false;
            }
        }

        /// <summary>
        /// Renders text in a bold Courier New box into a temporary image sized from the text
        /// length, then paints it scaled onto the viewer at the right edge of region. The box is
        /// 1.8 times the region's on-screen height and keeps the text box's aspect ratio;
        /// exceptions are logged.
        /// </summary>
        public override void DrawTextbox(string text, Rectangle region)
        {
           try
            {
                int y1 = 0, y2 = 0, x1 = 0, heighttemp = 0, widthtemp = 0;
                // Estimates 17 pixels per character plus 10: "Test" gives 4*17+10 = 78 against the
                // fixed height of 38.
                int width = text.Length * 17 + 10;
              
                int height = 38;
                float fontsize = 20f;
                int heightnew = 0, widthnew = 0;

                // Both points lie on the region's right edge, so only y1 and y2, the on-screen top
                // and bottom, differ; x1 receives the same right-edge x twice.
                gdViewer.CoordDocumentToViewer(region.X + region.Width, region.Y, ref x1, ref y1);
                gdViewer.CoordDocumentToViewer(region.X + region.Width, region.Y + region.Height, ref x1, ref y2);

                // Example: 78 by 38 gives a ratio of about 2.05; a region 20 pixels tall on screen
                // gives heightnew 36 and widthnew 73, and y1 moves up by 8, so the taller box is
                // centred on the region vertically.
                double ratio = (double)width / (double)height;

                heightnew = (int)((y2 - y1) * 1.8);
                widthnew = (int)(ratio * heightnew);
                y1 = (int)(y1 - ((y2 - y1) * 0.4));

                GdPictureImaging g = new GdPictureImaging();
                // The image is 5 pixels larger than the text box in both directions, leaving a
                // white margin around it.
                int id2 = g.CreateNewGdPictureImage(width + 5, height + 5, PixelFormat.Format32bppRgb, Color.White);
                g.DrawTextBox(id2, text, 1, 1, width, height, fontsize, TextAlignment.Center, FontStyle.Bold, Color.Black,
                    "Courier New", true, true);
                // A source area of width+3 by height+3 is scaled into the computed on-screen box
                // at (x1,y1).
                g.DrawGdPictureImageRectOnGraphics(id2, this.gdViewer.CreateGraphics(), x1, y1, widthnew, heightnew,
                    0f, 0f, width + 3, height + 3, InterpolationMode.HighQualityBicubic);
                this.gdViewer.Refresh();
                g.ReleaseGdPictureImage(id2);

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Writes the bitmaps as a multipage LZW TIFF at filename: the first becomes page one, the
        /// others are appended, and the file is closed through the first image's handle. Only the
        /// first image gets the dpi resolution. bmps must hold at least pageCount bitmaps, and
        /// bmps[0] is always read; the created images are released at the end.
        /// </summary>
        public override void CreateDummyFile(List<Bitmap> bmps, int pageCount, string filename, int dpi = 96)
        {
            // This local hides the field of the same name, so the imaging object of the displayed
            // document is not touched.
            GdPictureImaging m_oGdPictureImg = new GdPictureImaging();
            List<int> ids = new List<int>();

            int iD = m_oGdPictureImg.CreateGdPictureImageFromBitmap((Bitmap)bmps[0]);
            m_oGdPictureImg.SetHorizontalResolution(iD, dpi);
            m_oGdPictureImg.SetVerticalResolution(iD, dpi);
            ids.Add(iD);

            for (int i = 1; i < pageCount; i++)
            {
                int pageiD = m_oGdPictureImg.CreateGdPictureImageFromBitmap((Bitmap)bmps[i]);
                ids.Add(pageiD);
            }

            for (int i = 0; i < pageCount; i++)
            {
                // Index 0 creates the file; every later image is appended to the file opened
                // through iD, which equals ids[0].
                if (i == 0)
                    m_oGdPictureImg.TiffSaveAsMultiPageFile(ids[i], filename, TiffCompression.TiffCompressionLZW);
                else
                    m_oGdPictureImg.TiffAddToMultiPageFile(iD, ids[i]);
            }

            m_oGdPictureImg.TiffCloseMultiPageFile(iD);

            for (int i = 0; i < pageCount; i++)
            {
                m_oGdPictureImg.ReleaseGdPictureImage(ids[i]);
            }
        }

        /// <summary>
        /// Same effect as setting EnableMenu: turns the viewer's context menu on or off.
        /// </summary>
        public override void ActivateContextMenu(bool activate)
        {
            gdViewer.EnableMenu = activate;
        }
		#endregion

		#region private methods

		/// <summary>
		/// Translates each GdPicture status to the ImageStatus member of the same name; an unlisted
		/// status throws InvalidEnumArgumentException rather than falling back to a default.
		/// </summary>
		private ImageStatus StatusMapping(GdPicture14.GdPictureStatus status)
		{
			switch (status)
			{
                case GdPicture14.GdPictureStatus.OutOfMemory:
                    return ImageStatus.OutOfMemory;
                case GdPicture14.GdPictureStatus.InvalidParameter:
                    return ImageStatus.InvalidParameter;
                case GdPicture14.GdPictureStatus.WrongState:
                    return ImageStatus.WrongState;
                case GdPicture14.GdPictureStatus.NullArgument:
                    return ImageStatus.NullArgument;
                case GdPicture14.GdPictureStatus.InvalidArgument:
                    return ImageStatus.InvalidArgument;
                case GdPicture14.GdPictureStatus.PdfFileNeedPassword:
                    return ImageStatus.PdfFileNeedPassword;
                case GdPicture14.GdPictureStatus.PdfFileTypeNeedPassword:
                    return ImageStatus.PdfFileTypeNeedPassword;
                case GdPicture14.GdPictureStatus.PdfFilePasswordRefused:
                    return ImageStatus.PdfFilePasswordRefused;
                case GdPicture14.GdPictureStatus.PdfFileTypePassWordRefused:
                    return ImageStatus.PdfFileTypePassWordRefused;
                case GdPicture14.GdPictureStatus.BadCertificate:
                    return ImageStatus.BadCertificate;
                case GdPicture14.GdPictureStatus.CertificateBadType:
                    return ImageStatus.CertificateBadType;
                case GdPicture14.GdPictureStatus.CertificateIssuerCertificateUnknown:
                    return ImageStatus.CertificateIssuerCertificateUnknown;
                case GdPicture14.GdPictureStatus.CertificateBadUsage:
                    return ImageStatus.CertificateBadUsage;
                case GdPicture14.GdPictureStatus.PdfVerificationCertificateUntrusted:
                    return ImageStatus.PdfVerificationCertificateUntrusted;
                case GdPicture14.GdPictureStatus.PdfVerificationCertificateRevoked:
                    return ImageStatus.PdfVerificationCertificateRevoked;
                case GdPicture14.GdPictureStatus.PdfVerificationCertificateExpired:
                    return ImageStatus.PdfVerificationCertificateExpired;
                case GdPicture14.GdPictureStatus.PdfVerificationCertificateNotYetValidated:
                    return ImageStatus.PdfVerificationCertificateNotYetValidated;
                case GdPicture14.GdPictureStatus.PdfVerificationRevocationStatusUnknown:
                    return ImageStatus.PdfVerificationRevocationStatusUnknown;
                case GdPicture14.GdPictureStatus.PdfVerificationIntegrityCheckFailed:
                    return ImageStatus.PdfVerificationIntegrityCheckFailed;
                case GdPicture14.GdPictureStatus.PdfVerificationNoValidSignatureFound:
                    return ImageStatus.PdfVerificationNoValidSignatureFound;
                case GdPicture14.GdPictureStatus.PdfSavingFailed:
                    return ImageStatus.PdfSavingFailed;
                case GdPicture14.GdPictureStatus.TiffReadFrameError:
                    return ImageStatus.TiffReadFrameError;
                case GdPicture14.GdPictureStatus.TiffWriteFrameError:
                    return ImageStatus.TiffWriteFrameError;
                case GdPicture14.GdPictureStatus.DivByZeroEx:
                    return ImageStatus.DivByZeroEx;
                case GdPicture14.GdPictureStatus.NotImplemented:
                    return ImageStatus.NotImplemented;
                case GdPicture14.GdPictureStatus.OperationCanceled:
                    return ImageStatus.OperationCanceled;
                case GdPicture14.GdPictureStatus.InvalidCall:
                    return ImageStatus.InvalidCall;
                case GdPicture14.GdPictureStatus.GenericError:
                    return ImageStatus.GenericError;
                case GdPicture14.GdPictureStatus.ServerNotPresent:
                    return ImageStatus.ServerNotPresent;
                case GdPicture14.GdPictureStatus.ControlFileNotFound:
                    return ImageStatus.ControlFileNotFound;
                case GdPicture14.GdPictureStatus.FeatureLockedInCurrentProductSKU:
                    return ImageStatus.FeatureLockedInCurrentProductSKU;
                case GdPicture14.GdPictureStatus.FatalError:
                    return ImageStatus.FatalError;
                case GdPicture14.GdPictureStatus.afpViewerInputStreamError:
                    return ImageStatus.afpViewerInputStreamError;
                case GdPicture14.GdPictureStatus.afpViewerOutputStreamError:
                    return ImageStatus.afpViewerOutputStreamError;
                case GdPicture14.GdPictureStatus.afpRendererInputStreamError:
                    return ImageStatus.afpRendererInputStreamError;
                case GdPicture14.GdPictureStatus.afpRendererOutputStreamError:
                    return ImageStatus.afpRendererOutputStreamError;
                case GdPicture14.GdPictureStatus.psRendererInputStreamError:
                    return ImageStatus.psRendererInputStreamError;
                case GdPicture14.GdPictureStatus.psRendererOutputStreamError:
                    return ImageStatus.psRendererOutputStreamError;
                case GdPicture14.GdPictureStatus.barcodeUnknownError:
                    return ImageStatus.barcodeUnknownError;
                case GdPicture14.GdPictureStatus.rasterizerCreateContextError:
                    return ImageStatus.rasterizerCreateContextError;
                case GdPicture14.GdPictureStatus.rasterizerParsePDFFileError:
                    return ImageStatus.rasterizerParsePDFFileError;
                case GdPicture14.GdPictureStatus.FileDoesNotExist:
                    return ImageStatus.FileDoesNotExist;
                case GdPicture14.GdPictureStatus.FileException:
                    return ImageStatus.FileException;
                case GdPicture14.GdPictureStatus.FileIsCorrupted:
                    return ImageStatus.FileIsCorrupted;
                case GdPicture14.GdPictureStatus.UnsupportedCompression:
                    return ImageStatus.UnsupportedCompression;
                case GdPicture14.GdPictureStatus.FileVersionNotSupported:
                    return ImageStatus.FileVersionNotSupported;
                case GdPicture14.GdPictureStatus.BadPageIndex:
                    return ImageStatus.BadPageIndex;
                case GdPicture14.GdPictureStatus.AccessError:
                    return ImageStatus.AccessError;
                case GdPicture14.GdPictureStatus.BadImageDepth:
                    return ImageStatus.BadImageDepth;
                case GdPicture14.GdPictureStatus.UnsupportedMultiframeContent:
                    return ImageStatus.UnsupportedMultiframeContent;
                case GdPicture14.GdPictureStatus.NoMoreDataToRead:
                    return ImageStatus.NoMoreDataToRead;
                case GdPicture14.GdPictureStatus.UnsupportedFeature:
                    return ImageStatus.UnsupportedFeature;
                case GdPicture14.GdPictureStatus.UnsupportedException:
                    return ImageStatus.UnsupportedException;
                case GdPicture14.GdPictureStatus.UnsupportedOperation:
                    return ImageStatus.UnsupportedOperation;
                case GdPicture14.GdPictureStatus.UnknownFormat:
                    return ImageStatus.UnknownFormat;
                case GdPicture14.GdPictureStatus.BadFileFormat:
                    return ImageStatus.BadFileFormat;
                case GdPicture14.GdPictureStatus.UnknownControl:
                    return ImageStatus.UnknownControl;
                case GdPicture14.GdPictureStatus.MemoryStreamNotReadable:
                    return ImageStatus.MemoryStreamNotReadable;
                case GdPicture14.GdPictureStatus.MemoryStreamNotSeekable:
                    return ImageStatus.MemoryStreamNotSeekable;
                case GdPicture14.GdPictureStatus.MemoryStreamNotWritable:
                    return ImageStatus.MemoryStreamNotWritable;
                case GdPicture14.GdPictureStatus.CouldNotDisplayImage:
                    return ImageStatus.CouldNotDisplayImage;
                case GdPicture14.GdPictureStatus.ControlNotFound:
                    return ImageStatus.ControlNotFound;
                case GdPicture14.GdPictureStatus.ControlInvalidType:
                    return ImageStatus.ControlInvalidType;
                case GdPicture14.GdPictureStatus.ControlInvalidName:
                    return ImageStatus.ControlInvalidName;
                case GdPicture14.GdPictureStatus.InvalidPageIndex:
                    return ImageStatus.InvalidPageIndex;
                case GdPicture14.GdPictureStatus.InvalidPattern:
                    return ImageStatus.InvalidPattern;
                case GdPicture14.GdPictureStatus.InvalidIndex:
                    return ImageStatus.InvalidIndex;
                case GdPicture14.GdPictureStatus.InvalidBarcodeType:
                    return ImageStatus.InvalidBarcodeType;
                case GdPicture14.GdPictureStatus.IndexExceedMaximumPointSize:
                    return ImageStatus.IndexExceedMaximumPointSize;
                case GdPicture14.GdPictureStatus.IndexNegative:
                    return ImageStatus.IndexNegative;
                case GdPicture14.GdPictureStatus.PointsNumberNotEnough:
                    return ImageStatus.PointsNumberNotEnough;
                case GdPicture14.GdPictureStatus.IndexIs2DEncoder:
                    return ImageStatus.IndexIs2DEncoder;
                case GdPicture14.GdPictureStatus.InvalidRegisteredBarcodeType:
                    return ImageStatus.InvalidRegisteredBarcodeType;
                case GdPicture14.GdPictureStatus.failedToCreateSuggestedBarcode:
                    return ImageStatus.failedToCreateSuggestedBarcode;
                case GdPicture14.GdPictureStatus.BarcodeNotFound:
                    return ImageStatus.BarcodeNotFound;
                case GdPicture14.GdPictureStatus.ControlAlreadyInCollection:
                    return ImageStatus.ControlAlreadyInCollection;
                case GdPicture14.GdPictureStatus.OferSyntax:
                    return ImageStatus.OferSyntax;
                case GdPicture14.GdPictureStatus.BadColorNumber:
                    return ImageStatus.BadColorNumber;
                case GdPicture14.GdPictureStatus.OferError:
                    return ImageStatus.OferError;
                case GdPicture14.GdPictureStatus.OferFunctionNotAvailable:
                    return ImageStatus.OferFunctionNotAvailable;
                case GdPicture14.GdPictureStatus.OferUnknownVariable:
                    return ImageStatus.OferUnknownVariable;
                case GdPicture14.GdPictureStatus.OferTooFewArgumentsInFunctionCall:
                    return ImageStatus.OferTooFewArgumentsInFunctionCall;
                case GdPicture14.GdPictureStatus.OferDevisionByZero:
                    return ImageStatus.OferDevisionByZero;
                case GdPicture14.GdPictureStatus.OferInvalidInstructions:
                    return ImageStatus.OferInvalidInstructions;
                case GdPicture14.GdPictureStatus.OferVariableAttrNotCorrect:
                    return ImageStatus.OferVariableAttrNotCorrect;
                case GdPicture14.GdPictureStatus.OferUnknownFunction:
                    return ImageStatus.OferUnknownFunction;
                case GdPicture14.GdPictureStatus.BadParameter:
                    return ImageStatus.BadParameter;
                case GdPicture14.GdPictureStatus.EndOfDocument:
                    return ImageStatus.EndOfDocument;
                case GdPicture14.GdPictureStatus.NoField:
                    return ImageStatus.NoField;
                case GdPicture14.GdPictureStatus.EndOfFilter:
                    return ImageStatus.EndOfFilter;
                case GdPicture14.GdPictureStatus.PdfViewerFailedToGetDocument:
                    return ImageStatus.PdfViewerFailedToGetDocument;
                case GdPicture14.GdPictureStatus.PdfViewerFailedToGetPage:
                    return ImageStatus.PdfViewerFailedToGetPage;
                case GdPicture14.GdPictureStatus.PdfViewerFailedToRenderPage:
                    return ImageStatus.PdfViewerFailedToRenderPage;
                case GdPicture14.GdPictureStatus.PdfError:
                    return ImageStatus.PdfError;
                case GdPicture14.GdPictureStatus.PdfOk:
                    return ImageStatus.PdfOk;
                case GdPicture14.GdPictureStatus.PdfUnknown:
                    return ImageStatus.PdfUnknown;
                case GdPicture14.GdPictureStatus.afpViewerUnknownError:
                    return ImageStatus.afpViewerUnknownError;
                case GdPicture14.GdPictureStatus.afpRendererUnknownError:
                    return ImageStatus.afpRendererUnknownError;
                case GdPicture14.GdPictureStatus.BadDataRead:
                    return ImageStatus.BadDataRead;
                case GdPicture14.GdPictureStatus.InvalidImageFilesList:
                    return ImageStatus.InvalidImageFilesList;
                case GdPicture14.GdPictureStatus.EmptyImage:
                    return ImageStatus.EmptyImage;
                case GdPicture14.GdPictureStatus.ServerError:
                    return ImageStatus.ServerError;
                case GdPicture14.GdPictureStatus.AuthentificationRequired:
                    return ImageStatus.AuthentificationRequired;
                case GdPicture14.GdPictureStatus.InvalidSubscriptionKey:
                    return ImageStatus.InvalidSubscriptionKey;
                case GdPicture14.GdPictureStatus.DatabaseError:
                    return ImageStatus.DatabaseError;
                case GdPicture14.GdPictureStatus.OK:
                    return ImageStatus.OK;
                case GdPicture14.GdPictureStatus.False:
                    return ImageStatus.False;
                case GdPicture14.GdPictureStatus.True:
                    return ImageStatus.True;
                default:
                    throw new InvalidEnumArgumentException(status.ToString());
            }
		}

		/// <summary>
		/// Only Copy is supported and maps to the viewer's MASKPEN mode; every other value throws
		/// InvalidEnumArgumentException.
		/// </summary>
		private GdPicture14.ForegroundMixMode MixModeMapping(ForegroundMixMode mode)
		{
			switch (mode)
			{
				case ForegroundMixMode.Copy :
					return GdPicture14.ForegroundMixMode.ForegroundMixModeMASKPEN;
			}

			throw new InvalidEnumArgumentException(mode.ToString());
		}

		/// <summary>
		/// Converts a screen rectangle to document coordinates: it is made relative to the viewer's
		/// client area, its top-left and bottom-right corners are converted, and the size is the
		/// difference between them. Errors are logged and give Rectangle.Empty.
		/// </summary>
		public override System.Drawing.Rectangle ScreenToRectangleOnImage(System.Drawing.Rectangle region)
		{
			try
			{
				Rectangle pixel;

				// selektiert auf Bild im Viewer umrechnen
				Rectangle regionClient = gdViewer.RectangleToClient(region);

				int x1 = 0;
				int y1 = 0;
				gdViewer.CoordViewerToDocument(regionClient.Left, regionClient.Top, ref x1, ref y1);

				int x2 = 0;
				int y2 = 0;
				gdViewer.CoordViewerToDocument(regionClient.Right, regionClient.Bottom, ref x2, ref y2);

				// Example: corners that map to (10,20) and (110,70) give a 100 by 50 rectangle at
				// (10,20).
				pixel = new Rectangle(x1, y1, x2 - x1, y2 - y1);
				return pixel;
			}
			catch(Exception ex)
			{
				_log.Error(ex);
				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Gets the region's pixels through the system clipboard. The viewer copies the area, the
		/// image is read back and the clipboard is cleared, so earlier clipboard content is lost.
		/// The result is null when no image arrives, and the WinForms clipboard needs an STA
		/// thread.
		/// </summary>
		public override System.Drawing.Bitmap GetRegionAsBitmap(System.Drawing.Rectangle region)
		{
			gdViewer.CopyRegionToClipboard(region.Left, region.Top, region.Width, region.Height);
			Bitmap bmp = (Bitmap)System.Windows.Forms.Clipboard.GetImage();
			System.Windows.Forms.Clipboard.Clear();
			return bmp;
		}

		/// <summary>
		/// Reverse of ScreenToRectangleOnImage: both document corners become viewer client
		/// coordinates, and the resulting rectangle is made screen-relative. Unlike that method,
		/// this one does not catch exceptions.
		/// </summary>
		public override System.Drawing.Rectangle RectangleOnImageToScreen(System.Drawing.Rectangle regionInPixel)
		{
			Rectangle regionOnImage;

			// Anzeigebereich auf Bild umrechnen
			regionOnImage = regionInPixel;

			int x1 = 0;
			int y1 = 0;
			gdViewer.CoordDocumentToViewer(regionOnImage.Left, regionOnImage.Top, ref x1, ref y1);

			int x2 = 0;
			int y2 = 0;
			gdViewer.CoordDocumentToViewer(regionOnImage.Right, regionOnImage.Bottom, ref x2, ref y2);

			Rectangle regionClient = new Rectangle(x1, y1, x2 - x1, y2 - y1);
			return(gdViewer.RectangleToScreen(regionClient));
		}

		/// <summary>
		/// Writes the current PDF, including rotations made through this viewer, to filePath; a
		/// status other than OK throws OperationCanceledException with its name. Non-PDF documents
		/// are not written, and ChangedPages is not cleared here in either case.
		/// </summary>
		public override void SaveChanges(string filePath)
		{
			if (IsPdfFile())
			{
				GdPictureStatus res = m_oGdPicturePDF.SaveToFile(filePath);
				if (res != GdPictureStatus.OK)
				{
					throw new OperationCanceledException(res.ToString());
				}
			}
		}


		#endregion

		#region Dispose & Initialize

		/// <summary>
		/// Disposes the designer container when disposing explicitly; gdViewer itself is disposed
		/// through ViewerDisposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer setup of gdViewer: it fills the control and starts in fit-page zoom with
		/// nearest-neighbour quality, silent mode and page-change wheel mode. Several of these
		/// settings are replaced later by gdViewer_Load and gdViewer_OnPageChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.gdViewer = new GdPicture14.GdViewer();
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
			this.gdViewer.DisplayQuality = GdPicture14.DisplayQuality.NearestNeighbor;
			this.gdViewer.DisplayQualityAuto = false;
			this.gdViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gdViewer.DocumentAlignment = GdPicture14.ViewerDocumentAlignment.Center;
			this.gdViewer.DocumentPosition = GdPicture14.ViewerDocumentPosition.Center;
			this.gdViewer.EnabledProgressBar = true;
			this.gdViewer.EnableMenu = true;
			this.gdViewer.EnableMouseWheel = true;
			this.gdViewer.ForceScrollBars = true;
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
			this.gdViewer.MouseButtonForMouseMode = GdPicture14.MouseButton.Left;
			this.gdViewer.MouseMode = GdPicture14.ViewerMouseMode.None;
			this.gdViewer.MouseWheelMode = GdPicture14.ViewerMouseWheelMode.NextPage;
			this.gdViewer.Name = "gdViewer";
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
			this.gdViewer.ZoomMode = GdPicture14.ViewerZoomMode.FitPage;
			this.gdViewer.ZoomStep = 25;
			this.gdViewer.Load += new System.EventHandler(this.gdViewer_Load);
			// 
			// ViewerV14
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gdViewer);
			this.Name = "ViewerV12";
			this.Size = new System.Drawing.Size(250, 167);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs when the viewer loads. Page display mode and position keeping are set in their own
		/// try, so a failure there does not stop the rest. The wheel is then switched to scrolling,
		/// menu items are removed by index and captions are set for others; any later error is
		/// logged.
		/// </summary>
		private void gdViewer_Load(object sender, System.EventArgs e)
		{
			try
			{
                try
                {
                    gdViewer.PageDisplayMode = GdPicture14.PageDisplayMode.ShowImageAndAnnotations;
                    gdViewer.KeepDocumentPosition = true;
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

				// panning with mouse wheel
				this.gdViewer.MouseWheelMode = ViewerMouseWheelMode.Scroll;
				
				// do not display the following tools in the popup menu
				this.gdViewer.RemoveItemMenu(6);
				this.gdViewer.RemoveItemMenu(7);
				this.gdViewer.RemoveItemMenu(12);
				this.gdViewer.RemoveItemMenu(13);
				this.gdViewer.RemoveItemMenu(14);
				this.gdViewer.RemoveItemMenu(15);
				this.gdViewer.RemoveItemMenu(27);
				this.gdViewer.RemoveItemMenu(32);
				this.gdViewer.RemoveItemMenu(22);
				this.gdViewer.RemoveItemMenu(23);
				this.gdViewer.RemoveItemMenu(24);

				this.gdViewer.SetItemMenuCaption(1, "Seitenauswahl");
				this.gdViewer.SetItemMenuCaption(2, "Erste Seite");
				this.gdViewer.SetItemMenuCaption(3, "Vorherige Seite");
				this.gdViewer.SetItemMenuCaption(4, "Nächste Seite");
				this.gdViewer.SetItemMenuCaption(5, "Letzte Seite");
				this.gdViewer.SetItemMenuCaption(8, "Rotation");
				this.gdViewer.SetItemMenuCaption(9, "Rotiere um 90°");
				this.gdViewer.SetItemMenuCaption(10, "Rotiere um 180°");
				this.gdViewer.SetItemMenuCaption(11, "Rotiere um 270°");
				this.gdViewer.SetItemMenuCaption(16, "Scrollbalken anzeigen");
				this.gdViewer.SetItemMenuCaption(17, "In Zwischenablage kopieren");
				this.gdViewer.SetItemMenuCaption(19, "Zoom +");
				this.gdViewer.SetItemMenuCaption(20, "Zoom -");
				this.gdViewer.SetItemMenuCaption(25, "An Bildbreite anpassen");
				this.gdViewer.SetItemMenuCaption(26, "An Bildhöhe anpassen");
				
			}
			catch (Exception ex)
			{
				_log.Error(ex);
			}
		}
	}
}
