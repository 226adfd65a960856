using System.Drawing;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    /// <summary>
    /// The value search area of a trained field: its region enlarged by the value candidate factors,
    /// as the keyword search does it with the keyword factors.
    /// </summary>
    public class FieldAreaTester : IFieldAreaTester
    {
        public bool FieldOutsideSearchArea(Rectangle originalFieldRegion, Rectangle fieldRegionToCheck, LearningParameterConfiguration learningParameterConfiguration, SinglePageResultReader reader, Field field)
        {
            var searchArea = originalFieldRegion.Enlarge(learningParameterConfiguration.ValueCandidateSearchHeightFactor,
                learningParameterConfiguration.ValueCandidateSearchWidthFactor, reader.ImageHeight, reader.ImageWidth);
            if (searchArea == Rectangle.Empty) searchArea = originalFieldRegion;
            return !searchArea.Contains(fieldRegionToCheck);
        }
    }
}
