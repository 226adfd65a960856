/*
 * Builds search rectangles that sit directly beneath a recognized field, sized from that field's
 * height through two configurable multipliers. CreateRegion looks up one result, using Fields when
 * it is set and Field otherwise, and hands the result's linked OCR item to CreateRectangle. The
 * overload with an out list does the same for every result of a multi lookup and pairs each
 * rectangle with that result's array index. When nothing is found, the single-region paths return
 * a 1×1 rectangle at (1,1), and Testmode adds a detail entry describing the outcome.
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
	public class BelowField : RegionBase
	{
        /// <summary>
        /// The region height is this value times the field's height, so the default 5 gives a box
        /// five times as tall as the field.
        /// </summary>
        int heightMultiplicator = 5;
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration),"","Height / Width","Multiplies with the height of the field", 0, Control="TrackBar")]
        public int HeightMultiplicator
        {
            get { return this.heightMultiplicator; }
            set { this.heightMultiplicator = value; }
        }

        /// <summary>
        /// The extra width is this value times the field's height, not its width; with the default
        /// of 6 and the fixed left shift of three heights, the region reaches three heights past
        /// the field's right edge.
        /// </summary>
        int widthMultiplicator = 6;
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width", "Multiplies with the width of the field", 0, Control = "TrackBar")]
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

        /// <summary>
        /// Only Fields is passed to the multi lookup. When it yields nothing, both the return value
        /// and relatedInices are null; otherwise regions[i] belongs to the result whose ArrayIndex
        /// is relatedInices[i].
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
                    // Example: a field at Left 200, Bottom 300, Width 100, Height 20 with the
                    // defaults gives x 140, y 300, width 220, height 100.
                    Rectangle rectangle = new Rectangle(item.Region.Left - (item.Region.Height * 3), item.Region.Bottom, item.Region.Width + (item.Region.Height * this.widthMultiplicator), (item.Region.Height * this.heightMultiplicator));
                    relatedInices.Add(item.ArrayIndex);
                    regions.Add(rectangle);
                }
                return regions;
            }
            return null;
        }

        public override Rectangle CreateRegion()
        {
            RecognitionResult recognitionResult = null;
            // A non-null Fields array takes precedence, so Field is ignored whenever Fields is
            // set.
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
                // The rectangle comes from the linked OCR item rather than the result's own
                // region; if that item is null the overload returns the 1×1 fallback, and this
                // method still logs it as created.
                Rectangle rectangle = this.CreateRectangle(recognitionResult.LinkedOcrItem);
                if (this.Testmode)
                    base.AddDetail("Creating region", rectangle, null);
                return rectangle;
            }
            if (this.Testmode)
                AddDetail("Cannot create region. Result is empty");
            return new Rectangle(1, 1, 1, 1);
        }

        public override Rectangle CreateRectangle(AF.Common.PageOcr.OcrItem item)
        {
            if (item != null)
            {
                Rectangle rectangle = new Rectangle(item.Region.Left - (item.Region.Height * 3), item.Region.Bottom, item.Region.Width + (item.Region.Height * this.widthMultiplicator), (item.Region.Height * this.heightMultiplicator));
                return rectangle;
            }
            if (this.Testmode)
                AddDetail("Cannot create region. Result is empty");
            return new Rectangle(1, 1, 1, 1);
        }

        public override Rectangle CreateRectangle(RecognitionResult result)
        {
            if (result != null)
            {
                Rectangle rectangle = new Rectangle(result.Region.Left - (result.Region.Height * 3), result.Region.Bottom, result.Region.Width + (result.Region.Height * this.widthMultiplicator), (result.Region.Height * this.heightMultiplicator));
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
            string out1 = "";
            if (!String.IsNullOrEmpty(this.field))
            {
                out1 += this.field;
            }
            if (this.fields != null)
            {
                foreach (var item in this.fields)
                {
                    // The separator is added only once something has been written, so Field "A"
                    // with Fields ["B","C"] gives "Below A or B or C", and nothing set gives
                    // "Below ".
                    if (out1 != "") out1 += " or ";
                    out1 += item;
                }
            }
            return "Below " + out1;
        }

        /// <summary>
        /// Same geometry as the instance overloads but with caller-supplied multipliers and no null
        /// check, so result must not be null.
        /// </summary>
        internal static Rectangle CreateRectangle(AF.Common.PageOcr.OcrItem result, int width, int height)
        {
            Rectangle rectangle = new Rectangle(result.Region.Left - (result.Region.Height * 3), result.Region.Bottom, result.Region.Width + (result.Region.Height * width), (result.Region.Height * height));
            return rectangle;
        }
	}
}
