using System.Collections.Generic;
using System.Drawing;
using valreza.AF.Common;
using valreza.Imaging.ImageRecognition;

namespace valreza.Learning.Domain.ValueObjects.Anonymization
{
    /// <summary>
    /// One region of a page image to anonymize, with its source file, page and scaling.
    /// </summary>
    public class ImageElement
    {
        private Dictionary<string, List<Point>> _elementsToHide;
        public float ImageScaling { get; set; }

        public ContourRecognitionVariant MatchedRecognitionVariant { get; set; }

        /// <summary>
        /// Hier wird die ImageRegion in Pixelwerten gespeichert (im Gegensatz zur ImageRegion - in Punkten)
        /// </summary>
        public Rectangle ImageRegionInPixel { get; set; }
        public DrawingContainer<Rectangle> ImageRegion { get; set; }

        /// <summary>
        /// Die Seite, von der das ImageElement stammt
        /// </summary>
        public int Page { get; set; }

        /// <summary>
        /// Der Dateiname, von dem das ImageElement stammt
        /// </summary> 
        public string FileName { get; set; }

        public Dictionary<string, List<Point>> ElementsToHide
        {
            // Created lazily, so the getter never returns null unless null is assigned through the
            // setter.
            get { return _elementsToHide ?? (_elementsToHide = new Dictionary<string, List<Point>>()); }
            set { _elementsToHide = value; }
        }
    }
}
