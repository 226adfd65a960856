/*
 * Handler signature taking the sender and a DocumentRemovedEventArgs.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void OnDocumentRemovedEventHandler(object sender, DocumentRemovedEventArgs e);
}
