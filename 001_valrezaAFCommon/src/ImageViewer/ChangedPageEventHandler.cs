/*
 * Signature for handlers of the image viewer's ChangedPage event.
 */
namespace valreza.AF.Common.ImageViewer
{
    public delegate void ChangedPageEventHandler(object sender, ChangedPageEventArgs e);
}
