/*
 * Geometry helpers for System.Drawing.Rectangle regions of page images and OCR items: bounding
 * boxes and joins, containment, edge deviation, overlap percentages, same-row and same-column
 * tests, recentering, growing within image bounds, unit conversion between pixels, twips, inches
 * and millimetres, and parsing rectangles from text. Rectangle is a value type, so the methods
 * work on copies and hand back new values rather than changing the caller's rectangle. Enlarge,
 * EnlargeByFactor and EnlargeByFixedValue only work out a growth amount and leave centering and
 * clipping to EnlargeCore. The intersection scores share GetIntersectionPercentageInner.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.PageOcr;

namespace valreza.AF.Common.Extensions
{
    public static class RegionExtensions
    {
        /// <summary>
        /// Twips per inch. Example: 300 pixels at 300 dpi are one inch, which is 1440 twips.
        /// </summary>
        private const int TwipsFactor = 1440;

        public static Rectangle ToRectangle(this IEnumerable<Rectangle> items)
        {
            // Computes the bounding box from the smallest left and top and the largest right and
            // bottom. The source is materialized once for the four aggregates, and an empty
            // sequence makes Min throw InvalidOperationException.
            var list = items.ToList();
            var left = list.Min(c => c.X);
            var top = list.Min(c => c.Y);
            var bottom = list.Max(c => c.Bottom);
            var right = list.Max(c => c.Right);
            return new Rectangle(left, top, (right - left), (bottom - top));
        }

        /// <summary>
        /// Check if otherRegion is completely inside "this"-Region
        /// </summary>
        public static bool Contains(this Rectangle thisRegion, Rectangle otherRegion) 
        {
            // Shared edges still count as inside, so a rectangle contains itself. Rectangle has
            // its own instance Contains(Rectangle), and a call written as rect.Contains(other)
            // binds to that instance method rather than to this extension.
            if (otherRegion.X >= thisRegion.X && 
                otherRegion.Y >= thisRegion.Y && 
                otherRegion.Right <= thisRegion.Right &&                 
                otherRegion.Bottom <= thisRegion.Bottom)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Calculate the deviation of two rectangles 
        /// </summary>
        /// <returns>Outerline deviation in pixel</returns>
        public static int Deviation(this Rectangle thisRegion, Rectangle otherRegion)
        {
            // Sums the absolute differences of all four edges, so 0 means identical. Example:
            // (0,0,10,10) against (2,0,10,10) differs by 2 at the left and 2 at the right, giving
            // 4.
            return
                ((Math.Abs(thisRegion.Left - otherRegion.Left)) +
                 (Math.Abs(thisRegion.Right - otherRegion.Right)) +
                 (Math.Abs(thisRegion.Top - otherRegion.Top)) +
                 (Math.Abs(thisRegion.Bottom - otherRegion.Bottom)));
        }

        public static Rectangle Enlarge(this Rectangle oldRect, 
            double heightFactor, 
            double widthFactor,
            int imageHeight, 
            int imageWidth)
        {
            // Forwards its arguments unchanged, so the result equals EnlargeByFactor.
            return EnlargeByFactor(oldRect, heightFactor, widthFactor, imageHeight, imageWidth);
        }

        public static Rectangle EnlargeByFactor(this Rectangle oldRect,
            double heightFactor,
            double widthFactor,
            int imageHeight,
            int imageWidth)
        {
            if(oldRect.Equals(Rectangle.Empty))
            { return Rectangle.Empty; }
            // The factor is the share of the current size to add, truncated by the int cast.
            // Example: height 20 with factor 0.5 adds 10, and width 50 with factor 1.0 adds 50.
            var enlargeHeight = (int)(heightFactor * oldRect.Height);
            var enlargeWidth = (int)(widthFactor * oldRect.Width);

            return EnlargeCore(oldRect, imageHeight, imageWidth, enlargeHeight, enlargeWidth);
        }

        public static Rectangle EnlargeByFixedValue(this Rectangle oldRect,
            int fixedheightValue,
            int fixedwidthValue,
            int imageHeight,
            int imageWidth)
        {
            // Without this guard, an empty input would grow into a small rectangle at the origin.
            if (oldRect.Equals(Rectangle.Empty))
            { return Rectangle.Empty; }
            // Height and width passed to EnlargeCore here are the fixed values, so the rectangle
            // grows by the fixed value.
            var enlargeHeight = fixedheightValue;
            var enlargeWidth = fixedwidthValue;

            return EnlargeCore(oldRect, imageHeight, imageWidth, enlargeHeight, enlargeWidth);
        }

        /// <summary>
        /// Grows oldRect by the given amounts, split evenly around its current position, and limits
        /// each overflowing dimension to the full imageWidth by imageHeight page.
        /// </summary>
        private static Rectangle EnlargeCore(Rectangle oldRect, int imageHeight, int imageWidth, int enlargeHeight, int enlargeWidth) 
        {
            // The rectangle stays Rectangle.Empty, and is returned that way, when either amount is
            // negative or the image size is not positive.
            var newRect = Rectangle.Empty;
            if (enlargeHeight >= 0 && enlargeWidth >= 0 && imageWidth > 0 && imageHeight > 0)
            {
                // A dimension that would exceed the image takes the full image extent starting at
                // 0. The other dimension still grows around its centre unless it overflows too.
                if((oldRect.Height + enlargeHeight) > imageHeight)
                {
                    if ((oldRect.Width + enlargeWidth) > imageWidth)
                    {
                        newRect = new Rectangle(0,
                                                0,
                                                imageWidth,
                                                imageHeight);   
                    }
                    else
                    {
                        // Height overflowed, so the rectangle spans the full image height from the
                        // top while its width grows around the centre. For an odd amount the
                        // integer half goes to the left and the rest to the right; for example, 5
                        // moves the left edge by 2 and the right edge by 3.
                        newRect = new Rectangle(oldRect.X - (enlargeWidth / 2),
                            0,
                            oldRect.Width + enlargeWidth,
                            imageHeight);
                    }
                }
                else if((oldRect.Width + enlargeWidth) > imageWidth)
                {
                    if ((oldRect.Height + enlargeHeight) > imageHeight)
                    {
                        newRect = new Rectangle(0,
                                                0,
                                                imageWidth,
                                                imageHeight);
                    }
                    else
                    {
                        // Width overflowed, so the rectangle spans the full image width from the
                        // left edge while its height grows around the centre.
                        newRect = new Rectangle(0,
                            oldRect.Y - (enlargeHeight / 2),
                            imageWidth,
                            oldRect.Height + enlargeHeight);
                    }
                }
                else
                {
                    // Both dimensions fit. Example: (100,100,50,20) grown by height 10 and width
                    // 50 in a 1000x1000 image becomes (75,95,100,30).
                    newRect = new Rectangle(oldRect.X - (enlargeWidth / 2),
                        oldRect.Y - (enlargeHeight / 2),
                        oldRect.Width + enlargeWidth,
                        oldRect.Height + enlargeHeight);
                }
            }
            // A left shift past the image edge is clipped to 0, and the overshoot is taken from the
            // width, so the right edge stays in place.
            if(newRect.X < 0)
            { 
                var diff = newRect.X;
                newRect.X = 0;
                newRect.Width = newRect.Width + diff;
            }
            // Same clipping at the top edge: Y -5 with height 30 becomes Y 0 with height 25.
            if (newRect.Y < 0)
            {
                var diff = newRect.Y;
                newRect.Y = 0;
                newRect.Height = newRect.Height + diff;
            }

            return newRect;

        }

        public static int GetArea(this Rectangle region)
        {
            // Width times height, computed in int and in the rectangle's own units.
            return (region.Height * region.Width);
        }

        /// <summary>
        /// Converts a string of this format X.*[=,:]\d+.*[;, ] Y.*[=,:]\d+.*[;, ] Height.*[=,:]\d+.*[;, ] Width[=,:]\d+. This helps since in old version of the AF the Rectangle is converted in this format 
        /// </summary>
        /// <param name="rectangleString">Rectangle as String</param>
        /// <returns>Returns a <see cref="Rectangle"/></returns>
        public static Rectangle ToRectangle(this string rectangleString) 
        {
            if (string.IsNullOrWhiteSpace(rectangleString))
            { return Rectangle.Empty; }
            try
            {
                // Braces are stripped and case is folded, so "{X=10,Y=20,Width=30,Height=40}"
                // splits into tokens such as "X=10". Comma, semicolon and space all separate
                // tokens, and empty tokens are dropped.
                rectangleString = rectangleString.Replace("{", "").Replace("}", "").Trim().ToUpper();
                var values = rectangleString.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int left = 0, top = 0, width = 0, height = 0;
                string type = "";
                bool valueSet = false;
                foreach (string value in values)
                {
                    // Each token is split at '='. A label part sets the current field, and a later
                    // numeric part is stored into that field. The field carries over to the next
                    // tokens, so "X= 10", split at the space into "X=" and "10", still sets left
                    // to 10. Numbers that appear before any label are ignored.
                    string[] subvalue = value.Split(new[] { '=' });
                    foreach (string subvaluePart in subvalue)
                    {
                        if(!string.IsNullOrWhiteSpace(subvaluePart)) 
                        {   
                            switch (subvaluePart)
                            {
                                case "LEFT":
                                case "X":
                                    type = "LEFT";
                                    break;
                                case "TOP":
                                case "Y":
                                    type = "TOP";
                                    break;
                                case "WIDTH":
                                    type = "WIDTH";
                                    break;
                                case "HEIGHT":
                                    type = "HEIGHT";
                                    break;
                            }
                            if (!string.IsNullOrWhiteSpace(type) &&  int.TryParse(subvaluePart, out var result)) 
                            {
                                valueSet = true;
                                if (type == "X" || type == "LEFT")
                                {
                                    left = result;
                                    
                                }
                                else if (type == "Y" || type == "TOP")
                                {
                                    top = result;
                                }
                                else if (type == "WIDTH")
                                {
                                    width = result;
                                }
                                else if (type == "HEIGHT")
                                {
                                    height = result;
                                }
                            }
                        }                            
                    }
                }
                // Fallback for four bare numbers: when no labelled value was read, the tokens are
                // taken in order as left, top, width and height, so "10 20 30 40" gives
                // (10,20,30,40). A token that does not parse leaves its value at 0.
                if(!valueSet && values.Length == 4) {
                    int.TryParse(values[0], out left);
                    int.TryParse(values[1], out top);
                    int.TryParse(values[2], out width);
                    int.TryParse(values[3], out height);
                }
                return new Rectangle(left, top, width, height);
            }
            catch (Exception)
            {
                return Rectangle.Empty;
            }
        }

        public static int GetIntersectionPercentageOfItem(this OcrItem item, Rectangle suchRegion)
        {
            // Scores how much of suchRegion the item's region covers, using the weighted score of
            // GetIntersectionPercentage.
            return GetIntersectionPercentage(item.Region, suchRegion);
        }

        /// <summary>
        /// Returns a value which indicates how much of the given "suchRegion" is covered with the "rectangle"
        /// </summary>
        public static int GetIntersectionPercentage(this Rectangle rectangle, Rectangle suchRegion) 
        {
            // Weighted score from 0 to 150: the full percentage of suchRegion covered by
            // rectangle, plus half the percentage of rectangle covered by suchRegion. Example:
            // rectangle (0,0,10,10) inside suchRegion (0,0,20,20) scores 25 + 100/2 = 75, and
            // identical rectangles score 150.
            return GetIntersectionPercentageInner(rectangle, suchRegion) + (GetIntersectionPercentageInner(suchRegion, rectangle) / 2);
        }

        /// <summary>
        /// Returns just the percentage of intersecting parts of the given rectangles
        /// </summary>
        public static int GetIntersectionPercentageReal(this Rectangle rectangle, Rectangle regionToSearchIn)
        {
            // Plain percentage, from 0 to 100, of rectangle's area that lies inside
            // regionToSearchIn, without the weighting.
            return GetIntersectionPercentageInner(regionToSearchIn, rectangle);
        }

        private static int GetIntersectionPercentageInner(Rectangle rectangle, Rectangle suchRegion)
        {
            if (suchRegion == Rectangle.Empty)
            { return 0; }
            // A zero width or height would make the area divisor zero, so such a region scores 0.
            if (suchRegion.Height == 0 || suchRegion.Width == 0)
            { return 0; }                        
            // Intersect changes only this method's copy of the struct. It becomes the overlap, or
            // Rectangle.Empty when the two do not meet.
            rectangle.Intersect(suchRegion);
            if (rectangle == Rectangle.Empty)
            { return 0; }
            var intersectedRegion = rectangle.GetArea();
            var area = suchRegion.GetArea();
            // Decimal division keeps the fraction before scaling, and the cast truncates. Example:
            // an overlap of (5,0,5,10) has area 50 against a suchRegion area of 100, giving 50.
            return (int) (( (decimal) intersectedRegion / (decimal) area) * 100);
        }

        /// <summary>
        /// Tries to find the given region in the collection. If it is not found it tries to find that region within a region in the collection
        /// </summary>
        /// <returns>true if the regioncollection contains that region or contains that region within a region in the collection</returns>
        public static bool ContainsRegion(this List<Rectangle> regions, Rectangle regionToCheck) 
        {
            // An exact match answers before the loop; otherwise any region whose bounds enclose
            // regionToCheck, edges included, makes the result true. An empty list returns false.
            if (regions.Contains(regionToCheck))
            { return true; }
            foreach (var region in regions)
            {
                if(region.Contains(regionToCheck) ) 
                { return true; }
            }
            return false;
        }

        /// <summary>
        /// Joins two regions
        /// </summary>
        public static Rectangle JoinRegion(this Rectangle region, Rectangle other) 
        {
            // Smallest rectangle enclosing both, the same computation as ConnectRectangle.
            // Example: (0,0,10,10) and (20,5,5,5) give (0,0,25,10).
            return new Rectangle(Math.Min(region.X, other.X), 
                                 Math.Min(region.Y, other.Y), 
                                 Math.Max(region.Right, other.Right) - Math.Min(region.X, other.X),
                                 Math.Max(region.Bottom, other.Bottom) - Math.Min(region.Top, other.Top));
        }

        public static Rectangle ConnectRectangles(this Rectangle region, IEnumerable<Rectangle> regions)
        {
            // Folds each rectangle into the running bounding box, so the result encloses region
            // and every element. An empty sequence returns region unchanged.
            foreach(var reg in regions) 
            {
                region = ConnectRectangle(region, reg);
            }
            return region;
        }

        public static bool IntersectHorizontal(this Rectangle region, Rectangle other) 
        {
            // True when the vertical spans overlap, meaning the rectangles share a row: equal tops
            // or bottoms, one top inside the other span, one span enclosing the other, or a
            // partial overlap. Rectangles that only touch, with region.Bottom equal to other.Top,
            // return false.
            if(region.Y == other.Y) { return true; }
            if(region.Bottom == other.Bottom) { return true; }
            if(region.Top < other.Top && region.Bottom > other.Top) { return true; }
            if(region.Top > other.Top && region.Bottom < other.Top) { return true; }
            if (region.Top < other.Top && region.Bottom > other.Bottom) { return true; }
            if (region.Top > other.Top && region.Bottom < other.Bottom) { return true; }
            if(region.Top > other.Top && region.Bottom > other.Bottom && region.Top < other.Bottom) {return true;}
            if (other.Top > region.Top && other.Bottom > region.Bottom && other.Top < region.Bottom) {return true;}
            return false;            
        }


        public static bool IntersectVertical(this Rectangle region, Rectangle other)
        {
            // Horizontal counterpart: true when the horizontal spans overlap or share a left or
            // right edge. Rectangles that only touch, with region.Right equal to other.Left,
            // return false.
            if(region.Left < other.Left && region.Right > other.Left) { return true; }
            if(region.Left > other.Left && region.Right < other.Left) { return true; }
            if(other.Left > region.Left && region.Right > other.Left) { return true; }
            if(region.Left > other.Left && other.Right > region.Left) { return true; }
            if(region.Right == other.Right || region.Left == other.Left) {return true;}
            return false;            
        }


        public static int GetHorizontalCenterPosition(this Rectangle region)
        {
            // The integer half width is subtracted from the right edge, so for odd widths the
            // centre rounds to the right. Example: X 10 with width 5 gives 15 - 2 = 13.
            var newHorizontal = region.Right - (region.Width / 2);
            return newHorizontal;
        }

        public static int GetVerticalCenterPosition(this Rectangle region)
        {
            // Same rounding vertically. Example: Y 0 with height 5 gives 5 - 2 = 3.
            var newVertical = region.Bottom - (region.Height / 2);
            return newVertical;
        }

        public static Point GetCenterPoint(this Rectangle region)
        {
            var newVertical = GetVerticalCenterPosition(region);
            return new Point(GetHorizontalCenterPosition(region), newVertical);
        }

        public static Rectangle SetCenterPoint(this Rectangle regionToAdjust, Point newCenter)
        {
            // Moves the rectangle so its computed centre lands on newCenter, keeping its size.
            // Example: (10,10,4,4) has its centre at (12,12); moving that to (20,12) shifts X by
            // 8, giving (18,10,4,4).
            var currentCenter = GetCenterPoint(regionToAdjust);
            var horizontalDif = newCenter.X - currentCenter.X;
            var verticalDif = newCenter.Y - currentCenter.Y;
            if(horizontalDif != 0)
            {
               regionToAdjust.X = regionToAdjust.X + horizontalDif;
            }
            if (verticalDif != 0)
            {
                regionToAdjust.Y = regionToAdjust.Y + verticalDif;
            }
            return regionToAdjust;
        }

        public static int MMToTwips(this double mm) {
            //1mm = 56.6928twips
            return Convert.ToInt32(mm * 56.6928);
        }

        public static int PixelToTwips(this double pixel, float dpi)
        {
            // Pixels divided by dpi give inches, and inches times 1440 give twips. Convert.ToInt32
            // rounds to the nearest value, with halves going to even. Example: 150 pixels at 300
            // dpi give 720.
            return Convert.ToInt32(((float)pixel * TwipsFactor) / dpi);
        }

        public static int PixelToTwips(this int regionInPixel, float dpi)
        {
            return Convert.ToInt32((regionInPixel * (float)TwipsFactor) / dpi);
        }
        /// <summary>
        /// Converts the given rectangle from pixel to twips
        /// </summary>
        /// <param name="region">given rectangle in pixel</param>
        /// <param name="dpix">horizontal dpi</param>
        /// <param name="dpiy">vertical dpi</param>
        /// <returns>converted rectangle in twips</returns>
        public static Rectangle PixelToTwips(this Rectangle region, float dpix, float dpiy)
        {

            // Each coordinate is converted with the dpi of its own axis and truncated by the int
            // cast, unlike the single-value overloads, which round. Example: X 300 at 300 dpi
            // gives 1440.
            return new Rectangle((int)((region.X * (float)TwipsFactor) / dpix), 
                                 (int)((region.Y * (float)TwipsFactor) / dpiy),
                                 (int)((region.Width * (float)TwipsFactor) / dpix), 
                                 (int)((region.Height * (float)TwipsFactor) / dpiy));
        }

        /// <summary>
        /// Converts inch in twips
        /// </summary>
        public static int InchToTwips(this double inch)
        {
            // Example: 0.5 inch gives 720 twips.
            return Convert.ToInt32(inch * TwipsFactor);
        }

        /// <summary>
        /// Converts inch in pixel
        /// </summary>
        public static int InchToPixel(this double inch, int dpi)
        {
            // Example: 0.5 inch at 300 dpi gives 150 pixels.
            return Convert.ToInt32(inch * dpi);
        }

        public static int TwipsToPixel(this int twips, float dpi)
        {
            // Twips divided by 1440 give inches, and inches times dpi give pixels, rounded by
            // Convert.ToInt32. Example: 720 twips at 200 dpi give 100.
            return Convert.ToInt32(twips/(double)TwipsFactor * dpi);
        }

        public static int TwipsToPixel(this double twips, float dpi)
        {
            // Same as the int overload: twips / 1440 * dpi.
            return Convert.ToInt32(twips/(double)TwipsFactor * dpi);
        }

        /// <summary>
        /// Converts the given rectangle from Twips to pixel
        /// </summary>
        /// <param name="regionInTwips">given rectangle in twips</param>
        /// <param name="dpix">horizontal dpi</param>
        /// <param name="dpiy">vertical dpi</param>
        /// <returns>converted rectangle in pixel</returns>
        public static Rectangle TwipsToPixel(this Rectangle regionInTwips, float dpix, float dpiy)
        {
            // A non-positive dpi is rejected before any division. Each value is then truncated by
            // the int cast. Example: 1440 twips at 200 dpi give 200 pixels.
            if(dpix <= 0)
            { throw new ArgumentOutOfRangeException("dpix", dpix, "Must be bigger 0"); }
            if(dpiy <= 0)
            { throw new ArgumentOutOfRangeException("dpiy", dpiy, "Must be bigger 0"); }
            return new Rectangle((int)((regionInTwips.X/((float) TwipsFactor))*dpix),
                                 (int)((regionInTwips.Y/((float) TwipsFactor))*dpiy),
                                 (int)((regionInTwips.Width / ((float) TwipsFactor)) * dpix),
                                 (int)((regionInTwips.Height/((float) TwipsFactor))*dpiy));
        }


        /// <summary>
        /// Checks the distance between 2 regions against the given tolerance
        /// </summary>
        /// <param name="leftRegion">left region</param>
        /// <param name="rightRegion">right region</param>
        /// <param name="tolerance">allowed distance</param>
        /// <returns>true if the two given rectangles are close to each other, false otherwise</returns>
        public static bool CheckWordGroupDistance(this Rectangle leftRegion, Rectangle rightRegion, int tolerance) {
            // Only the right region's left edge is compared, and the test is strict, so
            // overlapping rectangles, or a right region lying further left, also return true.
            // Example: left.Right 100 with tolerance 20 accepts a rightRegion.Left of 119 and
            // rejects 120.
            if ((leftRegion.Right + tolerance) > rightRegion.Left)
            {   return true;    }

            return false;
        }

        /// <summary>
        /// Checks the distance between 2 regions against a fixed value = (Math.Max(leftRegion.Height, rightRegion.Height) * 2)
        /// </summary>
        /// <param name="leftRegion">left region</param>
        /// <param name="rightRegion">right region</param>
        /// <returns>true if the two given rectangles are close to each other, false otherwise</returns>
        public static bool CheckWordGroupDistance(this Rectangle leftRegion, Rectangle rightRegion) {
            // The tolerance is twice the taller of the two heights. Example: heights 12 and 15
            // allow a gap of up to just under 30.
            int diff = Math.Max(leftRegion.Height, rightRegion.Height)*2;
            if ((leftRegion.Right + diff) > rightRegion.Left)
            {   return true;    }

            return false;
        }

        public static Rectangle ConnectRectangle(this Rectangle rec, Rectangle region)
        {
            // Bounding rectangle of both inputs; swapping the arguments does not change the
            // result.
            return new Rectangle(Math.Min(region.X, rec.X),
                Math.Min(region.Y, rec.Y),
                Math.Max(region.Right, rec.Right) - Math.Min(region.X, rec.X),
                Math.Max(region.Bottom, rec.Bottom) - Math.Min(region.Top, rec.Top));
        }


        /// <summary>
        /// Converts the given rectangle from one resolution to another
        /// </summary>
        /// <param name="region">given rectangle</param>
        /// <param name="dpiXIn">horizontal dpi</param>
        /// <param name="dpiYIn">vertical dpi</param>
        /// <param name="dpiOut">dpi out</param>
        /// <returns>converted rectangle</returns>
        public static Rectangle ConvertRectangle(this Rectangle region, float dpiXIn, float dpiYIn, float dpiOut)
        {

            // Each value is multiplied by dpiIn / dpiOut and truncated. Example: X 100 with dpiXIn
            // 300 and dpiOut 150 becomes 200.
            return new Rectangle((int)(region.X * ((float)dpiXIn / (float)dpiOut)),
                                 (int)(region.Y * ((float)dpiYIn / (float)dpiOut)),
                                 (int)(region.Width * ((float)dpiXIn / (float)dpiOut)),
                                 (int)(region.Height * ((float)dpiYIn / (float)dpiOut)));
        }

        public static Rectangle ToRectangle(this IEnumerable<Point> items)
        { 
            // The minima start at int.MaxValue, so the first point replaces them.
            int xMin = int.MaxValue;
            int xMax = 0;
            int yMin = int.MaxValue;
            int yMax = 0;

            foreach (var point in items) 
            {
                
                if (point.X < xMin)
                {
                    xMin = point.X;
                }
                if (point.X > xMax)
                {
                    xMax = point.X;
                }
                if (point.Y < yMin)
                {
                    yMin = point.Y;
                }
                if (point.Y > yMax)
                {
                    yMax = point.Y;
                }
            }
            // Width and height are maximum minus minimum, so the extreme points lie on the Right
            // and Bottom edges. Example: points (2,3) and (7,9) give (2,3,5,6).
            return new Rectangle(xMin, yMin, xMax-xMin, yMax-yMin);
        }
    }
}
