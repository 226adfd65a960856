/*
 * Declares running one CI rule on a recognition document, given the profile and supplier, the
 * free-form results and the form results keyed by an int.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface ICiRuleService
    {
        void ProcessCi(RecognitionDocument document, Profile profile, Supplier supplier, CiRule ciRule, RecognitionResultSetBase freeFormResults, Dictionary<int, RecognitionResult> formResults);
    }
}
