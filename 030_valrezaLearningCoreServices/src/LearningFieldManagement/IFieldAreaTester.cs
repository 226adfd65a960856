/*
 * A single bool test comparing an original and a candidate field Rectangle, given parameters, a
 * page reader and the Field; its arguments mirror those of the keyword search's
 * KeywordOutsideSearchArea.
 */
using System.Drawing;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.Services.Keyword.KeywordRecognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.Services.LearningFieldManagement
{
    public interface IFieldAreaTester
    {
        bool FieldOutsideSearchArea(Rectangle originalFieldRegion, Rectangle fieldRegionToCheck, LearningParameterConfiguration learningParameterConfiguration, SinglePageResultReader reader, Field field);
    }
}
