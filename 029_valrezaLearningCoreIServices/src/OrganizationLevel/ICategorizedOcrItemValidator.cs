using valreza.AF.Core.Services;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    /// <summary>
    /// Checks categorized OCR items and builds the classification list.
    /// </summary>
    public interface ICategorizedOcrItemValidator
    {
        /// <summary>
        /// validateByDatabase adds a check against stored data; safeOrganisationvalreZaResult, when
        /// given, is a result already known to be right.
        /// </summary>
        ClassificationItemList Validate(List<RecognitionNormalizationItem> normalizedRegions, bool validateByDatabase, RecognitionResult safeOrganisationvalreZaResult = null);
    }
}
