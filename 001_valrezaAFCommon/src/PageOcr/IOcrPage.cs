using System.Collections.Generic;
using System.Drawing;

namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// One recognized page; SizeX and SizeY are kept apart from ImageWidth and ImageHeight, so do
    /// not treat them as the same values.
    /// </summary>
    public interface IOcrPage
    {
        List<Rectangle> PictureZones { get; set; }

        string XmlFile { get; }

        int SizeY { get; }

        int SizeX { get; }

        int ImageHeight { get; }

        int DpiY { get; }

        int DpiX { get; }

        int ImageWidth { get; }

        int Page { get; }

        int Orientation { get; }

        IEnumerable<IOcrItem> Words { get; }

        IEnumerable<IOcrLine> OcrLines { get; }

        /// <summary>
        /// Fragt die OCR- Worte ab
        /// </summary>
        /// <param name="point">Punkt, der mit der max- Breite aufgeblasen wurde (in Pixeln)</param>
        /// <returns></returns>
        IOcrItem GetItemAtScaledPoint(Point point);

        /// <summary>
        /// Back reference to the collection holding this page.
        /// </summary>
        IOcrPageCollection Parent { get; }

        string FullText { get; }
    }
}
