using System;
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    /// <summary>
    /// Where the value of a learning field is expected once its keyword is found, and whether a
    /// candidate fits that place (the fitting thresholds of the learning parameters).
    /// </summary>
    public class LearningFieldRegionCheck : ILearningFieldRegionCheck
    {
        /// <summary>
        /// The trained value region moved as far as the keyword moved; without a found or trained keyword the trained region.
        /// </summary>
        public Rectangle GetAdjustedFieldRegion(LearningField learningField, OcrItem keywordItem)
        {
            var region = learningField.ValueRegion;
            if (keywordItem == null || learningField.KeywordRegion.IsEmpty) return region;
            region.Offset(keywordItem.Region.X - learningField.KeywordRegion.X, keywordItem.Region.Y - learningField.KeywordRegion.Y);
            return region;
        }

        /// <summary>
        /// Value-list entries are expected where the trained value was, relative to the keyword.
        /// </summary>
        public Rectangle GetAdjustedFieldRegionForValueList(LearningField learningField, OcrItem keywordItem)
        {
            return GetAdjustedFieldRegion(learningField, keywordItem);
        }

        /// <summary>
        /// A candidate fits when enough of it lies in the region (acceptance threshold); below the minimum
        /// intersection it never fits; in between it must cover the invalid-intersection share of the region
        /// and keep to the region's size within the tolerance factors.
        /// </summary>
        public bool CheckFitting(Rectangle adjustedFieldRegion, OcrItem candidate, Field recField, ValueList valueList, SinglePageResultReader reader, LearningField learningField, LearningParameterConfiguration config)
        {
            if (candidate == null || candidate.Region.IsEmpty || adjustedFieldRegion.IsEmpty) return false;
            var intersection = Rectangle.Intersect(adjustedFieldRegion, candidate.Region);
            double area = (double)intersection.Width * intersection.Height;
            double ofCandidate = area * 100 / ((double)candidate.Region.Width * candidate.Region.Height);
            double ofRegion = area * 100 / ((double)adjustedFieldRegion.Width * adjustedFieldRegion.Height);
            if (ofCandidate >= config.FittingIntersectionAcceptanceThreshold) return true;
            if (Math.Max(ofCandidate, ofRegion) < config.FittingMinimumIntersectionPercentage) return false;
            return ofRegion >= config.FittingInvalidIntersectionThreshold
                   && candidate.Region.Height <= adjustedFieldRegion.Height * (1 + config.FittingToleranceHeightFactor)
                   && candidate.Region.Width <= adjustedFieldRegion.Width * (1 + config.FittingToleranceWidthFactor);
        }
    }
}
