using GdPicture14;

namespace valreza.Imaging.Tools
{
    /// <summary>
    /// Hilfsklasse für GdPicture.
    /// </summary>
    public static class GdPictureExtensions
    {
        /// <summary>
        /// Gibt an ob einer der PDFA unterstützt wird oder nicht.
        /// </summary>
        /// <param name="pdfConformance">PDF Konformität.</param>
        /// <returns>
        /// <c>true</c> falls PDFA; <c>false</c> falls ein PDF aber kein PDFA; <c>null</c> falls kein PDF.
        /// </returns>
        /// <remarks>
        /// Die nicht unterstützten Versionen sind 9, 10, 11
        /// </remarks>
        public static bool? IsPDFA(this PdfConformance pdfConformance)
        {
            // Any conformance value not listed here falls to default and yields null, so new enum
            // members must be added explicitly to be classified.
            switch (pdfConformance)
            {
                case PdfConformance.PDFA_1:
                case PdfConformance.PDFA_1A:
                case PdfConformance.PDFA_1B:
                case PdfConformance.PDFA_2U:
                case PdfConformance.PDFA_2A:
                case PdfConformance.PDFA_2B:
                case PdfConformance.PDFA_3B:
                case PdfConformance.PDFA_3U:
                    return true;
                // UnknownPDF means the file is a PDF without PDF/A conformance, so it counts as
                // false rather than null.
                case PdfConformance.UnknownPDF:
                // The Responsibility variants of 2A, 2B and 2U are deliberately treated as not
                // PDF/A, unlike their plain counterparts above.
                case PdfConformance.PDFA_2A_Responsibility_Process:
                case PdfConformance.PDFA_2A_Responsibility_Provider:
                case PdfConformance.PDFA_2A_Responsibility_Recipient:
                case PdfConformance.PDFA_2B_Responsibility_Process:
                case PdfConformance.PDFA_2B_Responsibility_Provider:
                case PdfConformance.PDFA_2B_Responsibility_Recipient:
                case PdfConformance.PDFA_2U_Responsibility_Process:
                case PdfConformance.PDFA_2U_Responsibility_Provider:
                case PdfConformance.PDFA_2U_Responsibility_Recipient:
                    return false;
                default:
                    return null;
            }
        }
    }
}
