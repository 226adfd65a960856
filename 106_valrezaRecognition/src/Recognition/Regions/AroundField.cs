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
    /// <summary>
    /// Kann eingsetzt werden um um ein Feld herum nach Feldern zu suchen.
    /// </summary>
    [Serializable]
    public class AroundField : RegionBase
    {
        #region Fields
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
        private string field;


        /// <summary>
        /// Gets or sets the X multiplicator.
        /// </summary>
        /// <value>The X multiplicator.</value>
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width", "Multiplies with the width of the field", 1, Control = "TrackBar")]
        public int XMultiplicator
        {
            get { return xMultiplicator; }
            set { xMultiplicator = value; }
        }
        private int xMultiplicator = 2;

        /// <summary>
        /// Gets or sets the Y multiplicator.
        /// </summary>
        /// <value>The Y multiplicator.</value>
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "Height / Width", "Multiplies with the height of the Field", 2, Control = "TrackBar")]
        public int YMultiplicator
        {
            get { return yMultiplicator; }
            set { yMultiplicator = value; }
        }
        int yMultiplicator = 4;

        /// <summary>
        /// Gets or sets the fields which are possible to use as the base field.
        /// The first found hit in that priority is taken as reference.
        /// </summary>
        /// <value>The names of the fields.</value>
        [SerializeToScript]
        [Browsable(true)]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Fields
        {
            get { return fields; }
            set { fields = value; }
        }
        private string[] fields;
        #endregion

        #region Methods


        #region Recognition

        /// <summary>
        /// Creates the rectangle.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public override Rectangle CreateRectangle(valreza.AF.Common.PageOcr.OcrItem item)
        {
            // Throws if item is null; CreateRegion checks for null before calling this.
            Rectangle temp = item.Region;

            // The margin scales with the field's width horizontally and with its height
            // vertically.
            int width = temp.Width * xMultiplicator;
            int height = temp.Height * yMultiplicator;
            int marginleft = width;
            int margintop = height;

            int left = temp.X - marginleft;
            int top = temp.Y - margintop;
            // Margins are added on both sides: a 100 by 20 field with the defaults gets margins of
            // 200 and 80, giving a 500 by 180 box centred on the field.
            int widthOfRes = temp.Width + marginleft * 2;
            int heightOfRes = temp.Height + margintop * 2;

            Rectangle retrec = new Rectangle(left, top, widthOfRes, heightOfRes);

            if (Testmode)
            {
                AddDetail("Creating region", retrec);
            }

            return retrec;
        }


        /// <summary>
        /// Creates the region.
        /// </summary>
        /// <returns></returns>
        public override Rectangle CreateRegion()
        {
            RecognitionResult reg = null;
            if (fields != null)
            {
                reg = GetRecognitionResult(Results, fields);
            }
            else
            {
                reg = GetRecognitionResult(Results, field);
            }
            // A result with no linked OCR item is treated the same as no result.
            if (reg != null && reg.LinkedOcrItem != null)
            {
                return CreateRectangle(reg.LinkedOcrItem);
            }
            else
            {
                if (Testmode)
                {
                    AddDetail("Cannot create region. Result is empty");
                }

                // An empty rectangle at the origin means no reference field was found.
                return new Rectangle();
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
            // The field names are assembled but not used; the text returned is fixed.
            String tmpString = "";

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
            return "Around a specified field";
        }


        #endregion


        #endregion
    }
}
