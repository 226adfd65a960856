/*
 * Adds three accounting-attribute text fields backed by supplier-list value lists and three
 * supplier accounting-attribute fields. It also adds matching text columns to the value lists of
 * the order, delivery and job position-data fields. ExecuteUpdate runs these in order: accounting
 * fields first, then supplier fields, then the position tables. Each accounting field's value list
 * gets key, label and match columns, plus output columns that write into workflow, booking and the
 * other two accounting fields. Services come from the passed factory, except the translation and
 * value-list services, which come from the global Ninject kernel.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;
using System;
using System.Linq;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects;
using FieldTypes = valreza.CaptureThis.Common.Recognition.InternalNameFieldtypeMapper;

namespace valreza.VersionUpdater.VersionUpdates._5._00._04;

[Version(major: 5, minor: 00, build: 04, revision: 00, defaultProfileOnly: false, needsToBeInstalled: false)]
[VersionDescription("Kontierungsmerkmale 1-3 hinzugefügt")]
public class UpdateV_5_00_04 : VersionUpdaterBase
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_5_00_04));

    private IProfileService _profileService;
    private ITranslationService _translationService;

    public override string Module
    {
        get { return "CaptureThis.Core"; }
    }

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
        _profileService = serviceFactory.Get<IProfileService>();
        // The column helpers read this field, so it has to be set before any field below is
        // created or set up.
        _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();


        var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
        var textType = fieldTypeService.GetFieldTypeByInternalName(FieldTypes.Text);

        var fieldService = serviceFactory.Get<IFieldService>();


        // Each call creates the field only when no field with that internal name exists. Whenever
        // the field's value type is SupplierList, its value list is then set up, so an existing
        // field is reused rather than created again.
        CreateAccountAttributeField(serviceFactory, fieldService, textType, "AccountingAttribute1", TranslationKeys.Kontierungsmerkmal1);
        CreateAccountAttributeField(serviceFactory, fieldService, textType, "AccountingAttribute2", TranslationKeys.Kontierungsmerkmal2);
        CreateAccountAttributeField(serviceFactory, fieldService, textType, "AccountingAttribute3", TranslationKeys.Kontierungsmerkmal3);

        // Creates the three SupplierAccountingAttribute fields, each set up through the
        // InitSuppliersValuelists callback.
        CreateSuppliersValueList(serviceFactory);

        var fieldNames = new[]
        {
            "OrderPositionData",
            "DeliveryPositionData",
            "JobPositionData"
        };

        // Position-data fields missing in this installation are skipped. For each one found, the
        // three accounting attributes become text columns of its first value list, then the value
        // list is saved, then the field.
        foreach (var fieldName in fieldNames)
        {
            var field = fieldService.GetFieldByInternalName(fieldName);
            if (field != null)
            {
                var posDataValueList = field.ValueLists.FirstOrDefault();
                ValueListHelper.AddOrUpdateValueListColumn(
                    posDataValueList,
                    "AccountingAttribute1",
                    TranslationKeys.Kontierungsmerkmal1,
                    valueListColumnType: ValueListColumnType.Text);
                ValueListHelper.AddOrUpdateValueListColumn(
                    posDataValueList,
                    "AccountingAttribute2",
                    TranslationKeys.Kontierungsmerkmal2,
                    valueListColumnType: ValueListColumnType.Text);
                ValueListHelper.AddOrUpdateValueListColumn(
                    posDataValueList,
                    "AccountingAttribute3",
                    TranslationKeys.Kontierungsmerkmal3,
                    valueListColumnType: ValueListColumnType.Text);

                // The value list is saved through the kernel's value-list service before the
                // owning field is updated.
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                valueListService.Update(posDataValueList);

                fieldService.Update(field);
            }
        }
        IVersionUpdateResult result = new StandardVersionUpdateResult();
        result.Success = true;

        return result;
    }

    /// <summary>
    /// Looks a field up by internal name and, when it is absent, creates it as a non-exported text
    /// field with an editable SupplierList value type. The value list is set up only when the
    /// resulting field really has the SupplierList value type. An existing field with another value
    /// type, or a null from the create helper, gets no value list here.
    /// </summary>
    private void CreateAccountAttributeField(
        IServiceFactory serviceFactory,
        IFieldService fieldService,
        FieldType textType,
        string internalFieldName,
        string displayName)
    {
        var accountingAttributeField = fieldService.GetFieldByInternalName(internalFieldName);
        if (accountingAttributeField == null)
        {
            accountingAttributeField = CreateFieldHelper.GetOrCreateFieldByInternalName(
                textType,
                fieldService,
                internalFieldName,
                displayName,
                exported: false,
                valueListEditable: true,
                valueType: FieldValueType.Value.SupplierList);
        }

        if (accountingAttributeField?.ValueType.ValueType == FieldValueType.Value.SupplierList)
        {
            InitSupplierAccountingAttributeField(accountingAttributeField, serviceFactory, fieldService);
        }
    }
    /// <summary>
    /// Gets or creates a Selection value list for the field and fills its columns for this field's
    /// internal name. It then saves the list first and the field second.
    /// </summary>
    private void InitSupplierAccountingAttributeField(
        Field fieldForValueList,
        IServiceFactory serviceFactory,
        IFieldService fieldService)
    {
        var valueListService = serviceFactory.Get<IValueListService>();
        var valueList = ValueListHelper.GetOrCreateValueList(
            fieldService,
            fieldForValueList,
            valueListService,
            ValueListType.Value.Selection,
            true);

        AddOrUpdateValueListColumn(valueList, serviceFactory, fieldForValueList.InternalName);

        // A field that already owns one or more value lists keeps them unchanged; the list is
        // added only to an empty collection.
        if (fieldForValueList.ValueLists.Count == 0)
        {
            fieldForValueList.ValueLists.Add(valueList);
        }

        valueListService.InsertOrUpdate(valueList);
        fieldService.Update(fieldForValueList);
    }

    /// <summary>
    /// Builds the column layout of an accounting-attribute value list: a key column shown in text,
    /// an active text label column tied to the text field type, and a CompanyOrganizationalUnit3
    /// match column. After these come active text output columns, each bound to a target field.
    /// </summary>
    private void AddOrUpdateValueListColumn(IValueList valueList, IServiceFactory serviceFactory, string internalName)
    {
        var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
        var keyValueListColumnDescription = ValueListHelper.AddOrUpdateValueListColumn(
            valueList,
            "Key",
            TranslationKeys.Schluessel,
            showValueInText: true);

        var textType = fieldTypeService.GetFieldTypeByInternalName(FieldTypes.Text);
        var labelValueListColumnDescription = ValueListHelper.AddOrUpdateValueListColumn(
            valueList,
            "Beschriftung",
            TranslationKeys.Beschriftung,
            isActive: true,
            valueListColumnType: ValueListColumnType.Text,
            languageFieldId: textType.Id);

        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(
            _translationService,
            valueList,
            "CompanyOrganizationalUnit3",
            TranslationKeys.CompanyOrganizationalUnit3,
            valueListColumnType: ValueListColumnType.Match);

        // Each SetAsOutput call maps the column to the field with that internal name, e.g. the
        // Sachkonto column to PostingAccount.
        AddOrUpdateValueListColumns(valueList, "Workflowschritt 1 Benutzer", TranslationKeys.Workflowschritt1Benutzer)
            .SetAsOutput("WorkflowStep1User");
        AddOrUpdateValueListColumns(valueList, "Workflowschritt 2 Benutzer", TranslationKeys.Workflowschritt2Benutzer)
            .SetAsOutput("WorkflowStep2User");
        AddOrUpdateValueListColumns(valueList, "Workflowschritt 3 Benutzer", TranslationKeys.Workflowschritt3Benutzer)
            .SetAsOutput("WorkflowStep3User");
        AddOrUpdateValueListColumns(valueList, "Workflowschritt 4 Benutzer", TranslationKeys.Workflowschritt4Benutzer)
            .SetAsOutput("WorkflowStep4User");
        AddOrUpdateValueListColumns(valueList, "Workflowschritt 5 Benutzer", TranslationKeys.Workflowschritt5Benutzer)
            .SetAsOutput("WorkflowStep5User");
        AddOrUpdateValueListColumns(valueList, "Steuerschlüssel", TranslationKeys.Steuerschluessel)
            .SetAsOutput("TaxRateKey");
        AddOrUpdateValueListColumns(valueList, "Sachkonto", TranslationKeys.Sachkonto)
            .SetAsOutput("PostingAccount");
        AddOrUpdateValueListColumns(valueList, "Kostenstelle", TranslationKeys.Kostenstelle)
            .SetAsOutput("CostCentre");
        AddOrUpdateValueListColumns(valueList,"Kostentraeger", TranslationKeys.Kostentraeger)
            .SetAsOutput("CostObject");
        AddOrUpdateValueListColumns(valueList, "Projekt", TranslationKeys.Projekt)
            .SetAsOutput("Project");
        AddOrUpdateValueListColumns(valueList, "Buchungstext", TranslationKeys.Buchungstext)
            .SetAsOutput("PostingText");

        // A list never outputs into its own field. For AccountingAttribute2, only the
        // AccountingAttribute1 and AccountingAttribute3 output columns are added, so each list
        // gets two of the three.
        if (internalName != "AccountingAttribute1")
        {
            AddOrUpdateValueListColumns(valueList, "AccountingAttribute1", TranslationKeys.Kontierungsmerkmal1)
                .SetAsOutput("AccountingAttribute1");
        }
        if (internalName != "AccountingAttribute2")
        {
            AddOrUpdateValueListColumns(valueList, "AccountingAttribute2", TranslationKeys.Kontierungsmerkmal2)
                .SetAsOutput("AccountingAttribute2");
        }
        if (internalName != "AccountingAttribute3")
        {
            AddOrUpdateValueListColumns(valueList, "AccountingAttribute3", TranslationKeys.Kontierungsmerkmal3)
                .SetAsOutput("AccountingAttribute3");
        }
    }

    /// <summary>
    /// Creates the three SupplierAccountingAttribute fields through the shared booking-settings
    /// helper, passing InitSuppliersValuelists as the callback that builds each field's value list.
    /// The leading argument is null in all three calls.
    /// </summary>
    private void CreateSuppliersValueList(IServiceFactory serviceFactory)
    {
        var fieldService = serviceFactory.Get<IFieldService>();
        var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

        var textType = fieldTypeService.GetFieldTypeByInternalName(FieldTypes.Text);

        StandardBookingSettings.CreateFieldAndValueListIfNotExits(
            null, serviceFactory, fieldService, textType,
            "SupplierAccountingAttribute1",
            TranslationKeys.SupplierAccountingAttribute1,
            FieldValueType.Value.SupplierList,
            InitSuppliersValuelists);

        StandardBookingSettings.CreateFieldAndValueListIfNotExits(
            null, serviceFactory, fieldService, textType,
            "SupplierAccountingAttribute2",
            TranslationKeys.SupplierAccountingAttribute2,
            FieldValueType.Value.SupplierList,
            InitSuppliersValuelists);

        StandardBookingSettings.CreateFieldAndValueListIfNotExits(
            null, serviceFactory, fieldService, textType,
            "SupplierAccountingAttribute3",
            TranslationKeys.SupplierAccountingAttribute3,
            FieldValueType.Value.SupplierList,
            InitSuppliersValuelists);
    }

    /// <summary>
    /// Builds the value list for a supplier accounting field. The field needs a stored Id greater
    /// than zero, otherwise OperationCanceledException stops the step. The list gets key, value and
    /// match columns and is attached only if the field has no list yet. It is saved before the
    /// field and then returned.
    /// </summary>
    IValueList InitSuppliersValuelists(
        Field fieldForValueList,
        IServiceFactory serviceFactory,
        IFieldService fieldService)
    {
        if (fieldForValueList.Id <= 0)
            throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

        IValueListService valueListService = serviceFactory.Get<IValueListService>();
        var valueList = ValueListHelper.GetOrCreateValueList(
            fieldService,
            fieldForValueList,
            valueListService,
            ValueListType.Value.Selection,
            true);

        AddOrUpdateValueListColumnForSupplier(valueList, serviceFactory);

        if (fieldForValueList.ValueLists.Count == 0)
        {
            fieldForValueList.ValueLists.Add(valueList);
        }

        valueListService.InsertOrUpdate(valueList);
        fieldService.Update(fieldForValueList);

        return valueList;
    }

    /// <summary>
    /// Gives supplier lists a key column shown in text, a value column of type Value bound to the
    /// text field type's id, and a CompanyOrganizationalUnit3 match column. Unlike the accounting
    /// lists, the key and value display names are string literals rather than TranslationKeys
    /// constants.
    /// </summary>
    private void AddOrUpdateValueListColumnForSupplier(ValueList valueList, IServiceFactory serviceFactory)
    {
        var profile = serviceFactory.Get<IProfileService>().GetDefaultProfile();
        var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

        var keyValueListColumnDescription = ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", showValueInText: true);

        var valueValueListColumnDescription = ValueListHelper.AddOrUpdateValueListColumn(valueList, "Value", "Wert", true, valueListColumnType: ValueListColumnType.Value,
            languageFieldId: fieldTypeService.GetFieldTypeByInternalName(FieldTypes.Text).Id);

        ValueListHelper.AddOrUpdateValueListColumnWithTranslation(
            _translationService,
            valueList,
            "CompanyOrganizationalUnit3",
            TranslationKeys.CompanyOrganizationalUnit3,
            valueListColumnType: ValueListColumnType.Match);
    }

    /// <summary>
    /// Adds or updates an active column, then overwrites its display name for language id 2057 with
    /// the result of Translate, passing displayName both as the key and as the last argument. The
    /// description is returned so callers can chain SetAsOutput.
    /// </summary>
    ValueListColumnDescription AddOrUpdateValueListColumns(
        IValueList targetValueList,
        string internalNameValueListColumn,
        string displayName,
        ValueListColumnType valueListColumnType = ValueListColumnType.Text,
        bool showValueInText = false)
    {
        var valueListColumnDescription = ValueListHelper.AddOrUpdateValueListColumn(
            targetValueList,
            internalNameValueListColumn,
            displayName,
            showValueInText: showValueInText,
            isActive: true,
            valueListColumnType: valueListColumnType);

        valueListColumnDescription.DisplayNameTranslationContainer.SetText(2057, _translationService.Translate(displayName, 2057, displayName));
        return valueListColumnDescription;
    }
}
