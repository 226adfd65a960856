/*
 * Signature for handlers of the viewer's LoadedImage event.
 */
namespace valreza.AF.Common.ImageViewer
{
    public delegate void LoadedImageEventHandler(object sender, LoadedImageEventArgs e);
}
