/*
 * Lets a control get and set the ImagePage it shows.
 */
using valreza.ImageViewer.Entities;

namespace valreza.ImageViewer.Thumbnails
{
    public interface IThumbnailControl
    {
        ImagePage ThumbnailPage { get; set; }
    }
}
