/*
 * Wraps GdPicture calls for PDF files: in-place normalization behind a named mutex, PDF/A
 * detection and conformance naming from a path, an openability test on raw bytes, and status
 * logging. The path-based checks first detect the document format and then load the file. They
 * return null whenever the file is not a PDF or cannot be loaded, so null means "unknown" rather
 * than false.
 */
using System;
using System.Diagnostics;
using System.IO;
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.Imaging.PDF;
using GdPicture14;

namespace valreza.Imaging.Tools
{
    /// <summary>
    /// Helper functions to deal with the GDPicture API
    /// </summary>
    public class GdPictureHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GdPictureHelper));

        
        /// <summary>
        /// Normalizes a PDF file in place.
        /// </summary>
        public void Normalize(string filePath)
        {
            // The extension test is case-insensitive through ToUpper; any other file returns
            // without being touched or logged.
            if (!filePath.ToUpper().EndsWith(".PDF"))
            {
                return;
            }
            try
            {
                // The mutex name is fixed, so every Normalize call contends for the same lock
                // regardless of which file it handles.
                using (MutexTaskLock mutex = new MutexTaskLock($"valreza.NormalizePagesWithGDPicture"))
                {
                    mutex.TrySetLock(10000, 10, true);
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    // Source and target are the same path, so the normalized output replaces the
                    // original file.
                    PdfNormalizer.Normalize(filePath, filePath);
                    sw.Stop();
                    _log.DebugFormat("Normalize {0} in {1}ms", filePath, sw.ElapsedMilliseconds);
                }
            }
            catch (Exception ex)
            {
                // Any exception from locking or normalizing is logged and swallowed, so the caller
                // cannot tell whether the file was changed.
                _log.Error(ex);
            }
        }

        public static bool? IsPDFA(string filePath)
        {
            var docFormat = GdPictureDocumentUtilities.GetDocumentFormat(filePath);
            if (docFormat == DocumentFormat.DocumentFormatPDF)
            {
                using (var pdfDoc = new GdPicturePDF())
                {
                    var loadFromFileStat = pdfDoc.LoadFromFile(filePath, false);
                    if (loadFromFileStat == GdPictureStatus.OK)
                    {
                        var pdfAConform = pdfDoc.GetPDFAConformance();
                        // The level is mapped through IsPDFA: PDFA_2B gives true,
                        // PDFA_2B_Responsibility_Process or UnknownPDF gives false, and levels not
                        // listed there give null.
                        return pdfAConform.IsPDFA();
                    }
                }
            }

            return null;
        }

        public static string GetPDFConformance(string filePath)
        {
            var docFormat = GdPictureDocumentUtilities.GetDocumentFormat(filePath);
            if (docFormat == DocumentFormat.DocumentFormatPDF)
            {
                using (var pdfDoc = new GdPicturePDF())
                {
                    var loadFromFileStat = pdfDoc.LoadFromFile(filePath, false);
                    if (loadFromFileStat == GdPictureStatus.OK)
                    {
                        var conformance = pdfDoc.GetPDFAConformance();
                        // Result will be the name of the conformance level
                        return conformance.ToString();
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Gets a value indicating whether the specified PDF file can be opened.
        /// </summary>
        /// <param name="pdfBytes">The PDF file bytes.</param>
        /// <returns>Whether the PDF can be opened.</returns>
        public static bool CanOpenPdf(byte[] pdfBytes)
        {
            using (var memoryStream = new MemoryStream(pdfBytes))
            using (GdPicturePDF pdf = new GdPicturePDF())
            {
                var status = pdf.LoadFromStream(memoryStream, false);
                // Only the load status is checked; a null array makes the MemoryStream constructor
                // throw instead of returning false.
                return status == GdPictureStatus.OK;
            }
        }

        public static void CheckStatus(string action, GdPictureStatus gdPictureStatus)
        {
            // OK is logged as info, GenericError as error, and every other status as a warning.
            if (gdPictureStatus == GdPictureStatus.OK)
                _log.InfoFormat("{0}: {1}", action, gdPictureStatus);
            else if (gdPictureStatus == GdPictureStatus.GenericError)
                _log.ErrorFormat("{0}: {1}", action, gdPictureStatus);
            else
                _log.WarnFormat("{0}: {1}", action, gdPictureStatus);
        }
        
    }
}
