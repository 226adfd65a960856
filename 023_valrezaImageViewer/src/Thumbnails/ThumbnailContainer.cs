/*
 * Shows a scrollable column of page thumbnails for PDF, TIF and JPG files, and lets the user
 * select, reorder, mark deleted, color and attach actions to pages. Loading runs in two background
 * stages. First, bgCreateThumbnailFiles builds one ImagePage per file page, marshalling that work
 * to the UI thread with Invoke, and hands the whole list to listSwitcherControl1, which creates
 * Thumbnail panels inside pElements. Then, on a list selection change or AddFile,
 * bgCreateThumbnails renders each page's Bitmap through GdPicture, keeping the current file open
 * in shared id fields until the file name changes. Both stages handle a new request the same way:
 * if the worker is running, a flag is set and the worker is cancelled, and its RunWorkerCompleted
 * handler starts it again with the latest input. Selection lives in _selected and _selectedPages,
 * and per-page colors in _pageColors, which are reapplied after each list selection change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.ImageViewer.Entities;
using valreza.ImageViewer.Properties;
using valreza.Imaging.Tools;
using valreza.Translation;
using GdPicture14;
using Ninject;

namespace valreza.ImageViewer.Thumbnails
{
    /// <summary>
    /// Acts as a shortcut target through IShortCutControl; CanHandleKey decides, from focus and
    /// ProcessIfNotFoused, whether this control accepts a key.
    /// </summary>
    public sealed class ThumbnailContainer : ControlBaseWithServices, IShortCutControl
    {


        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(ThumbnailContainer));
        /// <summary>
        /// Colors set through ColorThumbnail, keyed by page.
        /// listSwitcherControl1_ListSelectionChanged reapplies them to each Thumbnail in pElements
        /// whose page has an entry, and ResetColor removes an entry.
        /// </summary>
        private readonly Dictionary<ImagePage, Color> _pageColors = new Dictionary<ImagePage, Color>();

        private IContainer components = null;
        /// <summary>
        /// First stage: turns a file list into ImagePage objects without rendering any image. It is
        /// started by LoadFileList and restarted by backgroundWorker1_RunWorkerCompleted.
        /// </summary>
        private BackgroundWorker bgCreateThumbnailFiles;
        private ListSwitcherControl listSwitcherControl1;
        private Panel pElements;
        /// <summary>
        /// Second stage: renders the Bitmap of each ImagePage. It is started by list selection
        /// changes and by AddFile, and restarted by gbCreateThumbnails_RunWorkerCompleted after a
        /// cancel.
        /// </summary>
        private BackgroundWorker bgCreateThumbnails;

        /// <summary>
        /// Set true when LoadFileList or AddFile starts a worker directly. Set false by
        /// ClearElements and when a rendering pass finishes without being cancelled or flagged for
        /// restart.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public bool IsBusy { get; set; }
        /// <summary>
        /// Thumbnail picked by the last single selection; SelectThumbnail(int) steps from its
        /// page's index in the item list. Ctrl-clicks and SelectAll leave it unchanged.
        /// </summary>
        private Thumbnail _selected;
        /// <summary>
        /// SelectThumbnail(Thumbnail) and SelectAll replace this field with a new list instead of
        /// clearing it. A list obtained earlier from SelectedPages therefore stops tracking the
        /// selection after either call.
        /// </summary>
        private List<ImagePage> _selectedPages = new List<ImagePage>();


        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public List<ImagePage> SelectedPages
        {
            // Returns the live list, not a copy; Ctrl-click toggling adds to and removes from this
            // same list.
            get { return _selectedPages; }

        }


        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public List<ImagePage> AllPages
        {
            get
            {
                // Builds a new list from the list switcher's items on each call, or returns null
                // when Items is null. Cast throws if an item is not an ImagePage.
                if (listSwitcherControl1.Items != null)
                    return listSwitcherControl1.Items.Cast<ImagePage>().ToList();
                else return null;
            }
        }

        /// <summary>
        /// When true, CanHandleKey accepts keys even while neither this control nor a child has
        /// focus.
        /// </summary>
        [Browsable(true)]
        public bool ProcessIfNotFoused { get; set; }
        /// <summary>
        /// When true, GetPageCount reports 1 for every file, so only page 1 of each file gets a
        /// thumbnail. It is also one of the conditions for deleting files from disk in
        /// p_PropertyChanged.
        /// </summary>
        [Browsable(true)]
        public bool UseFirstPage { get; set; }
        /// <summary>
        /// When false, a deleted page's thumbnail is hidden, both when it is created in
        /// listSwitcherControl1_PanelControlAdded and when Deleted changes later. When true, the
        /// thumbnail stays visible.
        /// </summary>
        [Browsable(true)]
        public bool MarkPageAsDeleted { get; set; }
        /// <summary>
        /// Takes effect only together with UseFirstPage and with MarkPageAsDeleted false. Then
        /// deleting a page deletes its whole file from disk and removes the page from the list.
        /// </summary>
        [Browsable(true)]
        public bool RemoveDeletedFilesFromDirectory { get; set; }
        /// <summary>
        /// Guards DeleteSelectedPages; when false, no selected page is marked deleted.
        /// </summary>
        [Browsable(true)]
        public bool CanDeletePage { get; set; }

        /// <summary>
        /// Copied into each Thumbnail as the list switcher adds it, so a later change only affects
        /// thumbnails created afterwards.
        /// </summary>
        [Browsable(true)]
        public bool ShowPageInThumbnail { get; set; }

        /// <summary>
        /// Copied into each new Thumbnail as it is created; _deletedText starts as X.
        /// </summary>
        [Browsable(true)]
        public string DeletedText
        {
            get { return _deletedText; }
            set { _deletedText = value; }
        }

        /// <summary>
        /// Also sets pElements.AllowDrop, so the panel accepts drops only while this is true. While
        /// true, a left click in Thumbnail_MouseDown starts dragging the selected pages.
        /// </summary>
        public bool AllowDragAndDrop
        {
            get { return _allowDragAndDrop; }
            set
            {
                _allowDragAndDrop = value;
                pElements.AllowDrop = value;
            }
        }

        /// <summary>
        /// Translates the control's own texts, then sets the list switcher's caption from
        /// TranslationKeys.Dokumente.
        /// </summary>
        private void Translate()
        {
            TranslationService.Translate(this);
            listSwitcherControl1.Beschriftung = TranslationService.Translate(TranslationKeys.Dokumente);
        }

        /// <summary>
        /// InitializeComponent must run first, because it creates listSwitcherControl1 and
        /// pElements, which the following lines configure. Translation, shortcuts and layout colors
        /// are skipped while DebugTools.IsVisualStudio is true.
        /// </summary>
        public ThumbnailContainer()
        {
            InitializeComponent();

            if (!DebugTools.IsVisualStudio)
            {
                Translate();
            }

            // Tells the list switcher to create Thumbnail panels and add them to pElements;
            // listSwitcherControl1_PanelControlAdded then configures each one.
            listSwitcherControl1.TypeOfPanelToCreate = typeof(Thumbnail);
            listSwitcherControl1.ListPanel = pElements.Controls;
            listSwitcherControl1.ListControl = pElements;

            if (!DebugTools.IsVisualStudio)
            {
                InitlializeShortCuts();

                var currentLayoutContainer = LayoutContainer.CurrentLayoutContainer;
                BackColor = currentLayoutContainer.DefaultPanelBackground;
                listSwitcherControl1.ActiveBackroundColor = currentLayoutContainer.ListSwitcherBackgroundColorActive;
                listSwitcherControl1.InactiveBackgroundColor = currentLayoutContainer.ListSwitcherBackgroundColorInactive;
            }
        }

        private bool _enablePageShortCuts;

        /// <summary>
        /// Only an actual change re-runs InitlializeShortCuts; assigning the current value does
        /// nothing.
        /// </summary>
        public bool EnablePageShortCuts
        {
            get { return _enablePageShortCuts; }
            set
            {
                if (_enablePageShortCuts != value)
                {
                    _enablePageShortCuts = value;
                    InitlializeShortCuts();
                }
            }
        }

        private string _deletedText = "X";

        private bool _allowDragAndDrop = false;
        /// <summary>
        /// GdPicture image id of the currently open TIF or JPG file, or -1 when none. It stays open
        /// across pages of the same file, so the file is not reloaded for every page.
        /// </summary>
        private int _currentGdPictureImageId = -1;
        /// <summary>
        /// Name of the PDF currently loaded in the GdPicturePDF instance. FreeImages sets it to
        /// null, so the next CreateThumbnailByPdf call reloads the file.
        /// </summary>
        private string _currentGdPictureImageNamePdf = "";
        /// <summary>
        /// Set by AddFile when rendering is already running. gbCreateThumbnails_RunWorkerCompleted
        /// then starts another pass, even if the worker finished before it saw the cancel.
        /// </summary>
        private bool _restartThumbnailCreation = false;

        /// <summary>
        /// Created on the first AddNewActionAndGetIdentifier call. Each entry is added to every
        /// Thumbnail as it is created, and RemoveAction takes it off them again.
        /// </summary>
        private List<ActionConfiguration> ActionConfigurations { get; set; }
        /// <summary>
        /// Serializes CreateThumbnailFile, which runs both from the first worker through Invoke and
        /// from AddFile.
        /// </summary>
        private volatile object _lock = new object();

        /// <summary>
        /// Registers shortcuts with the IShortCutList resolved from the kernel, and does nothing in
        /// the designer or when no list is registered. Page Down and Page Up step the selection by
        /// one page, but only while EnablePageShortCuts is true. The A shortcut bound to SelectAll
        /// is registered on every call. Each shortcut carries a fixed Guid and names this control
        /// as its target.
        /// </summary>
        private void InitlializeShortCuts()
        {
            if (!DebugTools.IsVisualStudio)
            {
                var shortCuts = AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IShortCutList>();
                if (shortCuts != null)
                {
                    var area = TranslationKeys.Thumbnails;
                    var description = "";
                    if (_enablePageShortCuts)
                    {
                        description = TranslationKeys.Nächste_Seite;
                        shortCuts.Add(new ShortCut(Keys.Next, description, false, false, false, this, () => SelectThumbnail(1), area, new Guid("7836EA82-F7FD-43EB-A5C7-3DF166AB98A3"), true));

                        description = TranslationKeys.Vorherige_Seite;
                        shortCuts.Add(new ShortCut(Keys.Prior, description, false, false, false, this, () => SelectThumbnail(-1), area, new Guid("58F8847C-FD76-4950-9636-7BF6E8050FCC"), true));
                    }

                    description = TranslationKeys.Alles_auswaehlen;
                    shortCuts.Add(new ShortCut(Keys.A, description, true, false, false, this, () => SelectAll(), area, new Guid("5AED0DB1-3491-48AE-A5A9-C14DB2D57C32"), false));
                }
            }
        }

        /// <summary>
        /// Handles each panel the list switcher creates. It binds the panel to its ImagePage,
        /// copies DeletedText and ShowPageInThumbnail, disables tab stops and hooks the mouse and
        /// drag handlers. pElements_ControlRemoved calls DisposeEvents when the panel leaves
        /// pElements.
        /// </summary>
        private void listSwitcherControl1_PanelControlAdded(object sender, PanelControlAddedEventArgs e)
        {
            var imagePage = e.RelatedObject as ImagePage;
            var thumbnail = e.Control as Thumbnail;

            if (thumbnail != null)
            {
                thumbnail.ThumbnailPage = imagePage;
                thumbnail.DeletedText = _deletedText;
                thumbnail.ShowPageInThumbnail = ShowPageInThumbnail;
                thumbnail.TabStop = false;
                thumbnail.MouseUp += Thumbnail_MouseUp;
                thumbnail.DragDrop += Thumbnail_DragDrop;
                thumbnail.DragEnter += Thumbnail_DragEnter;
                thumbnail.DragOver += Thumbnail_DragOver;
                thumbnail.MouseDown += Thumbnail_MouseDown;
            }
            // A page already marked deleted starts hidden, unless MarkPageAsDeleted keeps it
            // visible.
            if (imagePage != null && imagePage.Deleted)
            {
                if (!MarkPageAsDeleted)
                    e.Control.Visible = false;

            }
            // Every configured action is added, so thumbnails created after
            // AddNewActionAndGetIdentifier receive it too.
            if (ActionConfigurations != null && thumbnail != null)
            {
                foreach (ActionConfiguration actionConfiguration in ActionConfigurations)
                {
                    thumbnail.AddAction(actionConfiguration);
                }
            }
        }

        /// <summary>
        /// Throws, with translated messages, for a null or empty path or a missing directory.
        /// Otherwise it reads only the top level of the folder and keeps files whose extension is
        /// .pdf, .tif or .jpg in any letter case. When none match, the current thumbnails stay as
        /// they are. With firstFileOnly, only the first matching file returned by
        /// Directory.GetFiles is loaded.
        /// </summary>
        public void LoadFolder(string folder, bool firstFileOnly)
        {
            if (String.IsNullOrEmpty(folder))
            {
                throw new ArgumentNullException(TranslationService.Translate(TranslationKeys.Vezeichnis_angeben));
            }
            if (!Directory.Exists(folder))
                throw new DirectoryNotFoundException(string.Format(TranslationService.Translate(TranslationKeys.Verzeichnis_existiert_nicht), folder));

            var allFiles = Directory.GetFiles(folder, "*.*");
            // Example: scan.PDF and page.tif pass, but page.tiff and photo.jpeg do not, since the
            // upper-cased extension must equal one of the three exactly.
            var imageFiles = allFiles.Where(c => Path.GetExtension(c).ToUpper() == ".PDF" || Path.GetExtension(c).ToUpper() == ".TIF" || Path.GetExtension(c).ToUpper() == ".JPG");
            if (imageFiles.Any())
            {
                // Bitmaps of the current pages are disposed before the new list is loaded;
                // LoadFileList then clears the items through ClearElements.
                if (listSwitcherControl1.Items != null && listSwitcherControl1.Items.Count > 0)
                {
                    foreach (var item in listSwitcherControl1.Items)
                    {
                        var imagePage = item as ImagePage;
                        if (imagePage != null && imagePage.Bitmap != null)
                        {
                            imagePage.Bitmap.Dispose();
                        }
                    }
                }
                if (firstFileOnly)
                {
                    LoadFileList(imageFiles.Take(1).ToList());
                }
                else
                {
                    LoadFileList(imageFiles.ToList());
                }
            }
        }

        /// <summary>
        /// Latest list passed to LoadFileList, kept so that backgroundWorker1_RunWorkerCompleted
        /// can restart with it after a cancelled run.
        /// </summary>
        private List<string> _files = null;
        /// <summary>
        /// GdPicture id of the thumbnail image made from _currentGdPictureImageId, or -1.
        /// </summary>
        private int _currentGdPictureThumbnailId = -1;
        /// <summary>
        /// GdPicture id of the thumbnail made from the current PDF page, or -1; it is released at
        /// the end of each PDF page.
        /// </summary>
        private int _currentGdPictureThumbnailIdPdf = -1;

        /// <summary>
        /// Clears the current thumbnails at once and stores the new list. If the first worker is
        /// still running, it is cancelled with _restart set, and its completion handler starts it
        /// again with _files, so only the most recent list is loaded. Otherwise the worker starts
        /// now. Example: two calls in a row with lists A then B end with B loaded.
        /// </summary>
        public void LoadFileList(List<string> files)
        {
            ClearElements();
            _files = files;
            _restart = false;
            if (bgCreateThumbnailFiles.IsBusy)
            {
                _restart = true;
                bgCreateThumbnailFiles.CancelAsync();

            }
            else
            {
                IsBusy = true;
                bgCreateThumbnailFiles.RunWorkerAsync(files);
            }
        }

        /// <summary>
        /// True while a cancel is pending because a newer list is waiting; each LoadFileList call
        /// resets it first.
        /// </summary>
        private bool _restart;


        /// <summary>
        /// Runs on the worker thread. It first waits for the window handle, since Invoke needs one,
        /// then builds each file's pages on the UI thread through Invoke and collects them in
        /// thumbnailsToAdd. Cancellation is checked before each file and once more on the UI thread
        /// just before the pages are handed over, so a cancelled run does not replace the list of a
        /// newer one. A failure on one file is logged and that file is left out.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                // Polls every 10 ms, with no time limit, until the handle exists.
                while (!IsHandleCreated)
                {
                    System.Threading.Thread.Sleep(10);
                }
                // One GdPictureImaging and one PdfTools serve all files of this run.
                var gdImaging = CreateGdPictureImaging();
                var pdfImaging = new PdfTools();
                var files = (List<string>)e.Argument;
                var thumbnailsToAdd = new List<ImagePage>();
                foreach (var file in files)
                {
                    if (bgCreateThumbnailFiles.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    try
                    {
                        valreza.ImageViewer.Entities.ImageFile imageFile =null;
                        var fileName = file;
                        // Invoke blocks until the delegate finishes, so when the next line runs
                        // imageFile is set, or still null after an error.
                        Invoke(new Action(() =>
                            {
                                try
                                {
                                    imageFile = CreateThumbnailFile(fileName, gdImaging, pdfImaging);
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }
                               
                            }));


                        if (imageFile != null)
                        {

                            thumbnailsToAdd.AddRange(imageFile.Pages);
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
                try
                {
                    // All pages go to the list switcher in one call, after every file has been
                    // read.
                    Invoke(new Action(() =>
                        {
                            if (bgCreateThumbnailFiles.CancellationPending)
                            {
                                // Setting e.Cancel inside the delegate still reaches
                                // RunWorkerCompleted, because e is captured and Invoke returns
                                // only after the delegate has run.
                                e.Cancel = true;
                                return;
                            }
                            try
                            {
                                AddThumbnails(thumbnailsToAdd);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }

                        }));
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Creates the GdPicture imaging object, then initializes the library license through
        /// GdPictureLicenseHelper before returning it.
        /// </summary>
        private static GdPictureImaging CreateGdPictureImaging()
        {
            var gdImaging = new GdPictureImaging();
            valreza.Imaging.Tools.GdPictureLicenseHelper.InitializeGdPictureLicense();
            return gdImaging;
        }

        /// <summary>
        /// Creates an ImageFile with one ImagePage per page, numbered from 1, without rendering any
        /// bitmap. Each page is subscribed to p_PropertyChanged, so a later Deleted change updates
        /// its thumbnail. Example: a 3-page TIF yields pages 1, 2 and 3; with UseFirstPage it
        /// yields page 1 only.
        /// </summary>
        public ImageFile CreateThumbnailFile(string fileName, GdPictureImaging gdImaging, PdfTools pdfTools)
        {
            lock (_lock)
            {
                var imageFile = new ImageFile();
                imageFile.Filename = fileName;
                imageFile.Pages = new List<ImagePage>();
                var pageCount = GetPageCount(fileName, gdImaging, pdfTools);
                for (int i = 0; i < pageCount; i++)
                {
                    var page = new ImagePage();
                    page.PropertyChanged += p_PropertyChanged;
                    page.ParentFile = imageFile;
                    page.Page = i + 1;
                    imageFile.Pages.Add(page);
                }

                return imageFile;
            }
        }

        /// <summary>
        /// Reacts only to the Deleted property, and only when the page has a thumbnail in
        /// pElements; a page without one is ignored, including its file deletion. A page marked
        /// deleted is hidden unless MarkPageAsDeleted is set, and a page marked not deleted is
        /// shown again.
        /// </summary>
        private void p_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Deleted")
            {
                var page = sender as ImagePage;
                if (page == null) return;
                var thumbnail = GetThumbnail(page);
                if (thumbnail != null)
                {
                    if (!MarkPageAsDeleted && page.Deleted)
                    {
                        // With UseFirstPage each file has one page, so the deleted page stands for
                        // its whole file. File.Delete removes that file from disk before the page
                        // leaves the list.
                        if (RemoveDeletedFilesFromDirectory && UseFirstPage)
                        {
                            if (System.IO.File.Exists(page.ParentFile.Filename))
                            {
                                System.IO.File.Delete(page.ParentFile.Filename);
                            }
                            listSwitcherControl1.RemoveItem(page);
                        }

                        thumbnail.Visible = false;
                    }
                    else
                        if (!page.Deleted)
                            thumbnail.Visible = true;
                }
            }
        }

        /// <summary>
        /// Disposes the bitmaps of the previous items before replacing them, then calls Initialize
        /// so the list switcher works from the new list.
        /// </summary>
        private void AddThumbnails(List<ImagePage> thumbnails)
        {
            DisposeImagePages();
            listSwitcherControl1.Items = thumbnails.Cast<object>().ToList();
            listSwitcherControl1.Initialize();
        }

        /// <summary>
        /// Disposes each page bitmap held by the current items. Errors are logged instead of
        /// thrown, since this also runs from Dispose.
        /// </summary>
        private void DisposeImagePages()
        {
            try
            {
                if (listSwitcherControl1.Items != null && listSwitcherControl1.Items.Any())
                {
                    foreach (var item in listSwitcherControl1.Items)
                    {
                        var imagePage = item as ImagePage;
                        if (imagePage != null && imagePage.Bitmap != null)
                        {
                            imagePage.Bitmap.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Restarts only when the run was cancelled for a newer LoadFileList call; a finished run,
        /// or one cancelled for any other reason, ends here.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (_restart && e.Cancelled)
                {

                    bgCreateThumbnailFiles.RunWorkerAsync(_files);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Renders bitmaps on the worker thread in two passes. The first pass walks the thumbnail
        /// controls in pElements: it renders any page still lacking a Bitmap, or reloads the
        /// thumbnail's image when the page has one. The second pass walks every item of the list
        /// switcher, including pages without a control, and renders the rest. Cancellation is
        /// checked before each page, and the completion handler then starts a new pass.
        /// </summary>
        private void bgCreateThumbnails_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {

                // On a developer PC without a developer license, returns at once and renders no
                // bitmaps.
                if (!GdPictureLicenseHelper.IsDeveloperWithLicense && DebugTools.IsDeveloperPC()) return;

                var gdImaging = new GdPictureImaging();
                var gdPicturePdf = new GdPicturePDF();
                var currentFilename = "";



                // Given the reversed child order described in MovePage, counting down from the
                // last child renders the topmost thumbnail on screen first. The count is rechecked
                // below in case children were removed meanwhile.
                for (int i = pElements.Controls.Count - 1; i > -1; i--)
                {
                    try
                    {
                        if (bgCreateThumbnails.CancellationPending)
                        {
                            e.Cancel = true;
                            break;
                        }

                        if (pElements.Controls.Count > i)
                        {
                            var thumbnail = pElements.Controls[i] as Thumbnail;
                            if (thumbnail != null && thumbnail.ThumbnailPage != null)
                            {
                                var imagePage = thumbnail.ThumbnailPage;
                                // freeImages ends false on both branches, so in this pass
                                // CreateThumbnail keeps the current file open for the next page.
                                // Open resources are released here only when the file changes,
                                // which keeps one file loaded while its pages are rendered in a
                                // row.
                                var freeImages = true;
                                if (imagePage.ParentFile.Filename != currentFilename && !String.IsNullOrEmpty(currentFilename))
                                {
                                    FreeImages(gdImaging);
                                    FreeImages(gdPicturePdf, gdImaging);
                                    _currentGdPictureImageId = -1;
                                    freeImages = false;
                                }
                                else
                                {
                                    freeImages = false;
                                }
                                // Remembered so the next page can tell whether it belongs to the
                                // same file.
                                currentFilename = imagePage.ParentFile.Filename;

                                if (imagePage.Bitmap == null)
                                {
                                    Debug.WriteLine("Prozess Page: {0}", imagePage.Page);
                                    CreateThumbnail(gdImaging, gdPicturePdf, imagePage, freeImages);
                                }
                                else
                                {
                                    try
                                    {
                                        thumbnail.LoadImage();
                                    }
                                    catch (Exception ex)
                                    {
                                        _log.Error(ex);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }

                // Releases whatever the first pass left open before the second pass starts.
                FreeImages(gdImaging);
                FreeImages(gdPicturePdf, gdImaging);

                // Here freeImage is true, so each page reopens and then closes its file. Pages
                // already rendered in the first pass are skipped by the Bitmap check.
                for (int i = 0; i < listSwitcherControl1.Items.Count; i++)
                {
                    var item = listSwitcherControl1.Items[i];
                    if (bgCreateThumbnails.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                    var imagePage = item as ImagePage;
                    if (imagePage == null || imagePage.Bitmap != null)
                        continue;

                    CreateThumbnail(gdImaging, gdPicturePdf, imagePage, true);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// UseFirstPage forces a count of 1. Otherwise a name ending in PDF, in any letter case, is
        /// counted by PdfTools, and anything else is counted by GdPicture as a TIFF.
        /// </summary>
        private int GetPageCount(string fileName, GdPictureImaging gdImaging, PdfTools pdfImaging)
        {
            if (UseFirstPage)
                return 1;

            if (fileName.ToUpper().EndsWith("PDF"))
            {
                return GetPageCount(fileName, pdfImaging);
            }
            else
            {
                return GetPageCount(fileName, gdImaging);
            }
        }


        /// <summary>
        /// Loads the file, reads its TIFF page count and releases the image again. Any count of
        /// zero or less becomes 1, so a single-image file such as a JPG still gets one page.
        /// </summary>
        private static int GetPageCount(string fileName, GdPictureImaging gdImaging)
        {
            var imageid = gdImaging.CreateGdPictureImageFromFile(fileName);
            var count = gdImaging.TiffGetPageCount(imageid);
            gdImaging.ReleaseGdPictureImage(imageid);
            return count > 0 ? count : 1;
        }

        private static int GetPageCount(string fileName, PdfTools pdfTools)
        {
            return pdfTools.GetPageCount(fileName);
        }


        /// <summary>
        /// ShowDummyThumbnails takes precedence over the file type. Otherwise the same PDF-by-name
        /// rule as GetPageCount chooses between the PDF path and the raster path.
        /// </summary>
        private void CreateThumbnail(GdPictureImaging gdImaging, GdPicturePDF gdPicturePdf, ImagePage imagePage, bool freeImage)
        {
            if (ShowDummyThumbnails)
            {
                CreateDummyThumbnail(gdPicturePdf, gdImaging, imagePage, freeImage);
            }
            else
            {

                var isPdf = imagePage.ParentFile.Filename.ToUpper().EndsWith("PDF");
                if (isPdf)
                {
                    CreateThumbnailByPdf(gdPicturePdf, gdImaging, imagePage, freeImage);
                }
                else
                {
                    CreateThumbnail(gdImaging, imagePage, freeImage);
                }
            }
        }

        /// <summary>
        /// Fills the page with a 250 by 350 copy of the thumbnail_white resource without reading
        /// the page's file, and records the file name in _currentGdPictureImageNamePdf.
        /// </summary>
        private void CreateDummyThumbnail(GdPicturePDF gdPicturePDF, GdPictureImaging gdImaging2, ImagePage imagePage, bool freeImage)
        {
            if (imagePage.ParentFile.Filename != _currentGdPictureImageNamePdf)
            {
                _currentGdPictureImageNamePdf = imagePage.ParentFile.Filename;
            }
            _currentGdPictureThumbnailIdPdf = -1;
            var image = Properties.Resources.thumbnail_white;
            if (image != null)
            {
                // GetThumbnailImage scales to exactly 250 by 350 pixels and does not keep the
                // aspect ratio.
                imagePage.Bitmap = (Bitmap)image.GetThumbnailImage(250, 350, null, IntPtr.Zero);
                image.Dispose();
            }
            else imagePage.Bitmap = null;
            if (freeImage)
            {
                FreeImages(gdPicturePDF, gdImaging2);
            }

            if (image != null)
            {
                image.Dispose();
            }
            if (_currentGdPictureThumbnailIdPdf > -1)
            {
                gdImaging2.ReleaseGdPictureImage(_currentGdPictureThumbnailIdPdf);
                _currentGdPictureThumbnailIdPdf = -1;
            }
        }

        /// <summary>
        /// Loads the PDF only when its name differs from the one already loaded, selects the page
        /// by its 1-based number, and asks GdPicture for a 250 by 350 thumbnail on a gray
        /// background. That GdPicture image is turned into a Bitmap, scaled into the page's own
        /// Bitmap, and released at the end of every call. With freeImage the document is closed
        /// too, so the next page reloads it; without it, the document stays open for the next page
        /// of the same file.
        /// </summary>
        private void CreateThumbnailByPdf(GdPicturePDF gdPicturePdf, GdPictureImaging gdImaging2, ImagePage imagePage, bool freeImage)
        {
            GdPictureStatus status = GdPictureStatus.OK;

            if (imagePage.ParentFile.Filename != _currentGdPictureImageNamePdf)
            {
                status = gdPicturePdf.LoadFromFile(imagePage.ParentFile.Filename, true);
                _currentGdPictureImageNamePdf = imagePage.ParentFile.Filename;
            }

            status = gdPicturePdf.SelectPage(imagePage.Page);
            _currentGdPictureThumbnailIdPdf = gdPicturePdf.GetPageThumbnail(250, 350, Color.Gray);

            var bitmap = gdImaging2.GetBitmapFromGdPictureImage(_currentGdPictureThumbnailIdPdf);
            if (bitmap != null)
            {
                imagePage.Bitmap = (Bitmap)bitmap.GetThumbnailImage(250, 350, null, IntPtr.Zero);
                bitmap.Dispose();
            }
            else imagePage.Bitmap = null;
            if (freeImage)
            {
                FreeImages(gdPicturePdf, gdImaging2);
            }

            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            if (_currentGdPictureThumbnailIdPdf > -1)
            {
                gdImaging2.ReleaseGdPictureImage(_currentGdPictureThumbnailIdPdf);
                _currentGdPictureThumbnailIdPdf = -1;
            }
        }

        /// <summary>
        /// Closes the loaded PDF when a name is recorded and clears the name, then releases the
        /// current PDF thumbnail image. Each step resets its field, so a second call does nothing.
        /// </summary>
        private void FreeImages(GdPicturePDF gdImaging, GdPictureImaging gdImaging2)
        {
            if (!String.IsNullOrEmpty(_currentGdPictureImageNamePdf))
            {
                gdImaging.CloseDocument();
                _currentGdPictureImageNamePdf = null;
            }
            if (_currentGdPictureThumbnailIdPdf > -1)
            {
                gdImaging2.ReleaseGdPictureImage(_currentGdPictureThumbnailIdPdf);
                _currentGdPictureThumbnailIdPdf = -1;
            }
        }


        /// <summary>
        /// Opens the file only when no image id is held, so the caller must release it when the
        /// file changes, as bgCreateThumbnails_DoWork does. If loading fails, the method returns
        /// and the page keeps a null Bitmap. Otherwise it selects the 1-based page, makes a 250 by
        /// 350 thumbnail and stores a clone of its Bitmap in the page.
        /// </summary>
        private void CreateThumbnail(GdPictureImaging gdImaging, ImagePage imagePage, bool freeImage)
        {

            var sw = new Stopwatch();
            sw.Start();

            // An id of 0 or below counts as not loaded, which covers both the -1 reset value and a
            // failed load.
            if (_currentGdPictureImageId <= 0)
            {
                _currentGdPictureImageId = gdImaging.CreateGdPictureImageFromFile(imagePage.ParentFile.Filename);
            }

            if (_currentGdPictureImageId <= 0)
            {
                return;
            }
            gdImaging.TiffSelectPage(_currentGdPictureImageId, imagePage.Page);
            _currentGdPictureThumbnailId = gdImaging.CreateThumbnail(_currentGdPictureImageId, 250, 350);

            var bitmap = gdImaging.GetBitmapFromGdPictureImage(_currentGdPictureThumbnailId);
            if (bitmap != null)
            {
                // The clone gives the page its own Bitmap, independent of the bitmap disposed
                // next.
                imagePage.Bitmap = (Bitmap)bitmap.Clone();
                bitmap.Dispose();
            }
            else
                imagePage.Bitmap = null;

            // With freeImage, the file and its thumbnail are released, so the next call reopens
            // the file.
            if (freeImage)
            {
                FreeImages(gdImaging);
            }

            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            sw.Stop();
            // Timing output appears only on a developer PC: twenty > characters followed by the
            // elapsed milliseconds.
            if (DebugTools.IsDeveloperPC())
                DebugCTTools.WriteLine4Debug("".PadRight(20, '>') + sw.ElapsedMilliseconds.ToString(), true);

        }

        /// <summary>
        /// Releases the open raster image and its thumbnail, if any, and resets both ids to -1.
        /// </summary>
        private void FreeImages(GdPictureImaging gdImaging)
        {
            if (_currentGdPictureImageId > -1)
            {
                gdImaging.ReleaseGdPictureImage(_currentGdPictureImageId);
                _currentGdPictureImageId = -1;
            }
            if (_currentGdPictureThumbnailId > -1)
            {
                gdImaging.ReleaseGdPictureImage(_currentGdPictureThumbnailId);
                _currentGdPictureThumbnailId = -1;
            }
        }
        /// <summary>
        /// Removes the thumbnail controls first, which runs pElements_ControlRemoved for each one,
        /// then disposes each page bitmap and clears the item list in place. A failing item is
        /// logged and the rest are still disposed. Finally it clears IsBusy, which LoadFileList
        /// sets again when it starts the worker.
        /// </summary>
        public void ClearElements()
        {
            pElements.Controls.Clear();
            try
            {
                if (listSwitcherControl1.Items != null)
                {
                    foreach (var item in listSwitcherControl1.Items)
                    {
                        try
                        {
                            var imagePage = item as ImagePage;
                            if (imagePage != null && imagePage.Bitmap != null)
                                imagePage.Bitmap.Dispose();
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }
                    }
                    listSwitcherControl1.Items.Clear();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            IsBusy = false;
        }

        /// <summary>
        /// A running render pass is cancelled rather than left to finish. Because its completion
        /// handler restarts on any cancel, the pass then runs again over the current controls. An
        /// idle worker starts only when the selected page changed. Stored colors are then reapplied
        /// to every thumbnail now in pElements.
        /// </summary>
        private void listSwitcherControl1_ListSelectionChanged(object sender, ListSwitcherControl.ListSelectionChangedEventArgs e)
        {

            if (bgCreateThumbnails.IsBusy)
                bgCreateThumbnails.CancelAsync();
            else
                if (e.SelectedPageChanged)
                    bgCreateThumbnails.RunWorkerAsync();

            foreach (Thumbnail thumbnail in pElements.Controls)
            {
                if (_pageColors.ContainsKey(thumbnail.ThumbnailPage))
                {
                    thumbnail.SetColor(_pageColors[thumbnail.ThumbnailPage]);
                }
            }
        }

        /// <summary>
        /// A cancelled pass or a pending restart request starts another pass at once. Only a pass
        /// that ran to the end clears IsBusy and raises LoadedImage.
        /// </summary>
        private void gbCreateThumbnails_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled || _restartThumbnailCreation)
            {
                _restartThumbnailCreation = false;
                bgCreateThumbnails.RunWorkerAsync();
            }
            else
            {
                this._restartThumbnailCreation = false;
                IsBusy = false;
                OnLoadedImage();
            }
        }

        /// <summary>
        /// Creates an action configuration with a fresh Guid and stores it. The returned object
        /// works with ContainsAction, and its ActionConfigId with RemoveAction. Thumbnails already
        /// in pElements are not touched; the action is added to thumbnails as the list switcher
        /// creates them.
        /// </summary>
        public ActionConfiguration AddNewActionAndGetIdentifier(ImageAction action, string buttonText, ActionType actionType,
                                                                PanelLocation location, RequestText requestText = null, RequestToolStripItem requestToolStrip = null,
                                                                IThumbnailControl control = null)
        {
            if (ActionConfigurations == null) ActionConfigurations = new List<ActionConfiguration>();

            Guid actionGuid = Guid.NewGuid();

            var actionConfiguration = new ActionConfiguration()
            {
                Action = action,
                Text = buttonText,
                Location = location,
                ActionType = actionType,
                RequestText = requestText,
                RequestToolStripItem = requestToolStrip,
                ActionConfigId = actionGuid,
                Control = control

            };
            ActionConfigurations.Add(actionConfiguration);
            return actionConfiguration;
        }

        /// <summary>
        /// When true, CreateThumbnail uses the white placeholder instead of reading files.
        /// </summary>
        public bool ShowDummyThumbnails { get; set; }

        /// <summary>
        /// Left button only. With Ctrl held, the clicked page is toggled in the selection, and a
        /// page just removed does not start a drag. Without Ctrl, clicking an unselected page makes
        /// it the only selection. Clicking a selected page keeps a multi-selection when drag and
        /// drop is allowed, so the whole group can be dragged. Example: pages 2 and 5 chosen with
        /// Ctrl, then page 5 dragged without Ctrl, moves both. DoDragDrop returns only when the
        /// drag ends.
        /// </summary>
        private void Thumbnail_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var thumbnail = sender as Thumbnail;

                bool showDragDrop = true;
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    if (!_selectedPages.Contains(thumbnail.ThumbnailPage))
                    {
                        _selectedPages.Add(thumbnail.ThumbnailPage);
                        thumbnail.Highlighted = true;
                        thumbnail.Invalidate();
                    }
                    else
                    {
                        _selectedPages.Remove(thumbnail.ThumbnailPage);
                        thumbnail.Highlighted = false;
                        thumbnail.Invalidate();
                        showDragDrop = false;
                    }
                }
                else
                {
                    if (!_selectedPages.Contains(thumbnail.ThumbnailPage))
                    {
                        SelectThumbnail(sender as Thumbnail);
                    }
                    else
                        if (!AllowDragAndDrop)
                            SelectThumbnail(sender as Thumbnail);
                }

                if (showDragDrop && AllowDragAndDrop)
                {
                    DoDragDrop(_selectedPages, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// The drop target is the child under the mouse point, not the sender. If the target page
        /// is not among the dragged pages, each dragged page is moved in front of it in selection
        /// order, so dragging [A, B] onto T yields A, B, T. A plain click on a selected thumbnail
        /// with drag enabled starts a drag at once, so releasing it over a selected page ends here
        /// and, without Ctrl, narrows the selection to the sender.
        /// </summary>
        private void Thumbnail_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data != null && e.Data.GetData(typeof(List<ImagePage>)) != null)
            {
                var selectedPages = (List<ImagePage>)e.Data.GetData(typeof(List<ImagePage>));
                Point clp = pElements.PointToClient(new Point(e.X, e.Y));
                Control ctl = pElements.GetChildAtPoint(clp);

                if (ctl != null && ctl is Thumbnail)
                {
                    var thumb = ctl as Thumbnail;
                    if (!selectedPages.Contains(thumb.ThumbnailPage))
                    {
                        foreach (var selectedPage in selectedPages)
                        {
                            MovePage(thumb.ThumbnailPage, selectedPage);
                        }
                    }
                    else
                    {
                        if (!((ModifierKeys & Keys.Control) == Keys.Control))
                        {
                            SelectThumbnail(sender as Thumbnail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the given thumbnail the only selection: a new one-page selection list, only this
        /// thumbnail highlighted and scrolled into view, then ThumbnailSelected followed by
        /// PageSelected.
        /// </summary>
        private void SelectThumbnail(Thumbnail sender)
        {
            _selectedPages = new List<ImagePage>();
            foreach (object element in pElements.Controls)
            {
                if (element == sender)
                {
                    sender.Highlighted = true;
                }
            }
            foreach (object element in pElements.Controls)
            {
                if (element != sender)
                {
                    (element as Thumbnail).Highlighted = false;
                }
            }
            _selected = sender;
            pElements.ScrollControlIntoView(sender);
            _selectedPages.Add(_selected.ThumbnailPage);
            OnThumbnailSelected(_selected);
            OnPageSelected(_selected);
        }

        /// <summary>
        /// Allows a move as soon as the pointer enters; Thumbnail_DragOver then decides at each
        /// position.
        /// </summary>
        private void Thumbnail_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void Thumbnail_DragOver(object sender, DragEventArgs e)
        {
            if (DragDropAllowed(e))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {

                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// A drop is allowed only when the data holds a List&lt;ImagePage&gt; and the pointer is
        /// over a thumbnail whose page is not among the dragged pages. Dropping onto a dragged page
        /// therefore shows no effect.
        /// </summary>
        private bool DragDropAllowed(DragEventArgs e)
        {
            var selectedPages = (List<ImagePage>)e.Data.GetData(typeof(List<ImagePage>));
            if (selectedPages == null) return false;
            {
                Point clp = pElements.PointToClient(new Point(e.X, e.Y));
                Control ctl = pElements.GetChildAtPoint(clp);

                if (ctl != null && ctl is Thumbnail)
                {
                    var thumb = ctl as Thumbnail;
                    if (!selectedPages.Contains(thumb.ThumbnailPage))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private void Thumbnail_MouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Position of the selected page in the list switcher's items, or -1 when nothing is
        /// selected or the page is not in the list.
        /// </summary>
        private int GetSelectedIndexInList()
        {
            if (_selected != null)
            {
                var page = _selected.ThumbnailPage;
                return listSwitcherControl1.Items.IndexOf(page);
            }
            return -1;
        }

        /// <summary>
        /// Position of the selected thumbnail among the pElements children, which run opposite to
        /// screen order as described in MovePage; -1 when nothing is selected.
        /// </summary>
        private int GetSelectedIndexInControl()
        {
            if (_selected != null)
            {
                return pElements.Controls.IndexOf(_selected);
            }
            return -1;
        }
        /// <summary>
        /// Select Thumbnail.
        /// -1 -> Previous
        /// 1 -> Next
        /// </summary>
        public bool SelectThumbnail(int direction)
        {

            // Steps through the list switcher's items, not the controls. With no selection the
            // index is -1, the first control gets focus, and direction 1 lands on item 0. A
            // deleted target widens the step and retries from the same selection: with selected
            // index 3, direction 1 and item 4 deleted, direction becomes 2 and item 5 is picked.
            // Stepping past either end gives null, which SelectPage ignores, yet true is still
            // returned; false only means no controls exist.
            if (pElements.Controls.Count == 0) return false;
            var index = GetSelectedIndexInList();
            if (index == -1)
            {
                pElements.Controls[0].Select();
            }

            var selectItem = listSwitcherControl1.Items.ElementAtOrDefault(index + direction);
            var selectPage = selectItem as ImagePage;
            if ((selectPage != null) && selectPage.Deleted)
            {
                if (direction > 0)
                {
                    direction++;
                }
                else
                {
                    direction--;
                }
                return SelectThumbnail(direction);
            }

            SelectPage(selectItem as ImagePage);

            return true;
        }

        /// <summary>
        /// Lets the list switcher choose the item, then looks for the control showing that page and
        /// selects it. When no control shows the page, the search ends at Count and nothing more
        /// happens. A null page is ignored.
        /// </summary>
        public void SelectPage(ImagePage page)
        {
            if (page != null)
            {
                listSwitcherControl1.ChooseItem(page);
                var i = 0;
                foreach (Thumbnail control in pElements.Controls)
                {
                    if (control.ThumbnailPage == page)
                        break;
                    i++;
                }
                try
                {
                    if (i < pElements.Controls.Count)
                        SelectThumbnail(pElements.Controls[i] as Thumbnail);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        public void SelectIndex(int index)
        {
            if (index > -1)
            {

            }
            else
            {

            }
        }




        /// <summary>
        /// Moves originPage to just before destinationPage, both in the panel's child order and in
        /// the list switcher's items, so the screen and the list keep matching.
        /// </summary>
        public void MovePage(ImagePage destinationPage, ImagePage originPage)
        {
            Control originControl = null;
            Control destinationControl = null;

            foreach (Thumbnail control in pElements.Controls)
            {
                if (control.ThumbnailPage == originPage)
                {
                    originControl = control;
                }
                else
                    if (control.ThumbnailPage == destinationPage)
                {
                    destinationControl = control;
                }
            }

            // The control moves first. Child order runs opposite to the screen order (Top docking),
            // so an origin from above the target takes the index after the target's. Either way it
            // is then shown just ahead of the target, like the item below.
            var destinationChildIndex = pElements.Controls.GetChildIndex(destinationControl);
            // Example: children [D, C, B, A] show A, B, C, D from top to bottom. Moving A (child
            // 3) before C (child 1) sets index 2, giving [D, C, A, B], which shows as B, A, C, D.
            if (pElements.Controls.GetChildIndex(originControl) > destinationChildIndex) destinationChildIndex++;
            pElements.Controls.SetChildIndex(originControl, destinationChildIndex);

            var originIndex = listSwitcherControl1.Items.IndexOf(originPage);
            var destinationIndex = listSwitcherControl1.Items.IndexOf(destinationPage);
            var item = listSwitcherControl1.Items[originIndex];
            listSwitcherControl1.Items.RemoveAt(originIndex);
            // Removing the origin shifts later items left by one, hence the decrement. Example: in
            // [A, B, C, D], moving A onto C removes A to give [B, C, D], index 2 becomes 1, and
            // the insert gives [B, A, C, D]. Moving D onto B keeps index 1, and the result is [A,
            // D, B, C].
            if (destinationIndex > originIndex) destinationIndex--;
            listSwitcherControl1.Items.Insert(destinationIndex, item);
        }

        /// <summary>
        /// Highlights every control and selects every item, including pages without a control and
        /// deleted pages. _selected stays as it was and no selection events are raised.
        /// </summary>
        public bool SelectAll()
        {
            _selectedPages = new List<ImagePage>();
            foreach (object element in pElements.Controls)
            {
                (element as Thumbnail).Highlighted = true;
            }

            foreach (var element in listSwitcherControl1.Items)
            {
                _selectedPages.Add(element as ImagePage);
            }

            return true;
        }

        /// <summary>
        /// When deletion is allowed, marks each selected page deleted. p_PropertyChanged,
        /// subscribed in CreateThumbnailFile, then hides the thumbnail or deletes the file. Returns
        /// true in every case.
        /// </summary>
        bool DeleteSelectedPages()
        {
            if (CanDeletePage)
            {
                if (_selectedPages != null && _selectedPages.Count > 0)
                {
                    foreach (var page in _selectedPages)
                    {
                        page.Deleted = true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Linear search over pElements; returns null when no control shows the page.
        /// </summary>
        private Thumbnail GetThumbnail(ImagePage page)
        {
            foreach (Thumbnail control in pElements.Controls)
            {
                if (control.ThumbnailPage == page)
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// Keys are accepted while this control or a child has focus, or at any time when
        /// ProcessIfNotFoused is set.
        /// </summary>
        public bool CanHandleKey(KeyEventArgs keyEventArgs)
        {
            if (ProcessIfNotFoused) return true;
            return ContainsFocus;
        }

        /// <summary>
        /// Writes a trace line only; the key event is left unhandled.
        /// </summary>
        private void pElements_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Debug.WriteLine(GetType().Name + " pElements_PreviewKeyDown");
        }

        private void ThumbnailContainer_KeyPress(object sender, KeyPressEventArgs e)
        {
            Debug.WriteLine(GetType().Name + " ThumbnailContainer_KeyPress");
        }

        /// <summary>
        /// Raised by SelectThumbnail(Thumbnail) with the thumbnail and its page, before
        /// PageSelected.
        /// </summary>
        public event ThumbnailSelectedEventHandler ThumbnailSelected;

        private void OnThumbnailSelected(Thumbnail selectedThumbnail)
        {
            if (ThumbnailSelected != null)
            {
                ThumbnailSelected(this, new ThumbnailSelectedEventArgs(selectedThumbnail, selectedThumbnail.ThumbnailPage));
            }
        }
        public event PageSelectedEventHandler PageSelected;

        /// <summary>
        /// Raised with an empty string once a render pass ends without being cancelled or
        /// restarted.
        /// </summary>
        public event LoadedImageEventHandler LoadedImage;

        private void OnLoadedImage()
        {
            if (LoadedImage != null)
            {
                LoadedImage(this, new LoadedImageEventArgs(""));
            }
        }

        private void OnPageSelected(Thumbnail selectedThumbnail)
        {
            if (PageSelected != null)
            {
                PageSelected(this, new PageSelectedEventArgs(selectedThumbnail.ThumbnailPage));
            }
        }


        /// <summary>
        /// Selects the page with this exact file name and 1-based page number. Names are compared
        /// with case-sensitive string equality, and no match does nothing.
        /// </summary>
        public void SelectFile(string fileName, int p)
        {
            if (listSwitcherControl1.Items != null)
            {
                var page = listSwitcherControl1.Items.Cast<ImagePage>().FirstOrDefault(c => c.ParentFile.Filename == fileName && c.Page == p);
                if (page != null)
                {
                    SelectPage(page);
                }
            }
        }

        /// <summary>
        /// Returns the pages strictly between lastAdded and imagePage in item order, or from the
        /// start when lastAdded is null. Example: items P0 to P5 with lastAdded P1 and imagePage P4
        /// give start 2, end 4 and result P2 and P3. When imagePage lies before lastAdded or is
        /// missing, the count is negative and Take returns an empty list.
        /// </summary>
        public List<ImagePage> GetPagesBetween(ImagePage lastAdded, ImagePage imagePage)
        {
            var startId = 0;
            if (lastAdded != null)
            {
                startId = listSwitcherControl1.Items.IndexOf(lastAdded) + 1;
            }
            var endId = listSwitcherControl1.Items.IndexOf(imagePage);
            var betweenRange = listSwitcherControl1.Items.Skip(startId).Take(endId - startId);
            return betweenRange.Cast<ImagePage>().ToList();
        }

        public void ColorThumbnail(ImagePage imagePage, Color color)
        {
            var thumbnail = GetThumbnail(imagePage);
            ColorThumbnail(color, thumbnail);

        }

        /// <summary>
        /// Stores the color by page, overwriting any earlier one so later selection changes can
        /// reapply it, then paints the thumbnail. A null thumbnail stores nothing, so coloring a
        /// page that has no control is not remembered.
        /// </summary>
        public void ColorThumbnail(Color color, Thumbnail thumbnail)
        {
            if (thumbnail == null) return;

            if (!_pageColors.ContainsKey(thumbnail.ThumbnailPage))
            {
                _pageColors.Add(thumbnail.ThumbnailPage, color);
            }
            else
            {
                _pageColors[thumbnail.ThumbnailPage] = color;
            }

            if (thumbnail != null)
            {
                thumbnail.SetColor(color);
            }
        }

        /// <summary>
        /// Forgets the stored color even when the page has no control, and resets the thumbnail
        /// when there is one.
        /// </summary>
        public void ResetColor(ImagePage imagePage)
        {
            var thumbnail = GetThumbnail(imagePage);
            _pageColors.Remove(imagePage);
            if (thumbnail != null)
            {
                thumbnail.ResetColor();
            }
        }

        /// <summary>
        /// Reads the file's pages synchronously on the calling thread and appends them to the list
        /// switcher, then renders. A running pass is cancelled and flagged to restart; otherwise a
        /// new pass starts and IsBusy is set.
        /// </summary>
        public void AddFile(string fileName)
        {
            var gdImaging = new GdPictureImaging();
            var pdfImaging = new PdfTools();
            var file = CreateThumbnailFile(fileName, gdImaging, pdfImaging);
            if (listSwitcherControl1.Items == null) listSwitcherControl1.Items = new List<object>();
            foreach (var p in file.Pages)
            {
                listSwitcherControl1.AddItem(p, true);
            }
            if (bgCreateThumbnails.IsBusy)
            {
                _restartThumbnailCreation = true;
                bgCreateThumbnails.CancelAsync();
            }
            else
            {
                IsBusy = true;
                bgCreateThumbnails.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Removes every configuration with this Guid and takes it off each Thumbnail in pElements.
        /// Errors are logged, not thrown.
        /// </summary>
        public void RemoveAction(Guid guid)
        {
            try
            {
                var toRemove = this.ActionConfigurations.Where(c => c.ActionConfigId == guid).ToList();

                foreach (var removeAction in toRemove)
                {
                    this.ActionConfigurations.Remove(removeAction);

                    foreach (object control in pElements.Controls)
                    {
                        if (control is Thumbnail)
                        {
                            var thumbnail = control as Thumbnail;
                            thumbnail.RemoveAction(removeAction);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Returns false when either the argument or the list is null; otherwise List.Contains
        /// checks the stored configurations.
        /// </summary>
        public bool ContainsAction(ActionConfiguration doctypeTextAction)
        {
            if (doctypeTextAction == null) return false;
            if (ActionConfigurations == null) return false;
            return this.ActionConfigurations.Contains(doctypeTextAction);
        }

        /// <summary>
        /// Matches only the page number, so with several files loaded the first item with that
        /// number wins: page 1 selects page 1 of the first file.
        /// </summary>
        public void SelectPage(int page)
        {
            var imagePage = listSwitcherControl1.Items.Cast<ImagePage>().FirstOrDefault(c => c.Page == page);
            if (imagePage != null)
            {
                SelectPage(imagePage);
            }
        }

        /// <summary>
        /// Runs for every removal, including those made by ClearElements, so each thumbnail's
        /// DisposeEvents is called when it leaves the panel.
        /// </summary>
        private void pElements_ControlRemoved(object sender, ControlEventArgs e)
        {
            var thumbnail = e.Control as Thumbnail;
            if (thumbnail != null)
                thumbnail.DisposeEvents();
        }

        /// <summary>
        /// Page bitmaps are disposed first, whether or not disposing is true; designer components
        /// are disposed only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisposeImagePages();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Both workers allow cancellation, which the CancelAsync calls rely on.
        /// pElements fills the control above the list switcher, which is docked at the bottom, and
        /// the event handlers used above are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.bgCreateThumbnailFiles = new BackgroundWorker();
            this.pElements = new Panel();
            this.bgCreateThumbnails = new BackgroundWorker();
            this.listSwitcherControl1 = new ListSwitcherControl();
            this.SuspendLayout();
            // 
            // bgCreateThumbnailFiles
            // 
            this.bgCreateThumbnailFiles.WorkerSupportsCancellation = true;
            this.bgCreateThumbnailFiles.DoWork += new DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.bgCreateThumbnailFiles.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // pElements
            // 
            this.pElements.AllowDrop = true;
            this.pElements.AutoScroll = true;
            this.pElements.Dock = DockStyle.Fill;
            this.pElements.Location = new Point(0, 0);
            this.pElements.Name = "pElements";
            this.pElements.Size = new Size(152, 402);
            this.pElements.TabIndex = 1;
            this.pElements.ControlRemoved += new ControlEventHandler(this.pElements_ControlRemoved);
            this.pElements.PreviewKeyDown += new PreviewKeyDownEventHandler(this.pElements_PreviewKeyDown);
            // 
            // bgCreateThumbnails
            // 
            this.bgCreateThumbnails.WorkerSupportsCancellation = true;
            this.bgCreateThumbnails.DoWork += new DoWorkEventHandler(this.bgCreateThumbnails_DoWork);
            this.bgCreateThumbnails.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.gbCreateThumbnails_RunWorkerCompleted);
            // 
            // listSwitcherControl1
            // 
            this.listSwitcherControl1.ActiveBackroundColor = Color.Empty;
            this.listSwitcherControl1.ActiveBorderColor = Color.Empty;
            this.listSwitcherControl1.Beschriftung = "Seiten";
            this.listSwitcherControl1.ButtonBorderSize = 1;
            this.listSwitcherControl1.ButtonFlatStyle = FlatStyle.Popup;
            this.listSwitcherControl1.CurrentPage = 0;
            this.listSwitcherControl1.Dock = DockStyle.Bottom;
            this.listSwitcherControl1.InactiveBackgroundColor = Color.Empty;
            this.listSwitcherControl1.InactiveBorderColor = Color.Empty;
            this.listSwitcherControl1.Location = new Point(0, 402);
            this.listSwitcherControl1.Name = "listSwitcherControl1";
            this.listSwitcherControl1.Size = new Size(152, 48);
            this.listSwitcherControl1.TabIndex = 0;
            this.listSwitcherControl1.TabStop = false;
            this.listSwitcherControl1.ViewingCountPerGroup = 100;
            this.listSwitcherControl1.ListSelectionChanged += new ListSwitcherControl.ListSelectionChangedEventHandler(this.listSwitcherControl1_ListSelectionChanged);
            this.listSwitcherControl1.PanelControlAdded += new PanelControlAddedEventHandler(this.listSwitcherControl1_PanelControlAdded);
            // 
            // ThumbnailContainer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = Color.White;
            this.Controls.Add(this.pElements);
            this.Controls.Add(this.listSwitcherControl1);
            this.Name = "ThumbnailContainer";
            this.Size = new Size(152, 450);
            this.KeyPress += new KeyPressEventHandler(this.ThumbnailContainer_KeyPress);
            this.ResumeLayout(false);
        }
    }
}
