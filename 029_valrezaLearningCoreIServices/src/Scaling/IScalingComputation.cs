using valreza.AF.Common.PageOcr;
using System.Drawing;

namespace valreza.Learning.Core.IServices.Scaling
{
    /// <summary>
    /// Interface for the computation of scaling regions.
    /// </summary>
    public interface IScalingComputation
    {
        /// <summary>
        /// Computes the scaled regions of the given items.
        /// </summary>
        /// <param name="shifting">the translation parameter.</param>
        /// <param name="scalingFactor">the scaling parameter.</param>
        /// <param name="reader">contains the information about the ocr items.</param>
        void ComputeScaledRegions(Point shifting, double scalingFactor, SinglePageResultReader reader);

        /// <summary>
        /// Computes the scaled region of the given item.
        /// </summary>
        /// <param name="shifting">the translation parameter.</param>
        /// <param name="scalingFactor">the scaling parameter.</param>
        /// <param name="ocr">the information about the ocr item.</param>
        void ComputeScaledRegion(Point shifting, double scalingFactor, OcrItem ocr);
    }
}
