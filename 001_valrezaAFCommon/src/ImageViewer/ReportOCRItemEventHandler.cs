/*
 * Signature for handlers of the viewer's ReportItems event.
 */
namespace valreza.AF.Common.ImageViewer
{
    public delegate void ReportOCRItemEventHandler(object sender, ReportOcrItemEventArgs e);
}
