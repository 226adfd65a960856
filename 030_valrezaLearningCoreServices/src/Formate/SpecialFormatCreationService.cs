/*
 * Builds the value lists that special formats are created from and hands them to the field type
 * service, which creates or updates the formats. Field recognition configurations for four
 * organisation recognition targets of a profile are combined, and every column configuration is
 * mapped to a key of field type plus regex source. Text columns use values with synonyms and all
 * other columns use plain values. Normalized values from the value list are collected per key, and
 * the keys are then processed by source, plain values first unless only synonyms are requested.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Formats;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.ValueListNormalizedValues;
using valreza.Learning.Domain.ValueObjects.CI;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Learning.Core.Services.Formate
{
    /// <summary>
    /// Service to create and update SpecialFormats for SpecialFormatFields.
    /// </summary>
    public class SpecialFormatCreationService : ISpecialFormatCreationService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SpecialFormatCreationService));

        private readonly IFieldTypeService _fieldTypeService;
        private readonly IValueListNormalizedValuesService _normalizedValueListService;
        private readonly IRecognitionConfigurationFactory _recognitionConfigurationFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpecialFormatCreationService"/> class.
        /// </summary>
        /// <param name="fieldTypeService">The field type service.</param>
        /// <param name="normalizedValueListService">The normalized value list service.</param>
        /// <param name="recognitionConfigurationFactory">The recognition configuration factory.</param>
        /// <exception cref="System.ArgumentNullException">
        /// fieldTypeService
        /// or
        /// normalizedValueListService
        /// or
        /// recognitionConfigurationFactory
        /// </exception>
        public SpecialFormatCreationService(
            IFieldTypeService fieldTypeService,
            IValueListNormalizedValuesService normalizedValueListService,
            IRecognitionConfigurationFactory recognitionConfigurationFactory)
        {
            // Each dependency is required; a null argument throws ArgumentNullException naming
            // that parameter.
            _fieldTypeService = fieldTypeService ??
                                throw new System.ArgumentNullException(nameof(fieldTypeService));
            _normalizedValueListService = normalizedValueListService ??
                                          throw new System.ArgumentNullException(nameof(normalizedValueListService));
            _recognitionConfigurationFactory = recognitionConfigurationFactory ??
                                               throw new System.ArgumentNullException(
                                                   nameof(recognitionConfigurationFactory));
        }

        /// <summary>
        /// Creates the special formats for organizational level recognition.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="fieldTypesToUpdate">Limit By Fieldtype to be updated</param>
        /// <param name="synonymsOnly">if set to <c>true</c> [synonyms only].</param>
        public void CreateSpecialFormatsForOrganizationvalreZaRecognition(Domain.Entities.Profiles.Profile profile,
            SpecialFormatFieldType[] fieldTypesToUpdate = null, bool synonymsOnly = false)
        {
            // The configurations of the three other targets are appended to the list returned for
            // the first target, so a single loop covers all four.
            var ranServicesFieldConfigs =
                _recognitionConfigurationFactory.GetConfiguration(profile,
                    OrganizationvalreZaRecognitionTarget.RanServicesAddressing);
            ranServicesFieldConfigs.AddRange(
                _recognitionConfigurationFactory.GetConfiguration(profile,
                    OrganizationvalreZaRecognitionTarget.ImporterAddressing));
            ranServicesFieldConfigs.AddRange(
                _recognitionConfigurationFactory.GetConfiguration(profile,
                    OrganizationvalreZaRecognitionTarget.ExporterAddressing));
            ranServicesFieldConfigs.AddRange(
                _recognitionConfigurationFactory.GetConfiguration(profile,
                    OrganizationvalreZaRecognitionTarget.PrincipalAddressing));
            // Values for equal keys, as the key type defines equality, are concatenated across
            // configurations without removing duplicates.
            Dictionary<SpecialFormatSourceIdentifier, List<string>> valuesByFieldType =
                new Dictionary<SpecialFormatSourceIdentifier, List<string>>();
            foreach (FieldRecognitionConfiguration fieldConfig in ranServicesFieldConfigs)
            {
                // The value list belongs to the field configuration, so its Id is shared by every
                // column configuration in the inner loop.
                var valueList = fieldConfig.ColumnConfigurations.ValueList;
                foreach (var columnConfiguration in fieldConfig.ColumnConfigurations)
                {
                    //Filter For Limited Field_Types
                    if (fieldTypesToUpdate != null && fieldTypesToUpdate.Length > 0 &&
                        !fieldTypesToUpdate.Any(x => x.InternalName == columnConfiguration.FieldType.InternalName))
                    {
                        _log.InfoFormatOrConsole("Do not Update Formats for " +
                                                 columnConfiguration.FieldType.InternalName);
                        continue;
                    }

                    // Example: a Text column yields ValueListValuesWithSynonyms, while any other
                    // column type yields ValueListValues.
                    var regexListElementSource =
                        columnConfiguration.ValueListColumnDescription.ValueListColumnType ==
                        ValueListColumnType.Text
                            ? RegexListElementSource.ValueListValuesWithSynonyms
                            : RegexListElementSource.ValueListValues;
                    // With synonymsOnly, non-text columns are skipped entirely, so no key is ever
                    // created for plain values.
                    if (regexListElementSource ==
                        RegexListElementSource.ValueListValues && synonymsOnly)
                    {
                        _log.InfoFormatOrConsole("Do not Update Formats for " +
                                                 columnConfiguration.FieldType.InternalName);
                        continue;
                    }

                    _log.InfoFormatOrConsole("Update Formats for " + columnConfiguration.FieldType.InternalName);
                    var key = new SpecialFormatSourceIdentifier(columnConfiguration.FieldType, regexListElementSource);
                    //Auto Create Language Formats for recognition of vl values
                    if (!valuesByFieldType.TryGetValue(key, out var valuesList))
                    {
                        valuesList = new List<string>();
                        valuesByFieldType.Add(key, valuesList);
                    }

                    var normalizedValues =
                        _normalizedValueListService.FindByColumnIdx(columnConfiguration.ColumnIndex, valueList.Id);
                    // A null lookup result adds nothing but leaves the key in place.
                    if (normalizedValues != null)
                    {
                        valuesList.AddRange(normalizedValues.Select(x => x.NormalizedValue));
                    }
                }
            }
            // Plain value formats are created before synonym formats; with synonymsOnly only the
            // synonym pass runs.
            if (!synonymsOnly)
            {
                CreateSpacialFormats(valuesByFieldType, RegexListElementSource.ValueListValues);
            }

            CreateSpacialFormats(valuesByFieldType, RegexListElementSource.ValueListValuesWithSynonyms);
        }

        /// <summary>
        /// Passes each collected value list whose key matches the given source to the field type
        /// service, one call per key.
        /// </summary>
        private void CreateSpacialFormats(Dictionary<SpecialFormatSourceIdentifier, List<string>> valuesByFieldType,RegexListElementSource regexListElementSource)
        {
            foreach (var kvp in valuesByFieldType.Where(x => x.Key.RegexSource == regexListElementSource))
            {
                _fieldTypeService.CreateAndUpdateSpecialFormats(kvp.Key.FieldType, kvp.Value, regexListElementSource);
            }
        }
    }
}
