/*
 * Event data naming two image pages, an origin and a destination, for a requested thumbnail move;
 * both remain settable.
 */
namespace valreza.ImageViewer.Thumbnails
{
    public class RequestThumbnailMoveEventArgs : System.EventArgs
    {
        public Entities.ImagePage Origin { get; set; }
        public Entities.ImagePage Destination { get; set; }

        public RequestThumbnailMoveEventArgs(Entities.ImagePage origin, Entities.ImagePage destination)
        {
            Origin = origin;
            Destination = destination;
        }
    }
}
