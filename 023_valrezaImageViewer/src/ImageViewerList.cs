/*
 * Keeps a set of image viewer controls and makes them act as one: commands are sent to every
 * viewer, or to every viewer of a richer interface, while queries are answered by the first
 * matching viewer. One viewer is the primary. Its page, twips flag and file name are cached in
 * fields by ReadDataFromPrimary, and AdjustViewer copies them onto the other viewers when they are
 * added or synchronized. Events from any member viewer are re-raised through this list's own
 * events with the original sender. Disposed controls are pruned at the start of Add,
 * SetPrimaryViewer and SyncronizeViewers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.AF.Presentation;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.ImageViewer
{
    public class ImageViewerList : IImageViewerList, IValrezaViewer
    {
        /// <summary>
        /// Order matters here, because every getter that answers from one viewer reads the first
        /// entry of the matching type.
        /// </summary>
        private readonly List<ISimpleImageviewer> _viewers = new List<ISimpleImageviewer>();
        /// <summary>
        /// Stays -1 until a primary viewer's page is read; the Page getter returns it only while
        /// the list is empty.
        /// </summary>
        private int _page = -1;
        private bool _convertTwips;
        /// <summary>
        /// Resolved once from the container and used for the Name text and the exception messages.
        /// </summary>
        private readonly ITranslationService translationService = AF.Common.IoC_Kernel.Kernel.Instance.TryGet<ITranslationService>();
        private string _fileName;
        private static readonly ILog _log = LogManager.GetLogger(typeof(ImageViewerList));
        /// <summary>
        /// May become null when the primary is removed or disposed; GetPrimaryViewer then picks the
        /// first IImageviewer.
        /// </summary>
        private ISimpleImageviewer _primaryViewer;

        public List<ISimpleImageviewer> Viewers => _viewers;

        public ISimpleImageviewer PrimaryViewer => _primaryViewer;

        #region Events

        public event ChangedPageEventHandler ChangedPage;
        public event ClosedImageEventHandler ClosedImage;
        public event LoadedImageEventHandler LoadedImage;
        public event ChoosedRegionEventHandler ChoosedRegion;
        public event ReportRecEventHandler ReportRec;
        public event EventHandler MouseUp;
        public event EventHandler<ValrezaViewerBeforeSaveEventArgs> BeforeSave;
        public event EventHandler<ValrezaViewerAfterSaveEventArgs> AfterSave;

        /// <summary>
        /// True as soon as one IValrezaViewer reports changes; false when there are none or no
        /// viewer of that type.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
                {
                    if (v.HasChanges)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the changed pages of the first viewer that has changes, without merging the
        /// lists of other viewers; an empty list otherwise.
        /// </summary>
        public List<int> ChangedPages
        {
            get
            {
                foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
                {
                    if (v.HasChanges)
                    {
                        return v.ChangedPages;
                    }
                }

                return new List<int>();
            }
        }

        public string Name => translationService.Translate(TranslationKeys.ImageViewerList, "ImageViewerList");

        public event ReportOCRItemEventHandler ReportItems;

        #endregion


        /// <summary>
        /// Registers a viewer and brings it in line with the primary. Null gives
        /// ArgumentNullException and a disposed control gives OperationCanceledException, both with
        /// translated messages.
        /// </summary>
        public ImageViewerList Add(ISimpleImageviewer viewer)
        {
            if (viewer == null) throw new ArgumentNullException(translationService.Translate(TranslationKeys.Viewer));
            if ((viewer as IUserControl).IsDisposed)
            {
                throw new OperationCanceledException(translationService.Translate(TranslationKeys.Viewer_is_disposed));
            }

            // Pruning first keeps disposed leftovers out of the count checked below.
            RemoveDisposed();

            _log.InfoFormat("Add new Viewer");

            if (!_viewers.Contains(viewer)) _viewers.Add(viewer);

            // The first viewer becomes primary. SetPrimaryViewer finds it already in the list and
            // does not call Add again. Any later viewer is given the primary's cached page, file
            // and OCR data.
            if (_viewers.Count == 1)
            {
                SetPrimaryViewer(viewer);
            }
            else
            {
                ReadDataFromPrimary();
                AdjustViewer(viewer);
            }

            AppendToEvents(viewer);

            // Returning the list allows chained calls such as list.Add(a).Add(b).
            return this;
        }

        /// <summary>
        /// Drops every viewer whose IUserControl reports IsDisposed, and clears the primary
        /// reference if that viewer was the primary. Viewers that are not IUserControl are never
        /// removed here.
        /// </summary>
        public void RemoveDisposed()
        {
            //Check disposed state
            for (var c = 0; c < _viewers.Count; c++)
            {
                if (0 <= c && c < _viewers.Count)
                {
                    ISimpleImageviewer v = _viewers[c];

                    if (v is IUserControl userControl)
                    {
                        if (userControl.IsDisposed)
                        {
                            _viewers.Remove(v);
                            if (_primaryViewer == v) _primaryViewer = null;
                            // Stepping back re-checks the slot that the next element shifted into.
                            // For example, with [A disposed, B], A is removed, c becomes -1, the
                            // loop raises it to 0 and B is checked.
                            c--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes the forwarding handlers. The region, load and OCR events are hooked only for
        /// IImageviewer viewers. Mouse and save events are hooked only when such a viewer is also
        /// an IValrezaViewer.
        /// </summary>
        private void AppendToEvents(ISimpleImageviewer viewer)
        {
            viewer.ChangedPage += viewer_ChangedPage;
            viewer.ClosedImage += viewer_ClosedImage;
            if (viewer is IImageviewer iViewer)
            {
                iViewer.ChoosedRegion += imageviewer_ChoosedRegion;
                iViewer.LoadedImage += ImageviewerOnLoadedImage;
                iViewer.ReportRec += imageviewer_ReportRec;
                iViewer.ReportItems += imageviewer_ReportItems;

                if (viewer is IValrezaViewer valrezaViewer)
                {
                    valrezaViewer.MouseUp += valrezaViewer_MouseUp;
                    valrezaViewer.BeforeSave += ValrezaViewer_BeforeSave;
                    valrezaViewer.AfterSave += ValrezaViewer_AfterSave;
                }
            }
        }

        /// <summary>
        /// Each forwarder passes the original sender on, so subscribers can tell which viewer
        /// raised the event.
        /// </summary>
        private void ValrezaViewer_AfterSave(object sender, ValrezaViewerAfterSaveEventArgs e)
        {
            AfterSave?.Invoke(sender, e);
        }

        private void ValrezaViewer_BeforeSave(object sender, ValrezaViewerBeforeSaveEventArgs e)
        {
            BeforeSave?.Invoke(sender, e);
        }

        private void valrezaViewer_MouseUp(object sender, EventArgs e)
        {
            if (MouseUp != null) MouseUp(sender, e);
        }

        private void imageviewer_ReportItems(object sender, ReportOcrItemEventArgs e)
        {
            if (ReportItems != null) ReportItems(sender, e);
        }

        /// <summary>
        /// Forwards the reported rectangle together with the DPI values of the viewer that reported
        /// it, unchanged.
        /// </summary>
        private void imageviewer_ReportRec(Rectangle rect, int dpiX, int dpiY)
        {
            if (ReportRec != null) ReportRec(rect, dpiX, dpiY);
        }

        private void ImageviewerOnLoadedImage(object sender, LoadedImageEventArgs e)
        {
            if (LoadedImage != null) LoadedImage(sender, e);
        }

        private void imageviewer_ChoosedRegion(object sender, EventArgs e)
        {
            if (ChoosedRegion != null) ChoosedRegion(sender, e);
        }

        private void viewer_ClosedImage(object sender, ClosedImageEventArgs e)
        {
            if (ClosedImage != null) ClosedImage(sender, e);
        }

        private void viewer_ChangedPage(object sender, ChangedPageEventArgs e)
        {
            if (ChangedPage != null) ChangedPage(sender, e);
        }

        /// <summary>
        /// Unhooks the same handlers, under the same type checks, that AppendToEvents attached.
        /// </summary>
        private void RemoveEvents(ISimpleImageviewer viewer)
        {
            viewer.ChangedPage -= viewer_ChangedPage;
            viewer.ClosedImage -= viewer_ClosedImage;
            if (viewer is IImageviewer iViewer)
            {
                iViewer.ChoosedRegion -= imageviewer_ChoosedRegion;
                iViewer.LoadedImage -= ImageviewerOnLoadedImage;
                iViewer.ReportRec -= imageviewer_ReportRec;
                iViewer.ReportItems -= imageviewer_ReportItems;

                if (iViewer is IValrezaViewer valrezaViewer)
                {
                    valrezaViewer.MouseUp -= valrezaViewer_MouseUp;
                    valrezaViewer.BeforeSave -= ValrezaViewer_BeforeSave;
                    valrezaViewer.AfterSave -= ValrezaViewer_AfterSave;
                }
            }
        }


        /// <summary>
        /// Closes the viewer's image before dropping it. A viewer that is not in the list is
        /// ignored. Clearing the primary reference lets GetPrimaryViewer choose a new one later.
        /// </summary>
        public void Remove(ISimpleImageviewer viewer)
        {
            if (viewer == null)
                throw new ArgumentNullException(translationService.Translate(TranslationKeys.Viewer, "viewer"));
            if (_viewers.Contains(viewer))
            {
                viewer.CloseImage();
                _viewers.Remove(viewer);
                if (_primaryViewer == viewer) _primaryViewer = null;
                RemoveEvents(viewer);
            }
        }

        /// <summary>
        /// Always takes index 0, because Remove shrinks the list. Each pass removes one contained
        /// viewer, so the loop ends once the list is empty.
        /// </summary>
        public void Clear()
        {
            while (_viewers.Count != 0)
            {
                ISimpleImageviewer viewer = _viewers[0];
                viewer.ClearRegions();
                viewer.CloseImage();
                Remove(viewer);
            }
        }

        /// <summary>
        /// Makes the viewer primary and adds it first if needed. When other viewers exist, Add
        /// first adjusts the newcomer to the old primary's state, and then the cache is read back
        /// from the newcomer. Null reaches Add and throws. The result is always true.
        /// </summary>
        public bool SetPrimaryViewer(ISimpleImageviewer viewer)
        {
            RemoveDisposed();

            if (!_viewers.Contains(viewer))
            {
                Add(viewer);
            }

            _primaryViewer = viewer;
            ReadDataFromPrimary();

            return true;
        }

        public ISimpleImageviewer GetPrimaryViewer()
        {
            // Lazily picks the first IImageviewer; the result is still null when the list holds
            // none.
            if (_primaryViewer == null) _primaryViewer = FirstOrDefaultIImageViewer();
            return _primaryViewer;
        }


        /// <summary>
        /// Caches the primary's page and, for an IImageviewer, its twips flag and file name.
        /// AdjustViewer writes these cached values to the other viewers. Without a primary, the
        /// fields keep their previous values.
        /// </summary>
        private void ReadDataFromPrimary()
        {
            if (_primaryViewer == null)
            {
                //there is no primary viewer defined --> take first image viewer
                _primaryViewer = GetPrimaryViewer();
            }

            if (_primaryViewer != null)
            {
                _page = _primaryViewer.Page;

                if (_primaryViewer is IImageviewer iViewer)
                {
                    _convertTwips = iViewer.ConvertTwips;
                    _fileName = iViewer.FileName;
                }
            }
        }

        /// <summary>
        /// Returns false when pruning has left no primary. This checks the field directly, so no
        /// lazy fallback is attempted. Otherwise it refreshes the cache and adjusts every
        /// non-primary viewer.
        /// </summary>
        public bool SyncronizeViewers()
        {
            RemoveDisposed();

            if (_primaryViewer == null) return false;

            ReadDataFromPrimary();

            foreach (ISimpleImageviewer v in _viewers)
            {
                if (v != _primaryViewer)
                    AdjustViewer(v);
            }

            return true;
        }

        /// <summary>
        /// This overload and the other DrawRectangle overloads pass their arguments to every
        /// viewer, not only to IImageviewer ones.
        /// </summary>
        public void DrawRectangle(ICollection<HighlightRegion> regions, PaintMode paintMode, bool onlyCurrentPage)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.DrawRectangle(regions, paintMode, onlyCurrentPage);
            }
        }

        public void DrawRectangle(ICollection<HighlightRegion> regions)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.DrawRectangle(regions);
            }
        }

        public void DrawRectangle(HighlightRegion region, PaintMode paintMode, bool onlyCurrentPage)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.DrawRectangle(region, paintMode, onlyCurrentPage);
            }
        }


        public void DrawRectangle(ICollection<HighlightRegion> tableRegions, PaintMode paintMode, bool onlyCurrentPage,
            bool focusRegion)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.DrawRectangle(tableRegions, paintMode, onlyCurrentPage, focusRegion);
            }
        }

        public void DrawRectangle(HighlightRegion region)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.DrawRectangle(region);
            }
        }

        /// <summary>
        /// Clears drawn regions on every viewer; AdjustViewer also does this per viewer after
        /// showing an image.
        /// </summary>
        public void ClearRegions()
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.ClearRegions();
            }
        }

        public int Page
        {
            get
            {
                // Answers with the first viewer's page, since the loop returns on its first pass.
                foreach (ISimpleImageviewer v in _viewers)
                {
                    return v.Page;
                }

                return _page;
            }
            set
            {
                foreach (ISimpleImageviewer v in _viewers)
                {
                    // The cache stores the page that each viewer reports after the assignment, so
                    // a viewer that changes the value is reflected. With several viewers, the last
                    // one wins.
                    v.Page = value;
                    _page = v.Page;
                }
            }
        }

        /// <summary>
        /// The getter returns the last viewer's flag, because each pass overwrites ret; it is false
        /// when the list is empty.
        /// </summary>
        public bool FixPage
        {
            get
            {
                bool ret = false;
                foreach (ISimpleImageviewer v in _viewers)
                {
                    ret = v.FixPage;
                }

                return ret;
            }
            set
            {
                foreach (ISimpleImageviewer v in _viewers)
                {
                    v.FixPage = value;
                }
            }
        }

        public void ShowImage(string fileName)
        {
            // The cache is set before AdjustViewer, which itself shows the cached file. Each
            // viewer therefore shows the new file once in AdjustViewer and once in the explicit
            // call. SyncronizeViewers then re-reads the primary and adjusts the other viewers
            // again.
            _fileName = fileName;
            foreach (ISimpleImageviewer v in _viewers)
            {
                AdjustViewer(v);
                v.ShowImage(fileName);
            }

            SyncronizeViewers();
        }

        public void CloseImage()
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.CloseImage();
            }
        }

        /// <summary>
        /// Works like the single-argument version. AdjustViewer shows the file without the document
        /// name, and the explicit call that follows passes it.
        /// </summary>
        public void ShowImage(string fileName, string documentName)
        {
            _fileName = fileName;
            foreach (ISimpleImageviewer v in _viewers)
            {
                AdjustViewer(v);
                v.ShowImage(fileName, documentName);
            }

            SyncronizeViewers();
        }

        public void SetMessageText(string text)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.SetMessageText(text);
            }
        }

        public void SetMessageText(string text, Color color)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.SetMessageText(text, color);
            }
        }

        /// <summary>
        /// Only the first viewer is asked; false when the list is empty.
        /// </summary>
        public bool IsDocumentLoaded()
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                return v.IsDocumentLoaded();
            }

            return false;
        }

        public void LoadDocument(IList<ViewerFileData> fileData)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.LoadDocument(fileData);
            }
        }

        /// <summary>
        /// Needs a primary viewer, or at least one IImageviewer that GetPrimaryViewer can pick;
        /// otherwise there is nothing to read the count from.
        /// </summary>
        public int PageCount
        {
            get { return GetPrimaryViewer().PageCount; }
        }

        public bool DisableDrawing
        {
            // Read from the first IImageviewer; false when there is none.
            get
            {
                IImageviewer viewer = FirstOrDefaultIImageViewer();
                return viewer != null && viewer.DisableDrawing;
            }
            set
            {
                foreach (IImageviewer v in GetViewersByType<IImageviewer>())
                {
                    v.DisableDrawing = value;
                }
            }
        }

        public void ActivateMouseSelection(bool activate)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.ActivateMouseSelection(activate);
            }
        }

        public MultiPageResultReader OcrResults
        {
            get
            {
                IImageviewer viewer = FirstOrDefaultIImageViewer();
                return viewer != null ? viewer.OcrResults : null;
            }
            // After every IImageviewer gets the results, SyncronizeViewers copies the primary's
            // results and cached page and file onto the other viewers again.
            set
            {
                foreach (IImageviewer v in GetViewersByType<IImageviewer>())
                {
                    v.OcrResults = value;
                }

                SyncronizeViewers();
            }
        }

        public MultiPageResultReaderQuick OcrResultsQuick
        {
            get
            {
                IImageviewer viewer = FirstOrDefaultIImageViewer();
                return viewer != null ? viewer.OcrResultsQuick : null;
            }
            set
            {
                foreach (IImageviewer v in GetViewersByType<IImageviewer>())
                {
                    v.OcrResultsQuick = value;
                }

                SyncronizeViewers();
            }
        }

        /// <summary>
        /// Reading the flag also assigns it through the setter, so every IImageviewer takes the
        /// first viewer's value as a side effect. False when there is none.
        /// </summary>
        public bool ConvertTwips
        {
            get
            {
                IImageviewer viewer = FirstOrDefaultIImageViewer();
                if (viewer != null)
                {
                    ConvertTwips = viewer.ConvertTwips;
                    return viewer.ConvertTwips;
                }

                return false;
            }
            set
            {
                foreach (IImageviewer v in GetViewersByType<IImageviewer>())
                {
                    v.ConvertTwips = value;
                }
            }
        }

        /// <summary>
        /// Renders through the first IImageviewer only; null when there is none.
        /// </summary>
        public Bitmap GetPageAsBitmap(int page, double zoomFactor)
        {
            IImageviewer viewer = FirstOrDefaultIImageViewer();
            return viewer != null ? viewer.GetPageAsBitmap(page, zoomFactor) : null;
        }

        public void RotateLeft()
        {
            foreach (IImageviewer v in GetViewersByType<IImageviewer>())
            {
                v.RotateLeft();
            }
        }

        public void RotateRight()
        {
            foreach (IImageviewer v in GetViewersByType<IImageviewer>())
            {
                v.RotateRight();
            }
        }

        public void Goto(Rectangle rectangle, int pageNo)
        {
            foreach (IImageviewer v in GetViewersByType<IImageviewer>())
            {
                v.Goto(rectangle, pageNo);
            }
        }

        /// <summary>
        /// -1 marks that no IImageviewer exists to supply a resolution; DpiX uses the same value.
        /// </summary>
        public int DpiY
        {
            get
            {
                IImageviewer ret = FirstOrDefaultIImageViewer();
                return ret != null ? ret.DpiY : -1;
            }
        }

        public int DpiX
        {
            get
            {
                IImageviewer iImageviewer = FirstOrDefaultIImageViewer();
                return iImageviewer != null ? iImageviewer.DpiX : -1;
            }
        }

        /// <summary>
        /// Read live from the first IImageviewer rather than from the cached _fileName.
        /// </summary>
        public string FileName
        {
            get
            {
                IImageviewer iImageviewer = FirstOrDefaultIImageViewer();
                return iImageviewer != null ? iImageviewer.FileName : string.Empty;
            }
        }
        public string Text
        {
            get
            {
                IImageviewer iImageviewer = FirstOrDefaultIImageViewer();
                return iImageviewer != null ? iImageviewer.Text : string.Empty;
            }
        }

        /// <summary>
        /// Read from the first IValrezaViewer, set on all of them.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                IValrezaViewer iimageViewer = GetViewersByType<IValrezaViewer>().FirstOrDefault();
                return iimageViewer != null && iimageViewer.IsReadOnly;
            }
            set
            {
                foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
                {
                    v.IsReadOnly = value;
                }
            }
        }

        public void NextPage()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.NextPage();
            }
        }

        public void PreviousPage()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.PreviousPage();
            }
        }

        public void SetCreateTableAvailability(bool tableMode)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.SetCreateTableAvailability(tableMode);
            }
        }

        public void ClearRegionByName(string regionName)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.ClearRegionByName(regionName);
            }
        }

        public void ClearRegionByName(string[] bezeichner)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.ClearRegionByName(bezeichner);
            }
        }

        /// <summary>
        /// This query and the region lookups below answer from the first IValrezaViewer only:
        /// false, null or an empty result when there is none.
        /// </summary>
        public bool RegionsExist(int page)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                return v.RegionsExist(page);
            }

            return false;
        }

        public void SetFileNameLabel(string name)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.SetFileNameLabel(name);
            }
        }

        public bool RegionExistiert(HighlightRegion region)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                return v.RegionExistiert(region);
            }

            return false;
        }

        public HighlightRegion GetRegion(string name)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                return v.GetRegion(name);
            }

            return null;
        }

        public HighlightRegion GetRegion(Rectangle region)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                return v.GetRegion(region);
            }

            return null;
        }

        public void ZoomToRegion(Rectangle areaToBeDisplayed)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.ZoomToRegion(areaToBeDisplayed);
            }
        }

        /// <summary>
        /// Returns a 0×0 Size when no IValrezaViewer exists.
        /// </summary>
        public Size GetImageResolution(bool withDPI = true)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                return v.GetImageResolution(withDPI);
            }

            return new Size();
        }

        public void MagnifierSelectionByMouse(bool active)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.MagnifierSelectionByMouse(active);
            }
        }

        /// <summary>
        /// Taken from the primary, chosen lazily if needed; false when it is not an IValrezaViewer.
        /// </summary>
        public bool IsMagnifierEnabled => GetPrimaryViewer() is IValrezaViewer viewer && viewer.IsMagnifierEnabled;

        public void ViewUp()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.ViewUp();
            }
        }

        public void ViewDown()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.ViewDown();
            }
        }

        public void ViewBottom()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.ViewBottom();
            }
        }

        public void ViewTop()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.ViewTop();
            }
        }

        /// <summary>
        /// Acts only on the main viewer. SingleOrDefault throws when more than one viewer is not
        /// named "ValrezaZoomViewer", and the call needs at least one. The result is always true.
        /// </summary>
        public bool ViewArea(int number)
        {
            IValrezaViewer c = GetMainViewer();
            c.ViewArea(number);
            return true;
        }

        /// <summary>
        /// Applied to every IValrezaViewer; the result is always true, as in FitPageFull.
        /// </summary>
        public bool FitPageWidth()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.FitPageWidth();
            }

            return true;
        }

        public bool FitPageFull()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.FitPageFull();
            }

            return true;
        }

        public void SetFixPage()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.SetFixPage();
            }
        }

        public void SetMouseMode(bool setMouseWheelZoom)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.SetMouseMode(setMouseWheelZoom);
            }
        }

        /// <summary>
        /// Builds a new list in list order, holding only the viewers that implement T.
        /// </summary>
        private IList<T> GetViewersByType<T>() where T : class, ISimpleImageviewer
        {
            IList<T> ret = new List<T>();
            foreach (ISimpleImageviewer viewer in _viewers)
            {
                if (viewer is T t) ret.Add(t);
            }

            return ret;
        }

        /// <summary>
        /// Sets the page before loading the cached file. OCR results are copied only when both this
        /// viewer and the primary are IImageviewer. Regions are cleared after the image is shown.
        /// When the viewer is the primary itself, it copies its own values.
        /// </summary>
        private void AdjustViewer(ISimpleImageviewer viewer)
        {
            viewer.Page = _page;

            if (viewer is IImageviewer iViewer)
            {
                if (_primaryViewer is IImageviewer _iViewer)
                {
                    iViewer.OcrResultsQuick = _iViewer.OcrResultsQuick;
                    iViewer.OcrResults = _iViewer.OcrResults;
                }

                iViewer.ConvertTwips = _convertTwips;
            }

            // A null cache, for example after ClearFileName, is passed straight to ShowImage.
            viewer.ShowImage(_fileName);
            viewer.ClearRegions();
        }

        private IImageviewer FirstOrDefaultIImageViewer()
        {
            return GetViewersByType<IImageviewer>().FirstOrDefault();
        }

        /// <summary>
        /// The getter answers from the first IValrezaViewer and returns 0 when there is none; the
        /// setter applies the value to all.
        /// </summary>
        public double Zoom
        {
            get
            {
                foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
                {
                    return v.Zoom;
                }

                return 0;
            }
            set
            {
                foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
                {
                    v.Zoom = value;
                }
            }
        }

        public void ZoomMinus()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                // Zooming out is skipped for a viewer already at 0.15 or below. A viewer at 0.1
                // stays unchanged while one at 0.5 zooms out.
                if (v.Zoom > 0.15) v.ZoomMinus();
            }
        }

        public void ZoomPlus()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                // Zooming in is applied only below 3, so a viewer at 3 or above is left as it is.
                if (v.Zoom < 3) v.ZoomPlus();
            }
        }

        /// <summary>
        /// Clears only the cache; the viewers keep their current image.
        /// </summary>
        public void ClearFileName()
        {
            _fileName = null;
        }

        /// <summary>
        /// Returns the first IValrezaViewer whose zoom is fixed, or null.
        /// </summary>
        public IValrezaViewer GetZoomFixedViewer()
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                if (v.IsZoomFixed) return v;
            }

            return null;
        }

        /// <summary>
        /// The list itself never reports a fixed zoom; GetZoomFixedViewer asks the member viewers.
        /// </summary>
        public bool IsZoomFixed => false;

        /// <summary>
        /// Matches by the name "ValrezaZoomViewer"; SingleOrDefault throws if two viewers have it
        /// and returns null if none do.
        /// </summary>
        public IValrezaViewer GetZoomViewer()
        {
            IValrezaViewer ret = GetViewersByType<IValrezaViewer>().SingleOrDefault(v => v.Name == "ValrezaZoomViewer");
            return ret;
        }

        /// <summary>
        /// Every IValrezaViewer not named "ValrezaZoomViewer" counts, so this throws when there are
        /// several and returns null when there are none.
        /// </summary>
        public IValrezaViewer GetMainViewer()
        {
            IValrezaViewer ret = GetViewersByType<IValrezaViewer>().SingleOrDefault(v => v.Name != "ValrezaZoomViewer");
            return ret;
        }

        public void DrawSizableRectangle(HighlightRegion highlightRegion, bool clearExistingRegions)
        {
            foreach (IValrezaViewer v in GetViewersByType<IValrezaViewer>())
            {
                v.DrawSizableRectangle(highlightRegion, clearExistingRegions);
            }
        }

        public void DrawRectangle(ICollection<HighlightRegion> tableRegions, PaintMode paintMode,
            bool onlyCurrentPage,
            bool focusRegion, bool tryCurrentPage)
        {
            foreach (ISimpleImageviewer v in _viewers)
            {
                v.DrawRectangle(tableRegions, paintMode, onlyCurrentPage, focusRegion, tryCurrentPage);
            }
        }
    }
}
