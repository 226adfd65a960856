/*
 * Returns a region covering the whole image; the returned rectangle starts at (0,0) and is one
 * pixel wider and taller than the image, while the Testmode detail logs an image-sized box
 * starting at (1,1).
 */
using System;
using System.Drawing;

namespace valreza.Recognition.Recognition.Regions
{
	[Serializable]
	public class CompletePage : RegionBase
	{
        public override Rectangle CreateRegion()
        {
            if (this.Testmode)
                base.AddDetail("Creating region", new Rectangle(1, 1, Dimension.ImageWidth, Dimension.ImageHeight));
            return new Rectangle(0, 0, Dimension.ImageWidth + 1, Dimension.ImageHeight + 1);
        }

        public override string ToString()
        {
            return "Complete Page";
        }
	}
}
