/*
 * Declares matching of recognized input against organization level data for a recognition target
 * and a client id. Exact matching works on a ClassificationItemList. Fuzzy matching works on raw
 * RecognitionResult regions and also takes a Profile. Both return an
 * OrganizationvalreZaMatchResultList, and GetValueRowFromMatchResult turns one result into an
 * IValueRow.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.OrganizationLevel
{
    public interface IOrganizationvalreZaMatcherService
    {
        OrganizationvalreZaMatchResultList GetExactMatchResults(ClassificationItemList classificationItemList, FieldRecognitionConfigurationList fieldRecognitionConfigurations, OrganizationvalreZaRecognitionTarget recognitionTarget, int clientId);
        OrganizationvalreZaMatchResultList GetFuzzyMatchResults(List<RecognitionResult> regions, FieldRecognitionConfigurationList fieldRecognitionConfigurations, OrganizationvalreZaRecognitionTarget recognitionTarget, int clientId, Profile profile);
        IValueRow GetValueRowFromMatchResult(OrganizationvalreZaMatchResult result);
    }
}
