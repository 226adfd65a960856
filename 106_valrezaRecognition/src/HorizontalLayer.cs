using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Regions;
using System;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Attributes;

namespace valreza.Recognition {
    /// <summary>
    /// A region that spans the whole width of the image
    /// </summary>
    [Serializable]
    public class HorizontalLayer : RegionBase {
        int percentageTop = 0;
        int percentageBottom = 100;

        /// <summary>
        /// Percentagevalue from the top of the image.
        /// 0 sets the top of the region to the top of the image.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The percentage from the top of the image", 0)]
        public int PercentageTop {
            get {
                return percentageTop;
            }
            set {
                percentageTop = value;
            }
        }

        /// <summary>
        /// Percentagevalue of the bottom of the region, measured from the top of the image.
        /// 100 sets the bottom of the region to the bottom of the image.
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The percentage from the bottom of the image", 1)]
        public int PercentageBottom {
            get {
                return percentageBottom;
            }
            set {
                percentageBottom = value;
            }
        }



        /// <summary>
        /// Creates the region.
        /// </summary>
        /// <param name="percentageTop">The percentage of the image height where the region starts.</param>
        /// <param name="percentageBottom">The percentage of the image height where the region ends.</param>
        /// <param name="reader">The page reader with the ocr-readings from the image.</param>
        /// <returns>The complete width of the image between the given percentages</returns>
        public static Rectangle CreateRegion(int percentageTop, int percentageBottom, SinglePageResultReader reader) {
            // Multiplying before dividing keeps integer precision. Example: height 3300 and 25%
            // gives 825, whereas dividing first would lose the fraction.
            int top = reader.ImageHeight * percentageTop / 100;
            // The height is the difference of the two percentages. If PercentageBottom is below
            // PercentageTop, it turns negative; nothing checks the range 0 to 100.
            int height = (reader.ImageHeight * percentageBottom / 100) - top;
            return new Rectangle(0, top, reader.ImageWidth, height);
        }

        /// <summary>
        /// This mirrors the static overload but reads the size from Dimension instead of a reader.
        /// </summary>
        public override Rectangle CreateRegion() {
            int top = Dimension.ImageHeight * percentageTop / 100;
            int height = (Dimension.ImageHeight * percentageBottom / 100) - top;
            if (Testmode)
                AddDetail("Creating region", new Rectangle(-1, top, Dimension.ImageWidth + 1, height));
            return new Rectangle(0, top, Dimension.ImageWidth, height);
        }

        public override string ToString() {
            return "A dynamic horizontal layer on the image";
        }
    }
}
