/*
 * Builds recognition configuration lists that name the fields, value list columns and fixed
 * address field types a recognizer should use. The target-based GetConfiguration takes one of two
 * paths. One covers every recognition field whose internal name starts with the receiver prefix,
 * with a level read from a digit in the name. The other covers one named address field, kept only
 * if the profile counts it as relevant, with the level fixed at 3. The name-list overloads look up
 * each named field and build its columns either from filtered column descriptions or from an
 * explicit list of field type names. Every list receives the profile's split-field-type setting,
 * and only the target-based lists start with the predefined special-format field types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;


namespace valreza.Learning.Core.Services.OrganizationLevel
{
    public class RecognitionConfigurationFactory : IRecognitionConfigurationFactory
    {
        private readonly IFieldService _fieldService;
        private readonly IFieldTypeService _fieldTypeService;
        private readonly IProfileService _profileService;

        /// <summary>
        /// Used only for the warning written when a field's single value list slot is null.
        /// </summary>
        private static readonly valreza.AF.Common.Logging.ILog _log = valreza.AF.Common.Logging.LogManager.GetLogger(typeof(RecognitionConfigurationFactory));

        public RecognitionConfigurationFactory(IFieldService fieldService, IFieldTypeService fieldTypeService, IProfileService profileService)
        {
            // Failing at construction means no method below has to check its services for null.
            this._fieldService = fieldService ?? throw new ArgumentNullException("fieldService");
            this._fieldTypeService = fieldTypeService ?? throw new ArgumentNullException("fieldTypeService");
            this._profileService = profileService ?? throw new ArgumentNullException("profileService");
        }

        /// <summary>
        /// Any target outside the five listed returns null rather than an empty list, so callers
        /// must handle null.
        /// </summary>
        public FieldRecognitionConfigurationList GetConfiguration(Profile profile, OrganizationvalreZaRecognitionTarget recognitionTarget)
        {
            switch (recognitionTarget)
            {
                // The receiver and combined targets cover all fields whose names start with the receiver prefix
                // and derives the level from each name, while the single targets below take one
                // named field and fix the level at 3.
                case OrganizationvalreZaRecognitionTarget.Receiver:
                case OrganizationvalreZaRecognitionTarget.ReceiverOfGoodsAndReceiverOfInvoice: return this.GetConfigurationForReceiverFields(profile);
                case OrganizationvalreZaRecognitionTarget.ReceiverOfGoods: return this.GetConfigurationForAddressFields(profile, "ReceiverOfGoods");
                case OrganizationvalreZaRecognitionTarget.SenderOfGoods: return this.GetConfigurationForAddressFields(profile, "SenderOfGoods");
                case OrganizationvalreZaRecognitionTarget.ReceiverOfInvoice: return this.GetConfigurationForAddressFields(profile, "ReceiverOfInvoice");
                default: return null;
            }
        }

        private FieldRecognitionConfigurationList GetConfigurationForReceiverFields(Profile profile)
        {
            // The fixed field types are looked up again through the field type service on every
            // call, not cached.
            List<SpecialFormatFieldType> fixFieldTypes = this.GetPredifindedFieldTypes();

            FieldRecognitionConfigurationList recognitionConfiguration = new FieldRecognitionConfigurationList(fixFieldTypes.ToArray());
            // All three list builders read this same profile setting, so split behaviour does not
            // depend on which entry point was used.
            recognitionConfiguration.SplitFieldTypeInternalNames = profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_SplitFieldTypes);
            // Removing the "3" gives the prefix "ReceiverOrganizationvalreZa", which matches every
            // numbered level field, for example ReceiverOrganizationvalreZa2 through
            // ReceiverOrganizationvalreZa7.
            string organisationFieldPrefix = "ReceiverOrganizationvalreZa3".Replace("3", string.Empty);

            // The recognition flag is tested before the name prefix, so a matching field with
            // UseForRecognition false is never configured.
            foreach (Field field in this._fieldService.GetFields().Where(f => f.UseForRecognition))
            {
                if (!field.InternalName.StartsWith(organisationFieldPrefix))
                {
                    continue;
                }

                // A null result means the field's only value list slot held null; that field is
                // skipped here after the warning is logged.
                FieldRecognitionConfiguration configuration = this.GetConfigurationForValueListField(field);
                if (configuration == null)
                {
                    continue;
                }

                // The level comes from digits in the name, for example
                // ReceiverOrganizationvalreZa5 gives 5, and a field named exactly the prefix gives
                // 0.
                configuration.OrganizationvalreZa = this.GetOrganizationvalreZa(field);
                recognitionConfiguration.Add(configuration);
            }

            return recognitionConfiguration;
        }

        private FieldRecognitionConfigurationList GetConfigurationForAddressFields(Profile profile, string internalFieldName)
        {
            List<SpecialFormatFieldType> fixFieldTypes = this.GetPredifindedFieldTypes();
            FieldRecognitionConfigurationList recognitionConfiguration = new FieldRecognitionConfigurationList(fixFieldTypes.ToArray());
            recognitionConfiguration.SplitFieldTypeInternalNames = profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_SplitFieldTypes);
            // An unknown name or a field outside the profile's relevant ids still returns a list,
            // but it holds only the fixed field types and no field entries.
            Field field = this._fieldService.GetFieldByInternalName(internalFieldName);
            if (field != null)
            {
                var relevantFields = this._profileService.GetRelevantFieldIdsForProfile(profile);
                if (relevantFields.Contains(field.Id))
                {
                    FieldRecognitionConfiguration configuration = this.GetConfigurationForValueListField(field);
                    if (configuration != null)
                    {
                        // The level is set to 3 whatever digits the field's name contains.
                        configuration.OrganizationvalreZa = 3;
                        recognitionConfiguration.Add(configuration);
                    }
                }
            }

            return recognitionConfiguration;
        }

        /// <summary>
        /// Builds the list from eleven address-related type names in a fixed order. A name that
        /// does not resolve to a SpecialFormatFieldType is left out without notice, so the list can
        /// be shorter than eleven.
        /// </summary>
        private List<SpecialFormatFieldType> GetPredifindedFieldTypes()
        {
            List<SpecialFormatFieldType> fixFieldTypes = new List<SpecialFormatFieldType>();

            this.AddSpecialFormatFieldType(fixFieldTypes, "Company");
            this.AddSpecialFormatFieldType(fixFieldTypes, "Street");
            this.AddSpecialFormatFieldType(fixFieldTypes, "ZipCode");
            this.AddSpecialFormatFieldType(fixFieldTypes, "City");
            this.AddSpecialFormatFieldType(fixFieldTypes, "Country");
            this.AddSpecialFormatFieldType(fixFieldTypes, "Department");
            this.AddSpecialFormatFieldType(fixFieldTypes, "Description");
            this.AddSpecialFormatFieldType(fixFieldTypes, "Salutation");
            this.AddSpecialFormatFieldType(fixFieldTypes, "Title");
            this.AddSpecialFormatFieldType(fixFieldTypes, "Firstname");
            this.AddSpecialFormatFieldType(fixFieldTypes, "Surname");
            return fixFieldTypes;
        }

        /// <summary>
        /// Columns are only configured when the field has exactly one value list. With none or
        /// several, ColumnConfigurations stays unset. Returns null when the single value list slot
        /// holds null.
        /// </summary>
        private FieldRecognitionConfiguration GetConfigurationForValueListField(Field field)
        {
            FieldRecognitionConfiguration recognitionConfiguration = new FieldRecognitionConfiguration();
            recognitionConfiguration.Field = field;
            if (field.ValueLists.Count == 1)
            {
                IValueList valueList = field.ValueLists[0];
                if (valueList == null)
                {
                    _log.WarnFormatOrConsole("No Valuelist on " + field.DisplayName + "(" + field.InternalName + ")");
                    return null;
                }

                recognitionConfiguration.ColumnConfigurations = this.GetColumnConfiguration(valueList);
            }

            return recognitionConfiguration;
        }

        private void AddSpecialFormatFieldType(List<SpecialFormatFieldType> fixFieldTypes, string internalFieldTypeName)
        {
            FieldType fieldType = this._fieldTypeService.GetFieldTypeByInternalName(internalFieldTypeName);

            // The pattern test is false both for null and for any other FieldType subclass, so
            // neither case is added.
            if (fieldType is SpecialFormatFieldType specialFormatFieldType)
            {
                fixFieldTypes.Add(specialFormatFieldType);
            }
        }

        /// <summary>
        /// Passing null for the column type names makes the three-argument overload fall back to
        /// building columns from the filtered column descriptions.
        /// </summary>
        public FieldRecognitionConfigurationList GetConfiguration(Profile profile, IEnumerable<string> fieldInternalNames)
        {
            return this.GetConfiguration(profile, fieldInternalNames, null);
        }

        public FieldRecognitionConfigurationList GetConfiguration(Profile profile, IEnumerable<string> fieldInternalNames, IEnumerable<string> columnFieldTypeInternalNames)
        {
            // Unlike the target-based lists, this one is created without fixed field types.
            FieldRecognitionConfigurationList recognitionConfiguration = new FieldRecognitionConfigurationList();
            recognitionConfiguration.SplitFieldTypeInternalNames = profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_SplitFieldTypes);

            foreach (string internalFieldName in fieldInternalNames)
            {
                // Names that resolve to no field are dropped without a warning.
                Field field = this._fieldService.GetFieldByInternalName(internalFieldName);
                if (field != null)
                {
                    FieldRecognitionConfiguration fieldRecognitionConfiguration = new FieldRecognitionConfiguration();
                    fieldRecognitionConfiguration.Field = field;
                    // The level is derived from the name as in the receiver path, so a field
                    // without a digit from 2 to 7 gets 0.
                    fieldRecognitionConfiguration.OrganizationvalreZa = this.GetOrganizationvalreZa(field);
                    if (field.ValueLists.Count == 1)
                    {
                        IValueList valueList = field.ValueLists[0];

                        if (valueList == null)
                        {
                            _log.WarnFormatOrConsole("No Valuelist on " + field.DisplayName + "(" + field.InternalName + ")");
                            // A null value list slot drops the field entirely. Fields with zero or
                            // several value lists are still added, just without column
                            // configurations.
                            continue;
                        }

                        // An empty name collection is treated like null and also falls back to the
                        // filtered descriptions.
                        if (columnFieldTypeInternalNames != null && columnFieldTypeInternalNames.Any())
                        {
                            fieldRecognitionConfiguration.ColumnConfigurations = this.GetColumnConfiguration(valueList, columnFieldTypeInternalNames);
                        }
                        else
                        {
                            fieldRecognitionConfiguration.ColumnConfigurations = this.GetColumnConfiguration(valueList);
                        }
                    }

                    recognitionConfiguration.Add(fieldRecognitionConfiguration);
                }
            }

            return recognitionConfiguration;
        }

        private ValueListColumnRecognitionConfigurationList GetColumnConfiguration(IValueList valueList)
        {
            if (valueList == null) throw new ArgumentNullException("valueList");

            ValueListColumnRecognitionConfigurationList recognitionConfiguration = new ValueListColumnRecognitionConfigurationList();
            recognitionConfiguration.ValueList = valueList;
            // The filter guarantees that each column passed on has exactly one field type id,
            // which is why index 0 is read below.
            foreach (ValueListColumnDescription columnDescription in valueList.ValueListDescription.ValueListColumnDescriptions.Where(d => this.UseColumnForRecognition(d, valueList)))
            {
                // Columns whose single type is not a SpecialFormatFieldType are dropped.
                FieldType fieldType = this._fieldTypeService.GetFieldtype(columnDescription.FieldTypeIds[0]);
                if (fieldType is SpecialFormatFieldType specialFormatFieldType)
                {
                    ValueListColumnRecognitionConfiguration configuration = new ValueListColumnRecognitionConfiguration();
                    configuration.ValueListColumnDescription = columnDescription;
                    configuration.FieldType = specialFormatFieldType;
                    configuration.ColumnIndex = valueList.GetColumnIndex(columnDescription.ColumnName, true);

                    recognitionConfiguration.Add(configuration);
                }
            }

            return recognitionConfiguration;
        }

        /// <summary>
        /// Creates the column configurations for the given valuelist and recognition field types.
        /// </summary>
        /// <param name="valueList">The valuelist.</param>
        /// <param name="columnFieldTypeInternalNames">The internal name of the recognition field types/fix field types which should be configured as columns.</param>
        /// <returns>The recognition configuration of the valuelist columns.</returns>
        public ValueListColumnRecognitionConfigurationList GetColumnConfiguration(IValueList valueList, IEnumerable<string> columnFieldTypeInternalNames)
        {
            ValueListColumnRecognitionConfigurationList recognitionConfiguration = new ValueListColumnRecognitionConfigurationList();
            recognitionConfiguration.ValueList = valueList;

            // Results follow the order of the requested type names. A column tagged with two
            // requested types yields two entries, one per type.
            foreach (var fieldTypeName in columnFieldTypeInternalNames)
            {
                SpecialFormatFieldType fieldType = this._fieldTypeService.GetFieldTypeByInternalName(fieldTypeName) as SpecialFormatFieldType;
                if (fieldType != null)
                {
                    // Unlike the private overload, this one does not check the column type or the
                    // column's own recognition flag, and columns carrying several type ids are
                    // accepted.
                    foreach (ValueListColumnDescription columnDescription in valueList.ValueListDescription.ValueListColumnDescriptions.Where(d => d.FieldTypeIds.Contains(fieldType.Id)))
                    {
                        ValueListColumnRecognitionConfiguration configuration = new ValueListColumnRecognitionConfiguration();
                        configuration.ValueListColumnDescription = columnDescription;
                        configuration.FieldType = fieldType;
                        configuration.ColumnIndex = valueList.GetColumnIndex(columnDescription.ColumnName, true);

                        recognitionConfiguration.Add(configuration);
                    }
                }
            }

            return recognitionConfiguration;
        }

        private bool UseColumnForRecognition(ValueListColumnDescription columnDescription, IValueList valueList)
        {
            // The null-conditional makes a column with null FieldTypeIds compare null with 1,
            // which is false, so that column is excluded instead of throwing.
            return (columnDescription.ValueListColumnType == ValueListColumnType.SearchValue || columnDescription.ValueListColumnType == ValueListColumnType.ReturnValue) && columnDescription.UseColumnValueForRecognition(valueList) && columnDescription.FieldTypeIds?.Count == 1;
        }

        /// <summary>
        /// Checks which digits the name contains, in the order 2 to 7, not where they appear.
        /// "ReceiverOrganizationvalreZa23" therefore gives 2, and a name containing only 1, 8, 9 or
        /// no digits gives 0.
        /// </summary>
        private int GetOrganizationvalreZa(Field field)
        {
            if (field.InternalName.Contains("2"))
            {
                return 2;
            }
            else if (field.InternalName.Contains("3"))
            {
                return 3;
            }
            else if (field.InternalName.Contains("4"))
            {
                return 4;
            }
            else if (field.InternalName.Contains("5"))
            {
                return 5;
            }
            else if (field.InternalName.Contains("6"))
            {
                return 6;
            }
            else if (field.InternalName.Contains("7"))
            {
                return 7;
            }
            else
            {
                return 0;
            }
        }
    }
}
