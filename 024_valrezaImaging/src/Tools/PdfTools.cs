/*
 * Wraps a single native PDF library instance and the GdPicture toolkit to convert between PDF,
 * raster images and text, split and merge PDFs, render page images and read document information.
 * The constructor loads and unlocks the library. Every later PDF method drives the same _qp
 * object, whose selected document is shared state: most methods create or load a document, work on
 * whatever is selected, save, and release handles afterwards. Long loops report progress through
 * ProcessPercentStatusChanged. The GdPicture methods at the end use their own viewer and imaging
 * objects and pass TIFF output to RotationCorrector for deskewing.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.ProcessStatus;
using valreza.AF.Common.Tools;
using DebenuPDFLibraryDLL1511;
using GdPicture14;

#endregion

namespace valreza.Imaging.Tools
{
    /// <summary>
    /// Each instance loads and unlocks its own library in the constructor, so creating one instance
    /// per call repeats that work.
    /// </summary>
    public class PdfTools : IHasProcessPercentStatusEvent
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PdfTools));
        /// <summary>
        /// Created once in the constructor. Every PDF operation goes through it and changes which
        /// document it has selected, so calls on one instance depend on the selection left by
        /// earlier calls.
        /// </summary>
        private readonly PDFLibrary _qp;

        /// <summary>
        /// Picks the DLL by process bitness, because a 64-bit process cannot load a 32-bit native
        /// DLL. It logs whether that file exists, then throws OperationCanceledException when the
        /// library is not loaded, is not initialized, or UnlockKey does not return 1. An instance
        /// that constructs successfully has passed all these checks.
        /// </summary>
        public PdfTools()
        {
            if (Environment.Is64BitProcess)
            {
                _log.InfoFormatOrConsole("Use 64 Bit DLL");
                _qp = new PDFLibrary("DebenuPDFLibrary64DLL1711.dll");
            }
            else
            {
                _log.DebugFormat("Use 32 Bit DLL");
                _qp = new PDFLibrary("DebenuPDFLibraryDLL1711.dll");
            }
            // The existence check is only logged. The load checks below decide whether
            // construction fails.
            var location = _qp.DllFileName;
            var fileExists = File.Exists(location);
            if (!fileExists)
                _log.WarnFormatOrConsole($"File.Exists({location})={fileExists}");
            else
                _log.InfoFormatOrConsole($"File.Exists({location})={fileExists}");


            if (!_qp.LibraryLoaded()) throw new OperationCanceledException("Library is not loaded! Dll " + location + " Missing?");

            if (!_qp.IsSuccessfullyInitialized())
                throw new OperationCanceledException("Library is not loaded successfully! Dll " + location + " Missing?");

            // UnlockKey must return 1. Any other value aborts construction, since a locked library
            // answers calls with error 999 (see GetMessageForErrorCode).
            var unlockResult = _qp.UnlockKey("YOUR_PDF_LIBRARY_LICENSE_KEY");
            if (unlockResult != 1) throw new OperationCanceledException("Can not unlock PDF Library!");

            if (!_qp.LibraryLoaded()) throw new OperationCanceledException("PDF Library not loaded!");
        }

        #region IHasProcessPercentStatusEvent Members

        /// <summary>
        /// Raised synchronously on the calling thread by the text, TIFF and merge loops below.
        /// </summary>
        public event ProcessPercentStatusChangedEventHandler ProcessPercentStatusChanged;

        /// <summary>
        /// Checks for subscribers first, so progress reports are dropped silently when nobody has
        /// subscribed.
        /// </summary>
        protected void OnProcessPercentStatusChanged(double percentage, string text)
        {
            if (ProcessPercentStatusChanged != null)
            {
                var e = new ProcessPercentStatusChangedEventArgs();
                e.ProgressPercentage = percentage;
                e.Text = text;
                ProcessPercentStatusChanged(this, e);
            }
        }

        #endregion

        /// <summary>
        /// The four public image conversions differ only in the document type they pass on. All of
        /// them share the validation and output naming of ConvertPdfToDocumentType.
        /// </summary>
        public void ConvertPdfToTiff(string source, string target, int dpi)
        {
            ConvertPdfToDocumentType(source, target, PDFLibraryDocumentType.TIFF, dpi);
        }

        public void ConvertPdfToTiffG4(string source, string target, int dpi)
        {
            ConvertPdfToDocumentType(source, target, PDFLibraryDocumentType.G4TIFF, dpi);
        }

        public void ConvertPdfToPng(string source, string target, int dpi)
        {
            ConvertPdfToDocumentType(source, target, PDFLibraryDocumentType.PNG, dpi);
        }

        public void ConvertPdfToJpg(string source, string target, int dpi)
        {
            ConvertPdfToDocumentType(source, target, PDFLibraryDocumentType.JPEG, dpi);
        }

        /// <summary>
        /// Writes the text of all pages into one file, with no separator between pages. A non-.pdf
        /// extension only produces a warning and is not rejected.
        /// </summary>
        public void ConvertPdfToText(string source, string target)
        {
            if (!source.IsExtension("pdf")) _log.WarnFormat("{0} is not an pdf", source);

            // The load is used only to learn PageCount. ExtractFilePageText reads each page from
            // the file path again.
            _qp.LoadFromFile(source, "");

            var pageCount = _qp.PageCount();
            var sb = new StringBuilder();
            // Pages are numbered from 1. For 4 pages, progress runs 25, 50, 75, 100. With zero
            // pages the loop is skipped and an empty target file is written.
            for (var i = 1; i <= pageCount; i++)
            {
                var text = _qp.ExtractFilePageText(source, "", i, 0);
                sb.Append(text);
                OnProcessPercentStatusChanged(i / (double)pageCount * 100, $"Created: Page {i}/{pageCount} for File: {target}");
            }

            // StreamWriter(path) creates or overwrites the target and writes UTF-8.
            using (var sw = new StreamWriter(target))
            {
                sw.Write(sb);
            }
        }

        /// <summary>
        /// Renders every page of source at dpi into the chosen format. Exceptions are logged and
        /// rethrown. The finally block releases the handle from NewDocument, including on the early
        /// return for zero pages.
        /// </summary>
        private void ConvertPdfToDocumentType(string source, string target, PDFLibraryDocumentType documentType, int dpi)
        {
            // A dpi of 50 passes; 49 and below throw.
            if (!File.Exists(source)) throw new FileNotFoundException(source);
            if (dpi < 50) throw new ArgumentOutOfRangeException("dpi", dpi, "DPI must be bigger than 50");
            if (dpi < 50) throw new ArgumentOutOfRangeException("dpi", dpi, "DPI must be bigger than 50");

            // Starts at 0 so the finally block still has a value to pass when NewDocument itself
            // throws.
            var d = 0;
            try
            {
                d = _qp.NewDocument();
                // A load result of 0 is only logged, and processing continues with whatever page
                // count the library reports.
                var s = _qp.LoadFromFile(source, "");
                if (s == 0) _log.ErrorFormat("Can not create FileHandle for: {0}", source);
                var pageCount = _qp.PageCount();
                // An empty document produces no output and returns after a warning.
                if (pageCount == 0)
                {
                    _log.WarnFormat("No Pages for: {0}", source);
                    return;
                }

                var destPath = Path.GetDirectoryName(target);
                var filename = Path.GetFileNameWithoutExtension(target);
                destPath = Path.Combine(destPath, filename);
                var extension = Path.GetExtension(target);
                // Output goes into a folder named after the target. Example: target C:\out\doc.tif
                // with 3 pages gives the folder C:\out\doc, created if missing, and the name
                // C:\out\doc\doc=T3_P.tif is handed to the renderer.
                target = $"{destPath}\\{filename}=T{pageCount}_P{extension}";
                if (!Directory.Exists(destPath))
                {
                    Directory.CreateDirectory(destPath);
                }

                // Renders pages 1 through pageCount in one call. The returned value is kept in
                // result but never inspected.
                var result = _qp.RenderDocumentToFile(dpi, 1, pageCount, (int)documentType, target);
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex);
                throw;
            }
            finally
            {
                // Cleanup errors are logged and swallowed, so they cannot replace an exception
                // already propagating from the try block.
                try
                {
                    _qp.RemoveDocument(d);
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            }
        }


        /// <summary>
        /// Places one image on a single page sized from the image's pixel size and resolution, then
        /// saves. No NewDocument call comes first, so the image goes onto the library's currently
        /// selected document.
        /// </summary>
        public void ConvertToPdf(string sourceFileName, string destinationFile, int dpi)
        {
            if (!File.Exists(sourceFileName)) throw new FileNotFoundException(sourceFileName);

            var imageId = _qp.AddImageFromFile(sourceFileName, 0);
            _qp.SelectedDocument();

            var horizontalResolution = _qp.ImageHorizontalResolution();
            var verticalResolution = _qp.ImageVerticalResolution();
            // A reported resolution of 0 falls back to 72, so the page-size division below never
            // divides by zero.
            if (horizontalResolution == 0) horizontalResolution = 72;
            if (verticalResolution == 0) verticalResolution = 72;

            // Page size is pixels divided by resolution, times dpi. Example: 2480 x 3508 pixels at
            // 300 dpi with dpi 72 gives a 595.2 x 841.92 page. A 720-pixel width with resolution
            // 0, treated as 72, at dpi 100 gives 1000.
            var pageWidth = _qp.ImageWidth() / (double)horizontalResolution * dpi;
            var pageHeight = _qp.ImageHeight() / (double)verticalResolution * dpi;
            if (Math.Abs(pageWidth - 0) < 0.001)
                _log.WarnFormat("Image With is 0");
            _qp.SetPageDimensions(pageWidth, pageHeight);
            _qp.SetOrigin(1);
            // Drawing from 0,0 at the full page size makes the image fill the page exactly.
            _qp.DrawImage(0d, 0d, pageWidth, pageHeight);
            _qp.SaveToFile(destinationFile);
        }

        /// <summary>
        /// Returns the page numbers 1 to pageCount. For 3 pages this is [1,2,3].
        /// </summary>
        private static int[] GetPagesFromSourceToAdd(int pageCount)
        {
            var pages = new int[pageCount];
            for (var i = 0; i < pageCount; i++)
                pages[i] = i + 1;
            return pages;
        }

        /// <summary>
        /// Copies the requested pages of a PDF into targetFileName. If the target already exists,
        /// the pages are appended to it instead of overwriting it. An empty page array means all
        /// pages. Returns true whenever no exception escapes; failures are logged and rethrown.
        /// </summary>
        public bool SplittFile(string sourceFileName, string targetFileName, int[] pagesToExtractFromSource)
        {
            if (!File.Exists(sourceFileName)) throw new FileNotFoundException(sourceFileName);
            // Only the extension is checked here. The load below throws when it returns a handle
            // of 0.
            if (!sourceFileName.IsExtension("pdf")) throw new NotSupportedException("Nur PDF Dateien werden unterstützt!");
            var d1 = 0;
            try
            {
                d1 = _qp.NewDocument();

                var handle = _qp.LoadFromFile(sourceFileName, "");
                if (handle == 0)
                {
                    var message = $"Datei {sourceFileName} konnte nicht geöffnet werden!";
                    throw new OperationCanceledException(message);
                }

                // handle is replaced by the selected document's handle. That value is what gets
                // closed near the end when it is positive.
                handle = _qp.SelectedDocument();

                var targetFileHandle = -1;

                var pageCount = _qp.PageCount();
                // Only the number of requested pages is compared with pageCount.
                if (pagesToExtractFromSource.Length > pageCount) throw new OperationCanceledException("pages.Length > pageCount");

                // GetPagesFromSourceToAdd turns an empty request into [1..pageCount]; for 3 pages
                // that is [1,2,3].
                if (pagesToExtractFromSource.Length == 0)
                {
                    pagesToExtractFromSource = GetPagesFromSourceToAdd(pageCount);
                }

                // Builds the comma list the library takes, e.g. [2,5,7] becomes "2,5,7". Aggregate
                // throws on an empty sequence, which happens only when the source has zero pages
                // and no pages were requested.
                var pagesToExtract = pagesToExtractFromSource.Select(c => c.ToString()).Aggregate((i, i1) => i + "," + i1);

                // Pages are written to a .tmp file first, so an existing target can be merged with
                // them rather than replaced. Extraction reads from the file path. If success is
                // not 1, nothing is written or merged and the method still returns true.
                var success = _qp.ExtractFilePages(sourceFileName, String.Empty, targetFileName + ".tmp", pagesToExtract);
                if (success == 1)
                {
                    //falls zieldatei vorhanden diese öffnen un
                    if (File.Exists(targetFileName))
                    {
                        // Loads the extracted pages and keeps their handle. It then loads the
                        // existing target so that the target becomes the selected document before
                        // MergeDocument runs, the same pattern AppendPdf uses.
                        _qp.LoadFromFile(targetFileName + ".tmp", "");
                        var sourceDocumentHandle = _qp.SelectedDocument();

                        if (File.Exists(targetFileName))
                        {
                            _qp.LoadFromFile(targetFileName, "");
                            targetFileHandle = _qp.SelectedDocument();
                            if (targetFileHandle == 0)
                            {
                                throw new OperationCanceledException("Datei konnte nicht geöffnet werden!");
                            }

                            _qp.MergeDocument(sourceDocumentHandle);
                        }

                        // The merged result overwrites targetFileName. Both document handles are
                        // then released and the .tmp file is deleted.
                        _qp.SaveToFile(targetFileName);
                        _qp.DACloseFile(sourceDocumentHandle);
                        _qp.RemoveDocument(sourceDocumentHandle);
                        _qp.RemoveDocument(targetFileHandle);
                        File.Delete(targetFileName + ".tmp");
                    }
                    else
                    {
                        // With no existing target, the extracted file becomes the target by a
                        // plain rename.
                        File.Move(targetFileName + ".tmp", targetFileName);
                    }
                }

                if (handle > 0) _qp.DACloseFile(handle);

                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex);
                throw;
            }
            finally
            {
                try
                {
                    // d1 stays 0 if NewDocument was never reached, and in that case nothing is
                    // removed.
                    if (d1 != 0)
                        _qp.RemoveDocument(d1);
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// At the default of 30 dpi, an 8.27 x 11.69 inch page renders to about 248 x 351 pixels.
        /// </summary>
        public Image GetThumbnail(string filename, int page, int dpiForThumbnail = 30)
        {
            return GetImage(filename, page, dpiForThumbnail);
        }

        /// <summary>
        /// Renders one page through the DA functions, which work on a read-only file handle, and
        /// decodes the returned bytes into a System.Drawing.Image. If either the file handle or the
        /// page lookup returns 0, it throws OperationCanceledException, which is logged and
        /// rethrown.
        /// </summary>
        private Image GetImage(string filename, int page, int dpi)
        {
            if (!File.Exists(filename)) throw new FileNotFoundException(filename);

            System.Diagnostics.Debug.WriteLine("Get Image for {0} and Page: {1}", filename, page);
            var d1 = 0;
            try
            {
                d1 = _qp.NewDocument();
                var sourceHandle = _qp.DAOpenFileReadOnly(filename, "");
                if (sourceHandle == 0)
                {
                    var msg = $"Can not create FileHandle for {filename}";
                    throw new OperationCanceledException(msg);
                }

                // page is passed to DAFindPage unchanged.
                var pageHandle = _qp.DAFindPage(sourceHandle, page);
                if (pageHandle == 0)
                {
                    var msg = String.Format("Page {0} can not be opened!", page);
                    throw new OperationCanceledException(msg);
                }

                // The bytes returned for this format value go straight to Image.FromStream, so
                // they must be in an encoding GDI+ can decode.
                var format = 7;
                var b = _qp.DARenderPageToString(sourceHandle, pageHandle, format, dpi);
                Image image;
                using (var stream = new MemoryStream(b))
                {
                    image = Image.FromStream(stream);
                    stream.Close();
                }

                // The file handle is closed before the image is returned. The finally block then
                // removes the NewDocument handle.
                var result = _qp.DACloseFile(sourceHandle);

                return image;
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex);
                throw;
            }
            finally
            {
                try
                {
                    _qp.RemoveDocument(d1);
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            }
        }


        /// <summary>
        /// Returns the page count read through a direct-access file handle. Errors are logged and
        /// rethrown.
        /// </summary>
        public int GetPageCount(string filename)
        {
            if (!File.Exists(filename)) throw new FileNotFoundException(filename);
            var iD = 0;
            var sourceHandle = -1;
            try
            {
                iD = _qp.NewDocument();

                sourceHandle = _qp.DAOpenFile(filename, "");

                var pageCount = _qp.DAGetPageCount(sourceHandle);
                _qp.DACloseFile(sourceHandle);
                return pageCount;
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex);
                throw;
            }
            finally
            {
                try
                {
                    if (sourceHandle != 0)
                        _qp.DACloseFile(sourceHandle);
                    if (iD != 0)
                        _qp.RemoveDocument(iD);
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            }
        }

        //"The pages will have the page size defined by the DPI, i.e. a 4 inch x 3 inch image with DPI= 100 will be in a 400pt x 300pt page.
        public bool ConvertTiffToPdf(string[] sourceFileNames, string targetFileName, int dpi)
        {
            // Builds one PDF page per input file from that file's first frame, using the same
            // pixel/resolution times dpi sizing as ConvertToPdf. Only a dpi of 0 is rejected.
            if (dpi == 0) throw new ArgumentOutOfRangeException("dpi");

            // A fresh document is created. The first image is drawn on its initial page, and
            // NewPage adds a page before every later image.
            var newDocument = _qp.NewDocument();
            var imageCount = sourceFileNames.Length;
            if (imageCount == 0) imageCount = 1;
            for (var i = 0; i < imageCount; i++)
            {
                if (i != 0) _qp.NewPage();
                var imageId = _qp.AddImageFromFile(sourceFileNames[i], -1);
                // An image id of 0 means the file could not be added, and the whole conversion
                // aborts.
                if (imageId == 0) throw new OperationCanceledException("imageId is 0");
                var handle2 = _qp.SelectImage(imageId);
                // Resolution is read from the image just selected, so SelectImage has to come
                // before these calls.
                var horizontalResolution = _qp.ImageHorizontalResolution();
                var verticalResolution = _qp.ImageVerticalResolution();
                if (horizontalResolution == 0) horizontalResolution = 72;
                if (verticalResolution == 0) verticalResolution = 72;

                var pageWidth = _qp.ImageWidth() / (double)horizontalResolution * dpi;
                var pageHeight = _qp.ImageHeight() / (double)verticalResolution * dpi;
                if (Math.Abs(pageWidth - 0) < 0.001)
                    _log.WarnFormat("Image With is 0");
                _qp.SetPageDimensions(pageWidth, pageHeight);
                _qp.SetOrigin(1);
                _qp.DrawImage(0d, 0d, pageWidth, pageHeight);
                // Progress uses the 0-based index after drawing, so 4 files report 0, 25, 50, 75.
                OnProcessPercentStatusChanged(i / (double)imageCount * 100, $"Created: Page {i}/{imageCount} for File: {targetFileName}");
            }

            // SetExtensionTo forces a .pdf name. After saving, the selected document is removed.
            // The method returns true only when SaveToFile returned 1.
            var result = _qp.SaveToFile(targetFileName.SetExtensionTo("pdf"));
            var handle4 = _qp.SelectedDocument();
            _qp.RemoveDocument(handle4);
            return result == 1;
        }

        //"The pages will have the page size defined by the DPI, i.e. a 4 inch x 3 inch image with DPI= 100 will be in a 400pt x 300pt page.
        public bool ConvertTiffToPdf(string sourceFileName, string targetFileName, int dpi)
        {
            // Same page-building rule as the array overload, but reads all frames of one
            // multi-page image file.
            if (dpi == 0) throw new ArgumentOutOfRangeException("dpi");

            var newDocument = _qp.NewDocument();
            // GetImagePageCount supplies the frame count, and a reported 0 is treated as 1.
            var imageCount = _qp.GetImagePageCount(sourceFileName);
            if (imageCount == 0) imageCount = 1;
            for (var i = 1; i <= imageCount; i++)
            {
                if (i != 1) _qp.NewPage();
                // The negated frame number selects frame i, following the same sign rule as the -1
                // used for the first frame in AppendImage.
                var imageId = _qp.AddImageFromFile(sourceFileName, i * -1);
                if (imageId == 0) throw new OperationCanceledException("imageId is 0");
                var handle2 = _qp.SelectImage(imageId);
                var horizontalResolution = _qp.ImageHorizontalResolution();
                var verticalResolution = _qp.ImageVerticalResolution();
                if (horizontalResolution == 0) horizontalResolution = 72;
                if (verticalResolution == 0) verticalResolution = 72;

                var pageWidth = _qp.ImageWidth() / (double)horizontalResolution * dpi;
                var pageHeight = _qp.ImageHeight() / (double)verticalResolution * dpi;
                if (Math.Abs(pageWidth - 0) < 0.001)
                    _log.WarnFormat("Image With is 0");
                _qp.SetPageDimensions(pageWidth, pageHeight);
                _qp.SetOrigin(1);
                _qp.DrawImage(0d, 0d, pageWidth, pageHeight);
                // Here i starts at 1, so progress for 4 frames runs 25, 50, 75, 100.
                OnProcessPercentStatusChanged(i / (double)imageCount * 100, $"Created: Page {i}/{imageCount} for File: {targetFileName}");
            }

            var result = _qp.SaveToFile(targetFileName.SetExtensionTo("pdf"));
            var handle4 = _qp.SelectedDocument();
            _qp.RemoveDocument(handle4);
            return result == 1;
        }

        //"Merging into a new document will use the current document settings for page size.
        public bool MergeImagesToPdf(string[] inputFiles, string targetFileName, int dpi)
        {
            // Combines PDFs and images, in input order, into one new PDF. Each PDF is merged whole
            // and each image becomes one page. Only a dpi of 0 is rejected.
            if (dpi == 0) throw new ArgumentOutOfRangeException("dpi");

            var newDocument = _qp.NewDocument();

            for (var count = 0; count < inputFiles.Length; count++)
            {
                var inputFile = inputFiles[count];
                var isPdf = inputFile.IsExtension("pdf");

                // The choice rests only on the .pdf extension; any other file is treated as an
                // image.
                if (isPdf)
                    AppendPdf(inputFile);
                else
                    AppendImage(inputFile, count, dpi);

                // Progress counts input files, not output pages. For example, 4 files report 25,
                // 50, 75, 100 however many pages each PDF adds.
                OnProcessPercentStatusChanged((count + 1) / (double)inputFiles.Length * 100, $"Created: Page {count + 1}/{inputFiles.Length} for File: {targetFileName}");
            }

            // The extension is forced to .pdf before saving. The return value reflects only
            // SaveToFile, not the individual append results.
            targetFileName = targetFileName.SetExtensionTo("pdf");
            var result = _qp.SaveToFile(targetFileName);
            var handle4 = _qp.SelectedDocument();
            _qp.RemoveDocument(handle4);
            return result == 1;
        }

        /// <summary>
        /// Adds one page for an image file and draws it at the size derived from dpi. Only index 0
        /// skips NewPage and reuses the document's existing page. An image at any later index gets
        /// a new page, even if the input before it was a PDF.
        /// </summary>
        private bool AppendImage(string inputFile, int pageIndex, int dpi)
        {
            if (pageIndex != 0) _qp.NewPage();
            // -1 selects the first frame of each input file.
            var imageId = _qp.AddImageFromFile(inputFile, -1);
            if (imageId == 0) throw new OperationCanceledException("imageId is 0");
            _qp.SelectImage(imageId);
            var horizontalResolution = _qp.ImageHorizontalResolution();
            var verticalResolution = _qp.ImageVerticalResolution();
            if (horizontalResolution == 0) horizontalResolution = 72;
            if (verticalResolution == 0) verticalResolution = 72;

            var pageWidth = _qp.ImageWidth() / (double)horizontalResolution * dpi;
            var pageHeight = _qp.ImageHeight() / (double)verticalResolution * dpi;
            if (Math.Abs(pageWidth - 0) < 0.001)
                _log.WarnFormat("Image Width is 0");
            var flag = _qp.SetPageDimensions(pageWidth, pageHeight);
            // Sets the image resolution to dpi after the page is sized. The drawn size still comes
            // from pageWidth and pageHeight computed above.
            flag = _qp.SetImageResolution(dpi, dpi, 2);
            var width = _qp.ImageWidth();
            _qp.SetOrigin(1);
            // Returns true when DrawImage reports 1; MergeImagesToPdf does not use this value.
            var result = _qp.DrawImage(0d, 0d, pageWidth, pageHeight);
            return result == 1;
        }

        /// <summary>
        /// Loading a file makes it the selected document. So the target's handle is captured first
        /// and reselected before MergeDocument runs; otherwise the loaded file would still be
        /// selected when the merge is called.
        /// </summary>
        private bool AppendPdf(string inputFile)
        {
            var activeHandle = _qp.SelectedDocument();
            var doc2 = _qp.LoadFromFile(inputFile, "");
            var doc2Handle = _qp.SelectedDocument();
            _qp.SelectDocument(activeHandle);
            var result = _qp.MergeDocument(doc2Handle);

            return result == 1;
        }

        /// <summary>
        /// Merges whole PDF files through the library's named file list. Load, decrypt and list
        /// failures are only logged. The method throws OperationCanceledException unless
        /// MergeFileList reports one merged file per input, and returns true otherwise.
        /// </summary>
        public bool MergePdfFiles(string[] inputFiles, string destinationFile)
        {
            // Clears the named list first, so entries from an earlier call on this instance are
            // not merged again.
            _qp.ClearFileList("FilesToMerge");

            for (var i = 0; i < inputFiles.Length; i++)
            {
                var t = inputFiles[i];
                if (!t.IsExtension("pdf"))
                    _log.WarnFormat("File does not end with PDF: {0}", t);
                var loadResult = _qp.LoadFromFile(t, string.Empty);
                if (loadResult != 1)
                {
                    var error = GetFullErrorMessage();
                    _log.Error(error);
                }

                // Encrypted inputs are decrypted and saved back over their own path before being
                // listed, so the caller's file is replaced by its decrypted form.
                if (_qp.EncryptionStatus() > 0)
                {
                    var decryptResult = _qp.Decrypt();
                    if (decryptResult != 1)
                    {
                        var error = GetFullErrorMessage();
                        _log.Error(error);
                    }

                    _qp.SaveToFile(t);
                }

                // The list holds file paths, so MergeFileList reads the files from disk.
                var addToFileListResult = _qp.AddToFileList("FilesToMerge", t);
                if (addToFileListResult != 1)
                {
                    var error = GetFullErrorMessage();
                    _log.Error(error);
                }
            }

            // The merge count must equal the input count: 3 inputs need exactly 3. Any other count
            // logs the error and throws.
            var mergeCount = _qp.MergeFileList("FilesToMerge", destinationFile);
            var result = mergeCount == inputFiles.Length;
            if (!result)
            {
                var error = GetFullErrorMessage();
                _log.Error(error);
                // Also logs the list entry at index 1.
                var err = _qp.FileListItem("FilesToMerge", 1);
                _log.Error(err);
                throw new OperationCanceledException(error);
            }

            return result;
        }

        /// <summary>
        /// Formats the last error code together with its text. For example, 411 gives "ERR:411 File
        /// not found", and a code not in the table gives "ERR:7 ???".
        /// </summary>
        private string GetFullErrorMessage()
        {
            var errorMessage = _qp.LastErrorCode();
            var s1 = GetMessageForErrorCode(errorMessage);
            var s = $"ERR:{errorMessage} {s1}";
            return s;
        }

        /// <summary>
        /// Error codes are grouped by hundreds: 1xx for Encrypt, 2xx for SetInformation, 3xx for
        /// DrawBarcode, 4xx for file operations, 501 for a file handle and 999 for an unlocked
        /// library. Any other code yields "???".
        /// </summary>
        private static string GetMessageForErrorCode(int lastErrorCode)
        {
            var s1 = "???";
            switch (lastErrorCode)
            {
                case 101:
                    s1 = "The Strength parameter passed to the Encrypt function was invalid";
                    break;
                case 102:
                    s1 =
                        "The Permissions parameter passed to the Encrypt function was invalid. Use the EncodePermissions function to construct a value for this parameter";
                    break;
                case 103:
                    s1 = "The Encrypt function was used on a document that was already encrypted";
                    break;
                case 104:
                    s1 = "The Encrypt function failed for an unknown reason";
                    break;
                case 201:
                    s1 = "The SetInformation function failed because the document is encrypted";
                    break;
                case 202:
                    s1 = "The Key parameter passed to the SetInformation function was out of range";
                    break;
                case 301:
                    s1 = "An invalid combination of barcode and option was sent to the DrawBarcode function";
                    break;
                case 302:
                    s1 = "Non-numeric characters were sent to DrawBarcode using EAN-13";
                    break;
                case 303:
                    s1 = "The EAN-13 barcode has an invalid checksum character";
                    break;
                case 401:
                    s1 = "Could not open input file";
                    break;
                case 402:
                    s1 = "Output file already exists and could not be deleted";
                    break;
                case 403:
                    s1 = "Could not open output file";
                    break;
                case 404:
                    s1 = "Invalid password";
                    break;
                case 405:
                    s1 = "Document is not encrypted";
                    break;
                case 406:
                    s1 = "Document is already encrypted";
                    break;
                case 407:
                    s1 = "Invalid encryption strength";
                    break;
                case 408:
                    s1 = "Invalid permissions";
                    break;
                case 409:
                    s1 = "Invalid file structure, file is damaged";
                    break;
                case 410:
                    s1 = "One of the input files is encrypted";
                    break;
                case 411:
                    s1 = "File not found";
                    break;
                case 412:
                    s1 = "Invalid page range list";
                    break;
                case 501:
                    s1 = "The specified FileHandle was invalid";
                    break;
                case 999:
                    s1 = "The function could not be used because the library is not unlocked";
                    break;
            }

            return s1;
        }

        /// <summary>
        /// Returns nine strings, read with GetInformation keys 0 to 8 and kept in key order. It
        /// throws InvalidOperationException when Unlocked reports 0 and OperationCanceledException
        /// when the load returns 0. All errors are logged and rethrown.
        /// </summary>
        public List<string> GetMetaData(string filename)
        {
            var list = new List<string>();
            var id = 0;
            try
            {
                id = _qp.NewDocument();
                if (_qp.Unlocked() == 0)
                {
                    throw new InvalidOperationException("Lizenz nicht aktiviert oder Dll nicht vorhanden");
                }

                var num = _qp.LoadFromFile(filename, "");
                if (num == 0)
                {
                    var msg = $"FileHandle für {filename} konnte nicht erstellt werden";
                    throw new OperationCanceledException(msg);
                }

                for (var i = 0; i < 9; i++)
                {
                    var text = _qp.GetInformation(i);
                    list.Add(text);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex);
                throw;
            }
            finally
            {
                try
                {
                    // Only the NewDocument handle is removed here. A removal failure is logged,
                    // not thrown, and the list is still returned.
                    _qp.RemoveDocument(id);
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            }

            return list;
        }


        /// <summary>
        /// Processes up to three files at a time, each with its own GdViewer. For every file whose
        /// GetNewFileName("pdf") counterpart does not exist yet, it writes that PDF and then
        /// deskews the GetNewFileName("tif") file. Files that already have a PDF are skipped, so
        /// repeated calls only handle new ones. Errors are logged per file and never stop the other
        /// iterations.
        /// </summary>
        public void ConvertToTiff(List<string> files, bool log, bool useGdiPlus = false)
        {
            var options = new System.Threading.Tasks.ParallelOptions();
            // Nothing in the loop body uses _qp, so only GdPicture objects run in parallel.
            options.MaxDegreeOfParallelism = 3;
            System.Threading.Tasks.Parallel.For(0, files.Count, options, index =>
            {
                // ElementAtOrDefault would return null past the end, but Parallel.For keeps index
                // below files.Count.
                var item = files.ElementAtOrDefault((int)index);
                using (var viewer = new GdViewer())
                {
                    try
                    {
                        if (!File.Exists(item.GetNewFileName("pdf")))
                        {
                            var fileForTImout = item;
                            // When a "normalized" variant exists, it is displayed instead of the
                            // file itself. All output names are still derived from item.
                            if (File.Exists(fileForTImout.GetNewFileName("normalized")))
                            {
                                fileForTImout = fileForTImout.GetNewFileName("normalized");
                            }
                            viewer.DisplayFromFile(fileForTImout);
                            var result = viewer.SaveDocumentToPDF(item.GetNewFileName("pdf"));
                            viewer.CloseDocument();
                            // The deskew result is stored but does not affect the rest of the
                            // loop.
                            if (result == GdPictureStatus.OK)
                            {
                                //Den Auto Deskew erst NACH dem GDPicture PDF Processing machen, denn sonst ist der Trend verschwunden
                                var autodeskew = new RotationCorrector();
                                var success = autodeskew.AutoDeskew(item.GetNewFileName("tif"));
                            }
                            else
                            {
                                _log.Error("Cannot convert file " + item + ". Unknow error in GDPicture " + result.ToString());
                                var file = new FileInfo(item);
                                // A failed file is renamed with the "pdf.ConversionError" suffix
                                // only once it is more than five minutes old. Younger files stay
                                // in place, and the next call retries them because their PDF still
                                // does not exist.
                                if (file.CreationTime.AddMinutes(5) < DateTime.Now)
                                {
                                    var newName = item.GetNewFileName("pdf.ConversionError");
                                    File.Move(item, newName);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        viewer.CloseDocument();
                    }
                }
            });
        }

        /// <summary>
        /// Converts fileName to the PDF destinationFileName through GdViewer, then deletes
        /// fileName. Errors are logged and not rethrown, so an exception before the deletions
        /// leaves the files in place.
        /// </summary>
        public void ConvertWithGdPicture(string fileName, string destinationFileName, bool lowerQuality)
        {
            // The license is initialized before any GdPicture object is created.
            GdPictureLicenseHelper.InitializeGdPictureLicense(false);
            if (lowerQuality)
            {
                // With lowerQuality, every page's resolution is set to 100 and the pages are saved
                // as a JPEG-compressed multi-page TIFF under the "new.tif" name. That TIFF then
                // becomes the viewer's input.
                var controller = new GdPictureImaging();
                var image = controller.CreateGdPictureImageFromFile(fileName);
                var pc = controller.GetPageCount(image);
                for (var page = 1; page <= pc; page++)
                {
                    controller.SelectPage(image, page);
                    controller.SetHorizontalResolution(image, 100);
                    controller.SetVerticalResolution(image, 100);
                }

                controller.TiffSaveMultiPageToFile(image, fileName.GetNewFileName("new.tif"), TiffCompression.TiffCompressionJPEG, 10);
                controller.ReleaseGdPictureImage(image);
            }

            using (var viewer = new GdViewer())
            {
                try
                {
                    var sourceFileName = fileName;
                    if (lowerQuality)
                    {
                        sourceFileName = fileName.GetNewFileName("new.tif");
                    }
                    viewer.DisplayFromFile(sourceFileName);

                    var result = viewer.SaveDocumentToPDF(destinationFileName);
                    viewer.CloseDocument();
                    // Deletions run right after SaveDocumentToPDF, whatever status it returned.
                    // The temporary TIFF is deleted only when it was created.
                    if (lowerQuality)
                    {
                        File.Delete(sourceFileName);
                    }
                    File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    viewer.CloseDocument();
                }
            }
        }
    }
}
