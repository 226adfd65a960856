/*
 * Event data carrying a Thumbnail and an image page as two independent properties; the constructor
 * does not check that they belong together.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public class ThumbnailSelectedEventArgs : System.EventArgs
    {
        public Thumbnail Thumbnail { get; set; }
        public Entities.ImagePage ThumbnailPage { get; set; }

        public ThumbnailSelectedEventArgs(Thumbnail thumbnail, Entities.ImagePage page)
        {
            this.Thumbnail = thumbnail;
            ThumbnailPage = page;
        }
    }
}
