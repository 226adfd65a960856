/*
 * Decides whether two OCR word regions clash. Identical or nested rectangles always clash. Partly
 * overlapping ones clash when GetIntersectionPercentageReal, asked from either rectangle, reaches
 * a threshold. The OcrItem overload checks for null and passes the regions on, the bool overload
 * turns the tolerance flag into a threshold of 50 or 0, and the int overload does the geometry.
 */
using valreza.AF.Common.Extensions;
using System;
using System.Drawing;
using System.Linq;

namespace valreza.AF.Common.PageOcr
{
    public class IntersectConflictCheck
    {
        #region Methods

        public bool HasIntersectConflict(OcrItem ocrItemA, OcrItem ocrItemB, bool withTolerance = true)
        {
            if (ocrItemA == null) throw new ArgumentNullException(nameof(ocrItemA));
            if (ocrItemB == null) throw new ArgumentNullException(nameof(ocrItemB));

            // The regions are passed in swapped order; the result does not depend on it, because
            // every check below runs in both directions.
            return HasIntersectConflict(ocrItemB.Region, ocrItemA.Region, withTolerance);
        }

        public bool HasIntersectConflict(Rectangle rectangleA, Rectangle rectangleB, bool withTolerance = true)
        {
            // With tolerance off the threshold is 0, which skips the percentage checks entirely,
            // so only equal or nested rectangles count as a conflict.
            int minIntersectionPercentage = withTolerance ? 50 : 0;

            return HasIntersectConflict(rectangleA, rectangleB, minIntersectionPercentage);
        }

        public bool HasIntersectConflict(Rectangle rectangleA, Rectangle rectangleB, int minIntersectionPercentage)
        {
            if (rectangleA == rectangleB)
            {
                return true;
            }

            if (rectangleA.Contains(rectangleB)) // word1 ist größer als word2
            {
                return true;
            }

            if (rectangleB.Contains(rectangleA)) // word2 is größer als word1
            {
                return true;
            }

            if (minIntersectionPercentage > 0)
            {
                if (rectangleB.GetIntersectionPercentageReal(rectangleA) >= minIntersectionPercentage) // a ist innerhalb b
                {
                    return true;
                }

                if (rectangleA.GetIntersectionPercentageReal(rectangleB) >= minIntersectionPercentage) // b ist innerhalb a
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
