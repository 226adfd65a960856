/*
 * Returns a fixed rectangle whose position and size come straight from four configured integers,
 * independent of the image and of any recognition results.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition.Recognition.Regions
{
	[Serializable]
	public class DynamicRegion : RegionBase
	{
        /// <summary>
        /// Left edge of the region; Y, Width and Height follow the Rectangle constructor's order of
        /// x, y, width, height.
        /// </summary>
        private int x;
        [SerializeToScript]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The x axis coordinate", 0)]
        public int X
        {
            get { return this.x; }
            set { this.x = value; }
        }

        private int y;
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The y axis coordinate", 0)]
        public int Y
        {
            get { return this.y; }
            set { this.y = value; }
        }

        private int width;
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The width of the region", 0)]
        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        private int height;
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(IntegerConfiguration), "", "", "The height of the region", 0)]
        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        public override Rectangle CreateRegion()
        {
            // The values are used as given, with no clamping to the image bounds; left at their
            // defaults of 0, they produce an empty 0×0 rectangle at the origin.
            if (this.Testmode)
                base.AddDetail("Creating region", new Rectangle(this.x, this.y, this.width, this.height));
            return new Rectangle(this.x, this.y, this.width, this.height);
        }

        public override string ToString()
        {
            return "A dynamic region on the image";
        }
	}
}
