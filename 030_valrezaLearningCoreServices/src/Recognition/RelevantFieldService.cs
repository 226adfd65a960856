/*
 * Chooses the recognition fields that matter for a document. A positive doctype id on the document
 * selects that doctype's active fields; otherwise the given profile's relevant fields are used.
 * Both services are required constructor arguments and are checked for null at construction.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.Recognition
{
    public class RelevantFieldService : IRelevantFieldService
    {
        private readonly IDoctypeService _doctypeService;
        private readonly IProfileService _profileService;

        public RelevantFieldService(IDoctypeService doctypeService, IProfileService profileService)
        {
            _doctypeService = doctypeService ?? throw new ArgumentNullException(nameof(doctypeService));
            _profileService = profileService ?? throw new ArgumentNullException(nameof(profileService));
        }

        public List<Learning.Domain.Entities.Recognition.Field> GetRelevantFields(
            RecognitionDocument recognitionDocument, Learning.Domain.Entities.Profiles.Profile profile)
        {
            List<Learning.Domain.Entities.Recognition.Field> relevantFields;
            int doctypeId = recognitionDocument.GetDoctypeId();

            // Zero or a negative id means no doctype is assigned, so the profile decides the
            // fields.
            if (doctypeId > 0)
            {
                var documenttype = _doctypeService.GetDoctype(doctypeId);

                // In this branch the profile argument is not used at all.
                relevantFields = documenttype.ActiveFields;
            }
            else
            {
                relevantFields = _profileService.GetRelevantFieldsForProfile(profile);
            }

            return relevantFields;
        }
    }
}
