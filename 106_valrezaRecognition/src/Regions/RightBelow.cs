/*
 * Creates a search box that starts slightly left of and above a label field and extends to the
 * right and downward by multiples of the label's height. CreateRegion finds one result from Fields
 * and hands its linked OCR item to CreateRectangle, which does the geometry. CreateRectangle can
 * also build the same box straight from an OCR item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.Regions
{
    /// <summary>
    /// This creates a box right below a specified field.
    /// </summary>
    [Serializable]
    public class RightBelow : RegionBase
    {
        private string[] fields;

        /// <summary>
        /// The defaults give a box ten label heights tall, fifteen heights beyond the label's right
        /// edge and two heights before its left edge.
        /// </summary>
        private int heightMultiplicator = 10;
        private int widthMultiplicator = 15;
        private int toLeftMultiplicator = 2;

        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        public override Rectangle CreateRectangle(OcrItem item)
        {
            if (item==null)
            {
                return Rectangle.Empty;
            }
            // The left edge moves back toLeftMultiplicator heights, and the width adds those
            // heights back, so the right edge ends widthMultiplicator heights after the label's
            // right edge. The top rises a quarter height and the height adds it back. Example:
            // item (500, 100, 120, 20) with the defaults gives (460, 95, 460, 205).
            Rectangle result = new Rectangle(item.Region.Left - item.Region.Height *toLeftMultiplicator,
                item.Region.Top - item.Region.Height/4,
                item.Region.Width + (item.Region.Height*widthMultiplicator)+ (item.Region.Height*toLeftMultiplicator),
                (item.Region.Height*heightMultiplicator) + (item.Region.Height/4));
            return result;
        }

        public override Rectangle CreateRegion()
        {
            RecognitionResult result = null;
            if (fields != null)
            {
                result = GetRecognitionResult(Results, fields);
            }
            if (result != null)
            {
                // A result whose LinkedOcrItem is null yields Rectangle.Empty from
                // CreateRectangle, not the one-pixel fallback below.
                Rectangle region = CreateRectangle(result.LinkedOcrItem);

                if (Testmode) base.AddDetail("Creating region", region);

                return region;
            }
            else
            {
                if (Testmode) AddDetail("Cannot create region. Result is empty");
            }
            return new Rectangle(1, 1, 1, 1);
        }

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof (IntegerConfiguration), "", "Height / Width",
            "Multiplies with the height of the field", 0, Control = "TrackBar")]
        public int HeightMultiplicator
        {
            get { return heightMultiplicator; }
            set { heightMultiplicator = value; }
        }

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof (IntegerConfiguration), "", "Height / Width",
            "Multiplies with the width of the field", 0, Control = "TrackBar")]
        public int WidthMultiplicator
        {
            get { return widthMultiplicator; }
            set { widthMultiplicator = value; }
        }

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof (IntegerConfiguration), "", "Height / Width",
            "Fade to left", 0, Control = "TrackBar")]
        public int ToLeftMultiplicator
        {
            get { return toLeftMultiplicator; }
            set { toLeftMultiplicator = value; }
        }

        public override string ToString()
        {
            return "Right & Below from a specified field";
        }
    }
}
