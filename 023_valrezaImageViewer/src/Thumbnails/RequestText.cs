/*
 * Callback that returns text for a page, action configuration and thumbnail.
 */
using valreza.ImageViewer.Entities;

namespace valreza.ImageViewer.Thumbnails
{
    public delegate string RequestText(ImagePage page, ActionConfiguration config, Thumbnail thumbnail);
}
