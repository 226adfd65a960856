/*
 * Handler signature taking the sender and a DocumentSelectedEventArgs.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void DocumentSelectedEventHandler(object sender, DocumentSelectedEventArgs e);
}
