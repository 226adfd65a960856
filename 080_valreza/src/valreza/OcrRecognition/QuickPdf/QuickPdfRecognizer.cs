/*
 * Extracts the text layer of PDF files page by page through an unlocked IQuickPdf library and
 * writes it as plain text, each page preceded by a header line from WritePageLine. Every entry
 * point follows one order: create a working document, confirm the unlock, load the file or bytes,
 * work, and remove the document in finally. Recognition raises page and document events, and a
 * page-started handler can skip a page. The file overload adds a page limit, an optional skip
 * checker and a timeout; the byte-array overload replaces the library after each call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.PageOcr.Quick;
using valreza.Learning.Core.IServices.Events;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Recognition;
using Ninject;

namespace valreza.OcrRecognition.QuickPdf
{
    public abstract class QuickPdfRecognizerBase
    {
        protected virtual void WritePageLine(StreamWriter writer, int pageNumber, double pageWidth, double pageHeight, int pageRotation)
        {
            // The fixed de-DE culture gives page sizes a comma decimal separator regardless of
            // machine settings: page 1, width 595.5, height 842, rotation 90 yields "> VALREZA
            // Quick PDF Page:1 WIDTH:595,5 HEIGHT:842 ROTATION:90".
            CultureInfo culture = new CultureInfo("de-DE");

            var lineContent = "> VALREZA Quick PDF Page:" + pageNumber.ToString() + " WIDTH:" + pageWidth.ToString(culture) + " HEIGHT:" + pageHeight.ToString(culture);
            // Rotation 0 adds nothing, so unrotated pages get a three-field header.
            if (pageRotation > 0)
            {
                lineContent += " ROTATION:" + pageRotation.ToString();
            }
            writer.WriteLine(lineContent);
        }
    }

    /// <summary>
    /// Implements both recognition interfaces, so Statics can hand it out as IOcrRecognition.
    /// </summary>
    public class QuickPdfRecognizer : QuickPdfRecognizerBase, IQuickPdfOcrRecognition, IOcrRecognition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(QuickPdfRecognizer));
        /// <summary>
        /// Reassigned at the end of each Recognize(byte[]) call; other members use whichever
        /// instance is current.
        /// </summary>
        private IQuickPdf _qp;

        private OcrType _ocrType = OcrType.Text;
        public OcrType OcrType { get { return _ocrType; } set { _ocrType = value; } }

        public QuickPdfRecognizer()
        {
            QuickPdfLibraryFactory quickPdfLibraryFactory = new QuickPdfLibraryFactory();
            // Throws when the library cannot be unlocked or loaded, so construction fails rather
            // than yielding an instance without a usable library.
            _qp = quickPdfLibraryFactory.CreateAndUnlock();
        }

        public string GetVersion()
        {
            return _qp.Version;
        }

        public string GetInfo(string imageFileName)
        {
            if (string.IsNullOrWhiteSpace(imageFileName)) throw new ArgumentNullException("imageFileName");

            int documentHandle = 0;

            try
            {
                // The document is created before the unlock check, so the finally block can remove
                // it on every path once the handle is non-zero.
                documentHandle = _qp.NewDocument();

                if (_qp.Unlocked() == 0)
                {
                    throw new InvalidOperationException("Lizenz nicht aktiviert oder Dll nicht vorhanden");
                }

                // A zero handle means the file could not be loaded; it becomes an
                // OperationCanceledException, which the catch logs and rethrows.
                var fileHandle = _qp.LoadFromFile(imageFileName, "");
                if (fileHandle == 0)
                {
                    var message = $"FileHandle für {imageFileName} konnte nicht erstellt werden! Ggf. ist die Datei defekt!";
                    throw new OperationCanceledException(message);
                }

                var builder = new StringBuilder();
                var pageCount = _qp.PageCount();
                for (int page = 0; page < pageCount; page++)
                {
                    builder.AppendLine(string.Format("Page {0}/{1}:", page + 1, pageCount));

                    var imageListhandle = _qp.GetPageImageList(page);
                    var imageCount = _qp.GetImageListCount(imageListhandle);
                    builder.AppendLine(string.Format("{0} Images", imageCount));

                    for (int i = 1; i <= imageCount; i++)
                    {
                        var xPixels = _qp.GetImageListItemIntProperty(imageListhandle, i, 401);
                        var yPixels = _qp.GetImageListItemIntProperty(imageListhandle, i, 402);

                        var xDouble = _qp.GetImageListItemDblProperty(imageListhandle, i, 503);
                        var oDouble = _qp.GetImageListItemDblProperty(imageListhandle, i, 501);
                        var yDouble = _qp.GetImageListItemDblProperty(imageListhandle, i, 508);
                        var uDouble = _qp.GetImageListItemDblProperty(imageListhandle, i, 502);

                        var imageWidthSubstract = Math.Abs(xDouble - oDouble);
                        var imageHeightSubstract = Math.Abs(yDouble - uDouble);

                        // Resolution is the pixel count divided by the placed extent, times 72:
                        // 2480 pixels over an extent of 595.28 gives about 300.
                        var dpiX = ((double)xPixels / imageWidthSubstract) * 72;
                        var dpiY = ((double)yPixels / imageHeightSubstract) * 72;

                        var text = "DPIX=" + Math.Round(dpiX, 0) + " DPIY=" + Math.Round(dpiY);
                        _log.Info(text);
                        builder.AppendLine(text);
                    }
                }
                return builder.ToString();
            }
            catch (Exception e)
            {
                _log.Error(e.Message, e);
                throw;
            }
            finally
            {
                // Cleanup errors are only logged, so they cannot replace an exception already
                // propagating from the try block.
                try
                {
                    if (documentHandle != 0)
                    {
                        _qp.RemoveDocument(documentHandle);
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e.Message, e);
                }
            }
        }

        public void Recognize(string imageFileName, string ocrFileName, OcrRecognitionConfig config = null, string textFileName = null, Learning.Domain.Entities.Log.WriteLog writeLog = null, string companyOrganisationalUnit = null)
        {
            if (string.IsNullOrWhiteSpace(imageFileName)) throw new ArgumentNullException("imageFileName");
            if (string.IsNullOrWhiteSpace(ocrFileName)) throw new ArgumentNullException("ocrFileName");
            if (!File.Exists(imageFileName))
            {
                throw new FileNotFoundException(imageFileName);
            }

            // A name ending in tif or tiff makes the method return after a warning, and no OCR
            // file is written. The check is case-sensitive, so an upper-case extension goes on to
            // loading.
            if (imageFileName.EndsWith("tiff")|| imageFileName.EndsWith("tif"))
            {
                _log.WarnFormat("Tried to recognize {0} with QuickPDF!", imageFileName);
                return;
            }

            int documentHandle = 0;
            try
            {
                documentHandle = _qp.NewDocument();

                if (_qp.Unlocked() == 0)
                {
                    throw new InvalidOperationException("Lizenz nicht aktiviert oder Dll nicht vorhanden");
                }

                var fileHandle = _qp.LoadFromFile(imageFileName, "");
                if (fileHandle == 0)
                {
                    var message = $"FileHandle für {imageFileName} konnte nicht erstellt werden! Ggf. ist die Datei defekt!";
                    throw new OperationCanceledException(message);
                }

                // The writer is disposed before the File.Exists check further down, so the file is
                // closed when it is checked.
                using (var writer = new StreamWriter(ocrFileName))
                {
                    var stopWatchDocument = new Stopwatch();
                    stopWatchDocument.Start();

                    // With pageCount 5 and MaxPages 2, the loop reads pages 1 and 2; a null config
                    // gives -1 and reads all 5.
                    var maxPages = config != null ? config.MaxPages : -1;
                    var pageCount = _qp.PageCount();
                    var pdfExtractOptions = GetPdfExtractOptions();
                    var measurementUnits = GetMeasurementUnits();

                    TaskWithTimeout taskWithTimeout = new TaskWithTimeout();

                    // Metadata is only logged; a failure here is downgraded to a warning so
                    // recognition continues.
                    try
                    {
                     
                        var metaData = GetMetaData();
                        _log.InfoFormat("PDF-Info: " + string.Join(",", metaData));

                    }
                    catch (Exception e)
                    {
                        _log.Warn(e);
                    }

                    // May be null, in which case the checker skips no page.
                    IPageSkipChecker pageSkipChecker = GetPageSkipChecker(config);

                    int result;
                    int page = 1;
                    // Stops after the last page, or after page maxPages when a positive limit is
                    // set.
                    while (page <= pageCount && ((maxPages <= 0) || (page <= maxPages)))
                    {
                        Stopwatch stopWatchPage = new Stopwatch();
                        stopWatchPage.Start();

                        var skip = false;
                        // A skip requested by a handler happens before anything is written, so
                        // that page leaves no trace in the OCR file and raises no completion
                        // event.
                        OnPageStarted(page, imageFileName, pageCount, out skip);
                        if (skip)
                        {
                            page++;
                            continue;
                        }
                        // Failures of SetMeasurementUnits and SelectPage are only logged, and the
                        // page is processed regardless.
                        result = _qp.SetMeasurementUnits(measurementUnits);
                        if (result != 1)
                        {
                            _log.WarnFormat("SetMeasurementUnits fails: Units={0} Result={1}", measurementUnits, result);
                        }

                        result = _qp.SelectPage(page);
                        if (result != 1)
                        {
                            _log.WarnFormat("SelectPage fails: Page={0} Result={1}", page, result);
                        }

                        var pageRotation = _qp.PageRotation();
                        var pageWidth = _qp.PageWidth();
                        var pageHeight = _qp.PageHeight();
                        WritePageLine(writer, page, pageWidth, pageHeight, pageRotation);

                        // Unlike a handler skip, a checker skip comes after the header line, so
                        // the page keeps its header but gets no text and no completion event.
                        if (pageSkipChecker != null && pageSkipChecker.MustSkip(page, pageCount))
                        {
                            _log.InfoFormat("Skip Page: {0}/{1}", page, pageCount);
                            page++;
                            continue;
                        }

                        _log.InfoFormat("Start Page: {0}/{1}", page, pageCount);

                        // Without a debugger, extraction and writing run through TaskWithTimeout
                        // with the limit 15000; with one attached, they run directly on this
                        // thread.
                        if (!Debugger.IsAttached)
                        {
                            taskWithTimeout.RunAction(() =>
                            {
                                var textFromPage = _qp.GetPageText(pdfExtractOptions);
                                CleanupUnsupportedFonts(textFromPage);
                                writer.WriteLine(textFromPage);
                            }, 15000, true);
                        }
                        else
                        {
                            var textFromPage = _qp.GetPageText(pdfExtractOptions);
                            CleanupUnsupportedFonts(textFromPage);
                            writer.WriteLine(textFromPage);
                        }

                        stopWatchPage.Stop();
                        OnPageCompleted(page, imageFileName, pageCount, stopWatchPage.ElapsedMilliseconds);
                        page++;
                    }
                    _log.InfoFormat("Finished: {0}", ocrFileName);
                    writer.Flush();

                    stopWatchDocument.Stop();
                    // The reported page count is the full pageCount even when pages were skipped
                    // or cut off by maxPages.
                    OnDocumentRecognitionCompleted(imageFileName, pageCount, stopWatchDocument.ElapsedMilliseconds);
                }
                // Only logged: the method returns normally even when the output file is missing.
                if (!File.Exists(ocrFileName))
                {
                    _log.Fatal("File not created!");
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message, e);
                throw;
            }
            finally
            {
                try
                {
                    if (documentHandle != 0)
                    {
                        _qp.RemoveDocument(documentHandle);
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e.Message, e);
                }
            }
        }

        private static IPageSkipChecker GetPageSkipChecker(OcrRecognitionConfig config)
        {
            try
            {
                // TryGet yields null when no IPageSkipChecker can be resolved, which leaves every
                // page to be read; a null config passes -1 for both counts.
                IPageSkipChecker pageSkipChecker = AF.Common.IoC_Kernel.Kernel.Instance.TryGet<IPageSkipChecker>();
                if (pageSkipChecker != null)
                {
                    int pagesToUse = config?.CountOfTopPagesToUse ?? -1;
                    int bottomPagesToUse = config?.CountOfBottomPagesToUse ?? -1;
                    pageSkipChecker.Initialize(pagesToUse, bottomPagesToUse);
                }
                return pageSkipChecker;
            }
            catch (Exception e)
            {
                // Any resolution or initialization error is logged and treated as having no
                // checker, so recognition is not blocked.
                _log.Error(e);
                return null;
            }
        }

        private void CleanupUnsupportedFonts(string pageText)
        {
        }

        private static int GetMeasurementUnits()
        {
            const int measurementUnits = 2;
            return measurementUnits;
        }

        private static int GetPdfExtractOptions()
        {
            const int pdfExtractOptions = 4;
            return pdfExtractOptions;
        }

        /// <summary>
        /// Always reports success without doing anything, because the constructor has already
        /// unlocked the library.
        /// </summary>
        public bool InitializeEngine()
        {
            return true;
        }

        public event PageRecognitionStartedEventHandler PageRecognitionStarted;
        public event DocumentRecognitionCompletedEventHandler DocumentRecognitionCompleted;
        public event PageRecognitionCompletedEventHandler PageRecognitionCompleted;

        private void OnPageStarted(int page, string image, int pageCount, out bool skip)
        {
            skip = false;
            // Without subscribers, skip stays false; otherwise the SkipPage value left by the
            // handlers decides.
            if (PageRecognitionStarted != null)
            {
                var eventArgs = new PageRecognitionStartedEventArgs(page, image, pageCount);
                PageRecognitionStarted(this, eventArgs);

                skip = eventArgs.SkipPage;
            }
        }

        private void OnPageCompleted(int page, string image, int pageCount, long elapsedMilliseconds)
        {
            _log.DebugFormat("Page finished: {0} {1}/{2}Pages in {3}ms", image, page, pageCount, elapsedMilliseconds);
            if (PageRecognitionCompleted != null)
            {
                var eventArgs = new PageRecognitionCompletedEventArgs(page, image, pageCount, elapsedMilliseconds);
                PageRecognitionCompleted(this, eventArgs);
            }
        }

        private void OnDocumentRecognitionCompleted(string image, int pageCount, long elapsedMilliseconds)
        {
            _log.DebugFormat("Finished: {0} with {1} Pages {2}ms", image, pageCount, elapsedMilliseconds);
            if (DocumentRecognitionCompleted != null)
            {
                var eventArgs = new DocumentRecognitionCompletedEventArgs(image, pageCount, elapsedMilliseconds);
                DocumentRecognitionCompleted(this, eventArgs);
            }
        }

        public List<string> GetMetaData(string filename)
        {
            int documentHandle = 0;
            try
            {
                documentHandle = _qp.NewDocument();

                if (_qp.Unlocked() == 0)
                {
                    throw new InvalidOperationException("Lizenz nicht aktiviert oder Dll nicht vorhanden");
                }

                var fileHandle = _qp.LoadFromFile(filename, "");
                if (fileHandle == 0)
                {
                    var message = $"FileHandle für {filename} konnte nicht erstellt werden";
                    throw new OperationCanceledException(message);
                }
                
                // The parameterless GetMetaData takes no file and reads whatever the library
                // currently has loaded, so it must follow LoadFromFile.
                return GetMetaData();
            }
            catch (Exception e)
            {
                _log.Error(e.Message, e);
                throw;
            }
            finally
            {
                try
                {
                    _qp.RemoveDocument(documentHandle);
                }
                catch (Exception e)
                {
                    _log.Error(e.Message, e);
                }
            }
        }

        private List<string> GetMetaData()
        {
            List<string> result = new List<string>();
            // Queries information keys 0 to 8 and keeps only non-blank values, labelled by key: a
            // value "X" for key 2 becomes "K2=X".
            for (int i = 0; i < 9; i++)
            {
                var information = _qp.GetInformation(i);
                if (!string.IsNullOrWhiteSpace(information))
                {
                    result.Add($"K{i}={information}");
                }
            }
            return result;
        }

        public byte[] Recognize(byte[] image)
        {
            int documentHandle = 0;
            try
            {
                documentHandle = _qp.NewDocument();
                if (_qp.Unlocked() == 0)
                {
                    throw new InvalidOperationException("Lizenz nicht aktiviert oder Dll nicht vorhanden");
                }

                // The PDF is loaded from memory, with the same unlock and load checks as the file
                // overload.
                var fileHandle = _qp.LoadFromByteArray(image, "");
                if (fileHandle == 0)
                {
                    var message = $"FileHandle konnte nicht erstellt werden! Ggf. ist die Datei defekt!";
                    throw new OperationCanceledException(message);
                }

                byte[] result;
                // A StreamWriter on a MemoryStream writes UTF-8 without a byte order mark. ToArray
                // is taken after the writer is disposed, which still works on a closed
                // MemoryStream.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (StreamWriter writer = new StreamWriter(memoryStream))
                    {
                        var stopWatchDocument = new Stopwatch();
                        stopWatchDocument.Start();

                        // Fixed at -1, so the loop below reduces to reading every page from 1 to
                        // pageCount.
                        int maxPages = -1;
                        var pageCount = _qp.PageCount();
                        var pdfExtractOptions = GetPdfExtractOptions();
                        var measurementUnits = GetMeasurementUnits();

                        int result2 = 0;

                        var page = 1;
                        while (page < pageCount + 1 || ((maxPages > 0) && (page == maxPages)))
                        {
                            var stopWatchPage = new Stopwatch();
                            stopWatchPage.Start();

                            var skip = false;
                            // An empty image name is passed to the events because there is no
                            // file.
                            OnPageStarted(page, "", pageCount, out skip);
                            if (skip)
                            {
                                page++;
                                continue;
                            }

                            // Return codes are not checked here, and no skip checker or timeout
                            // applies in this overload.
                            result2 = _qp.SetMeasurementUnits(measurementUnits);
                            result2 = _qp.SelectPage(page);
                            var pageWidth = _qp.PageWidth();
                            var pageHeight = _qp.PageHeight();
                            var pageRotation = _qp.PageRotation();

                            WritePageLine(writer, page, pageWidth, pageHeight, pageRotation);

                            var textFromPage = _qp.GetPageText(pdfExtractOptions);
                            writer.WriteLine(textFromPage);

                            stopWatchPage.Stop();
                            OnPageCompleted(page, "", pageCount, stopWatchPage.ElapsedMilliseconds);
                            page++;
                        }
                        writer.Flush();

                        stopWatchDocument.Stop();
                        OnDocumentRecognitionCompleted("", pageCount, stopWatchDocument.ElapsedMilliseconds);
                    }
                    result = memoryStream.ToArray();
                }

                return result;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                try
                {
                    _qp.RemoveDocument(documentHandle);

                    // The library is released and a freshly unlocked one is assigned to _qp after
                    // every call, successful or not; a failure in this sequence is only logged as
                    // a warning.
                    _qp.ReleaseLibrary();
                    QuickPdfLibraryFactory quickPdfLibraryFactory = new QuickPdfLibraryFactory();
                    _qp = quickPdfLibraryFactory.CreateAndUnlock();
                }
                catch (Exception ex)
                {
                    _log.Warn(ex);
                }
            }
        }

        public void ReleaseEngine()
        {
            // Does not create a replacement library, unlike the end of Recognize(byte[]).
            _qp.ReleaseLibrary();
        }

        public void RecognizeRegions(string image, List<OcrItemQuick> itemsToRecognize, int page, List<string> languages, bool recheckAfterError, string fieldType)
        {
            // Region recognition is not offered by this recognizer.
            throw new NotSupportedException();
        }
    }
}
