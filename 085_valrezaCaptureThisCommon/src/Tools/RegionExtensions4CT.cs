/*
 * Rectangle helpers for comparing regions: the vertical gap between two rectangles, and whether
 * two rectangles overlap by at least a given percentage.
 */
using System;
using System.Drawing;
using valreza.AF.Common.Extensions;

namespace valreza.CaptureThis.Common.Tools
{
    public static class RegionExtensions4CT
    {
        /// <summary>
        /// Returns 0 when the vertical spans overlap, otherwise the smaller of |A.Top - B.Bottom|
        /// and |A.Bottom - B.Top|. Example: A 0..10 and B 15..30 fail every overlap test, giving
        /// min(30, 5) = 5; spans that touch, A bottom 10 and B top 10, give 0.
        /// </summary>
        public static int GetMinVerticalDiff( this Rectangle regionA, Rectangle regionB )
        {
            // Overlapping
            if ( regionA.Top == regionB.Top || regionB.Bottom == regionA.Bottom ) return 0;

            // Region A inside Paragraph
            if ( regionA.Top > regionB.Top && regionA.Top < regionB.Bottom ) return 0;

            // Region B inside Paragraph
            if ( regionB.Top > regionA.Top && regionB.Top < regionA.Bottom ) return 0;

            // Region A inside Paragraph
            if ( regionA.Bottom < regionB.Bottom && regionB.Top < regionA.Bottom ) return 0;

            // Region B inside Paragraph
            if ( regionB.Bottom < regionA.Bottom && regionA.Top < regionB.Bottom ) return 0;

            // Seperated but within Range
            int diff1 = Math.Abs( regionA.Top - regionB.Bottom );
            int diff2 = Math.Abs( regionA.Bottom - regionB.Top );
            return Math.Min( diff1, diff2 );
        }

        public static bool IntersectsWithTolerance( this Rectangle searchRegion, Rectangle regionOfItem, int minIntersectionPercentage = 25 )
        {
            if ( searchRegion.IsEmpty || regionOfItem.IsEmpty ) return false;

            // https://en.wikipedia.org/wiki/Minimum_bounding_box#Axis-aligned_minimum_bounding_box
            bool result = ( regionOfItem.X < searchRegion.X + searchRegion.Width &&
                            searchRegion.X < regionOfItem.X + regionOfItem.Width &&
                            regionOfItem.Y < searchRegion.Y + searchRegion.Height &&
                            searchRegion.Y < regionOfItem.Y + regionOfItem.Height );

            if ( result )
            {
                // Checks if Words are inside process region
                int percentage = RegionExtensions.GetIntersectionPercentage( searchRegion, regionOfItem );
                // The percentage comes from RegionExtensions.GetIntersectionPercentage; values
                // below the minimum, 25 by default, reject the match, while exactly the minimum
                // passes.
                if ( percentage < minIntersectionPercentage ) // Only x% of the text in the region
                {
                    // The intersection isn't enough
                    result = false;
                }
            }

            return result;
        }
    }
}
