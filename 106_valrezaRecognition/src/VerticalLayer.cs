/*
 * Produces a full-height vertical strip of the page image. Its left and right edges are
 * percentages of the image width, so one setting fits any image size.
 */
using System;
using System.Linq;
using System.Drawing;
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.Recognition.Attributes;

namespace valreza.Recognition
{
    [Serializable]
    public class VerticalLayer : RegionBase
    {
        #region Variables

        private int percentageLeft = 0;

        private int percentageRight = 100;
        #endregion

        #region Properties

        [SerializeToScript]
[ShowConfiguration((typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration)), "", "", "The percentage from left",0)]
        public int PercentageLeft
        {
            get { return percentageLeft;  }
            set { percentageLeft = value; }
        }

        [SerializeToScript]
[ShowConfiguration((typeof(valreza.Recognition.ConfigurationForms.IntegerConfiguration)), "", "", "The percentage from right:",1)]
        public int PercentageRight
        {
            get { return percentageRight;  }
            set { percentageRight = value; }
        }
        #endregion

        #region Overrides

        public override Rectangle CreateRegion()
        {

            // Both percentages are measured from the left edge, and multiplying before dividing
            // keeps integer precision. Example: width 2000, left 10, right 60 gives from = 200 and
            // to = 1200 - 200 = 1000, a strip from x 200 to x 1200. A right value below the left
            // one gives a negative width.
            int from = (this.Dimension.ImageWidth*percentageLeft)/100;
            int to = ((this.Dimension.ImageWidth*percentageRight)/100) - from;

            

            if (Testmode) AddDetail("Creating region", new Rectangle(from,1,to,Dimension.ImageHeight));

            // The strip starts at y = 1 and is as tall as the whole image.
            return new Rectangle(from,1,to, Dimension.ImageHeight);
        }



        public override string  ToString()
            {
                
    return "A dynamic vertical layer on the image";
            }

        #endregion
    }
}
