/*
 * Sets up the amount-check fields and the value list of the amount-check status field.
 * InitStatusField passes a fixed internal name and display key to the base class, which finds or
 * creates the status field and then calls the InitCheckStates override here to rebuild its
 * key/description value list with NOK and OK rows. InitAmountCheckFields walks the names from
 * InternalNameFieldMapper.GetAmountCheckFields, reuses or creates a field per name, forces a set
 * of flags and a translated display name, and saves only fields that changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Translation.Service;

namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Initializer Helper Class for the Amount Check Fields
    /// </summary>
    public class InitAmountCheckStatesHelper : InitCheckStatesHelperBase
    {
        /// <summary>
        /// Logger for failures in InitAmountCheckFields; each entry names the internal field that
        /// failed.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(InitAmountCheckStatesHelper));

        /// <summary>
        /// The base method creates this status field when it is missing and rebuilds its OK/NOK
        /// value list on every call, also when the field already existed.
        /// </summary>
        public Field InitStatusField(IServiceFactory serviceFactory)
        {
            return InitStatusField(
                serviceFactory,
                "AmountCheckDocumentStatus",
                "Status_der_Rechnerischen_Pruefung");
        }

        /// <summary>
        /// Returns one field per mapped internal name, in mapper order. Names must end in Status or
        /// Text; any other name throws NotSupportedException, which is logged and rethrown, so the
        /// loop stops and fields handled before it keep the updates already saved.
        /// </summary>
        public List<Field> InitAmountCheckFields(IServiceFactory serviceFactory, ITranslationService translationService)
        {
            var amountCheckFields = new List<Field>();

            var internalFieldNames = InternalNameFieldMapper.GetAmountCheckFields();
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");
            // On a developer PC every name goes through the create helpers below, even when the
            // stored field already has the expected value type.
            var isDeveloper = DebugTools.IsDeveloperPC();

            // The cache is initialized once, before any GetFieldByInternalName call in the loop.
            fieldService.InitCache(true);
            foreach (var internalFieldName in internalFieldNames)
            {
                try
                {
                    var isStatusField = internalFieldName.EndsWith("Status");
                    var isTextField = internalFieldName.EndsWith("Text");

                    var field = fieldService.GetFieldByInternalName(internalFieldName);
                    if (isStatusField)
                    {
                        // A stored status field is kept only when its value type is Font and this
                        // is not a developer PC; the null test comes first, so ValueType is never
                        // read on a missing field.
                        if (field == null || field.ValueType.ValueType != Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.Font
                            || isDeveloper)
                        {
                            // status
                            field = CreateFieldHelper.GetOrCreateSimpleStatusField(internalFieldName, internalFieldName, serviceFactory);
                        }
                    }
                    else if (isTextField)
                    {
                        // Same rule for text fields, but the expected value type is Text.
                        if (field == null || field.ValueType.ValueType != Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.Text
                            || isDeveloper)
                        {
                            // init text field
                            field = CreateFieldHelper.GetOrCreateFieldByInternalName(
                                textType,
                                fieldService,
                                internalFieldName,
                                internalFieldName);
                        }
                    }
                    else
                    {
                        throw new NotSupportedException(internalFieldName);
                    }

                    // isDirty records whether any flag or the display name changed, so
                    // fieldService.Update runs at most once per field and not at all for a field
                    // already in the wanted state.
                    bool isDirty = false;
                    if (field.UseForCustomSettings)
                    {
                        field.UseForCustomSettings = false;
                        isDirty = true;
                    }
                    if (field.IsVirtual == false)
                    {
                        field.IsVirtual = true;
                        isDirty = true;
                    }
                    if (field.IgnoreForStatistic == false)
                    {
                        field.IgnoreForStatistic = true;
                        isDirty = true;
                    }
                    if (field.DoNotShowInTraining == false)
                    {
                        field.DoNotShowInTraining = true;
                        isDirty = true;
                    }

                    // The display name is regenerated when it is blank or still contains the raw
                    // internal name; an earlier translation without it is left alone.
                    if (string.IsNullOrWhiteSpace(field.DisplayNameTranslationCSV)
                        || field.DisplayNameTranslationCSV.Contains(field.InternalName))
                    {
                        const int LANG_GERMAN = 1031;
                        const int LANG_GERMAN_CH = 2057;
                        const int LANG_FRENCH = 1036;

                        var de = translationService.Translate(internalFieldName, LANG_GERMAN, internalFieldName);
                        var de_ch = translationService.Translate(internalFieldName, LANG_GERMAN_CH, internalFieldName);
                        var fr = translationService.Translate(internalFieldName, LANG_FRENCH, internalFieldName);

                        // Three quoted language=text pairs joined by semicolons; translations A, B
                        // and C give "1031=A";"2057=B";"1036=C", quotes included.
                        var translations = $"\"{LANG_GERMAN}={de}\";\"{LANG_GERMAN_CH}={de_ch}\";\"{LANG_FRENCH}={fr}\"";
                        field.DisplayNameTranslationCSV = translations;
                        isDirty = true;
                    }

                    if (isDirty)
                    {
                        fieldService.Update(field);
                    }
                    // Every field reaching this point is returned, whether or not it was updated.
                    amountCheckFields.Add(field);
                }
                catch (Exception ex)
                {
                    // Only the message and the field name are logged before the exception
                    // propagates unchanged.
                    _log.Error(ex.Message + " at " + internalFieldName);
                    throw;
                }
            }
            return amountCheckFields;
        }

        /// <summary>
        /// Rejects a field whose Id is not positive, replaces its value lists with a new Key-type
        /// list holding a Key column and a Description text column, saves list and field, then
        /// reloads the list and adds NOK and OK rows.
        /// </summary>
        protected override void InitCheckStates(
            IServiceFactory serviceFactory,
            IFieldService fieldService,
            Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var valueListService = serviceFactory.Get<IValueListService>();

            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService, Learning.Domain.ValueObjects.Recognition.ValueListType.Value.Key);

            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key",
                Translation.TranslationKeys.Schluessel, false, true);

            ValueListHelper.AddOrUpdateValueListColumn(
                valueList,
                "Description",
                Translation.TranslationKeys.Beschreibung,
                true,
                true,
                true,
                Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Text);

            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(valueList);

            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);

            // The saved list is reloaded by Id so the column indexes below are read from the
            // stored list.
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);

            var columnIndex = valueList.GetColumnIndex(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Key);
            var columnDescription = valueList.GetColumnIndex(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Text);

            // Key and description both hold the literal NOK; the row is tied to Client.NonClientId
            // and passed to AddRowIfNotExists with the key column index.
            var rowNok = ValueListHelper.CreateValueListRow(columnIndex, "NOK", columnDescription, "NOK", Learning.Domain.Entities.Addresses.Clients.Client.NonClientId);
            ValueListHelper.AddRowIfNotExists(valueList, columnIndex, rowNok);

            var rowOk = ValueListHelper.CreateValueListRow(columnIndex, "OK", columnDescription, "OK", Learning.Domain.Entities.Addresses.Clients.Client.NonClientId);
            ValueListHelper.AddRowIfNotExists(valueList, columnIndex, rowOk);

            // A second save stores the rows added after the reload.
            valueListService.InsertOrUpdate(valueList);
        }
    }
}
