/*
 * Computes one search rectangle around and below a recognized field, widened on both sides, from
 * two multipliers applied to the field's height. CreateRegion picks the result by Fields when set,
 * else by Field, and uses the result's own region rather than a linked OCR item; when nothing is
 * found it returns a 1×1 rectangle at (1,1), logging in Testmode.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.Recognition.Regions
{
	[Serializable]
	public class BelowField2 : RegionBase
	{
        private int heightMultiplicator = 5;
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width", "Multiplies with the height of the field", 0)]
        public int HeightMultiplicator
        {
            get { return this.heightMultiplicator; }
            set { this.heightMultiplicator = value; }
        }

        /// <summary>
        /// Used twice below: it sets the left shift (value × height) and, tripled, the added width
        /// (3 × value × height).
        /// </summary>
        private int widthMultiplicator = 5;
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width", "Multiplies with the width of the field", 0)]
        public int WidthMultiplicator
        {
            get { return this.widthMultiplicator; }
            set { this.widthMultiplicator = value; }
        }

        private string field;
        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field
        {
            get { return this.field; }
            set { this.field = value; }
        }

        private string[] fields;
        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return this.fields; }
            set { this.fields = value; }
        }

        public override Rectangle CreateRegion()
        {
            RecognitionResult recognitionResult = null;
            // A non-null Fields array wins over Field.
            if (this.fields != null)
            {
                recognitionResult = GetRecognitionResult(base.Results, fields);
            }
            else
            {
                recognitionResult = GetRecognitionResult(base.Results, this.field);
            }

            if (recognitionResult != null)
            {
                // The box starts at the field's top, so it covers the field itself. Example: Left
                // 200, Top 280, Width 100, Height 20 with both multipliers at 5 gives x 100, y
                // 280, width 400, height 100, ending 200 pixels past the field's right edge.
                Rectangle rectangle = new Rectangle(recognitionResult.Region.Left - (recognitionResult.Region.Height * this.widthMultiplicator), recognitionResult.Region.Top, recognitionResult.Region.Width + (recognitionResult.Region.Height * this.widthMultiplicator * 3), (recognitionResult.Region.Height * this.heightMultiplicator));
                if (this.Testmode)
                    base.AddDetail("Creating region", rectangle, null);
                return rectangle;
            }
            if (this.Testmode)
                AddDetail("Cannot create region. Result is empty");
            return new Rectangle(1, 1, 1, 1);
        }

        public override string ToString()
        {
            return "Below a specified field";
        }

	}
}
