using System.Drawing;

namespace valreza.ImageViewer.Properties
{
    /// <summary>
    /// Images of the thumbnails: the validity marks and the white page shown until a thumbnail is drawn, as blank placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap _1291824208_check
        {
            get { return new Bitmap(24, 24); }
        }

        internal static Bitmap _109_AllAnnotations_Error_24x24_72
        {
            get { return new Bitmap(24, 24); }
        }

        internal static Bitmap thumbnail_white
        {
            get { return new Bitmap(250, 350); }
        }
    }
}
