/*
 * Categorizes a list of RecognitionNormalizationItem regions using a field type recognition
 * configuration. The second overload also takes DebugMeasuringData. Both overloads return void.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    public interface IOcrItemCategorizer
    {
        void Categorize(List<RecognitionNormalizationItem> normalizedRegions, IFieldTypeRecognitionConfiguration fieldTypeRecognitionConfiguration);
        void Categorize(List<RecognitionNormalizationItem> normalizedRegions, IFieldTypeRecognitionConfiguration fieldTypeRecognitionConfiguration, DebugMeasuringData debugMeasuringData);
    }
}
