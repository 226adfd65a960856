/*
 * Classifies OCR engine types by the coordinate unit of their results, and builds a result-file
 * extension from the enum name.
 */
namespace valreza.AF.Common.PageOcr
{
    public static class OcrTypeExtension
    {
        public static bool IsInTwips(this OcrType ocrType)
        {
            return ocrType == OcrType.Nuance ||
                ocrType == OcrType.QuickPdf ||
                ocrType == OcrType.OmniPage ||
                ocrType == OcrType.InternalOcrFormat ||
                ocrType == OcrType.Unknown;
        }
        /// <summary>
        /// The extension of an engine's result file, e.g. ".nuance" for Nuance.
        /// </summary>
        public static string GetExtension(this OcrType ocrType)
        {
            return "." + ocrType.ToString().ToLowerInvariant();
        }
        public static bool IsInPixel(this OcrType ocrType)
        {
            // Any type not listed in IsInTwips counts as pixel-based.
            return !IsInTwips(ocrType);
        }
    }
}
