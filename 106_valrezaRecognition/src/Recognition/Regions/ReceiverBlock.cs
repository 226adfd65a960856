/*
 * Two fixed page regions derived from percentages of the image size, both starting at a tenth of
 * the image height. Integer arithmetic multiplies before dividing, so each percentage is truncated
 * only once.
 */
using System;
using System.Drawing;

namespace valreza.Recognition.Recognition.Regions
{
	[Serializable]
	public class ReceiverBlock : RegionBase
	{
        public override Rectangle CreateRegion()
        {
            int x = (Dimension.ImageWidth * 3) / 100;
            int y = (Dimension.ImageHeight * 40) / 100;
            // Example for a 2480×3508 image: x 74 and y 1403, so the rectangle is (-26, 350, 2332,
            // 1053) and its left edge lies outside the image.
            int startplace = x - 100;
            int width = Dimension.ImageWidth - (x * 2);
            int startHeight = ((Dimension.ImageHeight * 10) / 100);
            int heigth = y - startHeight;
            Rectangle rectangle = new Rectangle(startplace, startHeight, width, heigth);
            if (this.Testmode)
                base.AddDetail("Creating region", rectangle);
            return rectangle;
        }

        public override string ToString()
        {
            return "Receiver Block";
        }

	}

    [Serializable]
    public class ReceiverBlockHead : RegionBase
    {
        public override Rectangle CreateRegion()
        {
            int x = (Dimension.ImageWidth * 7) / 100;
            int y = (Dimension.ImageHeight * 30) / 100;
            int startplace = x;
            // Example for 2480×3508: x 173, width 2480 - 1211 = 1269, height 1052 - 350 = 702,
            // giving (173, 350, 1269, 702).
            int width = Dimension.ImageWidth - (x*7);
            int startHeight = ((Dimension.ImageHeight * 10) / 100);
            int heigth = (y - startHeight);
            Rectangle rectangle = new Rectangle(startplace, startHeight, width, heigth);
            if (this.Testmode)
                base.AddDetail("Creating region", rectangle);
            return rectangle;
        }

        public override string ToString()
        {
            return "Receiver Block Head";
        }
    }
}
