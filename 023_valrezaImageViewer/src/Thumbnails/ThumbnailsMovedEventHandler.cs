/*
 * Handler signature taking the sender and a ThumbnailsMovedEventArgs.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void ThumbnailsMovedEventHandler(object sender, ThumbnailsMovedEventArgs e);
}
