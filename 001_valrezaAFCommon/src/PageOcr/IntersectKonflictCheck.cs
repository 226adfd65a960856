namespace valreza.AF.Common.PageOcr
{
    using System;
    using System.Drawing;
    using valreza.AF.Common.Extensions;

    /// <summary>
    /// Represents a check, that takes two <see cref="OcrItem" />-objects and checks,
    /// if their <see cref="Rectangle" />-objects have a knocking intersect with more than 50%
    /// </summary>
    public class IntersectKonflictCheck
    {
        /// <summary>
        /// Checks, whether the given first <see cref="OcrItem" />'s <see cref="OcrItem.Region" />
        /// has an knocking intersect with the second <see cref="OcrItem" />'s <see cref="OcrItem.Region" />
        /// <remarks>If true is returned, the second <see cref="OcrItem" />'s <see cref="OcrItem.Region" />
        /// has a intersection with the given first <see cref="OcrItem" />'s <see cref="OcrItem.Region" />,
        /// that is larger, than 50%</remarks>
        /// </summary>
        /// <param name="ocrItemA">The <see cref="OcrItem" />, with the <see cref="OcrItem.Region" />, that is referenced</param>
        /// <param name="ocrItemB">The <see cref="OcrItem" />, with the <see cref="OcrItem.Region" />, that is compared</param>
        /// <returns><see langword="true" />, in case the <see cref="OcrItem.Region" /> of the second <see cref="OcrItem" />
        /// has an intersection of more than 50% with the <see cref="OcrItem.Region" /> of the first <see cref="OcrItem" />,
        /// otherwise <see langword="false" /></returns>
        public bool HasIntersectKonflict(OcrItem ocrItemA, OcrItem ocrItemB)
        {
            if (ocrItemA == null)
            {
                throw new ArgumentNullException(nameof(ocrItemA));
            }

            if (ocrItemB == null)
            {
                throw new ArgumentNullException(nameof(ocrItemB));
            }

            // Both directions are checked by the overload called here, so swapping the two regions
            // does not change the result.
            return this.HasIntersectKonflict(ocrItemB.Region, ocrItemA.Region);
        }

        /// <summary>
        /// Checks, whether the given first <see cref="Rectangle" />
        /// has an knocking intersect with the second <see cref="Rectangle" />
        /// <remarks>If true is returned, the second <see cref="Rectangle" />
        /// has a intersection with the given first <see cref="Rectangle" />,
        /// that is larger, than 50%</remarks>
        /// </summary>
        /// <param name="rectangleA">The first <see cref="Rectangle" />, that is referenced</param>
        /// <param name="rectangleB">The second <see cref="Rectangle" /> that is compared</param>
        /// <returns><see langword="true" />, in case the first <see cref="Rectangle" />
        /// has an knocking intersection with the second <see cref="Rectangle" />,
        /// otherwise <see langword="false" /></returns>
        public bool HasIntersectKonflict(Rectangle rectangleA, Rectangle rectangleB)
        {
            // A clash in either direction is enough, which makes this check symmetric in its two
            // arguments.
            if (this.HasIntersectKonflict(rectangleA, rectangleB, true))
            {
                return true;
            }

            // The percentage in the private check is taken from one rectangle towards the other
            // and may differ when the roles are swapped, so the reverse order is tried as well.
            if (this.HasIntersectKonflict(rectangleB, rectangleA, true))
            {
                return true;
            }

            return false;
        }

        private bool HasIntersectKonflict(Rectangle rectangleForPoints, Rectangle rectangleB, bool withTolerance)
        {
            // Identical regions clash straight away, before any percentage is computed.
            if (rectangleForPoints == rectangleB)
            {
                return true;
            }

            // Containment clashes whatever the size ratio. For example, a 10x10 item inside a
            // 100x100 item covers only 1% of the larger one, yet it still counts as a clash.
            if (rectangleForPoints.Contains(rectangleB))
            {
                return true;
            }

            if (rectangleB.Contains(rectangleForPoints))
            {
                return true;
            }

            // The threshold is exclusive, so an intersection percentage of exactly 50 is not a
            // clash.
            if (rectangleB.GetIntersectionPercentageReal(rectangleForPoints) > 50)
            {
                return true;
            }

            return false;
        }
    }
}
