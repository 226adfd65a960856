/*
 * Picks an Alignment for a found rectangle within a search rectangle by checking which of its left
 * and right edges lies farther than a tolerance from the matching edge of the search region.
 */
using System;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using System.Drawing;


namespace valreza.Learning.Core.Services.LineItems.Recognition
{
    public class AlignmentDetector
    {
        public Alignment DetectAlignment(Rectangle searchRegion, Rectangle foundRegion)
        {
            int leftDistance = foundRegion.Left - searchRegion.Left;
            int rightDistance = foundRegion.Right - searchRegion.Right;

            int equalTolerance = 280;
            // Narrow search regions get a tighter tolerance. A width of 800 is below 840, so 112
            // applies instead of 280.
            if (searchRegion.Width < (equalTolerance * 3)) //add reasonable diff for acpetable search regions
            {
                equalTolerance = 112;
            }

            var leftChange = Math.Abs(leftDistance) > equalTolerance;
            var rightChange = Math.Abs(rightDistance) > equalTolerance;

            // Only the left edge moved, so the found region stays attached to the right edge.
            if (leftChange && !rightChange)
            {
                return Alignment.Right;
            }
            else if (!leftChange & rightChange)
            {
                return Alignment.Left;
            }
            else if (Math.Abs(foundRegion.Width - searchRegion.Width) < equalTolerance)
            {
                return Alignment.Center;
            }
            else if (rightDistance.IsSimilar(leftDistance * -1, equalTolerance / 2))
            {
                return Alignment.Inline;
            }
            
            // Both edges moved, and neither the widths nor the offsets matched, so Center is the
            // fallback.
            return Alignment.Center;
        }
    }
}
