/*
 * Handler signature taking the sender and a RequestThumbnailMoveEventArgs.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void RequestThumbnailMoveEventHandler(object sender, RequestThumbnailMoveEventArgs e);
}
