/*
 * Signature for handlers of the image viewer's ClosedImage event.
 */
namespace valreza.AF.Common.ImageViewer
{
    public delegate void ClosedImageEventHandler(object sender, ClosedImageEventArgs e);
}
