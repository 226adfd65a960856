// Stand-in for the GdViewer control of GdPicture.NET (versions 8, 12 and 14): a WinForms control that
// shows the pages of an image (System.Drawing) or a PDF (text through PdfPig, pages as blank sheets
// of their size, thumbnails with only the page's embedded images: no served package renders PDF
// pages here), with zoom, regions and rotation.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
#if GDPICTURE12
namespace GdPicture12
#elif GDPICTURE8
namespace GdPicture
#else
namespace GdPicture14
#endif
{
    public class GdViewer : UserControl
    {
        class Region { public int Id; public string Name; public RectangleF Rect; public int Page; public Color Color; public ForegroundMixMode Mode; }

        GdImage _image;
        GdPicturePDF _pdf;
        bool _ownsPdf;
        int _page = 1;
        GdPictureStatus _stat;
        readonly List<Region> _regions = new List<Region>();
        int _nextRegion;
        Rectangle _rect;
        Point _mouse;
        int _vScroll;
        readonly Dictionary<int, string> _menuCaptions = new Dictionary<int, string>();

        public event PageDisplayedEventHandler PageDisplayed;
        public event PageChangedEventHandler PageChanged;
        public event RotationEventHandler Rotation;
        public event RotationEventHandler BeforeRotation;

        public bool AllowDropFile { get; set; }
        public bool AnimateGIF { get; set; }
        public bool ContinuousViewMode { get; set; }
        public DisplayQuality DisplayQuality { get; set; }
        public bool DisplayQualityAuto { get; set; }
        public ViewerDocumentAlignment DocumentAlignment { get; set; }
        public ViewerDocumentPosition DocumentPosition { get; set; }
        public bool EnableDeferredPainting { get; set; }
        public bool EnableMenu { get; set; }
        public bool EnableMouseWheel { get; set; }
        public bool EnabledProgressBar { get; set; }
        public bool ForceScrollBars { get; set; }
        public bool ForceTemporaryModeForImage { get; set; }
        public bool ForceTemporaryModeForPDF { get; set; }
        public float Gamma { get; set; } = 1;
        public bool HQAnnotationRendering { get; set; }
        public bool IgnoreDocumentResolution { get; set; }
        public bool KeepDocumentPosition { get; set; }
        public bool LockViewer { get; set; }
        public int MagnifierHeight { get; set; }
        public int MagnifierWidth { get; set; }
        public double MagnifierZoomX { get; set; }
        public double MagnifierZoomY { get; set; }
        public MouseButton MouseButtonForMouseMode { get; set; }
        public ViewerMouseMode MouseMode { get; set; }
        public ViewerMouseWheelMode MouseWheelMode { get; set; }
        public bool OptimizeDrawingSpeed { get; set; }
        public PageDisplayMode PageDisplayMode { get; set; }
        public bool PdfDisplayFormField { get; set; }
        public bool PdfEnableFileLinks { get; set; }
        public bool PdfEnableLinks { get; set; }
        public bool PdfIncreaseTextContrast { get; set; }
        public bool PdfShowDialogForPassword { get; set; }
        public bool PdfShowOpenFileDialogForDecryption { get; set; }
        public bool PdfVerifyDigitalCertificates { get; set; }
        public Color RectBorderColor { get; set; }
        public int RectBorderSize { get; set; }
        public bool RectIsEditable { get; set; }
        public bool RegionsAreEditable { get; set; }
        public bool RenderGdPictureAnnots { get; set; }
        public bool ScrollBars { get; set; }
        public short ScrollLargeChange { get; set; }
        public short ScrollSmallChange { get; set; }
        public bool SilentMode { get; set; }
        public bool ZoomCenterAtMousePosition { get; set; }
        public int ZoomStep { get; set; } = 25;
        public ViewerZoomMode ZoomMode { get; set; }

        double _zoom = 1;
        public double Zoom { get { return _zoom; } set { _zoom = value; ZoomMode = ViewerZoomMode.Custom; Invalidate(); } }

        public Graphics Graphics { get { return CreateGraphics(); } }

        public GdPictureStatus GetStat() { return _stat; }

        /// <summary>Needs no key in this stand-in.</summary>
        public bool SetLicenseNumber(string key) { return true; }

        public int PageCount { get { return _pdf != null ? _pdf.GetPageCount() : _image != null ? _image.Frames.Count : 0; } }
        public int CurrentPage { get { return _page; } }

        Bitmap Current
        {
            get
            {
                if (_image == null || _page > _image.Frames.Count) return null;
                _image.Selected = _page - 1;
                return _image.Current;
            }
        }

        public float HorizontalResolution { get { return _pdf != null ? 72 : Current?.HorizontalResolution ?? 0; } }
        public float VerticalResolution { get { return _pdf != null ? 72 : Current?.VerticalResolution ?? 0; } }
        public int PageWidth { get { return _pdf != null ? (int)_pdf.PageWidth : Current?.Width ?? 0; } }
        public int PageHeight { get { return _pdf != null ? (int)_pdf.PageHeight : Current?.Height ?? 0; } }
        public double PdfGetPageWidth() { return _pdf != null ? _pdf.PageWidth : 0; }
        public double PdfGetPageHeight() { return _pdf != null ? _pdf.PageHeight : 0; }

        public DocumentType GetDocumentType()
        {
#if GDPICTURE8
            return _pdf != null ? DocumentType.DocumentTypePDF : _image != null ? DocumentType.DocumentTypeBitmap : DocumentType.Unknown;
#elif GDPICTURE12
            return _pdf != null ? DocumentType.PDFDocument : _image != null ? DocumentType.Bitmap : DocumentType.Unknown;
#else
            return _pdf != null ? DocumentType.Pdf : _image != null ? DocumentType.Bitmap : DocumentType.Unknown;
#endif
        }

        GdPictureStatus Displayed()
        {
            _page = 1;
            ApplyZoomMode();
            Invalidate();
            PageDisplayed?.Invoke();
            PageChanged?.Invoke();
            return _stat = GdPictureStatus.OK;
        }

        public GdPictureStatus DisplayFromFile(string path)
        {
            CloseDocument();
            if (!File.Exists(path)) return _stat = GdPictureStatus.FileNotFound;
            if (GdPictureDocumentUtilities.GetDocumentFormat(path) == DocumentFormat.DocumentFormatPDF)
            {
                var pdf = new GdPicturePDF();
                var status = pdf.LoadFromFile(path, false);
                if (status != GdPictureStatus.OK) { pdf.Dispose(); return _stat = status; }
                _pdf = pdf;
                _ownsPdf = true;
                return Displayed();
            }
            try { _image = GdImages.Load(path); }
            catch (Exception) { return _stat = GdPictureStatus.UnknownImageFormat; }
            return Displayed();
        }

        public GdPictureStatus DisplayFromGdPictureImage(int id)
        {
            CloseDocument();
            _image = GdImages.Get(id);
            return _image == null ? _stat = GdPictureStatus.InvalidParameter : Displayed();
        }

        public GdPictureStatus DisplayFromGdPicturePDF(GdPicturePDF pdf)
        {
            CloseDocument();
            _pdf = pdf;
            return Displayed();
        }

        public void CloseDocument()
        {
            if (_ownsPdf) _pdf?.Dispose();
            _pdf = null;
            _ownsPdf = false;
            _image = null;
            _page = 1;
            _regions.Clear();
            Invalidate();
        }

        public GdPictureStatus DisplayPage(int page)
        {
            if (page < 1 || page > PageCount) return _stat = GdPictureStatus.InvalidPageIndex;
            _page = page;
            _pdf?.SelectPage(page);
            Invalidate();
            PageDisplayed?.Invoke();
            PageChanged?.Invoke();
            return _stat = GdPictureStatus.OK;
        }

        public GdPictureStatus DisplayNextPage() { return DisplayPage(_page + 1); }
        public GdPictureStatus DisplayPreviousPage() { return DisplayPage(_page - 1); }

        public string PdfGetPageText(int page)
        {
            if (_pdf == null) { _stat = GdPictureStatus.OK; return ""; }
            _pdf.SelectPage(page);
            var text = _pdf.GetPageText();
            _stat = _pdf.GetStat();
            _pdf.SelectPage(_page);
            return text;
        }

        public string PdfGetPageText() { return PdfGetPageText(_page); }

        public Bitmap GetPageThumbnailAsBitmap(int width, int height, int page, Color backColor)
        {
            if (page < 1 || page > PageCount) { _stat = GdPictureStatus.InvalidPageIndex; return null; }
            _stat = GdPictureStatus.OK;
            if (_pdf != null)
            {
                _pdf.SelectPage(page);
                using (var rendered = _pdf.RenderPage(72)) { _pdf.SelectPage(_page); return GdPictureImaging.Fit(rendered, width, height, backColor); }
            }
            return GdPictureImaging.Fit(_image.Frames[page - 1], width, height, backColor);
        }

        public GdPictureStatus Rotate(RotateFlipType rotation)
        {
            BeforeRotation?.Invoke(rotation);
            if (_pdf != null)
                _pdf.RotatePage(rotation == RotateFlipType.Rotate90FlipNone ? 90 : rotation == RotateFlipType.Rotate180FlipNone ? 180 : rotation == RotateFlipType.Rotate270FlipNone ? 270 : 0);
            else
                Current?.RotateFlip(rotation);
            Invalidate();
            Rotation?.Invoke(rotation);
            return _stat = GdPictureStatus.OK;
        }

        /// <summary>Saves the displayed document as PDF: a PDF as it is, an image one page per frame.</summary>
        public GdPictureStatus SaveDocumentToPDF(string path)
        {
            try
            {
                if (_pdf != null) return _stat = _pdf.SaveToFile(path);
                if (_image == null) return _stat = GdPictureStatus.WrongState;
                using (var doc = new PdfSharp.Pdf.PdfDocument())
                {
                    foreach (var frame in _image.Frames)
                    {
                        var page = doc.AddPage();
                        // libgdiplus reports 0 dpi for images without resolution tags: take 96 dpi then
                        var dpiX = frame.HorizontalResolution > 0 ? frame.HorizontalResolution : 96f;
                        var dpiY = frame.VerticalResolution > 0 ? frame.VerticalResolution : 96f;
                        page.Width = PdfSharp.Drawing.XUnit.FromPoint(frame.Width * 72.0 / dpiX);
                        page.Height = PdfSharp.Drawing.XUnit.FromPoint(frame.Height * 72.0 / dpiY);
                        var png = new MemoryStream();
                        frame.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                        png.Position = 0;
                        using (var g = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
                        using (var image = PdfSharp.Drawing.XImage.FromStream(png))
                            g.DrawImage(image, 0, 0, page.Width.Point, page.Height.Point);
                    }
                    doc.Save(path);
                }
                return _stat = GdPictureStatus.OK;
            }
            catch (Exception) { return _stat = GdPictureStatus.GenericError; }
        }

        void ApplyZoomMode()
        {
            if (PageWidth == 0 || PageHeight == 0 || Width == 0 || Height == 0) return;
            switch (ZoomMode)
            {
                case ViewerZoomMode.FitPage: case ViewerZoomMode.FitInWindow: case ViewerZoomMode.ViewerZoomModeFitToWindows: case ViewerZoomMode.ViewerZoomModeFitToWindowsIfBigger:
                    _zoom = Math.Min((double)Width / PageWidth, (double)Height / PageHeight); break;
                case ViewerZoomMode.FitWidth: case ViewerZoomMode.FitToWidth: case ViewerZoomMode.ViewerZoomModeFitToWidth:
                    _zoom = (double)Width / PageWidth; break;
                case ViewerZoomMode.Zoom100: case ViewerZoomMode.ViewerZoomMode100:
                    _zoom = 1; break;
            }
        }

        public void Redraw() { ApplyZoomMode(); Invalidate(); }

        public void ZoomIN() { _zoom *= 1 + ZoomStep / 100.0; ZoomMode = ViewerZoomMode.Custom; Invalidate(); }
        public void ZoomOUT() { _zoom /= 1 + ZoomStep / 100.0; ZoomMode = ViewerZoomMode.Custom; Invalidate(); }

        public GdPictureStatus ZoomArea(int left, int top, int width, int height)
        {
            if (width <= 0 || height <= 0) return _stat = GdPictureStatus.InvalidParameter;
            Zoom = Math.Min((double)Width / width, (double)Height / height);
            _vScroll = (int)(top * _zoom);
            return _stat = GdPictureStatus.OK;
        }

        public void CoordDocumentToViewer(int docX, int docY, ref int viewerX, ref int viewerY)
        {
            viewerX = (int)Math.Round(docX * _zoom);
            viewerY = (int)Math.Round(docY * _zoom) - _vScroll;
        }

        public void CoordViewerToDocument(int viewerX, int viewerY, ref int docX, ref int docY)
        {
            docX = (int)Math.Round(viewerX / _zoom);
            docY = (int)Math.Round((viewerY + _vScroll) / _zoom);
        }

        public void GetDisplayedArea(ref int left, ref int top, ref int width, ref int height)
        {
            left = 0;
            top = (int)(_vScroll / _zoom);
            width = Math.Min(PageWidth, (int)(Width / _zoom));
            height = Math.Min(PageHeight - top, (int)(Height / _zoom));
        }

        public int GetMouseLeftInDocument() { int x = 0, y = 0; CoordViewerToDocument(_mouse.X, _mouse.Y, ref x, ref y); return x; }
        public int GetMouseTopInDocument() { int x = 0, y = 0; CoordViewerToDocument(_mouse.X, _mouse.Y, ref x, ref y); return y; }

        public int GetVScrollBarPosition() { return _vScroll; }
        public int GetVScrollBarMaxPosition() { return Math.Max(0, (int)(PageHeight * _zoom) - Height); }
        public void SetVScrollBarPosition(int position) { _vScroll = Math.Max(0, Math.Min(position, GetVScrollBarMaxPosition())); Invalidate(); }

        /// <summary>The rectangle drawn with the mouse, in document coordinates.</summary>
        public void GetRectCoordinatesOnDocument(ref int left, ref int top, ref int width, ref int height)
        {
            int x1 = 0, y1 = 0, x2 = 0, y2 = 0;
            CoordViewerToDocument(_rect.Left, _rect.Top, ref x1, ref y1);
            CoordViewerToDocument(_rect.Right, _rect.Bottom, ref x2, ref y2);
            left = x1; top = y1; width = x2 - x1; height = y2 - y1;
        }

        public void ClearRect() { _rect = Rectangle.Empty; Invalidate(); }

        public GdPictureStatus CopyRegionToClipboard(int left, int top, int width, int height)
        {
            var source = Current;
            if (source == null || width <= 0 || height <= 0) return _stat = GdPictureStatus.InvalidParameter;
            using (var part = source.Clone(Rectangle.Intersect(new Rectangle(left, top, width, height), new Rectangle(Point.Empty, source.Size)), source.PixelFormat))
                Clipboard.SetImage(part);
            return _stat = GdPictureStatus.OK;
        }

        public int AddRegion(string name, int left, int top, int width, int height, ForegroundMixMode mode, Color color)
        {
            var region = new Region { Id = ++_nextRegion, Name = name, Rect = new RectangleF(left, top, width, height), Page = _page, Color = color, Mode = mode };
            _regions.Add(region);
            Invalidate();
            return region.Id;
        }

        public int AddRegionInches(string name, float left, float top, float width, float height, ForegroundMixMode mode, Color color)
        {
            float dx = HorizontalResolution, dy = VerticalResolution;
            return AddRegion(name, (int)(left * dx), (int)(top * dy), (int)(width * dx), (int)(height * dy), mode, color);
        }

        Region Find(int id) { return _regions.FirstOrDefault(r => r.Id == id); }

        public int RegionCount() { return _regions.Count; }
        /// <summary>Id of the region with the 1-based number.</summary>
        public int GetRegionID(int number) { return number >= 1 && number <= _regions.Count ? _regions[number - 1].Id : 0; }
        public string GetRegionName(int id) { return Find(id)?.Name ?? ""; }
        public float GetRegionLeft(int id) { return Find(id)?.Rect.Left ?? 0; }
        public float GetRegionTop(int id) { return Find(id)?.Rect.Top ?? 0; }
        public float GetRegionWidth(int id) { return Find(id)?.Rect.Width ?? 0; }
        public float GetRegionHeight(int id) { return Find(id)?.Rect.Height ?? 0; }
        public int GetRegionPage(int id) { return Find(id)?.Page ?? 0; }

        GdPictureStatus OnRegion(int id, Action<Region> action)
        {
            var region = Find(id);
            if (region == null) return _stat = GdPictureStatus.InvalidParameter;
            action(region);
            Invalidate();
            return _stat = GdPictureStatus.OK;
        }

#if GDPICTURE12 || GDPICTURE8
        public bool SetRegionName(int id, string name) { return OnRegion(id, r => r.Name = name) == GdPictureStatus.OK; }
        public bool SetRegionPage(int id, int page) { return OnRegion(id, r => r.Page = page) == GdPictureStatus.OK; }
#else
        public GdPictureStatus SetRegionName(int id, string name) { return OnRegion(id, r => r.Name = name); }
        public GdPictureStatus SetRegionPage(int id, int page) { return OnRegion(id, r => r.Page = page); }
#endif
        public GdPictureStatus SetRegionColor(int id, Color color) { return OnRegion(id, r => r.Color = color); }
        public GdPictureStatus RemoveRegionByName(string name) { _regions.RemoveAll(r => r.Name == name); Invalidate(); return _stat = GdPictureStatus.OK; }
        public void RemoveAllRegions() { _regions.Clear(); Invalidate(); }

        /// <summary>The stand-in has no context menu of its own; captions are kept.</summary>
        public void RemoveItemMenu(int item) { _menuCaptions.Remove(item); }
        public void SetItemMenuCaption(int item, string caption) { _menuCaptions[item] = caption; }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            _mouse = e.Location;
            if (e.Button == MouseButtons.Left && MouseMode == ViewerMouseMode.SelectRegion)
            {
                _rect = Rectangle.FromLTRB(Math.Min(_rect.Left, e.X), Math.Min(_rect.Top, e.Y), Math.Max(_rect.Left, e.X), Math.Max(_rect.Top, e.Y));
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _mouse = e.Location;
            if (MouseMode == ViewerMouseMode.SelectRegion) _rect = new Rectangle(e.Location, Size.Empty);
            base.OnMouseDown(e);
        }

        protected override void OnResize(EventArgs e) { ApplyZoomMode(); base.OnResize(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (PageCount == 0) return;
            var size = new Size((int)(PageWidth * _zoom), (int)(PageHeight * _zoom));
            var bitmap = Current;
            if (bitmap != null) e.Graphics.DrawImage(bitmap, new Rectangle(new Point(0, -_vScroll), size));
            else e.Graphics.FillRectangle(Brushes.White, new Rectangle(new Point(0, -_vScroll), size));
            foreach (var r in _regions.Where(r => r.Page == _page))
                using (var brush = new SolidBrush(Color.FromArgb(96, r.Color)))
                    e.Graphics.FillRectangle(brush, (float)(r.Rect.X * _zoom), (float)(r.Rect.Y * _zoom) - _vScroll, (float)(r.Rect.Width * _zoom), (float)(r.Rect.Height * _zoom));
            if (!_rect.IsEmpty)
                using (var pen = new Pen(RectBorderColor, Math.Max(1, RectBorderSize))) e.Graphics.DrawRectangle(pen, _rect);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) CloseDocument();
            base.Dispose(disposing);
        }
    }
}
