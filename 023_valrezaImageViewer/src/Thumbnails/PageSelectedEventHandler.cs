/*
 * Handler signature taking the sender and a PageSelectedEventArgs.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public delegate void PageSelectedEventHandler(object sender, PageSelectedEventArgs e);
}
