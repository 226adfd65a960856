/*
 * Turns HTML bytes into PDF bytes with GdPicture's document converter, which renders through a
 * headless Chrome shell found under the current working directory. Page size is fixed to A4 with
 * print media emulation, and margins come only from an optional HtmlToPdfConverterConfiguration.
 * Empty input and any non-OK status end in an exception instead of a result.
 */
using valreza.AF.Common.Logging;
using GdPicture14;
using System;
using System.IO;
using System.Text;

namespace valreza.ElectronicDataInterchange
{
    public class HtmlToPdfConverter
    {
        /// <summary>
        /// One logger shared by every instance; it records the input size and a short HTML preview
        /// at debug level.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(HtmlToPdfConverter));

        public byte[] ConvertHtmlToPdf(byte[] htmlFileContent, HtmlToPdfConverterConfiguration configuration = null)
        {
            _log.Debug($"Converting HTML to PDF. Input size: {htmlFileContent?.Length ?? 0} bytes");

            // Null and zero-length input are rejected here, before any browser setup.
            if (htmlFileContent == null || htmlFileContent.Length == 0)
            {
                throw new ArgumentException("HTML content is empty");
            }

            // Log first 100 chars of HTML for debugging
            string htmlPreview = Encoding.UTF8.GetString(htmlFileContent);
            // Caps the preview at 100 characters, so a 40-character page is logged whole.
            _log.Debug("HTML preview: " + htmlPreview.Substring(0, Math.Min(100, htmlPreview.Length)));

            // The browser path is set before every conversion, so the converter created below
            // knows which Chrome to launch.
            var chromePath = GdPictureDocumentUtilities.FetchLatestChromeHeadlessShell(Environment.CurrentDirectory);
            GdPictureDocumentUtilities.SetWebBrowserPath(chromePath);

            using (var converter = new GdPictureDocumentConverter())
            {
                // Headless Chrome arguments for CI/containerized environments
                converter.HTMLDefaultBrowserStartupArguments = new[]
                {
                    "--disable-gpu",                // No GPU acceleration
                    "--use-gl=swiftshader",         // Software-based GL implementation
                    "--disable-software-rasterizer", // Disable software rasterizer
                    "--disable-dev-shm-usage"       // Avoid shared memory issues in containers
                };

                // Configure HTML to PDF conversion settings
                converter.HtmlPageHeight = 842;  // A4 height  (Letter height:  11in - 279.4mm - 1056px)
                // Values are points (1/72 inch): 842/72 ≈ 11.69 in and 595/72 ≈ 8.26 in, which is
                // A4.
                converter.HtmlPageWidth = 595;   // A4 width   (Letter width: 8.5in - 215.9mm - 816px)
                converter.HtmlPreferOnePage = false;
                converter.HtmlEmulationType = GdPicture14.EmulationMedia.Print;

                // Without a configuration, the converter's own default margins stay in place.
                if (configuration != null)
                {
                    converter.HtmlPageMarginBottom = configuration.HtmlPageMarginBottom;
                    converter.HtmlPageMarginTop = configuration.HtmlPageMarginTop;
                    converter.HtmlPageMarginLeft = configuration.HtmlPageMarginLeft;
                    converter.HtmlPageMarginRight = configuration.HtmlPageMarginRight;
                }

                using (var inputStream = new MemoryStream(htmlFileContent))
                using (var outputStream = new MemoryStream())
                {
                    // Perform HTML to PDF conversion
                    GdPictureStatus status = converter.ConvertToPDF(
                        inputStream,
                        DocumentFormat.DocumentFormatHTML,
                        outputStream,
                        (PdfConformance)17
                    );

                    if (status != GdPictureStatus.OK)
                    {
                        throw new OperationCanceledException("GdPictureStatus: " + status.ToString());
                    }

                    // ToArray copies the buffered PDF out before the using blocks dispose both
                    // streams.
                    return outputStream.ToArray();
                }
            }
        }
    }
}
