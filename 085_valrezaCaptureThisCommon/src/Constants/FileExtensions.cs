/*
 * Collects file extensions as constants, all written without a leading dot except DotPdfExtension.
 */
namespace valreza.CaptureThis.Common.Constants
{
    /// <summary>
    /// The file extensions.
    /// </summary>
    public static class FileExtensions
    {
        /// <summary>
        /// This is the only mixed-case value here, so a case-sensitive comparison against it fails
        /// for the same extension in another case.
        /// </summary>
        public const string OCRExtension = "ocrXml";
        public const string OCRExtension2 = "ocr";
        public const string XmlExtension = "xml";
        public const string WelvorioExtension = "welvorio";
        public const string ZipExtension = "zip";
        public const string EmlExtension = "eml";
        public const string CsvExtension = "csv";
        public const string ReplyExtension = "reply";
        public const string PdfExtension = "pdf";
        /// <summary>
        /// Carries the dot, so it can be appended to a file name directly, unlike PdfExtension.
        /// </summary>
        public const string DotPdfExtension = ".pdf";
        /// <summary>
        /// TIFF files may end in four or three letters, so both forms are kept.
        /// </summary>
        public const string TiffExtension = "tiff";
        public const string TifExtension = "tif";
        public const string PngExtension = "png";
        public const string HtmlExtension = "html";
        public const string TxtExtension = "txt";
    }
}
