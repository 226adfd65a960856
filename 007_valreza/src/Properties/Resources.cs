using System.Drawing;

namespace valreza.BarcodeRecognizer.Properties
{
    /// <summary>
    /// Images of the settings screens. The standard separator sheet (FourDirections) is a blank A4 placeholder at 100 dpi.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap FourDirections
        {
            get { return new Bitmap(827, 1169); }
        }
    }
}
