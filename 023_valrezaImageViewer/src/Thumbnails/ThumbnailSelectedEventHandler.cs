/*
 * Handler signature taking the sender and a ThumbnailSelectedEventArgs.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void ThumbnailSelectedEventHandler(object sender, ThumbnailSelectedEventArgs e);
}
