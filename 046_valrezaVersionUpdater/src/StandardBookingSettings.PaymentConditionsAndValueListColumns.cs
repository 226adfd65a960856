/*
 * Sets up the payment-condition fields and the value list behind the PaymentConditionDocument
 * field, and reworks the columns of value lists that already exist. CreatePaymentConditionFields
 * looks up each payment field by internal name and creates it when it is missing or when the
 * database flag is set. It then hands the document field to InitPaymentConditionDocument, which
 * gets or creates a manual value list, adds its columns, makes it the field's only value list and
 * saves both. The rename, delete and column-typing methods each resolve their services from the
 * IoC kernel, reload the field cache and walk every value-list field and each of its lists. They
 * change column and column-description entries in memory and call the value-list service's Update
 * only for lists where something changed.
 */
namespace valreza.VersionUpdater
{
#region using directives
using System;
using System.Collections.Generic;
using System.Linq;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Standard;

using Ninject;
using System.Windows.Forms;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.CI;
using System.Xml.Linq;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.VersionUpdates;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.Entities.ValueListEntities;
using System.Data.SqlClient;
#endregion using directives

public partial class StandardBookingSettings : StandardSettingsBase
{
    /// <summary>
    /// Builds the payment-condition value list for an already stored field. The field's value type
    /// is checked only for logging, so a field that is not a value list still gets the list
    /// attached.
    /// </summary>
    private void InitPaymentConditionDocument(
            Field fieldForValueList,
            IServiceFactory serviceFactory,
            IFieldService fieldService,
            FieldType percentType,
            FieldType numberType,
            FieldType currencyType)
    {
        // A field without a stored Id (zero or negative) stops the whole step with an
        // OperationCanceledException before any value list is read or created.
        if (fieldForValueList.Id <= 0)
            throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

        // A value-type mismatch is only logged at Info level and processing continues with the
        // same field.
        if (fieldForValueList.ValueType.ValueType != FieldValueType.Value.ValueList)
        {
            var message = "Das Feld PaymentConditionDocumention ist nicht vom ValueType 'ValueList'";
            _log.Info(message);
        }

        var valueListService = serviceFactory.Get<IValueListService>();
        // The list is fetched or created as a manually maintained list for this field; the columns
        // below are added to whatever list comes back.
        var valueList = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, valueListService, ValueListType.Value.Manually, false);
        // Each column is added only if no column of that name exists, so rerunning is repeatable.
        // Column names come from nameof on PaymentConditions properties, so renaming a property
        // changes the column name. Key is the only column passing true as the first flag, and it
        // uses the Number column type with field type id 0.
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.Key), "Nummer", true, true, true, ValueListColumnType.Number, 0, false, false, Array.Empty<string>());
        // Percent and day columns use the Currency column type and carry percentType or numberType
        // as their field type, the same pairing UpdateValueListColumnTypes enforces for typed
        // columns.
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.DiscountPercent1), "Skonto 1 Prozente", false, true, true, ValueListColumnType.Currency, percentType.Id, false, false, Array.Empty<string>());
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.DiscountDays1), "Skonto 1 Tage", false, true, true, ValueListColumnType.Currency, numberType.Id, false, false, Array.Empty<string>());
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.DiscountPercent2), "Skonto 2 Prozente", false, true, true, ValueListColumnType.Currency, percentType.Id, false, false, Array.Empty<string>());
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.DiscountDays2), "Skonto 2 Tage", false, true, true, ValueListColumnType.Currency, numberType.Id, false, false, Array.Empty<string>());
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.DiscountPercent3), "Skonto 3 Prozente", false, true, true, ValueListColumnType.Currency, percentType.Id, false, false, Array.Empty<string>());
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.DiscountDays3), "Skonto 3 Tage", false, true, true, ValueListColumnType.Currency, numberType.Id, false, false, Array.Empty<string>());
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.DueDays), "Zahlungsziel Tage", false, true, true, ValueListColumnType.Currency, numberType.Id, false, false, Array.Empty<string>());
        // Designation and Synonyms carry no field type (id 0); Synonyms is a SplitString column
        // while Designation is a plain String.
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.Designation), "Bezeichnung", false, true, true, ValueListColumnType.String, 0, false, false, Array.Empty<string>());
        ValueListHelper.AddValueListColumnIfNotExists(valueList, nameof(PaymentConditions.Synonyms), "Synonyme", false, true, true, ValueListColumnType.SplitString, 0, false, false, Array.Empty<string>());

        //Feld auf neuer VL einstellen
        fieldForValueList.ValueLists.Clear();
        // Clearing first leaves this list as the only entry in the field's ValueLists collection,
        // dropping any other list that was attached before.
        fieldForValueList.ValueLists.Add(valueList);
        // The value list is saved through the value-list service first, and only then is the field
        // saved with its new list reference.
        valueListService.InsertOrUpdate(valueList);
        fieldService.Update(fieldForValueList);
    }


    /// <summary>
    /// Creates the payment fields, each with a matching field type, and prepares the document value
    /// list. Every field follows one pattern: look up by internal name, and call the create helper
    /// when the lookup returns null or when databaseIsEmptyOrIsDeveloperDB is true, so on an empty
    /// or developer database the helper runs for every field even if it exists.
    /// </summary>
    private void CreatePaymentConditionFields(
            IFieldService fieldService
            , bool databaseIsEmptyOrIsDeveloperDB
            , FieldType dateType
            , FieldType percentType
            , FieldType numberType
            , FieldType textType
            , FieldType currencyType
            , IServiceFactory serviceFactory
            )
    {
        // The document field is a text-typed field whose value type is ValueList; its list is
        // filled by InitPaymentConditionDocument.
        var fieldForValueList = fieldService.GetFieldByInternalName("PaymentConditionDocument");
        // On an empty or developer database the helper is called regardless of the lookup result;
        // otherwise an existing field is kept as found.
        if (fieldForValueList == null || databaseIsEmptyOrIsDeveloperDB)
        {
            fieldForValueList = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "PaymentConditionDocument", "Zahlungskondition Dokument", isHidden: false
                , isRequired: true, FieldValueType.Value.ValueList, null
                );
        }
        // If neither the lookup nor the helper yields a field, the value-list setup is skipped
        // instead of failing here.
        if (fieldForValueList != null)
        {
            // InitPaymentConditionDocument throws when the field has no stored Id, so the field
            // reaching this call must already carry one.
            InitPaymentConditionDocument(fieldForValueList, serviceFactory, fieldService, percentType, numberType, currencyType);
        }

        //PaymentValueDate (Valutadatum)
        var PaymentValueDate = fieldService.GetFieldByInternalName("PaymentValueDate");
        // Date-typed value date; like all later fields it is created visible and required with a
        // plain Value value type.
        if (PaymentValueDate == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentValueDate = CreateFieldHelper.GetOrCreateFieldByInternalName(dateType, fieldService, "PaymentValueDate", "Valutadatum", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentDueDays (Fälligkeitstage)
        var PaymentDueDays = fieldService.GetFieldByInternalName("PaymentDueDays");
        // Due days use the number field type, while due date below uses the date type.
        if (PaymentDueDays == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentDueDays = CreateFieldHelper.GetOrCreateFieldByInternalName(numberType, fieldService, "PaymentDueDays", "Fälligkeitstage", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentDueDate (Fälligkeitsdatum)
        var PaymentDueDate = fieldService.GetFieldByInternalName("PaymentDueDate");
        if (PaymentDueDate == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentDueDate = CreateFieldHelper.GetOrCreateFieldByInternalName(dateType, fieldService, "PaymentDueDate", "Fälligkeitsdatum", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentCDiscount1ToDate (Skontodatum 1)
        var PaymentCDiscount1ToDate = fieldService.GetFieldByInternalName("PaymentCDiscount1ToDate");
        // The three early-payment discount tiers each get a date, a percent and a day-count field,
        // created in tier order 1, 2, 3.
        if (PaymentCDiscount1ToDate == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentCDiscount1ToDate = CreateFieldHelper.GetOrCreateFieldByInternalName(dateType, fieldService, "PaymentCDiscount1ToDate", "Skontodatum 1", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentCDiscount1Percent (Skonto % 1)
        var PaymentCDiscount1Percent = fieldService.GetFieldByInternalName("PaymentCDiscount1Percent");
        // Percent fields in each tier use percentType; the matching InDays fields use numberType.
        if (PaymentCDiscount1Percent == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentCDiscount1Percent = CreateFieldHelper.GetOrCreateFieldByInternalName(percentType, fieldService, "PaymentCDiscount1Percent", "Skonto % 1", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentCDiscount1InDays (Skontotage 1)
        var PaymentCDiscount1InDays = fieldService.GetFieldByInternalName("PaymentCDiscount1InDays");
        if (PaymentCDiscount1InDays == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentCDiscount1InDays = CreateFieldHelper.GetOrCreateFieldByInternalName(numberType, fieldService, "PaymentCDiscount1InDays", "Skontotage 1", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentCDiscount2ToDate (Skontodatum 2)
        var PaymentCDiscount2ToDate = fieldService.GetFieldByInternalName("PaymentCDiscount2ToDate");
        // Second discount tier, same three-field shape as the first.
        if (PaymentCDiscount2ToDate == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentCDiscount2ToDate = CreateFieldHelper.GetOrCreateFieldByInternalName(dateType, fieldService, "PaymentCDiscount2ToDate", "Skontodatum 2", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentCDiscount2Percent (Skonto % 2)
        var PaymentCDiscount2Percent = fieldService.GetFieldByInternalName("PaymentCDiscount2Percent");
        if (PaymentCDiscount2Percent == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentCDiscount2Percent = CreateFieldHelper.GetOrCreateFieldByInternalName(percentType, fieldService, "PaymentCDiscount2Percent", "Skonto % 2", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentCDiscount2InDays (Skontotage 2)
        var PaymentCDiscount2InDays = fieldService.GetFieldByInternalName("PaymentCDiscount2InDays");
        if (PaymentCDiscount2InDays == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentCDiscount2InDays = CreateFieldHelper.GetOrCreateFieldByInternalName(numberType, fieldService, "PaymentCDiscount2InDays", "Skontotage 2", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentCDiscount3ToDate (Skontodatum 3)
        var PaymentCDiscount3ToDate = fieldService.GetFieldByInternalName("PaymentCDiscount3ToDate");
        // Third discount tier, same three-field shape as the first.
        if (PaymentCDiscount3ToDate == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentCDiscount3ToDate = CreateFieldHelper.GetOrCreateFieldByInternalName(dateType, fieldService, "PaymentCDiscount3ToDate", "Skontodatum 3", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentCDiscount3Percent (Skonto % 3)
        var PaymentCDiscount3Percent = fieldService.GetFieldByInternalName("PaymentCDiscount3Percent");
        if (PaymentCDiscount3Percent == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentCDiscount3Percent = CreateFieldHelper.GetOrCreateFieldByInternalName(percentType, fieldService, "PaymentCDiscount3Percent", "Skonto % 3", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //PaymentCDiscount3InDays (Skontotage 3)
        var PaymentCDiscount3InDays = fieldService.GetFieldByInternalName("PaymentCDiscount3InDays");
        if (PaymentCDiscount3InDays == null || databaseIsEmptyOrIsDeveloperDB)
        {
            PaymentCDiscount3InDays = CreateFieldHelper.GetOrCreateFieldByInternalName(numberType, fieldService, "PaymentCDiscount3InDays", "Skontotage 3", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //TotalEarlyPaymentDiscountRate (Gesamt Skonto %)
        var TotalEarlyPaymentDiscountRate = fieldService.GetFieldByInternalName("TotalEarlyPaymentDiscountRate");
        // Overall discount rate is percent-typed, while the overall discount amount below is
        // currency-typed.
        if (TotalEarlyPaymentDiscountRate == null || databaseIsEmptyOrIsDeveloperDB)
        {
            TotalEarlyPaymentDiscountRate = CreateFieldHelper.GetOrCreateFieldByInternalName(percentType, fieldService, "TotalEarlyPaymentDiscountRate", "Gesamt Skonto %", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }

        //TotalEarlyPaymentDiscountNet (Gesamt Skonto Betrag)
        var TotalEarlyPaymentDiscountNet = fieldService.GetFieldByInternalName("TotalEarlyPaymentDiscountNet");
        // Last field created; nothing after it depends on the order of these creations.
        if (TotalEarlyPaymentDiscountNet == null || databaseIsEmptyOrIsDeveloperDB)
        {
            TotalEarlyPaymentDiscountNet = CreateFieldHelper.GetOrCreateFieldByInternalName(currencyType, fieldService, "TotalEarlyPaymentDiscountNet", "Gesamt Skonto Betrag", isHidden: false
                , isRequired: true, FieldValueType.Value.Value, null
                );
        }
    }

    /// <summary>
    /// Renames legacy columns in every value list of every value-list field, using a fixed
    /// old-to-new name map. Both the column entry and the column-description entry with the old
    /// name are renamed, and the list is saved only if at least one of them changed.
    /// </summary>
    private void RenameOldValueListColumns()
    {
        // Services come from the global kernel rather than from parameters, so this method can run
        // without a caller-supplied service factory.
        var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

        // The field cache is initialised before GetFields is read; all three column-maintenance
        // methods start with this same call.
        fieldService.InitCache(true);
        var allFieldsInclHidden = fieldService.GetFields();
        // Only fields with IsValueList set are visited; hidden fields are included because
        // GetFields is not filtered for visibility here.
        var fieldsToUpdate = allFieldsInclHidden.Where(x => x.IsValueList).ToList();

        // Both "Ansprechpartner" and "Ansprechpartner1" map to the step-1 user name, so either
        // legacy spelling ends up under the same new name.
        var oldToNewColumnNames = new Dictionary<string, string>();
        oldToNewColumnNames["Ansprechpartner"] = "Workflowschritt 1 Benutzer";
        oldToNewColumnNames["Ansprechpartner1"] = "Workflowschritt 1 Benutzer";
        oldToNewColumnNames["Ansprechpartner2"] = "Workflowschritt 2 Benutzer";
        oldToNewColumnNames["Ansprechpartner3"] = "Workflowschritt 3 Benutzer";
        oldToNewColumnNames["Ansprechpartner4"] = "Workflowschritt 4 Benutzer";
        oldToNewColumnNames["Ansprechpartner5"] = "Workflowschritt 5 Benutzer";
        // "Mandant" takes the current name of the CompanyOrganizationalUnit3 property via nameof,
        // so the target follows that property's name.
        oldToNewColumnNames["Mandant"] = nameof(BasicValueList.CompanyOrganizationalUnit3);

        foreach (var fieldToUpdate in fieldsToUpdate)
        {
            foreach (var valueList in fieldToUpdate.ValueLists)
            {
                // Tracks whether any column or description in this list was touched, so unchanged
                // lists are never written back.
                var somethingTyped = false;
                //Änderung an den Columns
                foreach (var oldToNewColumnName in oldToNewColumnNames)
                {
                    //Die VL Spalte ranholen
                    var column = valueList.Columns.SingleOrDefault(x => x.ColumnName == oldToNewColumnName.Key);
                    // SingleOrDefault throws if two columns in one list share the old name; a
                    // missing column simply yields null and is skipped.
                    if (column != null)
                    {
                        column.ColumnName = oldToNewColumnName.Value;
                        // The column entry is flagged with the Update state in addition to the new
                        // name; the description entry below gets only its name changed.
                        column.State = ValueListElementDataState.Update;
                        somethingTyped = true;
                    }
                    //die Description-Columns umbenennen
                    var descColumn = valueList.ValueListDescription.ValueListColumnDescriptions.SingleOrDefault(x => x.ColumnName == oldToNewColumnName.Key);
                    if (descColumn != null)
                    {
                        descColumn.ColumnName = oldToNewColumnName.Value;
                        somethingTyped = true;
                    }
                }
                // Update runs once per changed list after all map entries are applied, not once
                // per renamed column.
                if (somethingTyped)
                {
                    var msg = $"UPDATE ValueListDescription of '{valueList}' for old Columns";
                    // The message goes to both the console and the log, one line for each list
                    // whether changed or not.
                    Console.WriteLine(msg);
                    _log.Info(msg);
                    valueListService.Update(valueList);
                }
                else
                {
                    var msg = $"No Changes for ValueListDescription of '{valueList}' for old Columns";
                    Console.WriteLine(msg);
                    _log.Info(msg);
                }
            }
        }
    }

    /// <summary>
    /// Deletes legacy columns from every value list of every value-list field. Column entries are
    /// flagged with the Delete state and stay in the Columns collection, while matching description
    /// entries are removed from their list outright. Some fields get extra names to remove based on
    /// their internal name.
    /// </summary>
    private void DeleteOldValueListColumns()
    {
        var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

        fieldService.InitCache(true);
        var allFieldsInclHidden = fieldService.GetFields();
        // Same field selection as the rename step: every value-list field, including hidden ones.
        var fieldsToUpdate = allFieldsInclHidden.Where(x => x.IsValueList).ToList();

        var oldColumnNamesToRemove = new List<string>
        {
            "Gesamt Netto kalkuliert",
            "WKZ kalkuliert",
            "Gesamt Netto umgerechnet",
            "WKZ umgerechnet",
            "Gesamtpreis Netto kalkuliert",
            "Gesamtpreis Brutto kalkuliert",
            "WKZ kalkuliert",
            "Gesamtpreis Netto umgerechnet",
            "Gesamtpreis Brutto umgerechnet",
            "WKZ umgerechnet",
            "Einzelpreis Netto kalkuliert",
            "Einzelpreis Netto umgerechnet",
            "Konnossementsnummer intern",
            "Leistungszeitraum bis",
            "Leistungszeitraum von",
            "Transporthilfsmittelnummer",
            "Wareneingang gebucht",
            "Ansprechpartner",
            "Ansprechpartner1",
            "Ansprechpartner2",
            "Ansprechpartner3",
            "WorkflowUserStep1",
            "WorkflowUserStep2",
            "WorkflowUserStep3",
        };
        // One working list is reused for all fields; the extra capacity covers the per-field names
        // added in the switch below.
        var allOldColumnNamesToRemove = new List<string>(oldColumnNamesToRemove.Count + 5);
        foreach (var fieldToUpdate in fieldsToUpdate)
        {
            // Clearing and refilling for each field keeps an extra name added for one field from
            // being applied to the next.
            allOldColumnNamesToRemove.Clear();
            allOldColumnNamesToRemove.AddRange(oldColumnNamesToRemove);
            switch (fieldToUpdate.InternalName)
            {
                // "Gesamt Netto" is removed only for DeliveryPositionData, and "Gesamt Brutto"
                // only for OrderNo and DeliveryNoteNumber, so other lists keep those columns.
                case "DeliveryPositionData":
                    allOldColumnNamesToRemove.Add("Gesamt Netto");
                    break;
                case "OrderNo":
                case "DeliveryNoteNumber":
                    allOldColumnNamesToRemove.Add("Gesamt Brutto");
                    break;
            }

            foreach (var valueList in fieldToUpdate.ValueLists)
            {
                var somethingTyped = false;
                //Änderung an den Columns
                foreach (var oldColumnName in allOldColumnNamesToRemove)
                {
                    //Die VL Spalte ranholen
                    var column = valueList.Columns.SingleOrDefault(x => x.ColumnName == oldColumnName);
                    // A column found by name is only flagged for deletion; persisting the removal
                    // is left to the value-list service's Update call.
                    if (column != null)
                    {
                        DebugCTTools.WriteLine4Debug($"Delete Column {oldColumnName} in {valueList.Displayname} ({valueList.InternalName})", true);
                        column.State = ValueListElementDataState.Delete;
                        somethingTyped = true;
                    }
                    //die Description-Columns entfernen
                    var descColumn = valueList.ValueListDescription.ValueListColumnDescriptions.SingleOrDefault(x => x.ColumnName == oldColumnName);
                    if (descColumn != null)
                    {
                        DebugCTTools.WriteLine4Debug($"Remove Column {descColumn.Displayname} ({descColumn.ColumnName}) in {valueList.Displayname} ({valueList.InternalName})", true);
                        valueList.ValueListDescription.ValueListColumnDescriptions.Remove(descColumn);
                        somethingTyped = true;
                    }
                }
                // As in the rename step, the list is saved only when at least one column was
                // flagged or one description removed.
                if (somethingTyped)
                {
                    var msg = $"UPDATE ValueListDescription of '{valueList}' for old Columns";
                    // Unlike the rename step, messages here go through the debug writer and the
                    // log instead of the console.
                    DebugCTTools.WriteLine4Debug(msg, true);
                    _log.Info(msg);
                    valueListService.Update(valueList);
                }
                else
                {
                    var msg = $"No Changes for ValueListDescription of '{valueList}' for old Columns";
                    DebugCTTools.WriteLine4Debug(msg, true);
                    _log.Info(msg);
                }
            }
        }
    }

    /// <summary>
    /// Assigns field types to value-list columns whose names map to a field-type internal name via
    /// GetFieldtypeForColumnName. Progress goes to the caller's writeInfoToUi delegate, and only
    /// for lists that change.
    /// </summary>
    public void UpdateValueListColumnTypes(WriteLog writeInfoToUi)
    {
        var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
        var fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();

        fieldService.InitCache(true);
        var allFieldsInclHidden = fieldService.GetFields();
        var valueListFields = allFieldsInclHidden.Where(x => x.IsValueList).ToList();
        foreach (var field in valueListFields)
        {
            foreach (var valueList in field.ValueLists)
            {
                bool somethingTyped = false;
                // The description list is edited in place; the changes reach storage only through
                // the Update call further down.
                List<valreza.Learning.Domain.ValueObjects.ValueLists.ValueListColumnDescription> cols = valueList.ValueListDescription.ValueListColumnDescriptions;
                foreach (var col in cols)
                {
                    var typeInternalName = GetFieldtypeForColumnName(col.ColumnName);
                    // A null or empty mapping leaves the column untouched, both its field types
                    // and its column type.
                    if (!string.IsNullOrEmpty(typeInternalName))
                    {
                        var type = fieldTypeService.GetFieldTypeByInternalName(typeInternalName);
                        // The id list is replaced only when it lacks the mapped type. For example,
                        // ids [3, 7] with mapped id 7 stay as they are, while [3] with mapped id 7
                        // becomes [7].
                        if (!col.FieldTypeIds.Contains(type.Id))
                        {
                            col.FieldTypeIds.Clear();
                            col.FieldTypeIds.Add(type.Id);
                            DebugCTTools.WriteLine4Debug($"Add {type.DisplayName} ({type.InternalName}) to Column {col.Displayname} ({col.ColumnName}) of {valueList.Displayname} ({valueList.InternalName})", true);
                            somethingTyped = true;
                        }
                        // Any column with a mapped type is forced to the Currency column type,
                        // even when its field-type ids were already correct.
                        if (col.ValueListColumnType != ValueListColumnType.Currency)
                        {
                            col.ValueListColumnType = ValueListColumnType.Currency;
                            somethingTyped = true;
                        }
                    }
                }
                // Unchanged lists produce no UI message and no Update call, so a second run over
                // the same data only reads.
                if (somethingTyped)
                {
                    // The message names the owning field, not the list, so a field with several
                    // changed lists reports once for each list.
                    writeInfoToUi("Aktualisiere Werteliste " + field.DisplayNameWithInternalName);
                    valueListService.Update(valueList);
                }
            }
        }
    }
}
}
