/*
 * Windows Forms helpers: one empties a control collection, either disposing or just detaching each
 * child; the other redraws an image into a new bitmap of an exact size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace valreza.ImageViewer.Thumbnails
{
    public static class ExtensionMethods
    {
        public static void Clear(this Control.ControlCollection controls, bool dispose)
        {
            // Walks from the last index down so each removal, which shifts later items left, never
            // skips a child.
            for (int c = controls.Count - 1; c >= 0; c--)
            {
                if (dispose) controls[c].Dispose(); else controls.RemoveAt(c);
            }
        }

        public static Image GetNiceThumbnailImage(this Image image, int width, int height)
        {
            var b = new Bitmap(width, height);
            using (var g = Graphics.FromImage(b))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Stretches the whole source into the target rectangle without keeping aspect
                // ratio, so 800x600 drawn at 100x100 is distorted; the caller owns the returned
                // bitmap.
                g.DrawImage(image, new Rectangle(0, 0, width, height));
            }
            return b;
        }
    }
}
