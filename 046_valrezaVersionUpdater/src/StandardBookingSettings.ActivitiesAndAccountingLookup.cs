using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.ValueListEntities;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.VersionUpdates;

namespace valreza.VersionUpdater
{
    /// <summary>
    /// The steps that the activity, payment condition, value list and lookup table parts of the
    /// standard booking settings call.
    /// </summary>
    public partial class StandardBookingSettings
    {
        #region Aktivitaeten

        /// <summary>
        /// The activity list (ActivityNumber_ValueList) with the columns that the activity search
        /// reads from it: number, label, status, creation date, object, client, district,
        /// tenant/owner and addresses.
        /// </summary>
        private void InitAktivitaeten(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService, WriteLog writeLog)
        {
            InitActivityValueList(fieldForValueList, serviceFactory, fieldService, ValueListType.Value.Database,
                "Aktivitätsnummer", "Beschriftung", "AktivitaetStatus", "ErstelltAm", "ObjektNr", "Mandant", "KreisNr", "MietEigNr", "AdresseKredNr", "AdressNr");
        }

        /// <summary>
        /// The activity level list; addRows tells whether the list is new in this run.
        /// </summary>
        private void InitActivityLevel(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService, out bool addRows)
        {
            addRows = !fieldForValueList.ValueLists.Any();
            InitActivityValueList(fieldForValueList, serviceFactory, fieldService, ValueListType.Value.Manually, "Aktivitätsebene", "Beschriftung");
        }

        /// <summary>
        /// A new activity level list is stored again with the field, so that the rows added to it
        /// (by hand or by the master data sync) have a stored list.
        /// </summary>
        private void AddRowsToActivityLevel(bool addRows, Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            if (!addRows) return;

            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, valueListService, ValueListType.Value.Manually, false);
            valueListService.InsertOrUpdate(valueList);
        }

        private void InitDefaultActivity(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            InitActivityValueList(fieldForValueList, serviceFactory, fieldService, ValueListType.Value.Database, "Standardaktivität", "Beschriftung");
        }

        private void InitActivityTitle(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            InitActivityValueList(fieldForValueList, serviceFactory, fieldService, ValueListType.Value.Database, "Aktivitätstitel", "Beschriftung");
        }

        /// <summary>
        /// Gets or creates the field's value list with a key column and the given columns, binds it
        /// to the field and saves both (list first).
        /// </summary>
        private static void InitActivityValueList(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService,
            ValueListType.Value valueListType, string keyDisplayName, params string[] columnNames)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, valueListService, valueListType);

            // The key and the first column (the label) are searched on the document; the others are data.
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", keyDisplayName, valueListColumnType: ValueListColumnType.Key, useForRecognition: true);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, columnNames[0], columnNames[0], valueListColumnType: ValueListColumnType.Description, useForRecognition: true);
            foreach (var columnName in columnNames.Skip(1))
            {
                ValueListHelper.AddOrUpdateValueListColumn(valueList, columnName, columnName, valueListColumnType: ValueListColumnType.String);
            }

            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);
        }

        #endregion

        #region Wertelisten

        /// <summary>
        /// The field type (internal name) of the value list columns that carry one: the percent and
        /// day columns of the payment conditions. Null for every other column.
        /// </summary>
        private static string GetFieldtypeForColumnName(string columnName)
        {
            switch (columnName)
            {
                case nameof(PaymentConditions.DiscountPercent1):
                case nameof(PaymentConditions.DiscountPercent2):
                case nameof(PaymentConditions.DiscountPercent3):
                    return "Percent";
                case nameof(PaymentConditions.DiscountDays1):
                case nameof(PaymentConditions.DiscountDays2):
                case nameof(PaymentConditions.DiscountDays3):
                case nameof(PaymentConditions.DueDays):
                    return "Number";
                default:
                    return null;
            }
        }

        #endregion

        #region Lookup

        /// <summary>
        /// The document type fields of the default profile.
        /// </summary>
        private List<Field> GetDoctypeFieldsForProfile(IFieldService fieldService)
        {
            return fieldService.GetDoctypeFieldsForProfile(DefaultProfile) ?? new List<Field>();
        }

        /// <summary>
        /// Adds the standard fields of the accounting lookup table that it lacks (client, full
        /// text, sender, the profile's document type fields and, as a virtual field, the household
        /// service type) and saves the table only when one was added.
        /// </summary>
        private void CheckAccountinglLookupTable(LookupTable lookupTable, IFieldService fieldService, ILookupTableService lookupTableService)
        {
            var fields = new[] { "ExternalClientNumber", "FullTextPage1", "FullText", "SupplierRefId" }
                .Select(fieldService.GetFieldByInternalName)
                .Concat(GetDoctypeFieldsForProfile(fieldService));
            var changed = false;

            foreach (var field in fields.Where(x => x != null))
            {
                if (lookupTable.Fields.All(x => x.Id != field.Id))
                {
                    lookupTable.Fields.Add(FieldForLookup.Convert(field, ""));
                    changed = true;
                }
            }

            var householdServiceTypeField = fieldService.GetFieldByInternalName("HouseholdServiceType");
            if (householdServiceTypeField != null && lookupTable.VirtualFields.All(x => x.Id != householdServiceTypeField.Id))
            {
                lookupTable.VirtualFields.Add(FieldForLookup.Convert(householdServiceTypeField, ""));
                changed = true;
            }

            if (changed)
            {
                lookupTableService.UpdateLookupTable(lookupTable);
            }
        }

        #endregion
    }
}
