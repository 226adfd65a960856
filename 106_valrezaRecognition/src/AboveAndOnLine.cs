/*
 * Builds a tall, wide rectangle above an anchor field that also covers the field's own line and
 * half a line below it, reaching equally far to both sides. The anchor is the first of Fields
 * found by the base lookup. The geometry comes from the result's own Region rather than from a
 * linked OCR item. A missing anchor yields a 1x1 rectangle at (1,1).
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


namespace valreza.Recognition {
    /// <summary>
    /// Gets the region above the given field, widened to both sides and including the line of the field.
    /// </summary>
    [Serializable]
    class AboveAndOnLine : RegionBase {
            /// <summary>
            /// Anchor heights added on each side; the width formula doubles this value so the left
            /// and right reach the same distance.
            /// </summary>
            int widthMultiplicator = 40;

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width",
          "Multiplies with the width of the field",
          0)]
        public int WidthMultiplicator {
            get { return widthMultiplicator; }
            set { widthMultiplicator = value; }
        }


        /// <summary>
        /// Number of anchor heights the region reaches above the anchor's top.
        /// </summary>
        int heightMultiplicator = 20;

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width",
          "Multiplies with the height of the field.",
          0)]
        public int HeightMultiplicator {
            get { return heightMultiplicator; }
            set { heightMultiplicator = value; }
        }


        private string[] fields;

        [SerializeToScript]
        [Browsable(true)]
        [Configurable(Attributes.ConfigurationType.Fieldname)]
        public string[] Fields {
            get { return fields; }
            set { fields = value; }
        }



        public override Rectangle CreateRegion() {
            RecognitionResult result = GetRecognitionResult(Results, fields);
            if (result != null) {
                // With Left 500, Top 300, Width 80, Height 10 and the defaults 40 and 20: X = 100,
                // Y = 100, width = 80+800 = 880 (right edge 980), height = 200+15 = 215 (bottom
                // 315). Integer division shortens the lower margin for odd heights, so Height 7
                // gives (7/2)*3 = 9.
                Rectangle retRec = new Rectangle(
                    result.Region.Left - (result.Region.Height * widthMultiplicator),
                    result.Region.Top - (result.Region.Height * heightMultiplicator),
                    result.Region.Width + (result.Region.Height * widthMultiplicator * 2),
                    (result.Region.Height * heightMultiplicator) + ((result.Region.Height / 2) * 3));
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
            return "Above & on the line of a field";
        }
    }
}
