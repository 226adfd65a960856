/*
 * Extension helpers that relate two rectangles on a page as an alignment. Join merges two
 * Alignment values with a bitwise OR. Both GetAlignment overloads test edges of a keyword region
 * against a field region in a fixed order and return the first pair that lines up within a margin
 * taken from the smaller height.
 */
using System;
using System.Linq;
using System.Drawing;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;

namespace valreza.Recognition.Learning
{
    public static class ExtensionMethods
    {
        public static Alignment Join(this Alignment alignment, Alignment other) => alignment | other;

        public static bool IsNearRegion(this Rectangle region, Rectangle other, int imageHeight, int imageWidth)
        {
            return false;
        }

        /// <summary>
        /// The margin is the smaller height times toleranceFactor, so heights 12 and 20 with factor
        /// 2 give 24. The checks run Left, Right, Bottom, horizontal center, then Top, and the
        /// first similar pair wins: boxes sharing both left edge and top report Left. Near means
        /// none matched.
        /// </summary>
        public static Alignment GetAlignment(this Rectangle keywordRegion, Rectangle fieldRegion, int toleranceFactor)
        {
            int margin = Math.Min(keywordRegion.Height, fieldRegion.Height) * toleranceFactor;
            if (keywordRegion.Left.IsSimilar(fieldRegion.Left, margin))
                return Alignment.Left;
            else if (keywordRegion.Right.IsSimilar(fieldRegion.Right, margin))
                return Alignment.Right;
            else if (keywordRegion.Bottom.IsSimilar(fieldRegion.Bottom, margin))
                return Alignment.Bottom;
            else if (keywordRegion.GetHorizontalCenterPosition().IsSimilar(fieldRegion.GetHorizontalCenterPosition(), margin))
                return Alignment.Center;
            else if (keywordRegion.Top.IsSimilar(fieldRegion.Top, margin))
                return Alignment.Top;
            else
                return Alignment.Near;
        }

        /// <summary>
        /// Same order of checks, but the margin is half the smaller height, so heights 12 and 20
        /// give 6.
        /// </summary>
        public static Alignment GetAlignment(this Rectangle keywordRegion, Rectangle fieldRegion)
        {
            int margin = Math.Min(keywordRegion.Height, fieldRegion.Height) / 2;
            if (keywordRegion.Left.IsSimilar(fieldRegion.Left, margin))
                return Alignment.Left;
            else if (keywordRegion.Right.IsSimilar(fieldRegion.Right, margin))
                return Alignment.Right;
            else if (keywordRegion.Bottom.IsSimilar(fieldRegion.Bottom, margin))
                return Alignment.Bottom;
            else if (keywordRegion.GetHorizontalCenterPosition().IsSimilar(fieldRegion.GetHorizontalCenterPosition(), margin))
                return Alignment.Center;
            else if (keywordRegion.Top.IsSimilar(fieldRegion.Top, margin))
                return Alignment.Top;
            else
                return Alignment.Near;
        }
    }
}
