/*
 * Handler signature taking the sender and a DocumentAddedEventArgs.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void DocumentAddedEventHandler(object sender, DocumentAddedEventArgs e);
}
