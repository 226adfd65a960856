/*
 * Handler signature taking the sender and a PageRemovedEventArgs.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void PageRemovedEventHandler(object sender, PageRemovedEventArgs e);
}
