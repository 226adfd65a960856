/*
 * Builds search rectangles from OCR words that earlier recognition steps matched for the
 * configured field names. Each box reaches far left of the word, a little past its right edge and
 * several lines downward. All three multipliers are scaled by the word's height, so the area grows
 * with font size. CreateRegion() uses one result, while the out-parameter overload maps every
 * match and reports each match's array index. Both paths go through CreateRectangle(OcrItem), and
 * in test mode each rectangle is recorded as a detail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.PageOcr;
using valreza.Recognition.Attributes;

namespace valreza.Recognition
{
    [Serializable]
    public class LeftBelow : RegionBase
    {
        #region Variables

        /// <summary>
        /// Anchor heights added past the anchor's right edge. Despite the label, this moves no edge
        /// leftward.
        /// </summary>
        private  int toLeftMultiplicator = 2;
        private int heightMultiplicator = 6;
        /// <summary>
        /// Anchor heights the region reaches left of the anchor. The same amount is added to the
        /// width, so the left shift does not pull the right edge in.
        /// </summary>
        private int widthMultiplicator = 20;

        /// <summary>
        /// Field names passed to both result lookups. They decide which earlier results become
        /// anchors.
        /// </summary>
        private string[] fields;
        #endregion

        #region Properties
        [SerializeToScript]
        [System.ComponentModel.Browsable(true)]   
[ShowConfiguration((typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration)), "", "Height / Width", "Fade to left", 0, Control = "TrackBar")]
        public int ToLeftMultiplicator
        {
            get { return toLeftMultiplicator;  }
            set { toLeftMultiplicator = value; }
        }

        [ShowConfiguration((typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration)), "", "Height / Width", "Multiplies with the height of the field", 0, Control = "TrackBar")]
        [SerializeToScript]
        [System.ComponentModel.Browsable(true)]
        public int HeightMultiplicator
        {
            get { return heightMultiplicator;  }
            set { heightMultiplicator = value; }
        }

        [SerializeToScript]
        [System.ComponentModel.Browsable(true)]
        [ShowConfiguration((typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration)), "", "Height / Width", "Multiplies with the width of the field", 0, Control = "TrackBar")]
        public int WidthMultiplicator
        {
            get { return widthMultiplicator;  }
            set { widthMultiplicator = value; }
        }

        [SerializeToScript]
        [System.ComponentModel.Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Returns Rectangle.Empty when the result or its linked OCR item is null. The OcrItem
        /// overload instead returns a 1x1 rectangle for a null item.
        /// </summary>
        public override Rectangle CreateRectangle(RecognitionResult result)
        {

            if (result != null && result.LinkedOcrItem != null)
                return CreateRectangle(result.LinkedOcrItem);
            else
                return Rectangle.Empty;
        }

        /// <summary>
        /// When the lookup yields null or no results, relatedInices stays null and the method
        /// returns null. Otherwise both lists are filled in step, so entry i of relatedInices is
        /// the ArrayIndex of the result that produced rectangle i.
        /// </summary>
        public override List<Rectangle> CreateRegion(out List<int> relatedInices)
        {
            List<RecognitionResult> foundResults = GetMultiRecognitionResults(fields);

            relatedInices = null;

            if (foundResults != null && foundResults.Count > 0)
            {
                relatedInices = new List<int>();
                List<Rectangle> toreturn = new List<Rectangle>();
                foreach (RecognitionResult foundValue in foundResults)
                {
                    // A result with a null LinkedOcrItem still adds the 1x1 rectangle at (1,1),
                    // which keeps both lists the same length.
                    Rectangle cr = CreateRectangle(foundValue.LinkedOcrItem);
                    relatedInices.Add(foundValue.ArrayIndex);
                    toreturn.Add(cr);
                }
                return toreturn;
            }
            else
                return null;

        }

        public override Rectangle CreateRectangle(OcrItem item)
        {
            if (item != null)
            {
                // Example with the defaults (20, 2, 6) and an anchor at Left 500, Top 100, Width
                // 80, Height 20: x = 500 - 400 = 100, width = 80 + 400 + 40 = 520, so the right
                // edge is at 620, and height = 20 * 7 + 20 / 4 = 145. Because of integer division
                // the quarter term is 0 for heights below 4, and x goes negative when Left is less
                // than Height * widthMultiplicator.
                Rectangle toReturn = new Rectangle(item.Region.Left - ((item.Region.Height * widthMultiplicator)), item.Region.Top, (item.Region.Width + (item.Region.Height * widthMultiplicator)) + item.Region.Height * toLeftMultiplicator, item.Region.Height * (heightMultiplicator+1) + item.Region.Height/4);

                if (Testmode)
                {
                    AddDetail("Creating region", toReturn);
                }

                return toReturn;
            }

            else
            {
                if (Testmode)
                {
                    AddDetail("Cannot create region. Result is empty");
                }
                return new Rectangle(1, 1, 1, 1);
            }
        }

        /// <summary>
        /// Uses the single result found in Results for the configured fields. In test mode a found
        /// result is logged twice: once inside CreateRectangle and again here.
        /// </summary>
        public override Rectangle CreateRegion()
        {

            RecognitionResult foundValue = GetRecognitionResult(Results, fields);

            if (foundValue != null)
            {
                Rectangle toReturn = CreateRectangle(foundValue.LinkedOcrItem);

                if (Testmode)
                    AddDetail("Creating region", toReturn);

                return toReturn;
            }
            else
            {
                if (Testmode)
                    AddDetail("Cannot create region. Result is empty");
                return new Rectangle(1, 1, 1, 1);
            }
        }


        public override string  ToString()
            {
                
    return "Below & Left from a field";
            }

        #endregion
    }
}
