/*
 * Returns the top sixth of the image as a full-width band starting at (1,1); for 3508 rows the
 * height is 3508 / 6 = 584.
 */
using System;
using System.Drawing;

namespace valreza.Recognition.Recognition.Regions
{
    [Serializable]
	public class RegionHeader : RegionBase
	{
        public RegionHeader()
        {
        }

        public override Rectangle CreateRegion()
        {
            if (this.Testmode)
                base.AddDetail("Creating region", new Rectangle(1, 1, Dimension.ImageWidth, Dimension.ImageHeight / 6));
            return new Rectangle(1, 1, Dimension.ImageWidth, Dimension.ImageHeight / 6);
        }
        public override string ToString()
        {
            return "Header";
        }
	}
}
