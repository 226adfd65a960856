using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using valreza.AF.Common.Recognition;

namespace valreza.CaptureThis.Common.Extensions
{
    /// <summary>
    /// Provides methods for working with vectors.
    /// </summary>
    public static class VectorTools
    {
        /// <summary>
        /// Converts the point to doubles and measures its straight-line distance from the origin
        /// (0, 0).
        /// </summary>
        public static double GetVectorLenghtToZero(Point point)
        {
            var x = point.X;
            var y = point.Y;

            return GetVectorLenghtToZero(x, y);
        }

        /// <summary>
        /// The root is truncated toward zero before it is returned, so the result is always a whole
        /// number even though the type is double. For example, (3, 4) gives 5 and (1, 1) gives 1,
        /// not 1.414.
        /// </summary>
        public static double GetVectorLenghtToZero(double x, double y)
        {
            var resultPartX = x * x;
            var resultPartY = y * y;

            var result = resultPartX + resultPartY;
            var betrag = Math.Sqrt(result);

            return (int)betrag;
        }

        /// <summary>
        /// Integer division drops the half pixel of an odd size, so a rectangle at X 10 with Width
        /// 5 has its center at X 12, not 12.5.
        /// </summary>
        public static Point GetCenter(this Rectangle area)
        {
            var x = area.X + area.Width / 2;
            var y = area.Y + area.Height / 2;
            return new Point(x, y);
        }

        /// <summary>
        /// Right and Bottom are exclusive edges, so this point lies one pixel outside the area.
        /// </summary>
        public static Point GetBottomRight(this Rectangle area)
        {
            var x = area.X + area.Width;
            var y = area.Y + area.Height;
            return new Point(x, y);
        }

        public static Point GetTopRight(this Rectangle area)
        {
            var x = area.X + area.Width;
            var y = area.Y;
            return new Point(x, y);
        }

        /// <summary>
        /// Gets the top center.
        /// </summary>
        /// <param name="area">The area.</param>
        /// <returns>Point.</returns>
        public static Point GetTopCenter(this Rectangle area)
        {
            var x = area.X + area.Width / 2;
            var y = area.Y;
            return new Point(x, y);
        }

        /// <summary>
        /// The result is not truncated, so (0, 0) and (3, 4) give 5.0 and (0, 0) and (1, 1) give
        /// about 1.414.
        /// </summary>
        public static double GetDifferenceVectorLenghtForCenter(this Rectangle areaA, Rectangle areaB)
        {
            Point pointA = areaA.GetCenter();
            Point pointB = areaB.GetCenter();

            var result = GetDifferenceVectorLenght(pointA, pointB);
            return result;
        }

        /// <summary>
        /// Get Difference Vector lenght between 2 rectangles base on upper middle line, to identifeie the vertical position. 
        /// </summary>
        /// <param name="areaA">The area a.</param>
        /// <param name="areaB">The area b.</param>
        /// <returns>System.Double.</returns>
        public static double GetDifferenceVectorLenghtForUpperLine(Rectangle areaA, Rectangle areaB)
        {
            // This builds the same point as GetTopCenter, including the rounding down of odd
            // widths.
            Point pointA = new Point(areaA.Left + (areaA.Width / 2), areaA.Top);
            Point pointB = new Point(areaB.Left + (areaB.Width / 2), areaB.Top);

            var result = GetDifferenceVectorLenght(pointA, pointB);
            return result;
        }

        /// <summary>
        /// Gets the difference vector lenght for top left.
        /// </summary>
        /// <param name="areaA">The area a.</param>
        /// <param name="areaB">The area b.</param>
        /// <returns>System.Double.</returns>
        public static double GetDifferenceVectorLenghtForTopLeft(Rectangle areaA, Rectangle areaB)
        {
            Point pointA = areaA.Location;
            Point pointB = areaB.Location;

            var result = GetDifferenceVectorLenght(pointA, pointB);
            return result;
        }

        /// <summary>
        /// Gets the difference vector lenght for top center.
        /// </summary>
        /// <param name="areaA">The area a.</param>
        /// <param name="areaB">The area b.</param>
        /// <returns>System.Double.</returns>
        public static double GetDifferenceVectorLenghtForTopCenter(Rectangle areaA, Rectangle areaB)
        {
            Point pointA = areaA.GetTopCenter();
            Point pointB = areaB.GetTopCenter();

            var result = GetDifferenceVectorLenght(pointA, pointB);
            return result;
        }

        /// <summary>
        /// Gets the difference vector lenght for top right.
        /// </summary>
        /// <param name="areaA">The area a.</param>
        /// <param name="areaB">The area b.</param>
        /// <returns>System.Double.</returns>
        public static double GetDifferenceVectorLenghtForTopRight(Rectangle areaA, Rectangle areaB)
        {
            Point pointA = areaA.GetTopRight();
            Point pointB = areaB.GetTopRight();

            var result = GetDifferenceVectorLenght(pointA, pointB);
            return result;
        }

        /// <summary>
        /// Gets the difference vector lenght.
        /// </summary>
        /// <param name="pointA">The point a.</param>
        /// <param name="pointB">The point b.</param>
        /// <returns>System.Double.</returns>
        public static double GetDifferenceVectorLenght(Point pointA, Point pointB)
        {
            // Squaring makes the sign irrelevant, so Math.Abs does not change the result.
            double distanceX = Math.Abs(pointA.X - pointB.X);
            double distanceY = Math.Abs(pointA.Y - pointB.Y);

            var resultPartX = distanceX * distanceX;
            var resultPartY = distanceY * distanceY;

            var result = resultPartX + resultPartY;
            var betrag = Math.Sqrt(result);

            return betrag;
        }

        /// <summary>
        /// Gets the difference vector lenght for alignment.
        /// </summary>
        /// <param name="alignment">The alignment.</param>
        /// <param name="areaA">The area a.</param>
        /// <param name="areaB">The area b.</param>
        /// <returns>System.Double.</returns>
        public static double GetDifferenceVectorLenghtForAlignment(Alignment alignment, Rectangle areaA, Rectangle areaB)
        {
            double result;

            // Any alignment other than the three top ones falls back to the top-left corners.
            switch (alignment)
            {
                case Alignment.TopRight:
                    result = GetDifferenceVectorLenghtForTopRight(areaA, areaB);
                    break;
                case Alignment.TopCenter:
                    result = GetDifferenceVectorLenghtForTopCenter(areaA, areaB);
                    break;
                case Alignment.TopLeft:
                    result = GetDifferenceVectorLenghtForTopLeft(areaA, areaB);
                    break;
                default:
                    result = GetDifferenceVectorLenghtForTopLeft(areaA, areaB);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns the smallest center-to-center distance from the region to any existing region.
        /// An empty collection returns 0, not null, so "no neighbours" cannot be told apart from an
        /// exact overlap. A null collection throws.
        /// </summary>
        public static double? GetMinVector(this Rectangle region, ICollection<Rectangle> existingRegions)
        {
            if (!existingRegions.Any())
                return 0;

            double? minVector = null;

            foreach (var existingRegion in existingRegions)
            {
                var vector = GetDifferenceVectorLenghtForCenter(existingRegion, region);

                // The first region seeds the minimum; after that the smaller distance is kept.
                minVector = minVector.HasValue ? Math.Min(minVector.Value, vector) : vector;
            }

            return minVector;
        }
    }
}
