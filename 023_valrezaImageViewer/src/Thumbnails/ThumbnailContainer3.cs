/*
 * Shows the pages of image and PDF files as thumbnails in two scrolling panels. The user can
 * select them, page through them with the keyboard, reorder them and drag them between the panels.
 * LoadFileList clears both panels and starts bgCreateThumbnailFiles, which runs AddFile on the UI
 * thread for each file. AddFile adds one ImagePage and one Thumbnail per page, then starts
 * gbCreateThumbnails to render the bitmaps; a caller that finds either worker busy cancels it, and
 * its RunWorkerCompleted handler starts a fresh run. The panels' Controls collections are the only
 * record of page placement, and the page and selection lists are recomputed from them on each
 * call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.ImageViewer.Entities;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using static valreza.AF.Presentation.ListSwitcherControl;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Presentation;
using valreza.ImageViewer.Properties;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.CaptureThis.Common.Tools;
using valreza.Imaging.Tools;
using Ninject;

namespace valreza.ImageViewer.Thumbnails
{
    /// <summary>
    /// Both panels are expected to hold only Thumbnail controls. Many members walk a panel with
    /// Cast&lt;Thumbnail&gt; or with a foreach typed as Thumbnail, and either throws an
    /// InvalidCastException as soon as another control type is a child.
    /// </summary>
    public class ThumbnailContainer3 : ControlBase, IShortCutControl
    {
        /// <summary>
        /// Remembers the color given to each page through ColorThumbnail, so the color can be set
        /// again on left-panel thumbnails when the list selection changes. ResetColor removes the
        /// entry.
        /// </summary>
        private readonly Dictionary<ImagePage, Color> _pageColors = new Dictionary<ImagePage, Color>();
        /// <summary>
        /// Static, so every instance shares one logger, and each constructor that runs outside the
        /// Visual Studio designer assigns it again.
        /// </summary>
        private static ILog _log;
        /// <summary>
        /// The thumbnail last passed to SelectThumbnail(Thumbnail). SelectThumbnail(int) steps from
        /// it, and the panel and list lookups for keyboard paging depend on which panel currently
        /// contains it.
        /// </summary>
        private Thumbnail _selected;
        /// <summary>
        /// Serializes the body of CreateThumbnailFile, so building an ImageFile's page list is
        /// never interleaved between two callers.
        /// </summary>
        private volatile Object _lock = new object();
        private const int MOUSEEVENTF_WHEEL = 0x0800;

        private bool _enablePageShortCuts;
        /// <summary>
        /// Set by LoadFileList when the file worker was still running.
        /// backgroundWorker1_RunWorkerCompleted then starts the worker again with _files, provided
        /// the run ended as cancelled.
        /// </summary>
        private bool _restart;
        /// <summary>
        /// The most recent list passed to LoadFileList. A restarted file worker reads it, so a
        /// newer call replaces what a pending restart will load.
        /// </summary>
        private List<string> _files;
        private int _thumb;
        /// <summary>
        /// Copied into each thumbnail when InitializeThumbnail runs. Changing DeletedText later
        /// does not update thumbnails that already exist.
        /// </summary>
        private string _deletedText = "X";
        /// <summary>
        /// Set in Control_DragDrop to the thumbnail under the drop point, whether or not the drop
        /// moves anything.
        /// </summary>
        private Thumbnail _lastSelectedThumbnail;

        /// <summary>
        /// Everything after InitializeComponent is skipped while the control runs inside the Visual
        /// Studio designer. This keeps the IoC kernel, the shortcut list and LayoutContainer out of
        /// design-time loading.
        /// </summary>
        public ThumbnailContainer3()
        {
            InitializeComponent();
            if (!DebugTools.IsVisualStudio)
            {
                _log = LogManager.GetLogger(typeof(ThumbnailContainer));
                translationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                Translate();
            }

            if (!DebugTools.IsVisualStudio)
            {
                // Registers the Select All shortcut; the page shortcuts are added here only if
                // EnablePageShortCuts is already true.
                InitlializeShortCuts();
                LayoutContainer container = LayoutContainer.CurrentLayoutContainer;
                // Overrides the white background set by InitializeComponent with the current
                // layout's panel color. AddFile later copies this BackColor into every new
                // thumbnail.
                this.BackColor = container.DefaultPanelBackground;
            }
        }





        #region Internationalization

        ITranslationService translationService = null;

        private void Translate()
        {
        }
        #endregion
        #region ShortCuts
        /// <summary>
        /// Gets or sets a value indicating whether [enable page short cuts].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [enable page short cuts]; otherwise, <c>false</c>.
        /// </value>
        public bool EnablePageShortCuts
        {
            get
            {
                return _enablePageShortCuts;
            }
            set
            {
                // Shortcuts are registered again only when the value actually changes, so setting
                // the same value twice adds nothing.
                if (_enablePageShortCuts != value)
                {
                    _enablePageShortCuts = value;
                    InitlializeShortCuts();
                }
            }
        }

        /// <summary>
        /// Inits the lializes the short cuts.
        /// </summary>
        private void InitlializeShortCuts()
        {
            // Each call adds new ShortCut entries, each with a fresh Guid, to the shared list.
            // Nothing here removes entries that an earlier call registered.
            if (!DebugTools.IsVisualStudio)
            {
                // TryGet returns null when no IShortCutList is bound in the kernel. In that case
                // no shortcuts are registered and no error is raised.
                var list = valreza.AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IShortCutList>();
                if (list != null)
                {
                    string group = TranslationKeys.Thumbnails;
                    string key = "";

                    if (_enablePageShortCuts)
                    {
                        key = TranslationKeys.Nächste_Seite;
                        // Page Down calls SelectThumbnail(1) and Page Up calls
                        // SelectThumbnail(-1). The step is applied to the list index in
                        // SelectThumbnail(int).
                        list.Add(new ShortCut(Keys.Next, key, false, false, false, this, () => SelectThumbnail(1), group, Guid.NewGuid(), false, "", ""));
                        key = TranslationKeys.Vorherige_Seite;
                        list.Add(new ShortCut(Keys.Prior, key, false, false, false, this, () => SelectThumbnail(-1), group, Guid.NewGuid(), false, "", ""));
                    }

                    key = TranslationKeys.Alles_auswählen;
                    // A is registered for SelectAll whatever the value of EnablePageShortCuts.
                    // SelectAll highlights only the left panel.
                    list.Add(new ShortCut(Keys.A, key, true, false, false, this, () => SelectAll(), group, Guid.NewGuid(), false, "", ""));
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes the thumbnail.
        /// </summary>
        /// <param name="thumbnail">The thumbnail.</param>
        /// <param name="thumbnailPage">The thumbnail page.</param>
        private void InitializeThumbnail(Thumbnail thumbnail, ImagePage thumbnailPage)
        {
            // Wires the container's mouse and drag handlers to the thumbnail. ClearPanelAndList
            // detaches exactly this set of handlers, so any handler added here must also be
            // removed there.
            if (thumbnail != null)
            {
                thumbnail.ThumbnailPage = thumbnailPage;
                thumbnail.DeletedText = _deletedText;
                thumbnail.ShowPageInThumbnail = ShowPageInThumbnail;
                thumbnail.TabStop = false;
                thumbnail.MouseUp += Thumbnail_MouseUp;
                thumbnail.DragDrop += Control_DragDrop;
                thumbnail.DragEnter += Thumbnail_DragEnter;
                thumbnail.DragOver += Thumbnail_DragOver;
                thumbnail.MouseDown += Thumbnail_MouseDown;
                thumbnail.DragLeave += thumbnail_DragLeave;
            }

            // A page that is already deleted when its thumbnail is created starts hidden unless
            // MarkPageAsDeleted is set. Later changes are handled by p_PropertyChanged.
            if (thumbnailPage != null && thumbnailPage.Deleted == true)
            {
                if (!MarkPageAsDeleted) thumbnail.Visible = false;
            }
            // Only actions registered before the thumbnail is created are attached here.
            // AddNewActionAndGetIdentifier adds to the list alone, so thumbnails that already
            // exist do not receive actions added later.
            if (ActionConfigurations != null && thumbnail!=null)
            {
                foreach (var actionConfig in ActionConfigurations)
                {
                    thumbnail.AddAction(actionConfig);
                }

            }
        }

        /// <summary>
        /// Scrolls the panel while a drag leaves a thumbnail above or below the panel's visible
        /// area. This lets the user reach thumbnails that are scrolled out of view.
        /// </summary>
        private void thumbnail_DragLeave(object sender, EventArgs e)
        {
            if (!(sender is Thumbnail)) return;
            Panel panel = GetPanelForImagePage((sender as Thumbnail).ThumbnailPage);
            if (panel == null) return;
            // The panel's Location is in its parent's coordinates, so it goes through screen
            // coordinates into form coordinates. The mouse position at the next line is converted
            // to the same space.
            int panelTop = panel.FindForm().PointToClient( panel.Parent.PointToScreen(panel.Location)).Y;
            int panelBottom = panel.Height + panelTop;
            int mouseY = panel.FindForm().PointToClient(MousePosition).Y;
            // Example: panel top 100 and height 400 give a bottom of 500, and a mouse at y=520
            // scrolls down by 15 pixels per pass. Scrolling does not move the cursor, so the loop
            // usually stops only when the value reaches Maximum and the else branch breaks.
            while (mouseY >= panelBottom)
            {
                int newValue = panel.VerticalScroll.Value + 15;
                if (newValue > panel.VerticalScroll.Maximum) newValue = panel.VerticalScroll.Maximum;
                if (newValue != panel.VerticalScroll.Value)
                {
                    int oldValue = panel.VerticalScroll.Value;
                    panel.VerticalScroll.Value = newValue;
                    mouseY = panel.FindForm().PointToClient(MousePosition).Y;
                    Debug.WriteLine("runter " + DateTime.Now.ToString() +" "+ panel.VerticalScroll.Value.ToString() );
                    panel.Refresh();
                }
                else
                {
                    break;
                }
            }
            // Same stepping upwards, clamped at 0. When the value can no longer change the loop
            // ends, so it cannot spin at the top.
            while (mouseY <= panelTop)
            {
                int newValue = panel.VerticalScroll.Value - 15;
                if (newValue < 0) newValue = 0;
                if (newValue != panel.VerticalScroll.Value)
                {
                    panel.VerticalScroll.Value = newValue;
                    mouseY = panel.FindForm().PointToClient(MousePosition).Y;
                    Debug.WriteLine("hoch " + DateTime.Now.ToString());
                    panel.Refresh();
                }
                else
                {
                    break;
                }

            }
        }

        /// <summary>
        /// Loads the file list.
        /// </summary>
        /// <param name="files">The files.</param>
        public void LoadFileList(List<string> files)
        {

            // ClearElements runs before anything else, so the old thumbnails are gone even when
            // the new load has to wait for a cancelled run to finish.
            ClearElements();

            _files = files;
            _restart = false;
            // A busy worker cannot be started again, so it is cancelled and _restart hands the new
            // list to the completed handler. A restart happens only if DoWork leaves through its
            // cancellation check, which sets e.Cancel.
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
        /// Creates the thumbnail file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="pdf">The pdf tools.</param>
        /// <returns></returns>
        public ImageFile CreateThumbnailFile(string fileName, PdfTools pdf)
        {
            // Builds only the page model; no bitmaps are created here. Example: a 3-page TIFF
            // yields pages numbered 1, 2 and 3, or only page 1 when UseFirstPage is set. The
            // PropertyChanged hook lets a later change of Deleted show or hide the page's
            // thumbnail.
            lock (_lock)
            {
                ImageFile f = new ImageFile { Filename = fileName, Pages = new List<ImagePage>() };
                var pageCount = GetPageCount(fileName, pdf);

                for (int j = 0; j < pageCount; j++)
                {
                    ImagePage page = new ImagePage();
                    page.PropertyChanged += p_PropertyChanged;
                    page.ParentFile = f;
                    page.Page = j + 1;
                    f.Pages.Add(page);
                }
                return f;
            }

        }

        void p_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Deleted property matters here. A deleted page is hidden unless
            // MarkPageAsDeleted is set, in which case its visibility is left unchanged, and an
            // undeleted page is always made visible again.
            if (e.PropertyName == "Deleted")
            {
                ImagePage ipage = sender as ImagePage;
                Thumbnail t = GetThumbnail(ipage);
                if (t != null)
                {
                    if (!MarkPageAsDeleted && ipage.Deleted)
                    {
                        t.Visible = false;
                    }
                    else if (!ipage.Deleted)
                    {
                        t.Visible = true;
                    }
                }
            }
        }


        /// <summary>
        /// Adds the thumbnails.
        /// </summary>
        /// <param name="thumbnails">The thumbnails.</param>
        private void AddThumbnails(List<ImagePage> thumbnails, List<ImagePage> addTolist)
        {
            // Disposes the bitmaps of every page currently shown in both panels before the target
            // list is refilled, whatever list is passed in.
            DisposeImagePages();
            addTolist.Clear();
            addTolist.AddRange(thumbnails);

        }

        /// <summary>
        /// Disposes the image pages.
        /// </summary>
        private void DisposeImagePages()
        {
            // Called from Dispose as well. A failure is logged instead of thrown, so disposal of
            // the control goes on.
            try
            {
                DisposePages(AllPagesRight);
                DisposePages(AllPagesLeft);

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        private static void DisposePages(List<ImagePage> pagesToDispose)
        {
            // Skips null pages and pages without a bitmap. Only the Bitmap is disposed here; the
            // ImagePage itself is not.
            if (pagesToDispose != null && pagesToDispose.Any())
            {
                foreach (var page in pagesToDispose)
                {
                    if (page?.Bitmap != null)
                    {
                        page.Bitmap.Dispose();
                    }
                }
            }
        }


        /// <summary>
        /// Restarts the file worker when it was cancelled for a restart.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The _restart flag is not cleared here, but LoadFileList resets it before each new
            // request.
            if (_restart && e.Cancelled)
            {
                bgCreateThumbnailFiles.RunWorkerAsync(_files);
            }
        }

        /// <summary>
        /// Adds the pages of each listed file on the UI thread and stops when LoadFileList cancels
        /// the run.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Invoke needs the window handle, which the control may not have yet.
            while (!IsHandleCreated)
            {
                System.Threading.Thread.Sleep(10);
            }
            foreach (var file in (List<string>)e.Argument)
            {
                if (bgCreateThumbnailFiles.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                // Invoke blocks this thread until AddFile has finished on the UI thread, so files
                // are added one at a time in list order. The second CancellationPending check
                // drops a file when LoadFileList cancelled the run between the loop check and the
                // moment the UI thread runs the delegate.
                Invoke(new Action(() => { if (!bgCreateThumbnailFiles.CancellationPending) AddFile(file); }));
            }
        }

        #region GDViewerStuff

        /// <summary>
        /// Initializes the thumbnail bitmaps_ do work.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        private void initializeThumbnailBitmaps_DoWork(object sender, DoWorkEventArgs e)
        {
            // Renders bitmaps in batches. First come up to six thumbnails from the start of each
            // panel's collection, then the rest of the left panel and then the rest of the right
            // panel. Example: with 10 left and 3 right thumbnails, the batches are left indices
            // 0–5, right 0–2 and left 6–9.
            Image continuousImage = null;
            try
            {
                var count = 0;
                var pdf = new PdfTools();
                var pElementsControls = new List<Thumbnail>();
                foreach (var control in panelLeft.Controls)
                {
                    pElementsControls.Add(control as Thumbnail);
                }
                var pElementsRightControls = new List<Thumbnail>();
                foreach (var control in panelRight.Controls)
                {
                    pElementsRightControls.Add(control as Thumbnail);
                }

                int count2 = 0;
                int rightCount = 0;
                // count2 and rightCount are the batch sizes, capped at six. The later Skip calls
                // use the same values, so no thumbnail is rendered twice and none is missed.
                if (pElementsControls.Count >= 6)
                {
                    count2 = 6;
                }
                else
                {
                    count2 =  pElementsControls.Count;
                }
                if (pElementsRightControls.Count >= 6)
                {
                    rightCount = 6;
                }
                else
                {
                    rightCount = pElementsRightControls.Count;
                }
                InitializeThumbnailBitmapsForPanel(e, pElementsControls.Take(count2).ToList(), pdf);
                InitializeThumbnailBitmapsForPanel(e, pElementsRightControls.Take(rightCount).ToList(), pdf);
                // After a cancellation each later batch sets e.Cancel again at its first iteration
                // and stops, so the whole run ends cancelled.
                if (pElementsControls.Count > count2)
                {
                    InitializeThumbnailBitmapsForPanel(e, pElementsControls.Skip(count2).ToList(), pdf);
                }
                if (pElementsRightControls.Count > rightCount)
                {
                    InitializeThumbnailBitmapsForPanel(e, pElementsRightControls.Skip(rightCount).ToList(), pdf);
                }


            }
            catch (Exception ex)
            {
                if (continuousImage != null)
                {
                    continuousImage.Dispose();
                }
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Initializes the thumbnail bitmaps for pages.
        /// </summary>
        /// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
        /// <param name="listToInitialize">The pages.</param>
        /// <param name="count">The count.</param>
        private void InitializeThumbnailBitmapsForList(DoWorkEventArgs e, List<ImagePage> listToInitialize, int count, Image gdImaging, PdfTools pdfImaging)
        {
            // Pages that already have a bitmap are skipped. Each remaining page goes to
            // CreateThumbnail with reinit set to true. The count parameter is a copy, so its
            // increments stay inside this method.
            for (int i = 0; i < listToInitialize.Count; i++)
            {
                var thumbnailPage = listToInitialize[i];
                count++;
                if (gbCreateThumbnails.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                var page = thumbnailPage;
                if (page.Bitmap != null)
                    continue;
                CreateThumbnail(gdImaging, pdfImaging, page, true);
            }
        }

        /// <summary>
        /// The batch is processed from its highest collection index down to 0. One System.Drawing
        /// Image is kept open for each run of consecutive thumbnails from the same file. AddFile
        /// adds a file's pages next to each other, so a file is usually opened once per batch.
        /// </summary>
        private void InitializeThumbnailBitmapsForPanel(DoWorkEventArgs e, List<Thumbnail> controls, PdfTools pdfImaging)
        {
            string lastFilename = "";
            Image gdImaging = null;
            try
            {
                for (int i = controls.Count -1 ; i > -1; i--)
                {
                    if (gbCreateThumbnails.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    var thumbnail = controls[i];
                    // Thumbnails disposed by ClearElements while this worker runs are skipped. Any
                    // other failure for one thumbnail is caught below, so the batch goes on.
                    if (thumbnail.Disposing || thumbnail.IsDisposed) continue;
                    try
                    {

                        if (thumbnail.ThumbnailPage != null)
                        {
                            ImagePage thumbnailPage = thumbnail.ThumbnailPage;
                            bool reinit = true;
                            // A new file name disposes the previous image before another is
                            // opened. That keeps at most one image file open at a time.
                            if (thumbnailPage.ParentFile.Filename != lastFilename)
                            {
                                if (gdImaging != null)
                                {
                                    gdImaging.Dispose();

                                }

                                // Only names ending in "tif", compared in lower case, are opened
                                // as an Image here. PDF pages are rendered later through PdfTools
                                // and never use gdImaging.
                                if (thumbnailPage.ParentFile.Filename.ToLower().EndsWith("tif"))
                                    gdImaging = Image.FromFile(thumbnailPage.ParentFile.Filename);
                                lastFilename = thumbnailPage.ParentFile.Filename;
                                _id = -1;
                            }
                            else
                            {
                                reinit = false;
                            }
                            // A page that already has a bitmap, for example after a restarted run,
                            // is not rendered again. Its thumbnail is only asked to LoadImage.
                            if (thumbnailPage.Bitmap == null)
                            {
                                CreateThumbnail(gdImaging, pdfImaging, thumbnailPage, reinit);
                            }
                            else
                            {
                                thumbnail.LoadImage();
                            }

                        }
                    }
                    catch (Exception)
                    {
                        //Tritt auf wenn das Control bereits disposed ist und man versucht darauf zuzugreifen
                    }

                }
            }
            finally
            {
                // Disposes the image left open by the last run of thumbnails, also when the loop
                // ends by cancellation or an exception.
                if (gdImaging != null)
                {
                    gdImaging.Dispose();
                }
            }
        }
        private int _id = -1;

        /// <summary>
        /// UseFirstPage takes precedence over any file type, and each file then contributes a
        /// single page. Otherwise a name ending in "PDF", in any letter case, is counted by
        /// PdfTools and any other file by System.Drawing.
        /// </summary>
        private int GetPageCount(string fileName, PdfTools pdfImaging)
        {

            if (UseFirstPage)
                return 1;
            if (fileName.ToUpper().EndsWith("PDF"))
            {
                return GetPageCountPdf(fileName, pdfImaging);
            }
            return GetPageCount(fileName);
        }





        /// <summary>
        /// Gets the page count.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        private int GetPageCount(string fileName)
        {
            // Opening the Bitmap throws for files System.Drawing cannot read. That exception is
            // not caught here and reaches CreateThumbnailFile's caller.
            int pageCount = 1;
            using (var b = new Bitmap(fileName))
            {
                pageCount = b.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
            }
            // A frame count of 0 or less is treated as a single page, so every file gets at least
            // one ImagePage.
            return pageCount > 0 ? pageCount : 1;
        }


        /// <summary>
        /// Gets the page count pdf.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="gdImaging">The gd imaging.</param>
        /// <returns></returns>
        private int GetPageCountPdf(string fileName, PdfTools gdImaging)
        {

            return gdImaging.GetPageCount(fileName);
        }

        /// <summary>
        /// Creates the thumbnail.
        /// </summary>
        /// <param name="gdImaging">The gd imaging.</param>
        /// <param name="imagePage">The image page.</param>
        private void CreateThumbnail(PdfTools gdImaging, ImagePage imagePage)
        {
            // The result of PdfTools.GetThumbnail is cast to Bitmap, so any other Image type
            // returned would throw an InvalidCastException here.
            imagePage.Bitmap = (Bitmap) gdImaging.GetThumbnail(imagePage.ParentFile.Filename, imagePage.Page, 30);
        }



        /// <summary>
        /// Creates the thumbnail.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="pdf">The pdf tools.</param>
        /// <param name="c">The image page.</param>
        private void CreateThumbnail(Image image, PdfTools pdf, ImagePage c, bool reinit)
        {
            // Chooses the renderer by file name alone. A name ending in "PDF", in any letter case,
            // goes to PdfTools, and any other name goes to the frame-based path with the open
            // image.
            if (c.ParentFile.Filename.ToUpper().EndsWith("PDF"))
            {
                CreateThumbnail(pdf, c);
                return;
            }
            CreateThumbnail(image, c);

        }

        private void CreateThumbnail(Image image, ImagePage imagePage)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // ImagePage.Page is 1-based and frame indices are 0-based, so page 3 selects frame 2.
            // SelectActiveFrame changes the shared image, so the frame must be selected right
            // before each page's thumbnail is taken.
            image.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, imagePage.Page - 1);
            // GetThumbnailImage scales to exactly 250 by 350 pixels, whatever the page's own
            // aspect ratio.
            using (var thumback = image.GetThumbnailImage(250, 350, null,
                                                                            IntPtr.Zero))
            {
                // The thumbnail image is disposed when the using block ends, so a clone is stored
                // and the page owns a bitmap of its own.
                imagePage.Bitmap = (Bitmap)thumback.Clone();
            }
            

            sw.Stop();
            // Rendering time per page is written only on developer machines.
            if (DebugTools.IsDeveloperPC()) DebugCTTools.WriteLine4Debug("".PadRight(20, '>') + sw.ElapsedMilliseconds.ToString(), true);
        }

        #endregion

        /// <summary>
        /// Clears the elements.
        /// </summary>
        public void ClearElements()
        {

            // AllPagesLeft and AllPagesRight are evaluated before each call starts. The lists
            // therefore capture the pages shown before the panels are emptied, which lets
            // ClearPanelAndList dispose them after the controls are removed.
            ClearPanelAndList(panelLeft, AllPagesLeft);
            ClearPanelAndList(panelRight, AllPagesRight);
            IsBusy = false;
        }

        /// <summary>
        /// Clears the panel and list.
        /// </summary>
        /// <param name="panelToCLear">The panel to c lear.</param>
        /// <param name="listToClear">The list to clear.</param>
        private void ClearPanelAndList(Panel panelToCLear, List<ImagePage> listToClear)
        {
            try
            {
                panelToCLear.SuspendLayout();
                // The controls are copied first because the collection is emptied next. The copy
                // is still needed afterwards to detach handlers and dispose each thumbnail.
                List<System.Windows.Forms.Control> controlList = new List<Control>();
                foreach (var control1 in panelToCLear.Controls)
                {
                    controlList.Add(control1 as Control);
                }

                panelToCLear.Controls.Clear(true);
                if (listToClear != null)
                {
                    // Each page is disposed and then its bitmap. A failure on one page is logged
                    // and the loop goes on with the rest.
                    foreach (var page in listToClear)
                    {
                        try
                        {

                            page?.Dispose();

                            if (page?.Bitmap != null) page.Bitmap.Dispose();
                        }
                        catch (Exception ex)
                        {

                            _log.Error(ex);
                        }

                    }
                }
                foreach (var control in controlList)
                {
                    // Detaches the same handlers InitializeThumbnail attached, so a disposed
                    // thumbnail no longer calls back into this container.
                    if (control is Thumbnail)
                    {
                        var thumbnail = control as Thumbnail;
                        thumbnail.MouseUp -= Thumbnail_MouseUp;
                        thumbnail.DragDrop -= Control_DragDrop;
                        thumbnail.DragEnter -= Thumbnail_DragEnter;
                        thumbnail.DragOver -= Thumbnail_DragOver;
                        thumbnail.MouseDown -= Thumbnail_MouseDown;
                        thumbnail.DragLeave -= thumbnail_DragLeave;
                        thumbnail.DisposeEvents();
                    }
                    control.Dispose();
                }
                // Layout was suspended at the start, so the panel lays out once after all removals
                // instead of once per control.
                panelToCLear.ResumeLayout(true);

            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #region Background Process to load the thumbnails of visible page list


        /// <summary>
        /// Handles the ListSelectionChanged event of the listSwitcherControl1 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="valreza.AF.Presentation.ListSwitcherControl.ListSelectionChangedEventArgs"/> instance containing the event data.</param>
        private void listSwitcherControl1_ListSelectionChanged(object sender, ListSelectionChangedEventArgs e)
        {
            // A busy render run is cancelled, and its completed handler restarts it because
            // e.Cancelled is true. An idle worker starts only when the selected page changed.
            if (gbCreateThumbnails.IsBusy)
            {
                gbCreateThumbnails.CancelAsync();
            }
            else
            {
                if (e.SelectedPageChanged)
                {
                    gbCreateThumbnails.RunWorkerAsync();
                }
            }
            // Sets the stored colors again on the left panel's thumbnails. Colored pages in the
            // right panel are not updated here.
            foreach (Thumbnail t in panelLeft.Controls)
            {
                if (_pageColors.ContainsKey(t.ThumbnailPage))
                {
                    t.SetColor(_pageColors[t.ThumbnailPage]);
                }
            }
        }

        /// <summary>
        /// Handles the RunWorkerCompleted event of the gbCreateThumbnails control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs"/> instance containing the event data.</param>
        private void gbCreateThumbnails_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Every cancelled run, and every run during which AddFile asked for a restart, starts
            // a fresh run at once. The final steps below therefore happen only after a run that
            // finished without interruption.
            if (e.Cancelled || _restartThumbnailCreation)
            {
                _restartThumbnailCreation = false;
                gbCreateThumbnails.RunWorkerAsync();
                return;
            }
            _restartThumbnailCreation = false;
            IsBusy = false;
            // Layout resumes and LoadedImage is raised only once no restart is pending, so
            // subscribers see it after the last requested render has completed.
            panelLeft.ResumeLayout(true);
            panelRight.ResumeLayout(true);
            OnLoadedImage();
        }

        #endregion

        /// <summary>
        /// Creates the action list on first use and gives each action a new Guid, which
        /// RemoveAction later matches. The configuration object is returned, and only thumbnails
        /// created after this call receive the action.
        /// </summary>
        public ActionConfiguration AddNewActionAndGetIdentifier(ImageAction action, string buttonText,
            ActionType actionType, PanelLocation location,  RequestText requestText = null, RequestToolStripItem requestToolStrip = null, IThumbnailControl control = null, string config = null)
        {
            if (ActionConfigurations == null) ActionConfigurations = new List<ActionConfiguration>();
            Guid actionGuid = Guid.NewGuid();
            var actionConfiguration = new ActionConfiguration() { Action = action, Text = buttonText, Location = location, ActionType = actionType, RequestText = requestText, RequestToolStripItem = requestToolStrip, ActionConfigId = actionGuid , Control = control, Config = config};
            ActionConfigurations.Add(actionConfiguration);
            return actionConfiguration;
        }

        private List<ActionConfiguration> ActionConfigurations { get; set; }


        /// <summary>
        /// Button and location are stored for Control_DragDrop, which uses them to open a context
        /// menu when a right-button drag is dropped back onto its own selection.
        /// </summary>
        private void Thumbnail_MouseDown(object sender, MouseEventArgs e)
        {
            _mouseButton = e.Button;
            _point = e.Location;
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                Thumbnail thumb = sender as Thumbnail;
                bool doDragAndDrop = true;
                var panel = GetPanelForImagePage(thumb.ThumbnailPage);
                List<ImagePage> pages = null;
                if (panel == panelLeft)
                {
                    // The selected pages are taken before this click changes any highlight. The
                    // branches below test the clicked page's selection state before the click.
                    pages = SelectedPagesLeft;
                }
                else
                {
                    pages = SelectedPagesRight;
                }
                // Ctrl toggles the clicked thumbnail. Adding it also makes it the Shift anchor,
                // while removing it cancels the drag that would otherwise start.
                if ((ModifierKeys & Keys.Control) == Keys.Control) // STRG für Mehrfachauswahl gedrückt
                {
                    if (!pages.Contains(thumb.ThumbnailPage))
                    {
                        SetLastClickedThumbnail(panel, thumb);
                        thumb.Highlighted = true;
                        thumb.Invalidate();
                    }
                    else
                    {
                        thumb.Highlighted = false;
                        thumb.Invalidate();
                        doDragAndDrop = false;
                    }
                }
                else if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    // Shift highlights every thumbnail between the panel's anchor and the clicked
                    // one, by collection index. Example: anchor at index 1 and click at index 4
                    // highlight indices 1 to 4. Without an anchor nothing is highlighted.
                    Thumbnail lastClicked = panel == panelLeft ? lastClickedLeftThumbnail : lastClickedRightThumbnail;
                    if (lastClicked != null)
                    {
                        int currentIndex = panel.Controls.IndexOf(thumb);
                        int lastIndex = panel.Controls.IndexOf(lastClicked);
                        if (currentIndex > -1 && lastIndex > -1)
                        {
                            int startIndex = Math.Min(currentIndex, lastIndex);
                            int stopIndex = Math.Max(currentIndex, lastIndex);
                            for (int i = startIndex; i <= stopIndex; i++)
                            {
                                Thumbnail t = panel.Controls[i] as Thumbnail;
                                t.Highlighted = true;
                                t.Invalidate();
                                doDragAndDrop = false;

                            }
                        }
                        // The clicked thumbnail becomes the new anchor, so the next Shift click
                        // starts its range from here.
                        SetLastClickedThumbnail(panel, thumb);
                    }
                }
                else
                {
                    // A plain click clears both anchors and sets this panel's anchor. A click on a
                    // highlighted thumbnail keeps the multiple selection when drag and drop is
                    // allowed, so that the whole group can be dragged.
                    lastClickedRightThumbnail = null;
                    lastClickedLeftThumbnail = null;
                    SetLastClickedThumbnail(panel, thumb);
                    if (!pages.Contains(thumb.ThumbnailPage))
                    {
                        SelectThumbnail(sender as Thumbnail);
                    }
                    else if (!AllowDragAndDrop)
                    {
                        SelectThumbnail(sender as Thumbnail);
                    }
                }
                if (doDragAndDrop && AllowDragAndDrop)
                {

                    // A right-button drag carries the clicked page and every page after it in
                    // reversed collection order, put back into collection order. Example:
                    // collection [p5,p4,p3,p2,p1] and a click on p3 carry [p5,p4,p3].
                    if (e.Button == MouseButtons.Right)
                    {
                        pages = new List<ImagePage>();
                        bool flag = false;
                        foreach (Thumbnail item in
                            GetPanelForImagePage(thumb.ThumbnailPage).Controls.Cast<Thumbnail>().AsEnumerable().Reverse())
                        {
                            if (item.ThumbnailPage == thumb.ThumbnailPage || flag)
                            {
                                pages.Add(item.ThumbnailPage);
                                flag = true;
                            }
                        }

                        pages = pages.AsEnumerable().Reverse().ToList();
                    }
                    else if (panel == panelLeft)
                    {
                        // A left-button drag carries the panel's selection as it is after the
                        // click handling above.
                        pages = SelectedPagesLeft;
                    }
                    else
                    {
                        pages = SelectedPagesRight;
                    }

                    // DoDragDrop does not return until the drop has finished. The payload is a
                    // List<ImagePage>, which DragDropAllowed and Control_DragDrop read back by
                    // that type.
                    DoDragDrop(pages, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// Keeps a separate Shift anchor per panel, so a range never spans both panels.
        /// </summary>
        private void SetLastClickedThumbnail(Panel panel, Thumbnail c)
        {
            if (panel == panelLeft)
            {

                lastClickedLeftThumbnail = c;
            }
            else
            {
                lastClickedRightThumbnail = c;
            }
        }

        /// <summary>
        /// Controls the drag drop.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void Control_DragDrop(object sender, DragEventArgs e)
        {
            // Drops that carry anything other than a List<ImagePage> are ignored.
            if (e.Data != null && e.Data.GetData(typeof(List<ImagePage>)) != null)
            {
                Panel panel = null;
                Panel originalPanel = null;
                Thumbnail to = sender as Thumbnail;
                // A drop on the panel itself targets that panel; a drop on a thumbnail targets the
                // panel containing it. Any thumbnail not found in the left panel is taken to be in
                // the right one.
                if (sender is Panel)
                {
                    panel = sender as Panel;
                }
                else if (panelLeft.Controls.Contains(to))
                {
                    panel = panelLeft;
                }
                else
                {
                    panel = panelRight;
                }
                panel.SuspendLayout();

                var toMovePages = (List<ImagePage>)e.Data.GetData(typeof(List<ImagePage>));
                // The source panel is found from the first dragged page, so the whole payload is
                // treated as coming from that panel.
                originalPanel = GetPanelForImagePage(toMovePages.FirstOrDefault());
                originalPanel.SuspendLayout();

                Point cp = panel.PointToClient(new Point(e.X, e.Y));
                Control destination = panel.GetChildAtPoint(cp);
                if (destination != null && destination is Thumbnail)
                {
                    _lastSelectedThumbnail = destination as Thumbnail;
                }

                // A drop onto another thumbnail in the same panel reorders pages in place. Every
                // other case, including a drop on empty panel space or on the other panel, goes to
                // the insertion branch below.
                if (destination != null && destination is Thumbnail && panel == originalPanel)
                {
                    Thumbnail control = destination as Thumbnail;
                    if (!toMovePages.Contains(control.ThumbnailPage))
                    {
                        int indexLastOne = -1;
                        Thumbnail lastOne = panel.Controls.Cast<Thumbnail>().FirstOrDefault(x => x.ThumbnailPage == toMovePages.FirstOrDefault());
                        if (lastOne != null)
                        {
                            indexLastOne = panel.Controls.IndexOf(lastOne);
                        }
                        int indexOfDestination = panel.Controls.IndexOf(control);
                        //weiter unten oder rechts
                        if (indexOfDestination > indexLastOne)
                        {
                            toMovePages = toMovePages.AsEnumerable().Reverse().ToList();
                        }
                        else
                        {
                            toMovePages = toMovePages.AsEnumerable().ToList();
                        }

                        foreach (var page in toMovePages)
                        {
                            if (page != control.ThumbnailPage)
                            {

                                MovePage(control.ThumbnailPage, page, panel);
                            }
                        }
                    }
                    else
                    {
                        // Dropping onto one of the dragged thumbnails moves nothing. A
                        // right-button drag opens the thumbnail's context menu at the press
                        // location, and a left-button drag without Ctrl reduces the selection to
                        // that thumbnail.
                        if ((ModifierKeys & Keys.Control) != Keys.Control) //STRG ist nicht gedrückt
                        {
                            if (_mouseButton == MouseButtons.Right)
                            {
                                control.ShowContextMenu(control.PointToScreen(_point));
                                // This early return skips the common ResumeLayout calls at the
                                // end, so both panels are resumed here.
                                panel.ResumeLayout(true);
                                originalPanel.ResumeLayout(true);
                                return;
                            }
                            SelectThumbnail(sender as Thumbnail); //enfernt alle anderen Markierungen
                        }
                    }
                }
                else //Verteilung auf mehrere Panels möglich
                {
                    var listToMove = new List<Thumbnail>();
                    int destinationIndex = 0;
                    Thumbnail control = destination as Thumbnail;
                    if (control != null)
                    {
                        int tempIndex = panel.Controls.IndexOf(control);
                        if (tempIndex > -1)
                        {
                            // Dragged thumbnails are inserted just after the destination thumbnail
                            // in collection order, or at index 0 when the drop is not on a
                            // thumbnail.
                            destinationIndex = tempIndex + 1;
                        }
                    }
                    foreach (var imagePage in toMovePages)
                    {
                        Thumbnail thumbnail = GetThumbnail(imagePage);
                        listToMove.Add(thumbnail);
                    }
                    // Each thumbnail is inserted at the same index in reverse order, so they end
                    // up in their original order. Example: [X,Y] at index 2 puts Y at 2, then X at
                    // 2, giving X at 2 and Y at 3.
                    foreach (var thumbnail in listToMove.AsEnumerable().Reverse())
                    {

                        // Each thumbnail is removed from both panels, which covers moves within
                        // one panel and between panels.
                        panelRight.Controls.Remove(thumbnail);
                        panelLeft.Controls.Remove(thumbnail);

                        panel.Controls.Add(thumbnail);
                        panel.Controls.SetChildIndex(thumbnail, destinationIndex);
                    }
                    // Subscribers receive the moved thumbnails and whether the destination is the
                    // right panel. Reorders done by MovePage in the branch above raise no event.
                    OnThumbnailMoved(listToMove, panel == panelRight);
                }
                panel.ResumeLayout(true);
                originalPanel.ResumeLayout(true);
            }
        }

        public event ThumbnailsMovedEventHandler ThumbnailsMoved;
        private void OnThumbnailMoved(List<Thumbnail> ctrls, bool isRightPanel)
        {
            if (ThumbnailsMoved != null)
            {
                ThumbnailsMoved(this, new ThumbnailsMovedEventArgs(ctrls, isRightPanel));
            }
        }

        /// <summary>
        /// Selects the thumbnail.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void SelectThumbnail(Thumbnail sender)
        {
            // Highlights only the given thumbnail and clears every highlight in the other panel,
            // so a single selection never spans both panels. ThumbnailSelected is raised before
            // PageSelected.
            var panel = GetPanelForImagePage(sender.ThumbnailPage);
            var outpanel = panelRight == panel ? panelLeft : panelRight;
            SetHighlightedForPanel(sender, panel);
            SetHighlightedForPanel(sender, outpanel);

            _selected = sender;
            panel.ScrollControlIntoView(sender);
            OnThumbnailSelected(_selected);
            OnPageSelected(_selected);
        }

        /// <summary>
        /// The first loop highlights the sender only if this panel contains it. The second clears
        /// every other thumbnail, so a panel without the sender ends up with nothing highlighted.
        /// </summary>
        private static void SetHighlightedForPanel(Thumbnail sender, Panel panel)
        {
            if (panel == null) return;
            foreach (var control in panel.Controls)
            {
                if (control == sender)
                {
                    sender.Highlighted = true;
                }
            }
            foreach (var control in panel.Controls)
            {
                if (!(control == sender))
                {
                    (control as Thumbnail).Highlighted = false;
                }
            }
        }

        /// <summary>
        /// Controls the drag enter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void Thumbnail_DragEnter(object sender, DragEventArgs e)
        {
            // Entering a thumbnail always allows Move. Thumbnail_DragOver narrows this right
            // afterwards to the cases DragDropAllowed accepts.
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Controls the drag over.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void Thumbnail_DragOver(object sender, DragEventArgs e)
        {
            if (DragDropAllowed(e, sender))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private bool DragDropAllowed(DragEventArgs e, object sender)
        {
            var imagePages = (List<ImagePage>)e.Data.GetData(typeof(List<ImagePage>));
            // Data without a List<ImagePage>, for example files dragged in from outside, is
            // refused.
            if (imagePages == null)
                return false;
            // The panel is chosen by whether the right panel contains the sender; any sender that
            // is not a child of the right panel is handled against the left panel's coordinates.
            Panel p = panelRight.Controls.Contains(sender as Control) ? panelRight : panelLeft;
            Point cp = p.PointToClient(new Point(e.X, e.Y));
            System.Diagnostics.Debug.WriteLine(cp.X.ToString() + " " + cp.Y.ToString());
            Control destination = p.GetChildAtPoint(cp);
            // Hovering over a thumbnail that is not part of the drag allows the drop. Example:
            // dragging [B,C] shows Move over D and None over B, unless the sender is a panel.
            if (destination != null && destination is Thumbnail)
            {
                Thumbnail control = destination as Thumbnail;
                if (!imagePages.Contains(control.ThumbnailPage))
                {
                    return true;
                }
            }
            // With the sender being a panel, the drop is allowed anywhere, including empty space
            // below the last thumbnail.
            if (sender == panelLeft || sender == panelRight)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Controls the mouse up.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void Thumbnail_MouseUp(object sender, MouseEventArgs e)
        {
        }



        /// <summary>
        /// Returns -1 when nothing is selected or the selected page is not in the list.
        /// </summary>
        private int GetSelectedIndexInList(List<ImagePage> list)
        {
            if (_selected != null)
            {
                ImagePage imagePage = _selected.ThumbnailPage;
                return list.IndexOf(imagePage);
            }
            return -1;
        }


        /// <summary>
        /// Returns false when nothing is selected or the selected thumbnail is no longer in a
        /// panel.
        /// </summary>
        public bool SelectThumbnail(int direction)
        {
            if (_selected == null)
                return false;
            var panel = GetPanelForSelectedThumbNail();
            var listForPanel = GetListForSelectedThumbnail();
            if (panel == null || panel.Controls.Count == 0)
            {
                return false;
            }
            {
                int selPos = GetSelectedIndexInList(listForPanel);
                // When the selected page is missing from its list, the first control gets focus.
                // The target index is still computed from -1: a step of 1 reads index -2, which
                // gives null, and a step of -1 reads index 0.
                if (selPos == -1)
                {
                    panel.Controls[0].Select();
                }
                // The AllPages list is in collection order, which runs opposite to the on-screen
                // order, so the step is subtracted from the list index.
                ImagePage imagePage = listForPanel.ElementAtOrDefault(selPos - direction);

                // Example: list [p5,p4,p3,p2,p1] with p3 selected and a step of 1 gives p4. If p4
                // is deleted, the step grows to 2 and gives p5. _selected has not changed, so each
                // recursive call counts again from p3. Deleted pages are skipped even when
                // MarkPageAsDeleted keeps them visible.
                if (imagePage != null && imagePage.Deleted)
                {
                    if (direction > 0)
                    {
                        direction = direction + 1;
                    }
                    else
                    {
                        direction = direction - 1;
                    }
                    return SelectThumbnail(direction);
                }
                // Past either end of the list the page is null, SelectPage does nothing, and the
                // method still returns true.
                SelectPage(imagePage);
                return true;
            }
        }

        /// <summary>
        /// Membership is checked against the live controls, so a thumbnail moved by drag and drop
        /// is found in its new panel.
        /// </summary>
        private Panel GetPanelForSelectedThumbNail()
        {
            if (_selected == null) return null;
            if (panelLeft.Controls.Contains(_selected)) return panelLeft;
            if (panelRight.Controls.Contains(_selected)) return panelRight;
            return null;
        }


        private List<ImagePage> GetListForSelectedThumbnail()
        {
            if (_selected == null) return null;
            if (panelLeft.Controls.Contains(_selected)) return AllPagesLeft;
            if (panelRight.Controls.Contains(_selected)) return AllPagesRight;
            return null;
        }

        /// <summary>
        /// Linear scans of both panels. The left panel is checked first, and null comes back for a
        /// null page or a page whose thumbnail is in neither panel.
        /// </summary>
        private Panel GetPanelForImagePage(ImagePage page)
        {
            if (page == null) return null;
            if (panelLeft.Controls.Cast<Thumbnail>().Any(c => c.ThumbnailPage == page)) return panelLeft;
            if (panelRight.Controls.Cast<Thumbnail>().Any(c => c.ThumbnailPage == page)) return panelRight;
            return null;
        }


        /// <summary>
        /// Returns the freshly computed AllPages list for the panel that shows the page. Changes to
        /// that list do not affect the panel.
        /// </summary>
        private List<ImagePage> GetListForImagePage(ImagePage page)
        {
            if (page == null) return null;
            if (panelLeft.Controls.Cast<Thumbnail>().Any(c => c.ThumbnailPage == page)) return AllPagesLeft;
            if (panelRight.Controls.Cast<Thumbnail>().Any(c => c.ThumbnailPage == page)) return AllPagesRight;
            return null;
        }

        /// <summary>
        /// Selects the thumbnail.
        /// </summary>
        /// <param name="page">The page.</param>
        public void SelectPage(ImagePage page)
        {
            var panel = GetPanelForImagePage(page);
            var list = GetListForImagePage(page);

            if (page != null)
            {
                int count = 0;
                // Finds the thumbnail's index by scanning. If no thumbnail matches, count equals
                // Controls.Count and the guard below skips the selection.
                foreach (Thumbnail control in panel.Controls)
                {
                    if (control.ThumbnailPage == page)
                    {
                        break;
                    }
                    count++;
                }

                // Exceptions raised while selecting, including those from PageSelected or
                // ThumbnailSelected handlers, are logged rather than passed on.
                try
                {
                    if (count < panel.Controls.Count) SelectThumbnail(panel.Controls[count] as Thumbnail);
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
        /// Moves the origin page to the position of the destination page.
        /// </summary>
        /// <param name="destinationPage">The destination page.</param>
        /// <param name="originPage">The page to move.</param>
        /// <param name="destinationPanel">The destination panel.</param>
        public void MovePage(ImagePage destinationPage, ImagePage originPage, Panel destinationPanel)
        {
            // Both thumbnails are looked up only in destinationPanel. The origin is moved to the
            // destination's current index, shifting the destination one step towards the origin's
            // old position. Example: MovePage(D, A) on [A,B,C,D] gives [B,C,D,A].
            Panel oldPanel = GetPanelForImagePage(originPage);
            List<ImagePage> oldList = GetListForImagePage(originPage);
            Control originControl = null;
            Control destinationControl = null;
            foreach (Thumbnail thumbnail in destinationPanel.Controls)
            {
                if (thumbnail.ThumbnailPage == originPage)
                {
                    originControl = thumbnail;
                }
                else if (thumbnail.ThumbnailPage == destinationPage)
                {
                    destinationControl = thumbnail;
                }
            }
            destinationPanel.Controls.SetChildIndex(originControl, destinationPanel.Controls.GetChildIndex(destinationControl));
        }

        /// <summary>
        /// Highlights every thumbnail in the left panel only and always returns true. The right
        /// panel's highlights are left as they are.
        /// </summary>
        public bool SelectAll()
        {
            foreach (Thumbnail control in panelLeft.Controls)
            {
                control.Highlighted = true;
            }

            return true;
        }


        #region Events
        /// <summary>
        /// Gets the thumbnail for image page.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <returns></returns>
        private Thumbnail GetThumbnail(ImagePage page)
        {
            // The left panel is searched first. The result is null when the page has no thumbnail
            // in either panel.
            foreach (Thumbnail c in panelLeft.Controls)
            {
                if (c.ThumbnailPage == page)
                {
                    return c;

                }
            }
            foreach (Thumbnail c in panelRight.Controls)
            {
                if (c.ThumbnailPage == page)
                {
                    return c;

                }
            }
            return null;
        }


        [Browsable(true)]
        public bool ProcessIfNotFoused { get; set; }

        /// <summary>
        /// Shortcuts reach this control while focus is inside it, or always when ProcessIfNotFoused
        /// is set.
        /// </summary>
        public bool CanHandleKey(KeyEventArgs keyEventArgs)
        {
            if (ProcessIfNotFoused)
                return true;
            return ContainsFocus;
        }

        #endregion

        #region new Events

        private void pElements_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Debug.WriteLine(GetType().Name + " pElements_PreviewKeyDown");
        }

        private void ThumbnailContainer_KeyPress(object sender, KeyPressEventArgs e)
        {
            Debug.WriteLine(GetType().Name + " ThumbnailContainer_KeyPress");
        }
        #endregion

        public event ThumbnailSelectedEventHandler ThumbnailSelected;

        /// <summary>
        /// Raises the ThumbnailSelected event.
        /// </summary>
        /// <param name="selectedThumbnail">The selected thumbnail.</param>
        private void OnThumbnailSelected(Thumbnail selectedThumbnail)
        {
            if (ThumbnailSelected != null)
            {
                // The event carries both the thumbnail and its page. Subscribers therefore need no
                // lookup of their own.
                ThumbnailSelected(this, new ThumbnailSelectedEventArgs(selectedThumbnail, selectedThumbnail.ThumbnailPage));
            }
        }

        public event PageSelectedEventHandler PageSelected;

        public event LoadedImageEventHandler LoadedImage;

        private void OnLoadedImage()
        {
            if (LoadedImage != null)
            {
                // Raised from gbCreateThumbnails_RunWorkerCompleted once a render run finishes
                // without a restart. The event arguments carry an empty string.
                LoadedImage(this, new LoadedImageEventArgs(""));
            }
        }

        /// <summary>
        /// Raises the PageSelected event.
        /// </summary>
        /// <param name="selectedThumbnail">The selected thumbnail.</param>
        private void OnPageSelected(Thumbnail selectedThumbnail)
        {
            if (PageSelected != null)
            {
                PageSelected(this, new PageSelectedEventArgs(selectedThumbnail.ThumbnailPage));
            }
        }



        /// <summary>
        /// A page without a thumbnail in either panel gets no stored color, because the second
        /// overload returns on a null thumbnail before storing anything.
        /// </summary>
        public void ColorThumbnail(ImagePage imagePage, Color color)
        {

            Thumbnail t = GetThumbnail(imagePage);
            ColorThumbnail(color, t);
        }

        public void ColorThumbnail(Color color, Thumbnail thumbnail)
        {
            if (thumbnail == null) return;
            // Adds or overwrites the page's color, so coloring a page twice keeps only the last
            // color.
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

        public void ResetColor(ImagePage imagePage)
        {
            var t = GetThumbnail(imagePage);
            // Removing a page that has no stored color is harmless; Dictionary.Remove just returns
            // false.
            _pageColors.Remove(imagePage);
            if (t != null)
            {
                t.ResetColor();
            }
        }

        public void AddFile(string fileName, List<int> pagesForRightPanel = null)
        {
            // Each panel is resumed once and then suspended, so the thumbnails below are added
            // without a layout pass for every control.
            panelLeft.ResumeLayout(true);
            panelRight.ResumeLayout(true);
            panelLeft.SuspendLayout();
            panelRight.SuspendLayout();
            // A new PdfTools is created for each file and is used here only for counting pages.
            PdfTools pdf = new PdfTools();
            var file = CreateThumbnailFile(fileName, pdf);
            // Pages are added from last to first, so each file's pages sit in descending page
            // order in the collection. SelectThumbnail(int) and ReOrderPages depend on this order.
            foreach (var item in file.Pages.AsEnumerable().Reverse())
            {
                Thumbnail thumbnail = new Thumbnail();
                thumbnail.BackColor = BackColor;
                thumbnail.Dock = DockStyle.Top;
                InitializeThumbnail(thumbnail, item);
                // pagesForRightPanel holds 1-based page numbers. Example: for a 3-page file and
                // [2], pages 3 and 1 go left and page 2 goes right; with null every page goes
                // left.
                if (pagesForRightPanel == null || !pagesForRightPanel.Contains(item.Page))
                {
                    panelLeft.Controls.Add(thumbnail);
                }
                else
                {
                    panelRight.Controls.Add(thumbnail);
                }
            }

            // The new thumbnails have no bitmaps yet. A running render is cancelled with the
            // restart flag set, so its completed handler starts a run that covers them; otherwise
            // a run starts now. In both branches layout is resumed before the worker reads the
            // panels.
            if (gbCreateThumbnails.IsBusy)
            {
                _restartThumbnailCreation = true;
                panelLeft.ResumeLayout(true);
                panelRight.ResumeLayout(true);
                gbCreateThumbnails.CancelAsync();
            }
            else
            {
                IsBusy = true;
                panelLeft.ResumeLayout(true);
                panelRight.ResumeLayout(true);
                gbCreateThumbnails.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Set by AddFile while a render run is busy, and cleared by
        /// gbCreateThumbnails_RunWorkerCompleted whenever it handles a run.
        /// </summary>
        private bool _restartThumbnailCreation = false;

        public void RemoveAction(Guid guid)
        {
            try
            {
                // The matches are copied into a new list first, because ActionConfigurations is
                // modified inside the loop.
                List<ActionConfiguration> toRemove =
                    ActionConfigurations.Where(c => c.ActionConfigId == guid).ToList();
                foreach (ActionConfiguration actionConfiguration in toRemove)
                {
                    ActionConfigurations.Remove(actionConfiguration);
                    // The removed action is taken off the left panel's thumbnails only.
                    foreach (var control in panelLeft.Controls)
                    {
                        if (control is Thumbnail)
                        {
                            var thumbnail = control as Thumbnail;
                            thumbnail.RemoveAction(actionConfiguration);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public bool ContainsAction(ActionConfiguration doctypeTextAction)
        {
            // Returns false for a null action and when no action has ever been added, because the
            // list is then still null.
            if (doctypeTextAction == null) return false;
            if (ActionConfigurations == null) return false;
            return ActionConfigurations.Contains(doctypeTextAction);
        }

        public void SelectPage(int page)
        {
            // Page numbers repeat across files, so FirstOrDefault takes the earliest match in
            // collection order. When both panels contain the number, the right panel is selected
            // last, and its thumbnail becomes _selected.
            var itemL = AllPagesLeft.FirstOrDefault(c => c.Page == page);
            if (itemL != null)
            {
                SelectPage(itemL);
            }
            var itemR = AllPagesRight.FirstOrDefault(c => c.Page == page);
            if (itemR != null)
            {
                SelectPage(itemR);
            }

        }



        /// <summary>
        /// Wired only to the left panel. It runs on every removal, including those done by
        /// ClearPanelAndList, Control_DragDrop and ReOrderPages when a thumbnail leaves the left
        /// panel.
        /// </summary>
        private void pElements_ControlRemoved(object sender, ControlEventArgs e)
        {
            var thumbnail = e.Control as Thumbnail;
            if (thumbnail != null)
            {
                thumbnail.DisposeEvents();
            }
        }

        private void panel_DragOver(object sender, DragEventArgs e)
        {
            Debug.WriteLine("DragOver");
            // Applies the same rule as Thumbnail_DragOver, so the pointer shows the same effect
            // over the panels and over the thumbnails.
            if (DragDropAllowed(e, sender))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        public void SetHidden()
        {
            foreach (var control in panelLeft.Controls)
            {
                if (control is Thumbnail)
                {
                    (control as Thumbnail).SetHidden();
                }
            }
            foreach (var control in panelRight.Controls)
            {
                if (control is Thumbnail)
                {
                    (control as Thumbnail).SetHidden();
                }
            }
        }

        public void SetVisible()
        {
            foreach (var control in panelLeft.Controls)
            {
                if (control is Thumbnail)
                {
                    (control as Thumbnail).SetVisible();
                }
            }
            foreach (var control in panelRight.Controls)
            {
                if (control is Thumbnail)
                {
                    (control as Thumbnail).SetVisible();
                }
            }
        }

        /// <summary>
        /// When the page's thumbnail is not highlighted, only that thumbnail is returned. Otherwise
        /// all highlighted thumbnails of both panels are returned, left panel first.
        /// </summary>
        public List<Thumbnail> GetSelectedThumbnailsForImagePage(ImagePage imagePage)
        {
            List<Thumbnail> thumbnails = new List<Thumbnail>();
            var current = GetThumbnail(imagePage);
            if (!current.Highlighted)
            {
                thumbnails.Add(current);
                return thumbnails;
            }
            thumbnails.AddRange(SelectedThumbnailsLeft);
            thumbnails.AddRange(SelectedThumbnailsRight);
            return thumbnails;
        }



        public void SetValidity()
        {
            // Counts the Valid flag over the left panel only. With no thumbnails both counts are
            // 0, so all pages count as validated.
            pnlValidation.Visible = true;
            pnlValidity.Visible = true;
            var all = panelLeft.Controls.Cast<Thumbnail>().ToList();
            var allCount = all.Count();
            var validCount = all.Count(c => c.Valid);
            if (validCount == allCount)
            {
                lblValidityText.Text = "Alle Seiten validiert";
                pnlValidity.BackgroundImage = Properties.Resources._1291824208_check;
            }
            else
            {
                // Example: 3 valid pages out of 5 fill the text with 3 and 5 and show the error
                // image.
                lblValidityText.Text = String.Format("{0} von {1} Seiten validiert", validCount, allCount);
                pnlValidity.BackgroundImage = Properties.Resources._109_AllAnnotations_Error_24x24_72;
            }
            // Raised on every call, even when the result is the same as before.
            OnClassificationValidityChanged();
        }

        /// <summary>
        /// Uses the same count as SetValidity: left panel only, and true for an empty panel.
        /// </summary>
        public bool ClassificationValid
        {
            get
            {
                var all = panelLeft.Controls.Cast<Thumbnail>().ToList();
                var allCount = all.Count();
                var validCount = all.Count(c => c.Valid);
                return (validCount == allCount);
            }
        }


        public void HideValidity()
        {
            pnlValidation.Visible = false;
            pnlValidity.Visible = false;
        }

        public event EventHandler ClassificationValidityChanged;

        private void OnClassificationValidityChanged()
        {
            if (ClassificationValidityChanged != null)
            {
                ClassificationValidityChanged(this, new EventArgs());
            }
        }

        public bool IsInLeftPanel(Thumbnail thumbnail)
        {
            return panelLeft.Controls.Contains(thumbnail);
        }

        public void SelectAllPagesOnPanel(Thumbnail control)
        {
            // A thumbnail that is not in the left panel is treated as being in the right one, so a
            // thumbnail in neither panel highlights the whole right panel.
            if (IsInLeftPanel(control))
            {
                foreach (Thumbnail thumb in panelLeft.Controls.Cast<Thumbnail>())
                {
                    thumb.Highlighted = true;
                    thumb.Invalidate();
                }
            }
            else
            {
                foreach (Thumbnail thumb in panelRight.Controls.Cast<Thumbnail>())
                {
                    thumb.Highlighted = true;
                    thumb.Invalidate();
                }
            }
        }


        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "mouse_event", SetLastError = true)]
        public static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, int dwExtraInfo);

        /// <summary>
        /// Scrolls the panel under the cursor by the wheel delta. Any point not over the right
        /// panel, including the validation bar, which is itself a Panel, scrolls the left panel.
        /// </summary>
        public void RunMouseWheel(int eDelta)
        {
            Point p = Cursor.Position;
            List<Type> toSearchFor = new List<Type>();
            toSearchFor.Add(typeof(Panel));
            Control c = FindControlAtPoint(this, this.PointToClient(p), toSearchFor);
            if (c != null && c == panelRight)
            {
                Panel choosed = panelRight;
                ScrollPanel(eDelta, choosed);
            }
            else
            {
                Panel choosed = panelLeft;
                ScrollPanel(eDelta, choosed);
            }

        }

        private static void ScrollPanel(int eDelta, Panel panel)
        {
            int minScroll = panel.VerticalScroll.Minimum;
            int maxScroll = panel.VerticalScroll.Maximum;
                // The step is a quarter of LargeChange. Example: LargeChange 400 gives a step of
                // 100, and a value of 50 scrolled up is clamped to the minimum.
                int largeValue = panel.VerticalScroll.LargeChange / 4;
                // A positive delta scrolls up and any other delta scrolls down. Both directions
                // are clamped to the scroll bar's Minimum and Maximum.
                if (eDelta > 0) //Hoch
                {
                    if (panel.VerticalScroll.Value > minScroll)
                    {
                        if (panel.VerticalScroll.Value - largeValue < minScroll)
                        {
                            panel.VerticalScroll.Value = minScroll;
                        }
                        else panel.VerticalScroll.Value = panel.VerticalScroll.Value - largeValue;
                    }
                }
                else
                {
                    if (panel.VerticalScroll.Value < maxScroll)
                    {
                        if (panel.VerticalScroll.Value + largeValue > maxScroll)
                        {
                            panel.VerticalScroll.Value = maxScroll;
                        }
                        else panel.VerticalScroll.Value = panel.VerticalScroll.Value + largeValue;
                    }
                }
        
        }

        /// <summary>
        /// Only the first visible child containing the point is followed at each level. A child
        /// whose exact type is in the list is returned; otherwise the search descends with the
        /// point shifted into that child's coordinates. When nothing deeper matches, the child
        /// itself is returned, so the result may be of another type.
        /// </summary>
        public static Control FindControlAtPoint(Control container, Point pos, List<Type> toSearchFor)
        {
            Control result;
            foreach (Control c in container.Controls)
            {
                if (c.Visible && c.Bounds.Contains(pos))
                {
                    foreach (var stuff in toSearchFor)
                    {
                        // GetType() is compared for equality, so subclasses do not match. A
                        // TableLayoutPanel is not found when searching for Panel.
                        if (c.GetType() == stuff)
                        {
                            return c;
                        }
                    }
                    if ((result = FindControlAtPoint(c, new Point(pos.X - c.Left, pos.Y - c.Top), toSearchFor)) == null)
                        return c;
                    else
                        return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Same depth-first search for a single exact type. A child whose own children do not match
        /// is still returned.
        /// </summary>
        public static Control FindControlAtPoint(Control container, Point pos, Type toSearchFor)
        {
            Control result;
            foreach (Control c in container.Controls)
            {
                if (c.Visible && c.Bounds.Contains(pos))
                {

                    if (c.GetType() == toSearchFor)
                    {
                        return c;
                    }
                    if ((result = FindControlAtPoint(c, new Point(pos.X - c.Left, pos.Y - c.Top), toSearchFor)) == null)
                        return c;
                    else
                        return result;
                }
            }
            return null;
        }

        public bool IsInNoPanel(Thumbnail thumbnail)
        {
            return !panelLeft.Controls.Contains(thumbnail) && !panelRight.Controls.Contains(thumbnail);
        }

        public void ReInitializeThumbnailTexts()
        {
            // Applies to thumbnails in both panels.
            foreach (var thumb in panelLeft.Controls.Cast<Thumbnail>())
            {
                thumb.ResetTextsImageAndColor();
            }
            foreach (var thumb in panelRight.Controls.Cast<Thumbnail>())
            {
                thumb.ResetTextsImageAndColor();
            }
        }

        /// <summary>
        /// Each of these properties builds a new list from the panel's current controls on every
        /// access, in collection order. Changing a returned list does not change the panel.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public List<ImagePage> SelectedPagesLeft { get { return panelLeft.Controls.Cast<Thumbnail>().Where(c => c.Highlighted).Select(c => c.ThumbnailPage).ToList(); } }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public List<ImagePage> SelectedPagesRight { get { return panelRight.Controls.Cast<Thumbnail>().Where(c => c.Highlighted).Select(c => c.ThumbnailPage).ToList(); } }
 
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public List<Thumbnail> SelectedThumbnailsLeft { get { return panelLeft.Controls.Cast<Thumbnail>().Where(c => c.Highlighted).ToList(); } }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public List<Thumbnail> SelectedThumbnailsRight { get { return panelRight.Controls.Cast<Thumbnail>().Where(c => c.Highlighted).ToList(); } }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public List<ImagePage> AllPagesLeft { get { return panelLeft.Controls.Cast<Thumbnail>().Select(c => c.ThumbnailPage).ToList(); } }
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public List<ImagePage> AllPagesRight { get { return panelRight.Controls.Cast<Thumbnail>().Select(c => c.ThumbnailPage).ToList(); } }
        /// <summary>
        /// Shift-click anchors, one per panel. A plain click resets both.
        /// </summary>
        private Thumbnail lastClickedLeftThumbnail = null;
        private Thumbnail lastClickedRightThumbnail = null;
        /// <summary>
        /// Set on every thumbnail MouseDown and read in Control_DragDrop after the drop.
        /// </summary>
        private MouseButtons _mouseButton;
        private Point _point;
        /// <summary>
        /// The setter changes AllowDrop on the left panel only. The right panel keeps the AllowDrop
        /// value set in InitializeComponent.
        /// </summary>
        public bool AllowDragAndDrop
        {
            get { return _allowDragAndDrop; }
            set
            {
                _allowDragAndDrop = value;
                panelLeft.AllowDrop = value;
                
            }
        }

        private bool _allowDragAndDrop = false;
        /// <summary>
        /// Set to true when a file or render run starts. ClearElements sets it to false, and so
        /// does the end of a render run that needs no restart.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public bool IsBusy { get; set; }
        /// <summary>
        /// When set, GetPageCount reports one page for every file, so only the first page of each
        /// file gets a thumbnail.
        /// </summary>
        [Browsable(true)]
        public bool UseFirstPage { get; set; }
        /// <summary>
        /// When set, deleted pages stay visible instead of being hidden by InitializeThumbnail and
        /// p_PropertyChanged.
        /// </summary>
        [Browsable(true)]
        public bool MarkPageAsDeleted { get; set; }
        [Browsable(true)]
        public bool RemoveDeletedFilesFromDirectory { get; set; }
        [Browsable(true)]
        public bool CanDeletePage { get; set; }
        /// <summary>
        /// Copied to each thumbnail when it is created.
        /// </summary>
        [Browsable(true)]
        public bool ShowPageInThumbnail { get; set; }
        [Browsable(true)]
        public string DeletedText { get { return _deletedText; } set { _deletedText = value; } }

        public void ReOrderPages(List<int> leftPages, List<int> rightPages)
        {
            try
            {
                panelRight.SuspendLayout();
                panelLeft.SuspendLayout();
                // Union removes duplicate controls, and the sort puts the highest page number
                // first. This rebuilds the descending order AddFile produces. Only page numbers
                // are compared, so pages from different files with the same number are sorted
                // together.
                List<Thumbnail> sortedControls =
                    panelLeft.Controls.Cast<Thumbnail>().Union(panelRight.Controls.Cast<Thumbnail>())
                        .OrderByDescending(c => c.ThumbnailPage.Page)
                        .ToList();
                foreach (var control in sortedControls)
                {
                    panelRight.Controls.Remove(control);
                    panelLeft.Controls.Remove(control);
                    // A page whose number is in leftPages goes left, and every other page goes
                    // right. Example: pages 1 to 4 with leftPages [1,3] give left [3,1] and right
                    // [4,2].
                    Panel panel = leftPages.Contains(control.ThumbnailPage.Page) ? panelLeft : panelRight;
                    panel.Controls.Add(control);
                    bool oldValidity = panel == panelLeft;
                    // Left-panel thumbnails get their validity indicator shown and right-panel
                    // thumbnails get it hidden.
                    control.SetValidityVisibility(oldValidity);
                }
            }
            finally
            {
                // Runs in finally, so both panels resume layout even when the reordering throws.
                panelRight.ResumeLayout();
                panelLeft.ResumeLayout();
            }
        }

       

        #region Generated
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Page bitmaps are disposed on every call, whatever the value of disposing, before the
            // designer components and the base control.
            DisposeImagePages();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generiert

        /// <summary>
        /// Only the left panel gets the ControlRemoved and PreviewKeyDown handlers. Both panels
        /// share the DragDrop and DragOver handlers with the thumbnails.
        /// </summary>
        private void InitializeComponent()
        {
            bgCreateThumbnailFiles = new System.ComponentModel.BackgroundWorker();
            panelLeft = new System.Windows.Forms.Panel();
            gbCreateThumbnails = new System.ComponentModel.BackgroundWorker();
            panelRight = new System.Windows.Forms.Panel();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            pnlValidation = new System.Windows.Forms.Panel();
            pnlValidity = new System.Windows.Forms.Panel();
            lblValidityText = new System.Windows.Forms.Label();
            tableLayoutPanel1.SuspendLayout();
            pnlValidation.SuspendLayout();
            SuspendLayout();
            // 
            // bgCreateThumbnailFiles
            // 
            bgCreateThumbnailFiles.WorkerSupportsCancellation = true;
            bgCreateThumbnailFiles.DoWork += backgroundWorker1_DoWork;
            bgCreateThumbnailFiles.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
            // 
            // panelLeft
            // 
            panelLeft.AllowDrop = true;
            panelLeft.AutoScroll = true;
            panelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            panelLeft.Location = new System.Drawing.Point(3, 3);
            panelLeft.Name = "panelLeft";
            panelLeft.Size = new System.Drawing.Size(139, 421);
            panelLeft.TabIndex = 1;
            panelLeft.ControlRemoved += pElements_ControlRemoved;
            panelLeft.DragDrop += Control_DragDrop;
            panelLeft.DragOver += panel_DragOver;
            panelLeft.PreviewKeyDown += pElements_PreviewKeyDown;
            // 
            // gbCreateThumbnails
            // 
            gbCreateThumbnails.WorkerSupportsCancellation = true;
            gbCreateThumbnails.DoWork += initializeThumbnailBitmaps_DoWork;
            gbCreateThumbnails.RunWorkerCompleted += gbCreateThumbnails_RunWorkerCompleted;
            // 
            // panelRight
            // 
            panelRight.AllowDrop = true;
            panelRight.AutoScroll = true;
            panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            panelRight.Location = new System.Drawing.Point(148, 3);
            panelRight.Name = "panelRight";
            panelRight.Size = new System.Drawing.Size(140, 421);
            panelRight.TabIndex = 2;
            panelRight.DragDrop += Control_DragDrop;
            panelRight.DragOver += panel_DragOver;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(panelLeft, 0, 0);
            tableLayoutPanel1.Controls.Add(panelRight, 1, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 23);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(291, 427);
            tableLayoutPanel1.TabIndex = 3;
            // 
            // pnlValidation
            // 
            pnlValidation.Controls.Add(lblValidityText);
            pnlValidation.Controls.Add(pnlValidity);
            pnlValidation.Dock = System.Windows.Forms.DockStyle.Top;
            pnlValidation.Location = new System.Drawing.Point(0, 0);
            pnlValidation.Name = "pnlValidation";
            pnlValidation.Size = new System.Drawing.Size(291, 23);
            pnlValidation.TabIndex = 4;
            pnlValidation.Visible = false;
            // 
            // pnlValidity
            // 
            pnlValidity.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            pnlValidity.BackColor = System.Drawing.Color.Transparent;
            pnlValidity.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            pnlValidity.Cursor = System.Windows.Forms.Cursors.Hand;
            pnlValidity.Location = new System.Drawing.Point(3, 2);
            pnlValidity.MinimumSize = new System.Drawing.Size(0, 20);
            pnlValidity.Name = "pnlValidity";
            pnlValidity.Size = new System.Drawing.Size(22, 20);
            pnlValidity.TabIndex = 6;
            pnlValidity.Visible = false;
            // 
            // lblValidityText
            // 
            lblValidityText.AutoSize = true;
            lblValidityText.Location = new System.Drawing.Point(31, 7);
            lblValidityText.Name = "lblValidityText";
            lblValidityText.Size = new System.Drawing.Size(0, 13);
            lblValidityText.TabIndex = 7;
            // 
            // ThumbnailContainer3
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoScroll = true;
            BackColor = System.Drawing.Color.White;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(pnlValidation);
            Name = "ThumbnailContainer3";
            Size = new System.Drawing.Size(291, 450);
            KeyPress += ThumbnailContainer_KeyPress;
            tableLayoutPanel1.ResumeLayout(false);
            pnlValidation.ResumeLayout(false);
            pnlValidation.PerformLayout();
            ResumeLayout(false);
        }


        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Loads the file list by calling AddFile on the UI thread. Cancellation is supported so
        /// that LoadFileList can restart it.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bgCreateThumbnailFiles;

        private System.Windows.Forms.Panel panelLeft;
        /// <summary>
        /// Renders the page bitmaps for the thumbnails already in both panels. Cancellation is
        /// supported, and its completed handler restarts every cancelled run.
        /// </summary>
        private System.ComponentModel.BackgroundWorker gbCreateThumbnails;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel pnlValidation;
        private System.Windows.Forms.Label lblValidityText;
        private System.Windows.Forms.Panel pnlValidity;

        #endregion
        #endregion
    }
}
