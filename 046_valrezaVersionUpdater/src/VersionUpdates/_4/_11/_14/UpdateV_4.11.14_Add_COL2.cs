/*
 * Runs the COL2 SQL script, creates the "CompanyOrganizationvalreZa2" value-list field with a
 * fixed set of columns, and then adds organisational-unit columns to the value lists of existing
 * fields. ExecuteUpdate calls these steps in that order, so the new field and its list are created
 * before the column pass runs. Nothing in ExecuteUpdate catches exceptions, so any failure
 * propagates to the caller rather than returning a failed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;
using valreza.Translation;

namespace valreza.VersionUpdater.VersionUpdates._4._11._14
{
    [Version(4, 11, 14, 0, 0, false)]
    [VersionDescription("Felder und Wertelisten für die Firmen Organisationsebene 2 hinzufügen")]
    public class UpdateV_4_11_14_Add_COL2 : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_14_Add_COL2));

        public override string Module => "CaptureThis.Core";

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_14_Add_COL2, false);

            AddCol2Fields(serviceFactory);

            UpdateValueListColumns(serviceFactory);

            return new StandardVersionUpdateResult() { Success = true };

        }

        /// <summary>
        /// Adds a CompanyOrganizationalUnit2 column to the value lists of up to nineteen named
        /// fields, then a CompanyOrganizationalUnit3 column to three of them. The value-list
        /// service comes from the factory and the field service from the global IoC kernel.
        /// </summary>
        private void UpdateValueListColumns(IServiceFactory serviceFactory)
        {
            var vlService = serviceFactory.Get<IValueListService>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            vlService.InitCache();
            fieldService.InitCache();
            IList<Field> fields = new List<Field>();
            // The five organisation-level fields are fetched with GetField and the rest with
            // TryGetFieldByInternalName. Any null result is still added to the list and then
            // skipped by the null check in the loop.
            var field = fieldService.GetField("CompanyOrganizationvalreZa7");
            fields.Add(field);
            field = fieldService.GetField("CompanyOrganizationvalreZa6");
            fields.Add(field);
            field = fieldService.GetField("CompanyOrganizationvalreZa5");
            fields.Add(field);
            field = fieldService.GetField("CompanyOrganizationvalreZa4");
            fields.Add(field);
            field = fieldService.GetField("CompanyOrganizationvalreZa3");
            fields.Add(field);

            field = fieldService.TryGetFieldByInternalName("TaxRateKey");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("PostingAccount");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("CostCentre");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("CostCentre2");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("CostObject");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("Project");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("CostType");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("PaymentConditionDocument");
            fields.Add(field);

            field = fieldService.TryGetFieldByInternalName("ArticleReferenceData");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("OrderNo");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("OrderPositionData");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("DeliveryNoteNumber");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("DeliveryPositionData");
            fields.Add(field);
            field = fieldService.TryGetFieldByInternalName("JobPositionData");
            fields.Add(field);


            foreach (var fieldForValueList in fields)
            {
                if (fieldForValueList != null && fieldForValueList.IsValueList)
                {
                    try
                    {
                        // The list obtained here is only extended when its type is SimpleList; any
                        // other list type is left untouched and not saved.
                        var orgaLevel = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, vlService, ValueListType.Value.SimpleList, true);

                        if (orgaLevel.ListType == ValueListType.Value.SimpleList)
                        {
                            // Adds or updates the column "CompanyOrganizationalUnit2" with column
                            // type CompanyOrganizationalUnit2 and field-type id 0, and the change
                            // is written with vlService.Update.
                            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "CompanyOrganizationalUnit2", TranslationKeys.CompanyOrganizationalUnit2,
                            false, true, true, ValueListColumnType.CompanyOrganizationalUnit2, 0, false, false);

                            vlService.Update(orgaLevel);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure is rethrown as a plain Exception whose message gives the
                        // field's internal name followed by the original message, for example
                        // "Fehler beim Update des Feldes 'CostType': ...".
                        throw new Exception("Fehler beim Update des Feldes '" + fieldForValueList.InternalName + "': " + e.Message);
                    }
                }
            }

            // CostType, CostCentre2 and JobPositionData were already processed above, so after
            // this second pass their lists carry both the unit-2 and unit-3 columns.
            fields = new List<Field>();
            Field field1 = fieldService.TryGetFieldByInternalName("CostType");
            fields.Add(field1);
            field1 = fieldService.TryGetFieldByInternalName("CostCentre2");
            fields.Add(field1);
            field1 = fieldService.TryGetFieldByInternalName("JobPositionData");
            fields.Add(field1);


            foreach (var fieldForValueList in fields)
            {
                if (fieldForValueList != null && fieldForValueList.IsValueList)
                {
                    // no try catch to show errors for the fields above
                    var orgaLevel = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, vlService, ValueListType.Value.SimpleList, true);
                    if (orgaLevel.ListType == ValueListType.Value.SimpleList)
                    {
                        // Same call shape as the first pass, but with the unit-3 name, translation
                        // key and column type.
                        ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "CompanyOrganizationalUnit3", TranslationKeys.CompanyOrganizationalUnit3,
                            false, true, true, ValueListColumnType.CompanyOrganizationalUnit3, 0, false, false);

                        vlService.Update(orgaLevel);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the CompanyOrganizationvalreZa2 drop-down field if it is missing. Its value list
        /// is built through the InitCompanyOrganizationvalreZa callback.
        /// </summary>
        private void AddCol2Fields(IServiceFactory serviceFactory)
        {
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            IFieldTypeService fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
            // Collects the created fields so each can be saved with fieldService.Update
            // afterwards.
            var fieldsToSet = new List<Field>();

            var fieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            // The first argument is passed as null. The InitCompanyOrganizationvalreZa method
            // group is handed over as the insertOrUpdateValueLists callback, so it is not called
            // directly here.
            Field orgaLevel2Field = StandardBookingSettings.CreateFieldAndValueListIfNotExits(null,
                serviceFactory,
                fieldService,
                fieldType, "CompanyOrganizationvalreZa2",
                TranslationKeys.CompanyOrganizationvalreZa2, 
                FieldValueType.Value.ValueList, insertOrUpdateValueLists: InitCompanyOrganizationvalreZa);
            fieldsToSet.Add(orgaLevel2Field);

            foreach (var field in fieldsToSet)
            {
                // Persists each collected field, which here is only the organisation-level 2
                // field.
                fieldService.Update(field);
            }

        }

        /// <summary>
        /// Builds the value list for a saved field. It gets or creates a SimpleList with default
        /// columns, adds the standard columns and links the list to the field only when the field
        /// has none yet. It then saves the list with InsertOrUpdate, saves the field afterwards and
        /// returns the list.
        /// </summary>
        private static Learning.Domain.Entities.Recognition.ValueLists.IValueList InitCompanyOrganizationvalreZa(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            // The message says the field must be saved first; a field with Id 0 or below stops the
            // update here with OperationCanceledException.
            if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            IValueListService valueListService = serviceFactory.Get<IValueListService>();

            ValueList orgaLevel2 = ValueListHelper.GetOrCreateValueList(fieldService: fieldService, fieldForValueList: fieldForValueList,
                                                valueListService: valueListService, columnType: ValueListType.Value.SimpleList, addDefaultColumns: true);
            AddOrUpdateValueListColumn(orgaLevel2, serviceFactory);

            // A field that already has any list keeps its collection as it is. Only an empty
            // collection receives orgaLevel2, so a rerun does not add the list a second time.
            if (!fieldForValueList.ValueLists.Any())
            {
                fieldForValueList.ValueLists.Add(orgaLevel2);
            }

            valueListService.InsertOrUpdate(orgaLevel2);

            fieldService.Update(fieldForValueList);

            return orgaLevel2;
        }

        /// <summary>
        /// Adds or updates fifteen fixed columns in order on the given list, then one more only for
        /// the organisation-level 2 list. Number and Email pass field-type id 0, while the others
        /// look up a field-type id by internal name. Each synonym column reuses the id of its base
        /// column (Description, Company, Street), and every lookup is a separate
        /// GetFieldTypeByInternalName call.
        /// </summary>
        private static void AddOrUpdateValueListColumn(Learning.Domain.Entities.Recognition.ValueLists.IValueList orgaLevel,
                                                        IServiceFactory serviceFactory)
        {
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            // 1. Number
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Number", "Nummer",
                false, true, true, ValueListColumnType.Text, 0, false, false);
            // 2. Description
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Description", "Beschriftung",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("Description").Id, false, default);
            // 3. DescriptionSynonyms
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "DescriptionSynonyms", "Beschriftung Synonyme",
                false, true, true, ValueListColumnType.Synonyms, fieldTypeService.GetFieldTypeByInternalName("Description").Id, false, default);
            // 4. Company
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Company", "Firma",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("Company").Id, false, default);
            // 5. CompanySynonyms
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "CompanySynonyms", "Firma Synonyme",
                false, true, true, ValueListColumnType.Synonyms, fieldTypeService.GetFieldTypeByInternalName("Company").Id, false, default);
            // 6. Anrede
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Salutation", "Anrede",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("Salutation").Id, false, default);

            // 7. Title
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Title", "Titel",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("Title").Id, false, default);

            // 8. Firstname
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "FirstName", "Vorname",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("Firstname").Id, false, default);

            // 9. Surname
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Surname", "Nachname",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("Surname").Id, false, default);

            // 10. Street
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Street", "Straße",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("Street").Id, false, default);

            // 11. StreetSynonyms
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "StreetSynonyms", "Straße Synonyme",
                false, true, true, ValueListColumnType.Synonyms, fieldTypeService.GetFieldTypeByInternalName("Street").Id, false, default);

            // 12. Zipcode
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Zipcode", "PLZ",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("ZipCode").Id, false, default);

            // 13. City
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "City", "Ort",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("City").Id, false, default);

            // 14. Country
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Country", "Land",
                false, true, true, ValueListColumnType.Description, fieldTypeService.GetFieldTypeByInternalName("Country").Id, false, default);

            // 15. Email
            ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "Email", "Email",
                false, true, true, ValueListColumnType.Text, 0, false, false);

            // String.Equals is an ordinal, case-sensitive comparison, so only a list named exactly
            // "CompanyOrganizationvalreZa2_ValueList" gets the extra CompanyOrganizationalUnit2
            // column. Here it uses column type Id rather than the CompanyOrganizationalUnit2 type
            // used in UpdateValueListColumns.
            if (orgaLevel.InternalName.Equals("CompanyOrganizationvalreZa2_ValueList"))
            {
                // CompanyOrganizationalUnit2
                ValueListHelper.AddOrUpdateValueListColumn(orgaLevel, "CompanyOrganizationalUnit2", TranslationKeys.CompanyOrganizationalUnit2,
                    false, true, true, ValueListColumnType.Id, 0, false, false);
            } 
        }

    }
}
