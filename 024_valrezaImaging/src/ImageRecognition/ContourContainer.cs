using System.Collections.Generic;
using System.Drawing;

namespace valreza.Imaging.ImageRecognition
{
    /// <summary>
    /// The four-cornered regions found on a page.
    /// </summary>
    public class ContourContainer : List<Contour>
    {
    }

    /// <summary>
    /// One region to hide: its corner points and the variant that found it.
    /// </summary>
    public class Contour
    {
        public Contour(string name)
        {
            Name = name;
            Points = new List<Point>();
        }

        public string Name { get; set; }
        public List<Point> Points { get; private set; }
        public ContourRecognitionVariant RecognitionVariant { get; set; }
    }

    /// <summary>
    /// Edge thresholds (Obergrenze, Untergrenze), the smallest area in pixels and the shape limits of a region.
    /// </summary>
    public class ContourRecognitionSettings
    {
        public double Obergrenze { get; set; }
        public double Untergrenze { get; set; }
        public double MinSizeForAreaInPx { get; set; }
        public double MaximumAngle { get; set; }
        public double Ratio { get; set; }
        public double MaxDif { get; set; }
    }
}
