/*
 * Event data holding one image page, which can be replaced through its setter.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public class PageAddedEventArgs : System.EventArgs
    {
        public Entities.ImagePage ImagePage { get; set; }

        public PageAddedEventArgs(Entities.ImagePage page)
        {
            ImagePage = page;
        }
    }
}
