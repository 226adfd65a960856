/*
 * Builds search rectangles that start at the right edge of a recognized field, sized from the
 * field's height. CreateRegion selects one result by Fields when set, else by Field, and passes
 * its linked OCR item to the instance CreateRectangle; the overload with an out list maps every
 * multi-lookup result to a rectangle and records its array index alongside. No result gives a 1×1
 * rectangle at (1,1) from CreateRegion, while a null OCR item gives Rectangle.Empty.
 */
using System;
using System.Collections.Generic;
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
	public class RightFromField : RegionBase
	{
        private string field;

        /// <summary>
        /// Only Fields feeds the multi lookup; a null or empty lookup leaves both the return value
        /// and relatedInices null, otherwise the two lists line up index by index.
        /// </summary>
        public override List<Rectangle> CreateRegion(out List<int> relatedInices)
        {
            List<RecognitionResult> recognitionResult = new List<RecognitionResult>();
            recognitionResult = GetMultiRecognitionResults(fields);
            relatedInices = null;
            if (recognitionResult != null && recognitionResult.Count > 0)
            {
                relatedInices = new List<int>();
                List<Rectangle> regions = new List<Rectangle>();
                foreach (var item in recognitionResult)
                {
                    // Same geometry as the instance CreateRectangle, computed on the result's own
                    // region.
                    Rectangle rectangle = new Rectangle(item.Region.Right, item.Region.Top - (item.Region.Height / 2) * this.heightMultiplicator , item.Region.Height * this.widthMultiplicator, (item.Region.Height * 2) * this.heightMultiplicator);
                    relatedInices.Add(item.ArrayIndex);
                    regions.Add(rectangle);
                }
                return regions;
            }
            return null;
        }

        private string[] fields;

        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field
        {
            get { return this.field; }
            set { this.field = value; }
        }

        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return this.fields; }
            set { this.fields = value; }
        }

        /// <summary>
        /// Takes the multipliers as arguments instead of the instance settings; width multiplies
        /// the field height, and a null item yields Rectangle.Empty.
        /// </summary>
        public static Rectangle CreateRectangle(AF.Common.PageOcr.OcrItem item, int width, int height)
        {
            if (item != null)
            {
                Rectangle rectangle = new Rectangle(item.Region.Right, item.Region.Top - (item.Region.Height / 2) * height, item.Region.Height * width, (item.Region.Height * 2) * height);
                return rectangle;
            }
            else
            {
                return Rectangle.Empty;
            }
        }

        public override Rectangle CreateRectangle(AF.Common.PageOcr.OcrItem item)
        {
            if (item != null)
            {
                // (Height / 2) uses integer division, so an odd height of 21 shifts the top by 10
                // per multiplier step.
                int top = item.Region.Top - (item.Region.Height / 2) * this.heightMultiplicator;
                int width = item.Region.Height * this.widthMultiplicator;
                // Example: Right 300, Top 280, Height 20 with the defaults gives (300, 270, 200,
                // 40), spanning 270 to 310 and centred on the field; with HeightMultiplicator 2 it
                // becomes (300, 260, 200, 80), reaching one field height above the field and two
                // below it.
                int height = (item.Region.Height * 2) * this.heightMultiplicator;
                Rectangle rectangle = new Rectangle(item.Region.Right, top, width, height);
                return rectangle;
            }
            else
            {
                return Rectangle.Empty;
            }
        }

        public override Rectangle CreateRegion()
        {
            RecognitionResult recognitionResult = null;
            // A non-null Fields array takes precedence over Field.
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
                Rectangle rectangle = this.CreateRectangle(recognitionResult.LinkedOcrItem);
                if (this.Testmode)
                    base.AddDetail("Creating region", rectangle, null);
                return rectangle;
            }
            if (this.Testmode)
                AddDetail("Cannot create region. Result is empty");
            return new Rectangle(1, 1, 1, 1);
        }
        /// <summary>
        /// The default of 1 keeps the region vertically centred on the field; larger values grow it
        /// more downward than upward.
        /// </summary>
        int heightMultiplicator = 1;
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width", "Multiplies with the height of the field", 2, Control = "TrackBar")]
        public int HeightMultiplicator
        {
            get { return this.heightMultiplicator; }
            set { this.heightMultiplicator = value; }
        }

        /// <summary>
        /// Region width is this value times the field's height, independent of the field's own
        /// width; the default 10 gives 200 pixels for a 20-pixel-high field.
        /// </summary>
        int widthMultiplicator = 10;
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width", "Multiplies with the width of the field", 1, Control = "TrackBar")]
        public int WidthMultiplicator
        {
            get { return this.widthMultiplicator; }
            set { this.widthMultiplicator = value; }
        }

        public override string ToString()
        {
            string out1 = "";
            if (!String.IsNullOrEmpty(this.field))
            {
                out1 += this.field;
            }
            if (this.fields != null)
            {
                foreach (var item in this.fields)
                {
                    if (out1 != "") out1 += " or ";
                    out1 += item;
                }
            }
            return "Right from a specified field";
        }
	}
}
