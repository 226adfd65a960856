/*
 * A rule that looks for OCR words in the gap between two recognized fields. Validate takes one
 * result per field name; in multi-field mode the second comes from the same array index as the
 * first. It checks a horizontal band between the two regions and, if that finds nothing, a
 * vertical band. It returns true when either band holds enough words, when a field result is
 * missing (except the first in multi-field mode, which returns ReturnFailed()), or when the
 * horizontal check throws. It returns false when both bands are empty or below the thresholds.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.CaptureThis.Common.Recognition;
using valreza.Core.DataConnection;
using valreza.Recognition.Attributes;
using valreza.Recognition.RuleProvider;

namespace valreza.Recognition.Recognition.RuleProvider
{
    /// <summary>
    /// Checks if two fields are on the same line, or the same column
    /// and there is no word in between these two fields.
    /// </summary>
    [Serializable]
    public class NoIntermediateWord : RuleBase
    {
        /// <summary>
        /// Backing field for Tolerance. CheckHorizontalWords zeroes it on every call, and its width
        /// limit is a height instead.
        /// </summary>
        private int tolerance;

        /// <summary>
        /// Field name of the first field, this can be set with the configuration
        /// </summary>
        private string field1 = "";

        /// <summary>
        /// Field name of the second field, this can be set with the configuration
        /// </summary>
        private string field2 = "";

        /// <summary>
        /// When set, the horizontal check compares the summed word widths with the band height
        /// rather than with the smaller of the two field heights.
        /// </summary>
        private bool autoTolerance = true;

        /// <summary>
        /// Selects GetMultiRecognitionResult over GetRecognitionResult in Validate, tying the
        /// second field to the first field's array index.
        /// </summary>
        private bool multiFields = false;

        /// <summary>
        /// Word count a band must exceed before it counts as occupied. Both the vertical and the
        /// horizontal checks use it.
        /// </summary>
        private int verticalWordTolerance = 0;

        /// <summary>
        /// Gets or sets the field1.
        /// </summary>
        /// <value>The field1.</value>
        [Browsable(true)]
        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.FieldnameConfiguration), 0, "Select the first field name:", "", "")]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field1
        {
            get { return this.field1; }
            set { this.field1 = value; }
        }

        /// <summary>
        /// Gets or sets the field2.
        /// </summary>
        /// <value>The field2.</value>
        [Browsable(true)]
        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.FieldnameConfiguration), 1, "Select the second field name:", "", "")]
        [Configurable(ConfigurationType.Fieldname)]
        public string Field2
        {
            get { return this.field2; }
            set { this.field2 = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), 2, "Calculate auto tolerance:", "", "")]
        public bool AutoTolerance
        {
            get { return this.autoTolerance; }
            set { this.autoTolerance = value; }
        }

        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.BooleanConfiguration), 3, "Does the group contain multi fields?:", "", "")]
        public bool MultiFields
        {
            get { return this.multiFields; }
            set { this.multiFields = value; }
        }

        /// <summary>
        /// Gets or sets the tolerance.
        /// </summary>
        /// <value>The tolerance.</value>
        [SerializeToScript(typeof(int))]
        [ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), 4, "The tolerance in points:", "Tolerance", "")]
        public int Tolerance
        {
            get { return this.tolerance; }
            set { this.tolerance = value; }
        }

        /// <summary>
        /// Checks the vertical words.
        /// </summary>
        /// <param name="recLabel">The region of the label</param>
        /// <param name="recField">The region of the field</param>
        /// <returns></returns>
        public bool CheckVerticalWords(Rectangle recField, Rectangle recLabel)
		{
			if (Testmode) { AddDetail("Checking vertical alignment"); }
            Rectangle ra;
            // Sorting the four edges puts the leftmost edge first and the rightmost last, so the
            // band width runs from the leftmost edge to the rightmost.
            int[] coordinateIterator = new[] { recLabel.Left, recField.Left, recLabel.Right, recField.Right };
            Array.Sort(coordinateIterator);
            int rectangleXCoordinate = coordinateIterator[0];
            int rectangleWidth = coordinateIterator[3] - rectangleXCoordinate;

			// Only regions stacked without vertical overlap give a band, running from the upper
			// region's Bottom to the lower one's Top. Overlapping or touching vertical ranges
			// return false at once.
			if (recLabel.Bottom < recField.Top) 
			{
                ra = new Rectangle(rectangleXCoordinate, recLabel.Bottom, rectangleWidth, recField.Top - recLabel.Bottom);
			}
			else if (recField.Bottom < recLabel.Top) 
			{

				ra = new Rectangle(rectangleXCoordinate, recField.Bottom, rectangleWidth, recLabel.Top - recField.Bottom);
			}
			else 
			{
				if (Testmode) AddDetail("recLabel bottom not < recfield top and recfield bottom not < reclabel top");
				return false;
			}

			if (Testmode) { AddDetail("Checking the region between the two fields", ra); }

			// Page is one-based. Any word whose region merely intersects the band counts, even if
			// most of it lies outside.
			OcrItem[] items = OcrResults.OcrPages[this.Page - 1].Words.Where(v => v.Region.IntersectsWith(ra)).ToArray();
			if (items.Length == 0) 
			{
				if (Testmode) AddDetail("No items between");
				return false;
            }
            else
            {
                if (Testmode) { AddDetail("Found the following items in the region", items.ToArray()); }
                // With a tolerance of 0, a single word is enough; with 2, three words are needed.
                if (items.Length > verticalWordTolerance)
                {
                    if (Testmode) AddDetail("The number of items " + items.Length.ToString() + " is bigger than then word tolerence of " + verticalWordTolerance.ToString());
                    return true;
                }
            }
            return false;
		}

        /// <summary>
        /// Gets or sets the tolerance.
        /// </summary>
        /// <value>The tolerance.</value>
        [SerializeToScript]
        [ShowConfiguration(typeof(ConfigurationForms.IntegerConfiguration), 1, "Select the number of words for tolerance", "", "")]
        public int VerticalWordTolerance 
        { 
            get { return this.verticalWordTolerance; }
            set { this.verticalWordTolerance = value; }
        }

        /// <summary>
        /// Checks the horizontal words.
        /// </summary>
        /// <param name="recField">The rectangle field.</param>
        /// <param name="recLabel">The rectangle label.</param>
        /// <returns></returns>
		public bool CheckHorizontalWords(Rectangle recField, Rectangle recLabel)
		{
            try
            {
                if (Testmode) { AddDetail("Checking horizontal alignment"); }

                Rectangle selRect;
                // The band covers both fields vertically. It starts 5 pixels below the highest Top
                // and ends at the lowest Bottom, e.g. tops 100 and 102 with bottoms 120 and 130
                // give Y 105 and height 25.
                int[] coordinateIterator = new[] { recLabel.Top, recField.Top, recLabel.Bottom, recField.Bottom };
                // Default width limit is the smaller of the two region heights.
                int height = Math.Min(recField.Height, recLabel.Height);
                Array.Sort(coordinateIterator);

                // The region with the larger Right is treated as the right-hand one, and the band
                // runs from the other region's Right to its Left.
                if (recField.Right > recLabel.Right)
                {
                    // The label is at the left of the field
                    selRect = new Rectangle(recLabel.Right, coordinateIterator[0] + 5, recField.Left - recLabel.Right, coordinateIterator[3] - coordinateIterator[0] - 5);
                }
                else
                {
                    // The label is at the right of the field
                    selRect = new Rectangle(recField.Right, coordinateIterator[0] + 5, recLabel.Left - recField.Right, coordinateIterator[3] - coordinateIterator[0] - 5);
                }

                if (Testmode) { AddDetail("Checking the region between the two fields", selRect); }
                OcrItem[] items = OcrResults.OcrPages[this.Page - 1].Words.Where(v => v.Region.IntersectsWith(selRect)).ToArray();
                if (items.Length == 0) 
                {
                    if (Testmode) AddDetail("No items between");
                    return false;
                }

                if (Testmode) { AddDetail("Found the following items in the region", items.ToArray()); }
                // Zeroes the tolerance field on every call; the comparison below uses height.
                tolerance = 0;
                if (autoTolerance)
                {
                    height = selRect.Height;
                    if (Testmode) { AddDetail("Setting the tolerance the the height " + height.ToString(), selRect); }
                }
                int totalWidth = 0;

                // Widths accumulate in OCR order. Once the total exceeds the limit and the word
                // count exceeds VerticalWordTolerance, the band counts as occupied. E.g. with a
                // limit of 20 and words 12 and 15 wide, the total reaches 27 after the second
                // word. A lone word wider than the band itself is not counted.
                foreach (OcrItem item in items)
                {
                    totalWidth = totalWidth + item.Region.Width;
                    if (totalWidth > height && items.Length > verticalWordTolerance)
                    {
                        if ((items.Count() > 1) || ((items.Count() == 1) && !(items.ElementAt(0).Region.Width > selRect.Width)))
                        {
                            if (Testmode) { AddDetail("The width is bigger than the tolerance. width: " + totalWidth.ToString(), ""); }
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // Any exception in the check, such as a page index outside OcrPages, is reported
                // as words found.
                return true;
            }
            return false;
		}


        public override bool Validate(RecognitionResult[] results)
        {
            RecognitionResult result1 = null;
            RecognitionResult result2 = null;

            if (!this.multiFields)
            {
                if (Testmode) { AddDetail("Getting recognition results (single) for the fields '" + field1 + "' '" + field2 + "' "); }

                result1 = GetRecognitionResult(results, field1);
                result2 = GetRecognitionResult(results, field2);
            }
            else
            {
                if (Testmode) { AddDetail("Getting recognition results (multi) for the fields '" + field1 + "' '" + field2 + "' "); }

                result1 = GetMultiRecognitionResult(results, this.field1, -1);

                if (result1 == null) return ReturnFailed();

                // Using the first result's ArrayIndex ties both fields to the same instance of a
                // multi field.
                result2 = GetMultiRecognitionResult(results, this.field2, result1.ArrayIndex);
            }

            if (result1 == null || result2 == null)
            {
                if (Testmode)
                {
                    AddDetail("Results are empty");
                }
                // A missing field returns true, the same value as words being found.
                return true;
            }

            Rectangle rectangleLabel = result1.Region;
            Rectangle rectangleField = result2.Region;
            if (Testmode)
            {
                Dictionary<string, Rectangle> details = new Dictionary<string, Rectangle>();
                details.Add("Label '" + this.field1 + "' Contents: '" + result1.Text + "'", rectangleLabel);
                details.Add("Field '" + this.field2 + "' Contents: '" + result2.Text + "'", rectangleField);
                AddDetail("Checking regions for the fields", "", details);
            }

            // Arguments bind by position, so field1's region fills the recField parameter and
            // field2's fills recLabel. The vertical check runs only when the horizontal one
            // returns false.
            bool checkHorizontalLabel = CheckHorizontalWords(rectangleLabel, rectangleField);
            if (checkHorizontalLabel == true) 
            {
                return checkHorizontalLabel;
            }

            bool checkVerticalLabel = CheckVerticalWords(rectangleLabel, rectangleField);
            if (checkVerticalLabel == true) 
            {
                return checkVerticalLabel;
            }

            return checkVerticalLabel;
        }

        public override string ToString()
        {
            return "No Word between two fields";
        }
    }
}
