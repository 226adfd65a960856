/*
 * Extracts the text of a PDF page by page into a text file through the QuickPDF library loaded
 * from a named DLL. The constructor unlocks the library and throws if that fails, so an instance
 * exists only once unlocking has succeeded. Recognize creates a library document and loads the
 * file. For every page that a PageRecognitionStarted handler does not skip, it writes a header
 * line with page number and size, followed by the page text. The document is removed in finally,
 * and the calls between load and remove rely on the page the library currently has selected.
 */
using System;
using System.IO;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.OcrRecognition.QuickPdf.QuickPDFDLL0726;

namespace valreza.OcrRecognition.QuickPdf
{
    [Obsolete("Use QuickPdfRecognizerV9")]
    public class QuickPdfRecognizerV7 : IOcrRecognition
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(QuickPdfRecognizerV7));
        /// <summary>
        /// One library wrapper per recognizer; NewDocument's handle is used only for
        /// RemoveDocument, while the other calls act on the library's current document.
        /// </summary>
        private readonly PDFLibrary qp = new PDFLibrary("QuickPDFDLL0726.dll");



        #region IOcrRecognition Members

        public OcrType OcrType
        {
            get { return _ocrType; }
            set { _ocrType = value; }
        }

        private OcrType _ocrType = OcrType.Pdf;

        public QuickPdfRecognizerV7()
        {
            int u = qp.UnlockKey(@"YOUR_QUICKPDF_LICENSE_KEY");
            // Any result other than 1 aborts construction with OperationCanceledException.
            if (u != 1) //  1 = success
            {
                throw new OperationCanceledException("Can not unlock PDF Library!");
            }
        }

        public void Recognize(string filename, string destinationName, OcrRecognitionConfig config = null,
                              string textFileName = null)
        {
            int hEDoc = 0;
            try
            {
                hEDoc = qp.NewDocument();
                if (qp.Unlocked() == 0)
                {
                    throw new InvalidOperationException("Lizenz nicht aktiviert");
                }
                qp.LoadFromFile(filename);

                // A null config gives -1, and any value <= 0 means no page limit; MaxPages 3 on a
                // 10-page file processes pages 1 to 3.
                int maxP = config != null ? config.MaxPages : -1;
                using (var w = new StreamWriter(destinationName))
                {
                    int pcount = qp.PageCount();
                    // Pages are 1-based, so p runs from 1 to pcount inclusive.
                    for (int p = 1; p < pcount + 1 && (maxP <= 0 || p <= maxP); p++)
                    {
                        bool skip = false;
                        // A skipped page gets no header line and no text.
                        OnPageStarted(p, filename, pcount, out skip);
                        if (skip) continue;
                        // Units are set before SelectPage on every page, so the width and height
                        // in the header use that setting.
                        qp.SetMeasurementUnits(2);
                        qp.SelectPage(p);
                        String sText = qp.GetPageText(4);
                        w.WriteLine("> VALREZA Quick PDF Page:" + p + " WIDTH:" + qp.PageWidth() + " HEIGHT:" + qp.PageHeight());
                        w.WriteLine(sText);
                    }
                    w.Flush();
                }
                if (!File.Exists(destinationName))
                {
                    _log.Fatal("File not created!");
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message, ex);
                // The error is logged and rethrown with its stack intact, and finally still
                // removes the document.
                throw;
            }
            finally
            {
                try
                {
                    // Failures here are only logged, so they never replace an exception already
                    // thrown from the try block.
                    qp.RemoveDocument(hEDoc);
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                }
            }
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

        public void Recognize(string image)
        {
            // The output path comes from GetNewFileName with "xml", and the config is null, so
            // there is no page limit.
            Recognize(image, image.GetNewFileName("xml"));
        }

        #endregion
    }
}
