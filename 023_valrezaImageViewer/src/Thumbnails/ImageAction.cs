/*
 * Callback that receives the sender, an ImagePage and a configuration string.
 */
using valreza.ImageViewer.Entities;

namespace valreza.ImageViewer.Thumbnails
{
    public delegate void ImageAction(object sender, ImagePage page, string config);
}
