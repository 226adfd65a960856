/*
 * Builds search rectangles that lie above a reference field's recognized region, for finding other
 * fields there. Every rectangle builder here uses the same geometry. The box starts three field
 * heights left of the field and rises HeightMultiplicator field heights above it. It is
 * WidthMultiplicator field heights wider than the field and reaches half a field height down into
 * it. The parameterless CreateRegion picks one reference result from the base class's Results, by
 * Fields or else by Field. The list-producing CreateRegion builds one box per result found for
 * Fields. A missing reference yields the placeholder rectangle (1,1,1,1), or null from the
 * list-producing overload.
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
    /// <summary>
    /// Kann eingesetzt werden um im Bereich über einem Feld nach Feldern zu suchen.
    /// </summary>
    [Serializable]
    public class AboveField : RegionBase
    {
        #region Fields
        /// <summary>
        /// Single reference field name; used by the parameterless CreateRegion only when Fields is
        /// null.
        /// </summary>
        private string field;
        /// <summary>
        /// Reference field names; when non-null they take precedence over Field in CreateRegion(),
        /// and they are the only source for the list-producing CreateRegion.
        /// </summary>
        private string[] fields;
        #endregion

        #region Properties
        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field
        {
            get { return field; }
            set { field = value; }
        }

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width", "Multiplies with the height of the field", 0, Control = "TrackBar")]
        public int HeightMultiplicator
        {
            get { return heightMultiplicator; }
            set { heightMultiplicator = value; }
        }
        /// <summary>
        /// Default 6: the region's height becomes six field heights plus half a field height.
        /// </summary>
        int heightMultiplicator = 6;

        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width", "Multiplies with the width of the field", 0, Control = "TrackBar")]
        public int WidthMultiplicator
        {
            get { return widthMultiplicator; }
            set { widthMultiplicator = value; }
        }
        /// <summary>
        /// Default 20: with a field 10 pixels high the region becomes 200 pixels wider than the
        /// field.
        /// </summary>
        int widthMultiplicator = 20;

        /// <summary>
        /// Gets or sets the fields which are possible to use as the base field.
        /// The first found hit in that priority is taken as reference.
        /// </summary>
        /// <value>The names of the fields.</value>
        [SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }
        #endregion

        #region Methods

        #region Recognition

        /// <summary>
        /// Generate all matching regions for a previously obtained set of results using this Region-Generator
        /// </summary>
        /// <returns>A set of matching regions if the results have a matching region, otherwise null</returns>
        public override List<Rectangle> CreateRegion(out List<int> relatedInices)
        {
            // Only Fields is consulted here; Field plays no part in this overload.
            List<RecognitionResult> regions = GetMultiRecognitionResults(fields);

            // Stays null when nothing was found, matching the null return below.
            relatedInices = null;

            if (regions != null && regions.Count > 0)
            {
                // Filled in step with rectList, so index k of both lists refers to the same
                // reference result and its ArrayIndex.
                relatedInices = new List<int>(regions.Count);
                var rectList = new List<Rectangle>(regions.Count);

                foreach (var reg in regions)
                {
                    // Example: a result at Left 100, Top 200, Width 50, Height 10 with multipliers
                    // 6 and 20 gives X 70, Y 140, width 250, height 65, so the box spans x 70..320
                    // and y 140..205, ending halfway down the field.
                    var rect = new Rectangle(reg.Region.Left - reg.Region.Height * 3,
                                             reg.Region.Top - reg.Region.Height * heightMultiplicator,
                                             reg.Region.Width + reg.Region.Height * widthMultiplicator,
                                             (reg.Region.Height * heightMultiplicator) + reg.Region.Height / 2);

                    relatedInices.Add(reg.ArrayIndex);
                    rectList.Add(rect);

                }
                return rectList;
            }
            else
                return null;
        }


        /// <summary>
        /// Creates the region.
        /// </summary>
        /// <returns></returns>
        public override Rectangle CreateRegion()
        {
            RecognitionResult reg = null;
            // A non-null Fields array wins even if Field is also set.
            if (fields != null) {
                reg = GetRecognitionResult(Results, fields);
            } else {
                reg = GetRecognitionResult(Results, field);
            }
            if (reg != null)
            {
                // The rectangle is built from the OCR item linked to the result, not from the
                // result's own region.
                var retval = CreateRectangle(reg.LinkedOcrItem);
                if (Testmode) AddDetail("Creating region", retval);
                return retval;
            }
            else
            {
                if (Testmode)
                    AddDetail("Cannot create region. Result is empty");
                // Not-found value: a 1x1 rectangle at (1,1) rather than an empty rectangle.
                return new Rectangle(1, 1, 1, 1);
            }
        }


        /// <summary>
        /// Creates the rectangle.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public override Rectangle CreateRectangle(valreza.AF.Common.PageOcr.OcrItem item)
        {
            if (item != null)
            {
                // Same geometry as the list-producing CreateRegion, using the instance
                // multipliers.
                var retval = new Rectangle(item.Region.Left - item.Region.Height * 3,
                                           item.Region.Top - (item.Region.Height * heightMultiplicator),
                                           item.Region.Width + (item.Region.Height * widthMultiplicator),
                                           item.Region.Height * heightMultiplicator + item.Region.Height / 2);

                if (Testmode) AddDetail("Creating region", retval);

                return retval;
            }
            else
            {
                if (Testmode)
                    AddDetail("Cannot create region. Result is empty");
                return new Rectangle(1, 1, 1, 1);
            }
        }

        /// <summary>
        /// Static variant that takes the multipliers as arguments: width scales the added width and
        /// height the upward extent. It records no test-mode detail and returns (1,1,1,1) for a
        /// null item.
        /// </summary>
        public static Rectangle CreateRectangle(valreza.AF.Common.PageOcr.OcrItem item, int width, int height)
        {
            if (item != null)
            {
                var retrect = new Rectangle(item.Region.Left - item.Region.Height * 3,
                                            item.Region.Top - (item.Region.Height * height),
                                            item.Region.Width + (item.Region.Height * width),
                                            item.Region.Height * height + item.Region.Height / 2);
                return retrect;
            }
            else
            {
                return new Rectangle(1, 1, 1, 1);
            }

        }
        /// <summary>
        /// Creates the rectangle.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <returns></returns>
        public override Rectangle CreateRectangle(RecognitionResult result)
        {
            if (result != null)
            {
                // Uses the result's own region rather than a linked OCR item.
                var retval = new Rectangle(result.Region.Left - result.Region.Height * 3, result.Region.Top - (result.Region.Height * heightMultiplicator), result.Region.Width + (result.Region.Height * widthMultiplicator), result.Region.Height * heightMultiplicator + result.Region.Height / 2);
                if (Testmode) AddDetail("Creating region", retval);
                return retval;
            }
            else
            {
                if (Testmode)
                    AddDetail("Cannot create region. Result is empty");
                return new Rectangle(1, 1, 1, 1);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override String ToString()
        {
            String tmpString = "";

            // Joins Field and every Fields entry with " or ", e.g. Field "Total" and Fields
            // {"Sum","Net"} give "Above Total or Sum or Net"; with nothing set the text is just
            // "Above ".
            if (!String.IsNullOrEmpty(field))
            {
                tmpString += field;
            }

            if (fields != null)
            {
                foreach (var fieldName in fields)
                {
                    if (tmpString != "") tmpString += " or ";
                    tmpString += fieldName;
                }
            }
            return "Above " + tmpString;
        }


        #endregion

        #endregion
    }
}
