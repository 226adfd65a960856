/*
 * Ensures a BankDataCheckStatus field exists with a key/description value list holding
 * BANKDATA_NOK and BANKDATA_OK rows. Unlike the helpers built on InitCheckStatesHelperBase, the
 * value list is built only when the field is first created; an existing field is returned as
 * found, without touching its value list.
 */
using System;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;

namespace valreza.VersionUpdater.VersionUpdates
{
    public static class InitBankDataCheckStatesHelper
    {
        /// <summary>
        /// Returns the existing field, or creates it as a Font-valued field of the Text field type,
        /// excluded from statistics, and then builds its value list.
        /// </summary>
        public static Field Init(IServiceFactory serviceFactory)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");

            var field = fieldService.GetFieldByInternalName("BankDataCheckStatus");

            if (field == null)
            {
                field = CreateFieldHelper.GetOrCreateFieldByInternalName(
                    textType,
                    fieldService,
                    "BankDataCheckStatus",
                    "Status des Bankdatenabgleichs",
                    ignoreInStatistic: true,
                    valueType: FieldValueType.Value.Font
                );

                // InitCheckStates throws for a field whose Id is not positive, so this step
                // depends on the create helper returning a stored field.
                InitCheckStates(serviceFactory, fieldService, field);
            }
            return field;
        }

        /// <summary>
        /// Same sequence as the amount and factual helpers, except that the clear-and-create call
        /// gets an extra true argument and the description cells hold translation keys instead of
        /// the key text.
        /// </summary>
        private static void InitCheckStates(IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var service = serviceFactory.Get<IValueListService>();

            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, service, ValueListType.Value.Key, true);

            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key",
                TranslationKeys.Schluessel, false, true);

            ValueListHelper.AddOrUpdateValueListColumn(
                valueList,
                "Description",
                TranslationKeys.Beschreibung,
                true,
                true,
                true,
                Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Text);

            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(valueList);

            service.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);

            // Reloaded by Id so the column indexes come from the saved list.
            valueList = (ValueList)service.GetValueList(valueList.Id);

            var columnIndex = valueList.GetColumnIndex(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Key);
            var columnDescription = valueList.GetColumnIndex(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Text);

            var rown = ValueListHelper.CreateValueListRow(columnIndex, "BANKDATA_NOK", columnDescription, TranslationKeys.BankDataCheckText_BANKDATA_NOK, Learning.Domain.Entities.Addresses.Clients.Client.NonClientId);
            ValueListHelper.AddRowIfNotExists(valueList, columnIndex, rown);

            var rowo = ValueListHelper.CreateValueListRow(columnIndex, "BANKDATA_OK", columnDescription, TranslationKeys.BankDataCheckText_BANKDATA_OK, Learning.Domain.Entities.Addresses.Clients.Client.NonClientId);
            ValueListHelper.AddRowIfNotExists(valueList, columnIndex, rowo);

            service.InsertOrUpdate(valueList);
        }
    }
}
