/*
 * Extracts PDF text page by page into a text file, and reads document information entries, through
 * an IQuickPdf obtained unlocked from QuickPdfLibraryFactory. Recognize validates its arguments,
 * returns early for names ending in tif or tiff, and loads the file into a new library document.
 * For each page not skipped it writes a header line with number and size, then the page text,
 * which is extracted inside TaskWithTimeout. Per-page and per-document completion events report
 * elapsed milliseconds. Recognize and GetMetaData both create a document, check the license, load
 * the file and remove the document in finally, all through the one shared _qp.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Tools;
using valreza.OcrRecognition.QuickPdf;

namespace valreza.OcrRecognition.QuickPdf
{
    public class QuickPdfRecognizerV9 : IOcrRecognition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(QuickPdfRecognizerV9));
        /// <summary>
        /// Created once in the constructor and used by every call on this instance, so the current
        /// document and selected page are shared state between calls.
        /// </summary>
        private readonly IQuickPdf _qp;




        #region IOcrRecognition Members

        public OcrType OcrType
        {
            get { return _ocrType; }
            set { _ocrType = value; }
        }

        private OcrType _ocrType = OcrType.Pdf;

        public QuickPdfRecognizerV9()
        {
            _qp = new QuickPdfLibraryFactory().CreateAndUnlock();
        }

        
        public void Recognize(string imageFileName, string ocrFileName, OcrRecognitionConfig config = null,
                              string textFileName = null)
        {
            #region Imagepath validation

            // A blank or whitespace-only name throws ArgumentNullException just as null does.
            if (String.IsNullOrWhiteSpace(imageFileName)) throw new ArgumentNullException("imageFileName");
            if (String.IsNullOrWhiteSpace(ocrFileName)) throw new ArgumentNullException("ocrFileName");
            if (!File.Exists(imageFileName))
            {
                throw new FileNotFoundException(imageFileName);
            }
            #endregion

            // This test runs after the existence check, so a missing .tif still throws
            // FileNotFoundException; the comparison is case-sensitive, so "scan.TIF" does not
            // match and goes on to QuickPDF; on a match no output file is written.
            if (imageFileName.EndsWith("tiff") || imageFileName.EndsWith("tif"))
            {
                _log.WarnFormat("Tried to recognize {0} with QuickPDF!", imageFileName);
                return;
            }
            // 0 means no document was created, which finally relies on to skip RemoveDocument.
            int hEDoc = 0;
            try
            {
                hEDoc = _qp.NewDocument();
                if (_qp.Unlocked() == 0)
                {
                    throw new InvalidOperationException("Lizenz nicht aktiviert oder Dll nicht vorhanden");
                }
                var resultLoadFile = _qp.LoadFromFile(imageFileName, "");
                // A load result of 0 is treated as failure and ends the call before the output
                // file is opened.
                if (resultLoadFile == 0)
                {
                    var message = string.Format("FileHandle für {0} konnte nicht erstellt werden! Ggf. ist die Datei defekt!",
                        imageFileName);
                    throw new OperationCanceledException(message);
                }   
                // This writer creates the output file or overwrites an existing one.
                using (StreamWriter w = new StreamWriter(ocrFileName))
                {
                    var sw = new Stopwatch(); sw.Start();
                    // With config null or MaxPages <= 0 every page is read; pcount 5 and MaxPages
                    // 2 gives pages 1 and 2.
                    int maxP = config != null ? config.MaxPages : -1;
                    int pcount = _qp.PageCount();
                    // Both settings are read once and reused unchanged for every page.
                    var extractOptions = GetPdfExtractOptions();
                    var measurementUnits = GetMeasurementUnits();

                    // im Fehlerfall Endlosschleife beim von fehlerhaften Dateien wurde mit den Taks versucht  abzufangen 
                    var timeoutTask = new TaskWithTimeout();
                    for (int pageNr = 1; pageNr <= pcount && (maxP <= 0 || pageNr <= maxP); pageNr++)
                    {
                        var swPage = new Stopwatch(); swPage.Start();
                        bool skip = false;
                        // A skipped page gets no header, no text and no PageRecognitionCompleted
                        // event.
                        OnPageStarted(pageNr, imageFileName, pcount, out skip);
                        if (skip) continue;
                        int resultMeasurementUnits = _qp.SetMeasurementUnits(measurementUnits);
                        int resultSelectedPage =_qp.SelectPage(pageNr);
                        var pageWidth = _qp.PageWidth();
                        var pageHeight =_qp.PageHeight();
                        // The header is written before the timed extraction, so it is in the file
                        // regardless of what the extraction yields.
                        string sText =
                            String.Format(
                                "> VALREZA Quick PDF Page:" + pageNr + " WIDTH:" + pageWidth + " HEIGHT:" + pageHeight);
                        w.WriteLine(sText);
                        _log.InfoFormat("Start: {0}/{1}", pageNr, pcount);

                        // The action writes to w itself, so the page text lands right after that
                        // page's header; the limit and flag are passed as 15*1000 and true.
                        timeoutTask.RunAction(() =>
                            {
                                String sTextRecognized = _qp.GetPageText(extractOptions);
                                w.WriteLine(sTextRecognized);
                            }, 15*1000, true);
                        // The page time runs from before the start event to after the timed
                        // extraction, so it includes handler time.
                        swPage.Stop();
                        // The page count passed on is pcount, the real number of pages.
                        OnPageCompleted(pageNr, imageFileName, pcount, swPage.ElapsedMilliseconds);
                    }
                    _log.InfoFormat("Finished: {0}", ocrFileName);
                    w.Flush();
                    sw.Stop();
                    // This is raised inside the using block, before the writer is closed, and it
                    // gets pcount as the page count.
                    OnDocumentRecognitionCompleted(imageFileName, pcount, sw.ElapsedMilliseconds);
                }
                // Checked after the using block has closed the writer.
                if (!File.Exists(ocrFileName))
                {
                    _log.Fatal("File not created!");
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
                    // Skips removal when NewDocument was never reached.
                    if (hEDoc != 0)
                    {
                        _qp.RemoveDocument(hEDoc);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns the fixed unit setting passed to SetMeasurementUnits for each page.
        /// </summary>
        private static int GetMeasurementUnits()
        {
            int measurementUnits = 2;
            return measurementUnits;
        }

        /// <summary>
        /// Returns the fixed option value passed to GetPageText for each page.
        /// </summary>
        private static int GetPdfExtractOptions()
        {
            int extactOptions = 4;
            return extactOptions;
        }

        public void Recognize(string imageFileName, string ocrFileName, bool appendToExistingOcrFile)
        {
            throw new NotSupportedException();
        }


        public void InitializeEngine()
        {
        }

        public event PageRecognitionStartedEventHandler PageRecognitionStarted;
        public event DocumentRecognitionCompletedEventHandler DocumentRecognitionCompleted;
        public event PageRecognitionCompletedEventHandler PageRecognitionCompleted;


        private void OnPageStarted(Int32 page, string image, Int32 pageCount, out bool skip)
        {
            skip = false;
            if (null == PageRecognitionStarted) return;
            var args = new PageRecognitionStartedEventArgs(page, image, pageCount);
            PageRecognitionStarted(this, args);
            skip = args.SkipPage;
        }

        private void OnPageCompleted(int page, string image, Int32 pageCount, long elapsedMilliseconds)
        {
            _log.DebugFormat("Page finished: {0} {1}/{2}Pages in {3}ms", image, page, pageCount, elapsedMilliseconds);
            // The handler is copied to a local before the null check, so an unsubscribe between
            // check and call cannot lead to a null invocation; the debug log is written even
            // without subscribers.
            var h = PageRecognitionCompleted;
            if (null == h) return;
            h(this, new PageRecognitionCompletedEventArgs(page, image, pageCount, elapsedMilliseconds));
        }

        private void OnDocumentRecognitionCompleted(string image, Int32 pageCount, long elapsedMilliseconds)
        {
            _log.DebugFormat("Finished: {0} with {1} Pages {2}ms", image, pageCount, elapsedMilliseconds);
            // Same local copy as OnPageCompleted; the page count received here is the document's
            // full count, not the number of pages processed.
            var h = DocumentRecognitionCompleted;
            if (null == h) return;
            h(this, new DocumentRecognitionCompletedEventArgs(image, pageCount, elapsedMilliseconds));
        }

        public void Recognize(string image)
        {
            // Uses the default null config, so all pages are read.
            Recognize(image, image.GetNewFileName("xml"));
        }

        #endregion



        /// <summary>
        /// On success this returns the GetInformation results for indexes 0 to 8 in index order,
        /// nine entries in all; a license or load failure throws instead.
        /// </summary>
        public List<string> GetMetaData(string filename)
        {
            var res = new List<string>();

            int hEDoc = 0;
            try
            {
                hEDoc = _qp.NewDocument();
                if (_qp.Unlocked() == 0)
                {
                    throw new InvalidOperationException("Lizenz nicht aktiviert oder Dll nicht vorhanden");
                }
                int resultLoadFile = _qp.LoadFromFile(filename, "");
                if (resultLoadFile == 0)
                {
                    var message = string.Format("FileHandle für {0} konnte nicht erstellt werden",
                        filename);
                    throw new OperationCanceledException(message);
                }

                for (int i = 0; i < 9; i++)
                {
                    var data = _qp.GetInformation(i);
                    res.Add(data);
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
                    // Failures here are only logged, so they never hide an exception from the try
                    // block.
                    _qp.RemoveDocument(hEDoc);
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            }
            // Reached only when no exception was thrown.
            return res;
        }
    }
}
