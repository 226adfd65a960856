/*
 * Exercises the image viewer, the viewer list, highlight regions, OCR-to-TIFF imaging, the
 * thumbnail containers and the document tree against TIFF and PDF files generated per test. The
 * constructor creates a temporary folder and rebinds the shared IoC kernel with an event manager,
 * layout updater, translation service and shortcut list; Dispose deletes the folder. TiffFile
 * writes white 8-bit grayscale pages with LibTiff, and Pdf converts such a file through the image
 * converter. Thumbnail tests run under a Windows Forms synchronization context and pump messages
 * until background work ends before the container is disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BitMiracle.LibTiff.Classic;
using Moq;
using Ninject;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.PageOcr;
using valreza.AF.Presentation.ShortCuts;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.ImageViewer.Entities;
using valreza.ImageViewer.Thumbnails;
using valreza.Imaging.ImageConverter;
using valreza.Learning.Core.IServices;
using valreza.SplitThis.Configuration;
using valreza.Workflow.Core;
using valreza.Translation.Service;
using Xunit;

namespace valreza.ImageViewer.Tests
{
    public class ImageViewerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own
        /// folder name.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "viewer" + Guid.NewGuid().ToString("N"));

        public ImageViewerTests()
        {
            Directory.CreateDirectory(_dir);
            // the host program binds its event manager and layout before it opens a viewer
            IoC_Kernel.Kernel.SearchModules = false;
            IoC_Kernel.Kernel.Reset();
            // A Moq mock with no setups is loose, so its members do nothing and return default
            // values.
            IoC_Kernel.Kernel.Instance.Bind<IEventManager>().ToConstant(new Mock<IEventManager>().Object);
            IoC_Kernel.Kernel.Instance.Bind<ILayoutUpdater>().To<LayoutUpdater>();
            IoC_Kernel.Kernel.Instance.Bind<ITranslationService>().ToConstant(new TranslationService());
            IoC_Kernel.Kernel.Instance.Bind<IShortCutList>().ToConstant(new ShortCutList());
        }

        public void Dispose()
        {
            // The recursive delete also removes the TIFF and PDF files the test wrote.
            Directory.Delete(_dir, true);
        }

        private string TiffFile(string name, int pages)
        {
            var path = Path.Combine(_dir, name);
            using (var tif = Tiff.Open(path, "w"))
            {
                // Each pass writes one page, and WriteDirectory closes it, so the tags are set
                // again for every page. Every row is 200 bytes of 255, which is white under
                // MINISBLACK. At 100 dpi the page measures 2 by 1 inch, and PAGENUMBER runs (0,
                // 2), (1, 2) for a two-page file.
                for (var p = 0; p < pages; p++)
                {
                    tif.SetField(TiffTag.IMAGEWIDTH, 200);
                    tif.SetField(TiffTag.IMAGELENGTH, 100);
                    tif.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                    tif.SetField(TiffTag.BITSPERSAMPLE, 8);
                    tif.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                    tif.SetField(TiffTag.XRESOLUTION, 100.0);
                    tif.SetField(TiffTag.YRESOLUTION, 100.0);
                    tif.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                    tif.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                    tif.SetField(TiffTag.PAGENUMBER, p, pages);
                    var row = Enumerable.Repeat((byte)255, 200).ToArray();
                    for (var y = 0; y < 100; y++) tif.WriteScanline(row, y);
                    tif.WriteDirectory();
                }
            }
            return path;
        }

        private string Pdf(string name, int pages)
        {
            var path = Path.Combine(_dir, name);
            // The source TIFF is stored as the PDF name plus ".tif" in the same folder, and
            // Assert.True stops the test if the conversion reports failure.
            Assert.True(new ImageConverterFascade().Convert(TiffFile(name + ".tif", pages), path, 100));
            return path;
        }

        [Fact]
        public void PdfPages_AreShownTurnedAndSaved()
        {
            var pdf = Pdf("doc.pdf", 2);
            using (var viewer = new ValrezaViewer())
            {
                var loaded = new List<string>();
                viewer.LoadedImage += (s, e) => loaded.Add(e.FileName);
                var saved = 0;
                // BeforeSave checks that the rotation counts as a pending change, and AfterSave
                // counts saves that did not fail.
                viewer.BeforeSave += (s, e) => Assert.True(viewer.HasChanges);
                viewer.AfterSave += (s, e) => { Assert.False(e.SaveFailed); saved++; };

                viewer.ShowImage(pdf);
                viewer.NextPage();
                viewer.RotateRight();
                // The viewer is made writable before Save, and the test then expects exactly one
                // save with HasChanges cleared.
                viewer.IsReadOnly = false;
                viewer.Save();

                Assert.Equal(new[] { pdf }, loaded);
                Assert.Equal(2, viewer.PageCount);
                // Page is 1-based: one NextPage from the first page gives 2.
                Assert.Equal(2, viewer.Page);
                Assert.Equal(1, saved);
                Assert.False(viewer.HasChanges);
            }
        }

        [Fact]
        public void ViewerList_ShowsTheFileInEveryViewerOnThePrimarysPage()
        {
            var tif = TiffFile("doc.tif", 2);
            using (var primary = new ValrezaViewer())
            using (var zoom = new ValrezaViewer())
            {
                // Add returns the list, so calls chain; the viewer added first is the primary.
                var list = new ImageViewerList().Add(primary).Add(zoom);

                list.ShowImage(tif);
                primary.NextPage();
                // After the primary moves to page 2, SyncronizeViewers must bring the zoom viewer
                // to the same file and page.
                list.SyncronizeViewers();

                Assert.Equal(tif, zoom.FileName);
                Assert.Equal(2, zoom.Page);
            }
        }

        [Fact]
        public void ViewerList_AfterThePrimaryIsRemoved_ANewViewerGetsTheFileOfTheRemainingOne()
        {
            var tif = TiffFile("doc.tif", 2);
            using (var primary = new ValrezaViewer())
            using (var zoom = new ValrezaViewer())
            using (var added = new ValrezaViewer())
            {
                var list = new ImageViewerList().Add(primary).Add(zoom);
                list.ShowImage(tif);
                // Once the primary is removed, only the zoom viewer holds the file, so the viewer
                // added next must take it from there.
                list.Remove(primary);

                list.Add(added);

                Assert.Equal(tif, added.FileName);
            }
        }

        [Fact]
        public void Regions_AreDrawnInTwipsAndClearedByName()
        {
            var tif = TiffFile("doc.tif", 1);
            using (var viewer = new ValrezaViewer())
            {
                viewer.ShowImage(tif);
                // In twips (1440 per inch) at 100 dpi, 144,144 lies 10 pixels in from each edge,
                // and 720 by 360 is 50 by 25 pixels. The region spans pixels 10,10 to 60,35,
                // inside the 200 by 100 page.
                var region = new HighlightRegion("Betrag", new Rectangle(144, 144, 720, 360), Color.Red, 1) { RegionInTwips = true };

                viewer.DrawRectangle(region);

                Assert.True(viewer.RegionsExist(1));
                Assert.Same(region, viewer.GetRegion("Betrag"));
                viewer.ClearRegionByName("Betrag");
                Assert.False(viewer.RegionsExist(1));
            }
        }

        [Fact]
        public void Regions_ClearedByNameList_AreGone()
        {
            var tif = TiffFile("doc.tif", 1);
            using (var viewer = new ValrezaViewer())
            {
                viewer.ShowImage(tif);
                viewer.DrawRectangle(new HighlightRegion("Betrag", new Rectangle(144, 144, 720, 360), Color.Red, 1) { RegionInTwips = true });

                // This is the overload that takes a list of names, and it must remove the region
                // just as the single-name call does.
                viewer.ClearRegionByName(new[] { "Betrag" });

                Assert.False(viewer.RegionsExist(1));
            }
        }

        [Fact]
        public void RotatingRightTwice_ReportsTheTurnedOrientation()
        {
            var tif = TiffFile("doc.tif", 1);
            using (var viewer = new ValrezaViewer())
            {
                var reported = new List<int>();
                viewer.ChangedOrientation += (s, e) => reported.Add(e.Orientation);
                viewer.ShowImage(tif);

                viewer.RotateRight();
                viewer.RotateRight();

                // Each RotateRight reports the total orientation so far, 90 and then 180, rather
                // than the 90-degree step.
                Assert.Equal(new[] { 90, 180 }, reported);
            }
        }

        [Fact]
        public void OcrView_DrawsOnePageForEachOcrPage()
        {
            // The OCR mock has one word on a 200 by 100 page at 100 dpi. The same page object is
            // returned twice, and PageCount is 2.
            var word = new Mock<IOcrItem>();
            word.SetupGet(w => w.Text).Returns("Rechnung");
            word.SetupGet(w => w.ItemRegion).Returns(new Rectangle(144, 144, 1440, 288));
            var page = new Mock<IOcrPage>();
            page.SetupGet(p => p.ImageWidth).Returns(200);
            page.SetupGet(p => p.ImageHeight).Returns(100);
            page.SetupGet(p => p.DpiX).Returns(100);
            page.SetupGet(p => p.DpiY).Returns(100);
            page.SetupGet(p => p.Words).Returns(new[] { word.Object });
            var ocr = new Mock<IOcrPageCollection>();
            ocr.SetupGet(o => o.PageCount).Returns(2);
            ocr.SetupGet(o => o.OcrPages).Returns(new[] { page.Object, page.Object });
            var path = Path.Combine(_dir, "ocr.tif");
            var reported = new List<int>();
            var imaging = new ImagingService();
            imaging.OnCreationProgressEvent += (s, e) => reported.Add(e.CurrentPage);

            imaging.CreateTifFile(ocr.Object, path);

            // Progress must be reported once per page with 1-based numbers, and the written TIFF
            // must hold one directory per OCR page.
            Assert.Equal(new[] { 1, 2 }, reported);
            using (var tif = Tiff.Open(path, "r")) Assert.Equal(2, tif.NumberOfDirectories());
        }

        [Fact]
        public void Thumbnails_ListEveryPageOfAnAddedFile()
        {
            var tif = TiffFile("scan.tif", 3);
            using (var thumbnails = NewThumbnailContainer())
            {
                thumbnails.AddFile(tif);

                // Adding a three-page file must list pages 1 to 3, each pointing back to the added
                // file.
                Assert.Equal(new[] { 1, 2, 3 }, thumbnails.AllPages.Select(p => p.Page));
                Assert.All(thumbnails.AllPages, p => Assert.Equal(tif, p.ParentFile.Filename));
                // The container is disposed only after its worker is idle.
                WaitWhile(() => ThumbnailWorker(thumbnails).IsBusy);
            }
        }

        [Fact]
        public void Thumbnails_MovingAPageOntoALaterOne_ShowsItInTheListOrder()
        {
            var tif = TiffFile("scan.tif", 4);
            using (var thumbnails = NewThumbnailContainer())
            {
                thumbnails.AddFile(tif);
                var pages = thumbnails.AllPages.ToList();

                // The expected order fits the second argument's page being placed just before the
                // first argument's page. Putting 1 before 3 gives 2, 1, 3, 4, and then putting 4
                // before 1 gives 2, 4, 1, 3.
                thumbnails.MovePage(pages[2], pages[0]);
                thumbnails.MovePage(pages[0], pages[3]);

                // Sorting the Thumbnail controls by Top reads the displayed order, so the layout
                // on screen must match AllPages.
                var shown = Descendants(thumbnails).OfType<Thumbnail>().OrderBy(c => c.Top).Select(c => c.ThumbnailPage.Page);
                Assert.Equal(new[] { 2, 4, 1, 3 }, thumbnails.AllPages.Select(p => p.Page));
                Assert.Equal(new[] { 2, 4, 1, 3 }, shown);
                WaitWhile(() => ThumbnailWorker(thumbnails).IsBusy);
            }
        }

        [Fact]
        public void Thumbnails3_NextPageShortcut_SelectsThePageBelow()
        {
            var tif = TiffFile("scan.tif", 3);
            using (var thumbnails = new ThumbnailContainer3())
            {
                thumbnails.AddFile(tif);
                thumbnails.SelectPage(thumbnails.AllPagesLeft.Single(p => p.Page == 1));

                // With page 1 selected, this call must leave only page 2 selected in the left
                // list.
                thumbnails.SelectThumbnail(1);

                Assert.Equal(new[] { 2 }, thumbnails.SelectedPagesLeft.Select(p => p.Page));
            }
        }

        [Fact]
        public void Thumbnails3_LoadFileList_AddsThePagesOfEveryFileAndEndsBusy()
        {
            var files = new List<string> { TiffFile("a.tif", 3), TiffFile("b.tif", 2) };
            using (var thumbnails = new ThumbnailContainer3())
            {
                // Reading Handle forces the control's window to be created before loading starts,
                // as NewThumbnailContainer does.
                var handle = thumbnails.Handle;
                thumbnails.LoadFileList(files);

                // The wait lasts until loading is no longer busy and all 5 pages (3 + 2) are
                // listed, or until the 20-second limit.
                WaitWhile(() => thumbnails.IsBusy || thumbnails.AllPagesLeft.Count < 5);

                Assert.False(thumbnails.IsBusy);
                // Distinct file names are sorted before comparison; the expected list is already
                // in sorted order, a.tif then b.tif.
                Assert.Equal(files, thumbnails.AllPagesLeft.Select(p => p.ParentFile.Filename).Distinct().OrderBy(f => f));
                Assert.Equal(5, thumbnails.AllPagesLeft.Count);
            }
        }

        [Fact]
        public void Thumbnail_ContextMenuItem_RunsItsActionOnce()
        {
            var runs = 0;
            using (var thumbnail = new Thumbnail())
            {
                thumbnail.AddAction(new ActionConfiguration { ActionType = ActionType.ContextMenu, Text = "Drehen", Action = (s, p, c) => runs++ });
                thumbnail.ShowContextMenu(Point.Empty);
                // The menu is taken from the first child control that carries a ContextMenuStrip.
                var menu = Descendants(thumbnail).Select(c => c.ContextMenuStrip).First(m => m != null);

                menu.Items[0].PerformClick();
                // The menu is closed after the click, and runs must then be exactly 1, so the
                // item's action ran once.
                menu.Close();

                Assert.Equal(1, runs);
            }
        }

        // A thumbnail container as the program holds it: with its window, under the Windows Forms
        // message loop, which brings its workers' calls and completions back to the window's thread.
        private static ThumbnailContainer NewThumbnailContainer()
        {
            // The context is installed before the container exists, so any BackgroundWorker it
            // starts captures this context and reports progress and completion to this thread.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            var thumbnails = new ThumbnailContainer();
            // Reading Handle creates the control's window, as a container shown in the program
            // would have.
            var handle = thumbnails.Handle;
            return thumbnails;
        }

        // The container's thumbnail worker. A test lets it finish before it disposes the container,
        // as a worker that runs on into the disposed container reports that in a dialog.
        private static System.ComponentModel.BackgroundWorker ThumbnailWorker(ThumbnailContainer thumbnails)
        {
            // bgCreateThumbnails is a non-public field, so it is read through reflection.
            return (System.ComponentModel.BackgroundWorker)typeof(ThumbnailContainer)
                .GetField("bgCreateThumbnails", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(thumbnails);
        }

        // Pumps the test thread's messages while the thumbnails are still at work.
        private static void WaitWhile(Func<bool> busy)
        {
            // The 20-second limit ends the wait even if the work never finishes, so a stuck worker
            // cannot hang the test run.
            var until = DateTime.Now.AddSeconds(20);
            while (busy() && DateTime.Now < until)
            {
                // DoEvents processes queued messages, including worker callbacks posted through
                // the Windows Forms synchronization context.
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        private static IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control control)
        {
            // Depth-first: each child comes before its own descendants, and all nesting levels are
            // included.
            return control.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        [Fact]
        public void DocumentTree_MovesPagesBetweenDocuments()
        {
            // Three in-memory pages of a file name that is never read from disk.
            var file = new ImageFile { Filename = "scan.tif" };
            file.Pages = Enumerable.Range(1, 3).Select(p => new ImagePage { ParentFile = file, Page = p }).ToList();
            using (var tree = new DocumentTreeView())
            {
                // Empty result dictionaries are set on the tree before any documents are added.
                tree.CompletionContainer = new CompletionContainer<DocumentContainer, ImagePage, DocumentNode, int>
                {
                    PageCompletionResults = new Dictionary<ImagePage, DocumentContainer>(),
                    DocumentCompletionResults = new Dictionary<DocumentNode, DocumentContainer>(),
                    BatchCompletionResults = new Dictionary<int, DocumentContainer>()
                };
                // Two documents are built: one from pages 1 and 2, and one from page 3.
                tree.AddNewDocument(file.Pages.Take(2).ToList());
                tree.AddNewDocument(file.Pages.Skip(2).ToList());

                tree.MovePage(file.Pages[0], file.Pages[2]);

                // After the move, pages 1 and 3 must share a document node while the tree still
                // holds two nodes.
                Assert.Same(tree.GetDocumentNode(file.Pages[2]), tree.GetDocumentNode(file.Pages[0]));
                Assert.Equal(2, tree.GetAllDocumentNodes().Count);
            }
        }
    }
}
