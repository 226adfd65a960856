/*
 * Creates search boxes below or to the right of label fields, sized in multiples of each label's
 * height. The list overload does this for every result the multi lookup returns and records each
 * result's ArrayIndex at the same position in relatedInices. The single overload does the same for
 * one result found from Fields. Both apply identical geometry, so a change to one switch block
 * needs the same change in the other.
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

namespace valreza.Recognition.Regions
{
    /// <summary>
    /// This creates a box centered right or below a specified field.
    /// </summary>
    [Serializable]
    public class CenteredBox : RegionBase
    {
        /// <summary>
        /// Bottom centres the box horizontally under the label; Right places it beside the label,
        /// centred vertically.
        /// </summary>
        private BoxAlignment boxAlignment = BoxAlignment.Bottom;

        private int heightMultiplicator = 6;
        private string[] fields;
        /// <summary>
        /// Both multipliers apply to the label's height, not its width, so the box size follows the
        /// text size.
        /// </summary>
        private int widthMultiplicator = 20;

        [SerializeToScript]
        [ShowConfiguration(typeof (EnumConfiguration), "", "",
            "Select the alignment of the box:", 0)]
        public BoxAlignment BoxAlignment
        {
            get { return boxAlignment; }
            set { boxAlignment = value; }
        }


        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof (IntegerConfiguration), "", "Height / Width",
            "Multiplies with the height of the field", 0)]
        public int HeightMultiplicator
        {
            get { return heightMultiplicator; }
            set { heightMultiplicator = value; }
        }

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof (IntegerConfiguration), "", "Height / Width",
            "Multiplies with the width of the field", 0)]
        public int WidthMultiplicator
        {
            get { return widthMultiplicator; }
            set { widthMultiplicator = value; }
        }

        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        /// <summary>
        /// Returns null, with relatedInices also null, when the lookup yields nothing. Otherwise
        /// rects[i] belongs to the result whose ArrayIndex is relatedInices[i].
        /// </summary>
        public override List<Rectangle> CreateRegion(out List<int> relatedInices)
        {
            List<RecognitionResult> resList = GetMultiRecognitionResults(fields);
            relatedInices = null;
            if (resList != null && resList.Count > 0)
            {
                relatedInices = new List<int>();
                List<Rectangle> rects = new List<Rectangle>();

                foreach (RecognitionResult result in resList)
                {
                    var search = result.Region;
                    if (Testmode) AddDetail("Creating region for label field", search);

                    int width = search.Height*widthMultiplicator;
                    int height = search.Height*heightMultiplicator;
                    int x = 0;
                    int y = 0;
                    int top = 0;

                    // Here y holds the box's left edge and x an intermediate centre line. An
                    // alignment other than the two cases leaves the left edge and top at zero.
                    switch (boxAlignment)
                    {
                        case BoxAlignment.Bottom:
                            // For Bottom, x is the label's horizontal centre, and the box starts
                            // half a box width left of it and a quarter label height above the
                            // label's bottom. Example: label (100, 200, 60, 20) with the defaults
                            // gives width 400, height 120 and the box (-70, 215, 400, 120).
                            x = search.Right - (search.Width/2);
                            y = x - (width/2);
                            top = search.Bottom - (search.Height/4);
                            break;
                        case BoxAlignment.Right:
                            // For Right, the box starts one label height before the label's right
                            // edge and is centred on the label's vertical middle. The same label
                            // gives (140, 150, 400, 120).
                            y = search.Right - search.Height;
                            x = search.Top + (search.Height/2);
                            top = x - (height/2);
                            break;
                    }

                    var region = new Rectangle(y, top, width, height);
                    if (Testmode) AddDetail("Creating region for alignment" + boxAlignment, region);
                    relatedInices.Add(result.ArrayIndex);
                    rects.Add(region);
                }
                return rects;
            }
            return null;
        }

        public override Rectangle CreateRegion()
        {
            RecognitionResult result = null;
            // With no Fields configured no lookup happens, and the empty Rectangle below is
            // returned.
            if (fields != null)
            {
                result = GetRecognitionResult(Results, fields);
            }
            if (result != null)
            {
                var search = result.Region;
                if (Testmode) AddDetail("Creating region for label field", search);

                int width = search.Height*widthMultiplicator;
                int height = search.Height*heightMultiplicator;
                int x = 0;
                int y = 0;
                int top = 0;

                switch (boxAlignment)
                {
                    case BoxAlignment.Bottom:
                        x = search.Right - (search.Width/2);
                        y = x - (width/2);
                        top = search.Bottom - (search.Height/4);
                        break;
                    case BoxAlignment.Right:
                        y = search.Right - search.Height;
                        x = search.Top + (search.Height/2);
                        top = x - (height/2);
                        break;
                }

                Rectangle region = new Rectangle(y, top, width, height);
                if (Testmode) AddDetail("Creating region for alignment" + boxAlignment, region);
                return region;
            }
            else
            {
                if (Testmode) AddDetail("Cannot create region. Result is empty");
            }
            // Failure yields an all-zero rectangle here, unlike the one-pixel fallback used by
            // other regions.
            return new Rectangle();
        }

        public override string ToString()
        {
            return "A centered box right or below from a field";
        }
    }
}
