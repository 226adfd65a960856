/*
 * Produces a rectangle in one of four image corners, sized by a style: Small uses a quarter of the
 * width and a third of the height, Big half of each, and XtraSmall a fifth of the width and mostly
 * a quarter of the height. Left and top edges start at 1 instead of 0, while right and bottom
 * boxes are placed from the image dimensions. Any style and corner combination not handled falls
 * through to Rectangle.Empty, without a Testmode detail.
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
    internal class RegionCorner : RegionBase
	{
        /// <summary>
        /// Selects which size table CreateRegion uses; a value other than Small, Big or XtraSmall
        /// yields an empty rectangle.
        /// </summary>
        private CornerStyle cornerStyle;
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "Is the corner size 1/2 or 1/3 of the image?", 0)]
        public CornerStyle CornerStyle
        {
            get { return this.cornerStyle; }
            set { this.cornerStyle = value; }
        }

        /// <summary>
        /// Selects the corner within the chosen style; only the four listed corners are handled.
        /// </summary>
        private CornerType cornerType;
        [SerializeToScript]
        [Browsable(true)]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "The corner in wich the region will be placed.", 0)]
        public CornerType CornerType
        {
            get { return this.cornerType; }
            set { this.cornerType = value; }
        }

        public override Rectangle CreateRegion()
        {
            // Stays Rectangle.Empty unless a case below assigns and returns it.
            Rectangle rectangle = Rectangle.Empty;
            if (this.cornerStyle == CornerStyle.Small)
            {
                switch (this.cornerType)
                {
                    case CornerType.BottomLeft:
                        // Division happens before multiplication, so the top is (height / 3) * 2;
                        // for 3508 rows that is 1169 * 2 = 2338, with height 1169.
                        rectangle = new Rectangle(1, (Dimension.ImageHeight / 3) * 2, Dimension.ImageWidth / 4, Dimension.ImageHeight / 3);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                    case CornerType.BottomRight:
                        // For a 2480-pixel width, x is 620 * 3 = 1860 and the width 620, so the
                        // box ends at the right edge only when the width divides evenly by 4.
                        rectangle = new Rectangle((Dimension.ImageWidth / 4) * 3, (Dimension.ImageHeight / 3) * 2, Dimension.ImageWidth / 4, Dimension.ImageHeight / 3);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                    case CornerType.TopLeft:
                        rectangle = new Rectangle(1, 1, Dimension.ImageWidth / 4, Dimension.ImageHeight / 3);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                    case CornerType.TopRight:
                        rectangle = new Rectangle((Dimension.ImageWidth / 4) * 3, 1, Dimension.ImageWidth / 4, Dimension.ImageHeight / 3);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                }
            }

            else if (this.cornerStyle == CornerStyle.Big)
            {
                switch (this.cornerType)
                {
                    case CornerType.BottomLeft:
                        // Big corners split the image in half; for 2480×3508 this box is (1, 1754,
                        // 1240, 1754), so with the left edge at 1 it reaches one pixel past the
                        // vertical midpoint.
                        rectangle = new Rectangle(1, (Dimension.ImageHeight / 2), Dimension.ImageWidth / 2, Dimension.ImageHeight / 2);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                    case CornerType.BottomRight:
                        // For 2480×3508 this is (1240, 1754, 1240, 1754), meeting the right and
                        // bottom edges exactly when both sizes are even.
                        rectangle = new Rectangle((Dimension.ImageWidth / 2), (Dimension.ImageHeight / 2), Dimension.ImageWidth / 2, Dimension.ImageHeight / 2);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                    case CornerType.TopLeft:
                        rectangle = new Rectangle(1, 1, Dimension.ImageWidth / 2, Dimension.ImageHeight / 2);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                    case CornerType.TopRight:
                        rectangle = new Rectangle((Dimension.ImageWidth / 2), 1, Dimension.ImageWidth / 2, Dimension.ImageHeight / 2);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                }
            }
            else if (this.cornerStyle == CornerStyle.XtraSmall)
            {
                switch (this.cornerType)
                {
                    case CornerType.BottomLeft:
                        // In XtraSmall the bottom-left box starts at three quarters of the height.
                        // For 3508 rows that gives y 2631 and height 877.
                        rectangle = new Rectangle(1, (Dimension.ImageHeight / 4) * 3, Dimension.ImageWidth / 5, Dimension.ImageHeight / 4);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                    case CornerType.BottomRight:
                        // This box is a fifth of the width and is aligned flush with the right
                        // edge. It starts at three quarters of the height.
                        rectangle = new Rectangle(Dimension.ImageWidth - (Dimension.ImageWidth / 5), (Dimension.ImageHeight / 4) * 3, Dimension.ImageWidth / 5, Dimension.ImageHeight / 4);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                    case CornerType.TopLeft:
                        // For 2480×3508 this gives (1, 1, 496, 877).
                        rectangle = new Rectangle(1, 1, Dimension.ImageWidth / 5, Dimension.ImageHeight / 4);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                    // Example for 2480×3508: (1984, 1, 496, 701).
                    case CornerType.TopRight:
                        // Unlike the other XtraSmall corners, this one is a fifth of the height
                        // high. Like the bottom-right one, it is aligned flush with the right edge.
                        rectangle = new Rectangle(Dimension.ImageWidth - (Dimension.ImageWidth / 5), 1, Dimension.ImageWidth / 5, Dimension.ImageHeight / 5);
                        if (this.Testmode)
                            base.AddDetail("Creating region", rectangle);
                        return rectangle;
                }
            }
            // Reached when the style or corner matched no case; the caller receives
            // Rectangle.Empty, a 0×0 box at (0,0).
            return rectangle;
        }

        public override string ToString()
        {
            return "A corner of the image.";
        }
	}
}
