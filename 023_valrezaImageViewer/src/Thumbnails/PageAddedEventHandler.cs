/*
 * Handler signature taking the sender and a PageAddedEventArgs.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void PageAddedEventHandler(object sender, PageAddedEventArgs e);
}
