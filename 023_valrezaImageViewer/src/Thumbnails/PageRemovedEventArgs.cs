/*
 * Event data holding one image page, which can be replaced through its setter.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public class PageRemovedEventArgs : System.EventArgs
    {
        public Entities.ImagePage ImagePage { get; set; }

        public PageRemovedEventArgs(Entities.ImagePage page)
        {
            ImagePage = page;
        }
    }
}
