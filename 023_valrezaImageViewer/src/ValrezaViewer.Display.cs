using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Presentation;
using valreza.ImageViewer.ExternalViewer;

namespace valreza.ImageViewer
{
    /// <summary>
    /// Showing and closing documents, the OCR view, zoom, twips conversion, saving rotated pages and the
    /// viewer's events.
    /// </summary>
    public sealed partial class ValrezaViewer : IUserControl
    {
        #region Properties

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ViewerSettings2 ViewerSettings2 { get; set; } = new ViewerSettings2();

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MultiPageResultReader OcrResults
        {
            get { return _ocrResults; }
            set { _ocrResults = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MultiPageResultReaderQuick OcrResultsQuick
        {
            get { return _ocrResultsQuick; }
            set { _ocrResultsQuick = value; }
        }

        /// <summary>
        /// What the viewer shows of the document: the image itself or the OCR view drawn from its OCR results.
        /// </summary>
        public ImageSource ImageSource => _imageSource;

        public bool RotateAllPages
        {
            get { return _rotateAllPages; }
            set
            {
                _rotateAllPages = value;
                immerAlleSeitenDrehenToolStripMenuItem.Checked = value;
            }
        }

        public bool ProcessIfNotFoused { get; set; }

        public bool EnableLoadFileFunctions
        {
            get { return _enableLoadFileFunctions; }
            set
            {
                _enableLoadFileFunctions = value;
                openImageToolStripMenuItem.Visible = value;
            }
        }

        public bool EnableOpenFileWithExternalViewerFunction
        {
            get { return _enableOpenFileWithExternalViewerFunction; }
            set
            {
                _enableOpenFileWithExternalViewerFunction = value;
                openExternalToolStripMenuItem.Visible = value;
            }
        }

        /// <summary>
        /// A viewer that serves as magnifier focuses every region it draws.
        /// </summary>
        public bool IsZoomViewer { get; set; }

        private bool DrawGrid
        {
            get { return drawGrid; }
            set
            {
                drawGrid = value;
                LoadGridSettings();
            }
        }

        public bool HasChanges => viewer.HasChanges;

        public List<int> ChangedPages => viewer.ChangedPages;

        #endregion

        #region Events

        public event EventHandler<ValrezaViewerBeforeSaveEventArgs> BeforeSave;

        public event EventHandler<ValrezaViewerAfterSaveEventArgs> AfterSave;

        public event ChangedOrientationEventHandler ChangedOrientation;

        public event EventHandler<DeleteImageEventArgs> DeleteImage;

        public event EventHandler<AnonymizationEventArgs> Anonymization;

        private event EventHandler _mouseUp;

        event EventHandler IValrezaViewer.MouseUp
        {
            add { _mouseUp += value; }
            remove { _mouseUp -= value; }
        }

        private void OnMouseUp()
        {
            _mouseUp?.Invoke(this, EventArgs.Empty);
        }

        private void OnOrientationChanged(int orientation, string fileName)
        {
            ChangedOrientation?.Invoke(this, new ChangedOrientationEventArgs(orientation, fileName));
        }

        private void OnDeleteImage(List<string> regionNames)
        {
            DeleteImage?.Invoke(this, new DeleteImageEventArgs(regionNames));
        }

        private void OnOcrFunctionsEnabled(bool enabled)
        {
            oCRAnzeigenToolStripMenuItem.Enabled = enabled;
            oCRTextToolStripMenuItem.Enabled = enabled;
            oCRZeilenAnzeigenToolStripMenuItem.Enabled = enabled;
            searchTextToolStripMenuItem.Enabled = enabled;
        }

        #endregion

        #region Show and close

        public void ShowImage(string fileName)
        {
            ShowImage(fileName, null);
        }

        public void ShowImage(string fileName, int page)
        {
            ShowImage(fileName);
            Page = page;
        }

        /// <summary>
        /// Loads the file into the viewer; no file name leaves the viewer empty, and a file that the viewer cannot
        /// show leaves it empty with its status in the message line. Loading the shown file again keeps its page.
        /// </summary>
        public void ShowImage(string fileName, string documentName)
        {
            var keptPage = IsDocumentLoaded() && fileName == _fileName ? Page : 1;
            if (IsDocumentLoaded()) CloseImage();
            if (string.IsNullOrEmpty(fileName)) return;
            var status = viewer.LoadFile(fileName);
            if (status != ImageStatus.OK)
            {
                SetMessageText(status.ToString(), Color.Red);
                return;
            }
            _fileName = fileName;
            _imageSource = ImageSource.Image;
            pageCount = viewer.PageCount;
            _isPdfFile = viewer.IsPdfFile();
            _lastSelectedPage = viewer.CurrentPage;
            viewer.ClearChanges();
            SetFileNameLabel(string.IsNullOrEmpty(documentName) ? Path.GetFileName(fileName) : documentName);
            SetMessageText(string.Empty);
            CheckZoomSizeAndFitToControl();
            if (keptPage > 1) Page = keptPage;
            OnLoadedImage(fileName);
        }

        public void CloseImage()
        {
            var fileName = _fileName;
            viewer.CloseDocument();
            RemoveAllRegions(false);
            _lastSelectedRegions = null;
            // the next document gets an OCR view of its own
            _currentTmpImage?.Delete();
            _fileName = null;
            _imageSource = ImageSource.Unknown;
            pageCount = 0;
            tbPages.Text = string.Empty;
            OnClosedImage(fileName);
        }

        /// <summary>
        /// Shows the first file of the document with its OCR results.
        /// </summary>
        public void LoadDocument(IList<ViewerFileData> fileData)
        {
            var file = fileData?.FirstOrDefault();
            if (file == null)
            {
                CloseImage();
                return;
            }
            OcrResults = file.OcrResults;
            OcrResultsQuick = file.OcrResultsQuick;
            ShowImage(file.FullFileName, file.TabName);
            _selectedViewerFileData = file;
        }

        private ViewerFileData _selectedViewerFileData;

        /// <summary>
        /// Draws the lines (Linie.Line, with their colour and arrow) on the page shown. With
        /// drawOnCurrentPage every line is drawn there, else only the lines of that page.
        /// </summary>
        public void DrawLine(List<Linie> lines, bool clearExistingArrows, bool drawOnCurrentPage)
        {
            if (lines == null || !IsDocumentLoaded()) return;
            var clear = clearExistingArrows;
            foreach (var line in lines.Where(l => l != null && (drawOnCurrentPage || l.Page == Page)))
            {
                viewer.DrawLine(new List<Rectangle> { line.Line }, _fileName, line, clear);
                clear = false;
            }
        }

        /// <summary>
        /// The file data of the document shown (the stored file row and the file the viewer saves
        /// into); null when no document is loaded.
        /// </summary>
        public ViewerFileData GetSelectedViewerFileData()
        {
            if (!IsDocumentLoaded()) return null;
            var fileData = _selectedViewerFileData ?? new ViewerFileData { OcrResults = OcrResults, OcrResultsQuick = OcrResultsQuick };
            fileData.FullFileName = _fileName;
            return fileData;
        }

        /// <summary>
        /// Switches between the document image and the OCR view (a TIFF drawn from the OCR results), keeping the page;
        /// false when nothing was switched.
        /// </summary>
        public bool ShowImageFromImageSource(ImageSource imageSource)
        {
            if (!IsDocumentLoaded() || imageSource == _imageSource) return false;
            var page = Page;
            string fileToShow;
            switch (imageSource)
            {
                case ImageSource.Image:
                    fileToShow = _fileName;
                    break;
                case ImageSource.Ocr:
                    var ocrPageCollection = GetIOcrPageCollection();
                    if (ocrPageCollection == null) return false;
                    fileToShow = CreateOCRView(ocrPageCollection);
                    break;
                default:
                    throw new NotSupportedException(imageSource.ToString());
            }
            if (viewer.LoadFile(fileToShow) != ImageStatus.OK) return false;
            _imageSource = imageSource;
            pageCount = viewer.PageCount;
            _isPdfFile = viewer.IsPdfFile();
            Page = page;
            return true;
        }

        public void SetMessageText(string text)
        {
            SetMessageText(text, SystemColors.ControlText);
        }

        public void SetMessageText(string text, Color color)
        {
            messageLabel.Text = text;
            messageLabel.ForeColor = color;
            fullMessageToolTip.SetToolTip(messageLabel, text);
        }

        public Bitmap GetPageAsBitmap(int page, double zoomFactor)
        {
            return viewer.GetPageThumbnailAsBitmap((int)(viewer.PageWidth * zoomFactor), (int)(viewer.PageHeight * zoomFactor), page, Color.White);
        }

        #endregion

        #region Save

        /// <summary>
        /// Saves the rotated pages into the document file. Handlers of BeforeSave may cancel; AfterSave reports
        /// the outcome while the changes are still listed.
        /// </summary>
        public void Save()
        {
            if (IsReadOnly || !IsDocumentLoaded()) return;
            var before = new ValrezaViewerBeforeSaveEventArgs();
            BeforeSave?.Invoke(this, before);
            if (before.Cancel) return;

            var after = new ValrezaViewerAfterSaveEventArgs();
            try
            {
                viewer.SaveChanges(_fileName);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                after.SaveFailed = true;
                after.ErrorMsg = ex.Message;
            }
            AfterSave?.Invoke(this, after);
            if (!after.SaveFailed) viewer.ClearChanges();
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        #endregion

        #region Zoom and view

        public void ZoomPlus()
        {
            viewer.ZoomPlus();
        }

        public void ZoomMinus()
        {
            viewer.ZoomMinus();
        }

        private void Fit()
        {
            viewer.Fit();
        }

        private void CheckZoomSizeAndFitToControl()
        {
            if (!_isZoomFixed) Fit();
        }

        public void ZoomToRegion(Rectangle areaToBeDisplayed)
        {
            if (areaToBeDisplayed.Width <= 0 || areaToBeDisplayed.Height <= 0) return;
            viewer.ZoomArea(areaToBeDisplayed);
        }

        /// <summary>
        /// The part of the page that the viewer shows, in document pixels.
        /// </summary>
        private Rectangle GetDisplayedArea()
        {
            int x = 0, y = 0, w = 0, h = 0;
            viewer.GetDisplayedArea(ref x, ref y, ref w, ref h);
            return new Rectangle(x, y, w, h);
        }

        /// <summary>
        /// Zooms to the drawn regions of the current page: those that must be visible when there are any, else all.
        /// </summary>
        private void ZoomToVisibleRegions()
        {
            var onPage = _activeRegions.Where(r => r.Page == Page).ToList();
            var mustBeVisible = onPage.Where(r => r.MustBeVisible).OrderBy(r => r.VisibleSortOrder).ToList();
            ZoomToVisibleRegions(mustBeVisible.Count > 0 ? mustBeVisible : onPage, false);
        }

        /// <summary>
        /// Goes to the page of the first region (unless the page is fixed) and zooms to all regions on it.
        /// </summary>
        private void ZoomToVisibleRegions(List<HighlightRegion> regions, bool tryCurrentPage)
        {
            if (regions == null || regions.Count == 0) return;
            var page = tryCurrentPage && regions.Any(r => r.Page == Page) ? Page : regions[0].Page;
            if (page > 0 && page != Page && !FixPage) Page = page;
            var rectangles = regions.Where(r => r.Page == page || r.Page < 1).Select(CreateRectangleToDraw).Where(r => !r.IsEmpty).ToList();
            if (rectangles.Count == 0) return;
            var area = rectangles.Aggregate(Rectangle.Union);
            area.Inflate(area.Width / 10 + 10, area.Height / 10 + 10);
            ZoomToRegion(AdjustRegionToPageLimits(Rectangle.Intersect(area, new Rectangle(0, 0, viewer.PageWidth, viewer.PageHeight))));
        }

        public void Goto(Rectangle rectangle, int page)
        {
            Page = page;
            ZoomToRegion(ConvertTwips ? ConvertFromTwips(page, rectangle) : rectangle);
        }

        public void MagnifierSelectionByMouse(bool active)
        {
            magnifierToolStripMenuItem.Checked = active;
            viewer.MouseMode = active ? MouseMode.MouseModeMagnifier : MouseMode.Cursor;
        }

        public void ActivateMouseSelection(bool activate)
        {
            viewer.MouseMode = activate ? MouseMode.MouseModeAreaSelection : MouseMode.Cursor;
        }

        #endregion

        #region Regions

        public void DrawSizableRectangle(HighlightRegion highlightRegion, bool clearExistingRegions)
        {
            DrawRectangleCore(new List<HighlightRegion> { highlightRegion }, clearExistingRegions, false, true, true);
        }

        private void RemoveAllRegions(bool refresh)
        {
            viewer.RemoveAllRegions();
            _activeRegions.Clear();
            if (refresh) viewer.Refresh();
        }

        /// <summary>
        /// Writes the texts of the completion items into their regions on the current page.
        /// </summary>
        private void DrawText()
        {
            foreach (var item in completionItems.Where(i => i.Page == Page && !string.IsNullOrEmpty(i.Text)))
            {
                viewer.DrawTextbox(item.Text, ConvertTwips ? ConvertFromTwips(Page, item.ItemRegion) : item.ItemRegion);
            }
        }

        /// <summary>
        /// Switches the anonymisation by mouse on or off: two clicks inside an image region span the part to hide.
        /// </summary>
        public void SetAnonymizationMode(bool active)
        {
            ViewerSettings2.AnonymizationMode = active;
            _anonymisierung.Clear();
            _anonymisierungRegion = "";
        }

        /// <summary>
        /// Two clicked points span an anonymisation of the image region they lie in: its corners, relative to that
        /// region, are reported through Anonymization, and the click marks are removed.
        /// </summary>
        private void DrawAnonymisierung()
        {
            if (_anonymisierung.Count < 2) return;
            var parent = _activeRegions.FirstOrDefault(r => r.Name == _anonymisierungRegion);
            var origin = parent != null ? CreateRectangleToDraw(parent).Location : Point.Empty;
            var first = _anonymisierung[0];
            var second = _anonymisierung[1];
            var region = Rectangle.FromLTRB(Math.Min(first.X, second.X), Math.Min(first.Y, second.Y), Math.Max(first.X, second.X), Math.Max(first.Y, second.Y));
            var edges = new List<Point>
            {
                new Point(region.Left - origin.X, region.Top - origin.Y),
                new Point(region.Right - origin.X, region.Top - origin.Y),
                new Point(region.Right - origin.X, region.Bottom - origin.Y),
                new Point(region.Left - origin.X, region.Bottom - origin.Y)
            };

            foreach (var cross in _activeRegions.Where(r => r.Name != null && r.Name.StartsWith("Cross")).Select(r => r.Name).ToList())
            {
                ClearRegionByName(cross);
            }
            var regionName = "Anonym" + Guid.NewGuid().ToString("N");
            var parentRegionName = _anonymisierungRegion;
            _anonymisierung.Clear();
            _anonymisierungRegion = "";
            Anonymization?.Invoke(this, new AnonymizationEventArgs(parentRegionName, regionName, edges));
        }

        /// <summary>
        /// A point counts when it lies in an image region of the current page (not a mark or an anonymisation),
        /// the same region as the points before it.
        /// </summary>
        private bool IsLegalAnonymizationPoint(Point point)
        {
            var parent = _activeRegions.FirstOrDefault(r => r.Page == viewer.CurrentPage && r.Name != null && !r.Name.StartsWith("Cross") && !r.Name.StartsWith("Anonym") && PointInRegion(point, r));
            if (parent == null) return false;
            if (_anonymisierung.Count > 0 && parent.Name != _anonymisierungRegion) return false;
            _anonymisierungRegion = parent.Name;
            return true;
        }

        /// <summary>
        /// True when the two points lie within the click tolerance of each other (a click, not a drag).
        /// </summary>
        private static bool ClickTolerance(Point upPoint, Point downPoint)
        {
            return Math.Abs(upPoint.X - downPoint.X) <= clickTolerance && Math.Abs(upPoint.Y - downPoint.Y) <= clickTolerance;
        }

        #endregion

        #region OCR and twips

        public IOcrPageCollection GetIOcrPageCollection()
        {
            if (_ocrResults != null) return _ocrResults;
            return _ocrResultsQuick;
        }

        /// <summary>
        /// Resolution of a page: that of its OCR page, else that of the viewer.
        /// </summary>
        private void GetDpi(int page, out int dpiX, out int dpiY)
        {
            dpiX = 0;
            dpiY = 0;
            var ocrPage = GetIOcrPageCollection()?.GetPage(page);
            if (ocrPage != null)
            {
                dpiX = ocrPage.DpiX;
                dpiY = ocrPage.DpiY;
            }
            if (dpiX == 0 || dpiY == 0)
            {
                dpiX = (int)viewer.HorizontalResolution;
                dpiY = (int)viewer.VerticalResolution;
            }
        }

        public Rectangle ConvertToTwips(int page, Rectangle regionInPixel)
        {
            int dpiX, dpiY;
            GetDpi(page, out dpiX, out dpiY);
            if (dpiX == 0 || dpiY == 0) return regionInPixel;
            return regionInPixel.PixelToTwips(dpiX, dpiY);
        }

        public Rectangle ConvertFromTwips(int page, Rectangle regionInTwips)
        {
            int dpiX, dpiY;
            GetDpi(page, out dpiX, out dpiY);
            if (dpiX == 0 || dpiY == 0) return regionInTwips;
            return regionInTwips.TwipsToPixel(dpiX, dpiY);
        }

        #endregion

        #region Buttons

        private void btZoomIn_Click(object sender, EventArgs e)
        {
            ZoomPlus();
            viewer.Focus();
        }

        private void btZoomOut_Click(object sender, EventArgs e)
        {
            ZoomMinus();
            viewer.Focus();
        }

        private void btBestFit_Click(object sender, EventArgs e)
        {
            FitPageWidth();
        }

        private void btViewFit_Click(object sender, EventArgs e)
        {
            FitPageFull();
        }

        /// <summary>
        /// Enter in the page box goes to the page typed ("3" or "3/10").
        /// </summary>
        private void tbPages_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            int page;
            if (int.TryParse(tbPages.Text.Split('/')[0].Trim(), out page))
            {
                _changePageButtonClicked = true;
                Page = page;
                _changePageButtonClicked = false;
            }
            SetPageTextBoxText();
            e.Handled = true;
        }

        private void searchTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                var search = new frmSearch();
                search.Initialize(this);
                search.Show(this);
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        private void immerAlleSeitenDrehenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RotateAllPages = !RotateAllPages;
        }

        #endregion
    }

    public class DeleteImageEventArgs : EventArgs
    {
        public DeleteImageEventArgs(List<string> regionNames)
        {
            RegionNames = regionNames;
        }

        public List<string> RegionNames { get; }
    }

    /// <summary>
    /// A part of an image region that is to be hidden: its corners relative to the image region (ParentRegionName).
    /// </summary>
    public class AnonymizationEventArgs : EventArgs
    {
        public AnonymizationEventArgs(string parentRegionName, string regionName, List<Point> edges)
        {
            ParentRegionName = parentRegionName;
            RegionName = regionName;
            Edges = edges;
        }

        public string ParentRegionName { get; }

        public string RegionName { get; }

        public List<Point> Edges { get; }
    }

    /// <summary>
    /// An entry of the rotation angle box.
    /// </summary>
    public class ComboBoxItemRotationAngle
    {
        public string DisplayValue { get; set; }

        public float RotationValue { get; set; }
    }
}
