/*
 * Derives a field Rectangle for a LearningField from a keyword OcrItem, with a separate variant
 * for value lists, and tests whether a candidate OcrItem fits such a region.
 */
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    public interface ILearningFieldRegionCheck
    {
        Rectangle GetAdjustedFieldRegion(LearningField learningField, OcrItem keywordItem);

        /// <summary>
        /// adjustedFieldRegion has the Rectangle type both GetAdjusted methods return; the check
        /// also takes the ValueList, recognition Field, page reader and
        /// LearningParameterConfiguration.
        /// </summary>
        bool CheckFitting(Rectangle adjustedFieldRegion, OcrItem candidate, Field recField, ValueList valueList, SinglePageResultReader reader, LearningField learningField, LearningParameterConfiguration config);

        Rectangle GetAdjustedFieldRegionForValueList(LearningField learningField, OcrItem keywordItem);
    }
}
