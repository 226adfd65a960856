using System;
using System.Collections.Generic;
using System.Linq;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Validation;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core;
using valreza.Validation.Core.Input;

namespace valreza.Recognition.LearningSolution.PrototypeMergingAndValidation
{
    /// <summary>
    /// State of a validation run and the filling of validation input containers from the results
    /// of a document: the profile's fields that the validation reads (by internal name, and the
    /// vehicle fields by their ValidationInputFieldProperties name), one container per recognition
    /// source.
    /// </summary>
    public partial class PrototypeValidator
    {
        private Profile _profile;
        private RecognitionDocument _document;
        private readonly ValidationExecuter _executer = new ValidationExecuter();
        private readonly Dictionary<string, Field> _fieldsToInput = new Dictionary<string, Field>();
        private readonly Dictionary<ValidationInputFieldProperties, Field> _mappedFieldsToInput = new Dictionary<ValidationInputFieldProperties, Field>();
        private NormalizationHelperForFreeForm _normalizationHelperForFreeForm;
        private readonly Dictionary<int, IDatabaseSearchCacheList> _databaseSearchCacheListForFieldId = new Dictionary<int, IDatabaseSearchCacheList>();

        /// <summary>
        /// Fills the container with the results of the given source (the final results for
        /// FinalResult). Returns false when no field of the profile had a result.
        /// </summary>
        public bool FillFields(Profile profile, RecognitionDocument document, RecognitionSource recognitionSource, ValidationInputContainer validationInput, bool final)
        {
            _profile = profile;
            _document = document;
            if (!_fieldsToInput.Any() && !_mappedFieldsToInput.Any())
            {
                FillRelevantFields(profile, GetValidationsToExecute(profile.Name));
            }

            bool anyResult = false;
            foreach (var item in _fieldsToInput)
            {
                var result = GetResultForValidation(item.Value, document, recognitionSource, profile);
                if (result != null)
                {
                    AddFieldToInput(document, result, item.Key, validationInput);
                    anyResult = true;
                }
            }
            foreach (var item in _mappedFieldsToInput)
            {
                var result = GetResultForValidation(item.Value, document, recognitionSource, profile);
                if (result != null)
                {
                    AddFieldToInput(result, validationInput, item.Key);
                    anyResult = true;
                }
            }
            return anyResult;
        }

        private RecognitionResult GetResultForValidation(Field field, RecognitionDocument document, RecognitionSource recognitionSource, Profile profile)
        {
            if (recognitionSource == RecognitionSource.FinalResult)
            {
                return document.GetFinalResult(field);
            }
            return GetFieldResult(field, document, recognitionSource, GetPriorizedDoctypes(profile, field));
        }

        private static ValidationConfigContainer CreateConfig(Profile profile, int clientId)
        {
            var factory = IoC_Kernel.Kernel.Instance.Get<IValidationConfigContainerFactory>();
            return factory.Create(profile, clientId);
        }

        /// <summary>
        /// The profile's fields that are no table columns: vehicle fields whose internal name is a
        /// ValidationInputFieldProperties name go to the mapped fields, all others by internal name.
        /// </summary>
        private void FillRelevantFields(Profile profile, List<valreza.Learning.Domain.Validation.ValidationCategory> validCategories)
        {
            Clear();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var fields = profileService.GetRelevantFieldsForProfile(profile) ?? new List<Field>();
            foreach (var field in fields.Where(f => f != null && !string.IsNullOrEmpty(f.InternalName)))
            {
                ValidationInputFieldProperties property;
                if (Enum.TryParse(field.InternalName, false, out property) && (int)property >= (int)ValidationInputFieldProperties.BodyType)
                {
                    _mappedFieldsToInput[property] = field;
                }
                else if (!_fieldsToInput.ContainsKey(field.InternalName))
                {
                    _fieldsToInput.Add(field.InternalName, field);
                }
            }
        }

        /// <summary>
        /// Puts the final results of the given fields back to the default validity, so that a
        /// validation run starts from unvalidated values.
        /// </summary>
        private static void SetFieldsToDefault(RecognitionDocument document, IEnumerable<Field> fields)
        {
            foreach (var field in fields)
            {
                var result = document.GetFinalResult(field);
                if (result != null)
                {
                    result.Validity = ValidityContainer.Default;
                }
            }
        }

        /// <summary>
        /// One container per recognition source (the given ones, else the profile's sources by
        /// priority) that has at least one result; each starts as a copy of the pre-filled
        /// container, or with the document's header data.
        /// </summary>
        private List<ValidationInputContainer> CreateValidationInputContainers(RecognitionDocument document, ValidationInputContainer preFilledContainer,
            RecognitionSource[] recognitionSources, Profile profile, bool final)
        {
            IEnumerable<RecognitionSource> sources = recognitionSources;
            if (sources == null || !recognitionSources.Any())
            {
                sources = profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource())
                    .Select(s => { RecognitionSource item; return Enum.TryParse(s, out item) ? item : (RecognitionSource?)null; })
                    .Where(s => s != null).Select(s => s.Value).Distinct();
            }

            var containers = new List<ValidationInputContainer>();
            foreach (var source in sources)
            {
                var container = preFilledContainer != null ? preFilledContainer.DeepCopy() : new ValidationInputContainer
                {
                    DocumentId = Guid.Parse(document.ArchiveId),
                    Barcode = document.GetBarcode(),
                    CreationDate = document.CreationDate,
                    Mode = document.Mode,
                    ClientId = document.ClientId
                };
                container.FieldSource = source;
                if (FillFields(profile, document, source, container, final))
                {
                    containers.Add(container);
                }
            }
            return containers;
        }
    }
}
