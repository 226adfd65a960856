/*
 * Builds a search rectangle that reaches up and to the left of an anchor field's OCR item, with a
 * small extension to the right and just below it. Its size comes from three multipliers, and each
 * one is applied to the anchor's height. CreateRegion takes the first of Fields that the base
 * lookup finds and passes that result's linked OCR item to CreateRectangle. When no anchor is
 * found, it returns a 1x1 rectangle at (1,1) instead of a real region.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.Regions;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;


namespace valreza.Recognition {
    /// <summary>
    /// Gets the region above the given field and then moves the rectangle to the left.
    /// </summary>
    [Serializable]
    public class AboveAndLeft : RegionBase {
            /// <summary>
            /// Extra reach past the anchor's right edge, counted in anchor heights; it adds only to
            /// the width and does not move the left edge.
            /// </summary>
            int toRightMultiplicator = 2;

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width",
          "Fade to right",
          0, 
          Control = "TrackBar"
          )]
        public int ToRightMultiplicator {
            get { return toRightMultiplicator; }
            set { toRightMultiplicator = value; }
        }


            /// <summary>
            /// Number of anchor heights the region reaches above the anchor's top; the region's
            /// height gets one more anchor height plus a quarter so the anchor's own line is
            /// included.
            /// </summary>
            int heightMultiplicator = 6;

        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width",
          "Multiplies with the height of the field",
          0)]
        [SerializeToScript]
        [Browsable(true)]
        public int HeightMultiplicator {
            get { return heightMultiplicator; }
            set { heightMultiplicator = value; }
        }


            /// <summary>
            /// Number of anchor heights, not widths, that the region reaches left of the anchor's
            /// left edge.
            /// </summary>
            int widthMultiplicator = 20;

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width",
          "Multiplies with the width of the field",
          0)]
        public int WidthMultiplicator {
            get { return widthMultiplicator; }
            set { widthMultiplicator = value; }
        }


        private string[] fields;

        [SerializeToScript]
        [Browsable(true)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string[] Fields {
            get { return fields; }
            set { fields = value; }
        }


        /// <summary>
        /// Creates the rectangle.
        /// </summary>
        /// <param name="result">The result.</param>
        public override Rectangle CreateRectangle(RecognitionResult result) {
            // Both the result and its linked OCR item must be present; otherwise Rectangle.Empty
            // is returned, unlike the 1x1 rectangle the other paths return.
            if (result != null &&
                result.LinkedOcrItem != null) {
                return CreateRectangle(result.LinkedOcrItem);
            } else return Rectangle.Empty;
        }

        public override Rectangle CreateRectangle(OcrItem item) {
            if (item != null) {
                // With Left 500, Top 300, Width 80, Height 10 and the defaults 20, 6 and 2: X =
                // 500-200 = 300, Y = 300-60 = 240, width = 80+200+20 = 300 (right edge 600, two
                // heights past the anchor), height = 70+2 = 72 (bottom 312, a quarter height below
                // the anchor).
                Rectangle retRec = new Rectangle(
                    item.Region.Left - (item.Region.Height * widthMultiplicator),
                    item.Region.Top - (item.Region.Height * heightMultiplicator),
                    (item.Region.Width + (item.Region.Height * widthMultiplicator)) +
                    (item.Region.Height * toRightMultiplicator),
                    (item.Region.Height * (heightMultiplicator + 1)) + ((item.Region.Height / 4)));
                if (Testmode) {
                    base.AddDetail("Creating region", retRec, null);
                }
                return retRec;
            } else {
                if (Testmode) {
                    AddDetail("Cannot create region. Result is empty", null);
                }

                return new Rectangle(1, 1, 1, 1);
            }
        }

        public override Rectangle CreateRegion() {
            // Fields are tried in order, and the first one found among the pre-recognized results
            // or the result set becomes the anchor. A result whose linked OCR item is null still
            // reaches CreateRectangle, which then returns the 1x1 rectangle.
            RecognitionResult result = GetRecognitionResult(Results, fields);
            if (result != null) {
                Rectangle retRec = CreateRectangle(result.LinkedOcrItem);
                if (Testmode)
                    AddDetail("Creating region", retRec);
                return retRec;
            } else {
                if (Testmode)
                    AddDetail("Cannot create region. Result is empty");

                return new Rectangle(1, 1, 1, 1);
            }
        }

        public override string ToString() {
            return "Above & Left from a field";
        }
    }
}
