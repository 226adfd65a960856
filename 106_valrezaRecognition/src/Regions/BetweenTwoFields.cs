/*
 * Creates a rectangle spanning the horizontal gap between two named fields on the same line. Both
 * results are looked up and ordered by horizontal position. The band is widened by a few pixels at
 * each end and made taller around the left field by HeightMultiplicator. If either field is
 * missing, a one-pixel placeholder rectangle is returned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.Regions
{
    /// <summary>
    /// This creates a region between two fields.
    /// </summary>
    [Serializable]
    public class BetweenTwoFields : RegionBase
    {
        private string field1;
        private string field2;

        /// <summary>
        /// Scales the band's height; 1 gives twice the left field's height.
        /// </summary>
        private int heightMultiplicator = 1;

        public override string ToString()
        {
            return "Bewtween two words";
        }

        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof (FieldnameConfiguration), "", "",
            "Please select the first field to check:", 0)]
        public string Field1
        {
            get { return field1; }
            set { field1 = value; }
        }

        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        [ShowConfiguration(typeof (FieldnameConfiguration), "", "",
            "Please select the second field to check:", 1)]
        public string Field2
        {
            get { return field2; }
            set { field2 = value; }
        }

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof (IntegerConfiguration), "", "Height",
            "Multiplies with the height of the field", 2)]
        public int HeightMultiplicator
        {
            get { return heightMultiplicator; }
            set { heightMultiplicator = value; }
        }

        public override Rectangle CreateRegion()
        {
            RecognitionResult result1 = null;
            RecognitionResult result2 = null;

            result1 = GetRecognitionResult(Results, field1);
            result2 = GetRecognitionResult(Results, field2);

            if (result1 != null && result2 != null)
            {
                Rectangle left = Rectangle.Empty;
                Rectangle right = Rectangle.Empty;

                // A field counts as the left one only if it ends at or before the other begins. If
                // the two overlap horizontally, neither branch runs, left and right stay empty and
                // the rectangle below works out to (-5, 0, 10, 0).
                if (result1.Region.Right <= result2.Region.Left)
                {
                    left = result1.Region;
                    right = result2.Region;
                }
                else if (result2.Region.Right <= result1.Region.Left)
                {
                    left = result2.Region;
                    right = result1.Region;
                }

                // The band starts 5 pixels before the left field's right edge and ends 5 pixels
                // after the right field's left edge. Only the left field's height is used, halved
                // with integer division before multiplying. Example: left (100, 50, 80, 20), right
                // Left 300 and multiplier 1 give (175, 40, 130, 40).
                Rectangle region = new Rectangle(left.Right - 5, left.Top - ((left.Height/2)*heightMultiplicator),
                    right.Left - left.Right + 10, (left.Height*heightMultiplicator)*2);
                if (Testmode) base.AddDetail("Creating region", region);

                return region;
            }
            else
            {
                if (Testmode) AddDetail("Cannot create region. Result is empty");
            }
            return new Rectangle(1, 1, 1, 1);
        }
    }
}
