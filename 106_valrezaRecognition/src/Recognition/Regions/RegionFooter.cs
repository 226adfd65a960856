/*
 * Returns the bottom fifth of the image as a full-width band; both its top and height use height /
 * 5 truncated, so for 3508 rows it is y 2804, height 701, ending three rows short of the bottom.
 */
using System;
using System.Drawing;

using valreza.Recognition.Recognition;

namespace valreza.Recognition.Recognition.Regions
{
    [Serializable]
	public class RegionFooter : RegionBase
	{
        public RegionFooter()
        {

        }

        public RegionFooter(RecognitionResultSet Results)
        {
            this.Results = Results;
        }

        public override Rectangle CreateRegion()
        {
            if (this.Testmode)
                base.AddDetail("Creating region", new Rectangle(0, (Dimension.ImageHeight / 5) * 4, Dimension.ImageWidth, Dimension.ImageHeight / 5));
            return new Rectangle(0, (Dimension.ImageHeight / 5) * 4, Dimension.ImageWidth, Dimension.ImageHeight / 5);
        }

        public override string ToString()
        {
            return "Footer";
        }
	}
}
