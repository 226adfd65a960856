/*
 * Event data holding one image page, which can be replaced through its setter.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public class PageSelectedEventArgs : System.EventArgs
    {
        public Entities.ImagePage ImagePage { get; set; }

        public PageSelectedEventArgs(Entities.ImagePage page)
        {
            ImagePage = page;
        }
    }
}
