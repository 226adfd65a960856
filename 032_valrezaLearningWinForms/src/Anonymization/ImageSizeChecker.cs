using System.Drawing;

namespace valreza.Learning.WinForms.Anonymization
{
    /// <summary>
    /// Decides which picture zones of an OCR page count as images to anonymise: a zone narrower or
    /// lower than a twentieth of the page is too small (a logo dot, a line, a stamp fragment).
    /// </summary>
    public class ImageSizeChecker
    {
        public const int MinimumPartsOfPage = 20;

        public bool ImageTooSmall(Rectangle zone, int pageSizeX, int pageSizeY)
        {
            return zone.Width * MinimumPartsOfPage < pageSizeX || zone.Height * MinimumPartsOfPage < pageSizeY;
        }
    }
}
