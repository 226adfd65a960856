/*
 * Sets up the factual-check status field, text field and per-name fields. InitStatusField and
 * InitTextField pass fixed internal names and TranslationKeys entries to the base class; the
 * status path then calls the InitCheckStates override here, which rebuilds the field's value list
 * with NOK and OK rows. InitFactualCheckFields runs over the names from
 * InternalNameFieldMapper.GetFactualCheckFields, reusing or creating each field, forcing its flags
 * and display-name translations, and saving only what changed.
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
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Initializer Helper Class for the Factual Check Fields
    /// </summary>
    public class InitFactualCheckStatesHelper : InitCheckStatesHelperBase
    {
        /// <summary>
        /// Used by InitFactualCheckFields to record which internal name failed before rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(InitFactualCheckStatesHelper));

        /// <summary>
        /// Each call rebuilds the status value list through InitCheckStates, also for an existing
        /// field.
        /// </summary>
        public Field InitStatusField(IServiceFactory serviceFactory)
        {
            return InitStatusField(
                serviceFactory,
                "FactualCheckStatus",
                TranslationKeys.Status_der_sachlichen_Pruefung);
        }

        /// <summary>
        /// Creates FactualCheckText only when missing; no value list is attached.
        /// </summary>
        public Field InitTextField(IServiceFactory serviceFactory)
        {
            return InitTextField(
                serviceFactory,
                "FactualCheckText",
                TranslationKeys.Text_der_sachlichen_Pruefung);
        }

        /// <summary>
        /// Output order follows the mapper list. A name ending in neither Status nor Text throws
        /// NotSupportedException and stops the whole run after logging; fields processed before it
        /// stay saved.
        /// </summary>
        public List<Field> InitFactualCheckFields(IServiceFactory serviceFactory, ITranslationService translationService)
        {
            var factualCheckFields = new List<Field>();

            var internalFieldNames = InternalNameFieldMapper.GetFactualCheckFields();
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");
            // When true, the create helpers are called for every name even if the stored field
            // already has the expected value type.
            var isDeveloper = DebugTools.IsDeveloperPC();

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
                        // An existing status field survives only if it is Font-valued and this is
                        // not a developer PC; because field == null is tested first, ValueType is
                        // not read on a missing field.
                        if (field == null || field.ValueType.ValueType != Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.Font
                            || isDeveloper)
                        {
                            // status
                            field = CreateFieldHelper.GetOrCreateSimpleStatusField(internalFieldName, internalFieldName, serviceFactory);
                        }
                    }
                    else if (isTextField)
                    {
                        // Text fields are checked the same way against the Text value type.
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

                    // Each forced setting below sets isDirty only when it actually changes
                    // something, so an already prepared field triggers no Update.
                    bool isDirty = false;
                    if (field.UseForCustomSettings)
                    {
                        field.UseForCustomSettings = false;
                        isDirty = true;
                    }
                    // Target state: UseForCustomSettings false, and IsVirtual, IgnoreForStatistic
                    // and DoNotShowInTraining all true.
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

                    // Blank display names and names still holding the internal name are replaced;
                    // other translations are kept.
                    if (string.IsNullOrWhiteSpace(field.DisplayNameTranslationCSV)
                        || field.DisplayNameTranslationCSV.Contains(field.InternalName))
                    {
                        const int LANG_GERMAN = 1031;
                        const int LANG_GERMAN_CH = 2057;
                        const int LANG_FRENCH = 1036;

                        // The internal name is the translation key and also the third argument of
                        // each Translate call.
                        var de = translationService.Translate(internalFieldName, LANG_GERMAN, internalFieldName);
                        var de_ch = translationService.Translate(internalFieldName, LANG_GERMAN_CH, internalFieldName);
                        var fr = translationService.Translate(internalFieldName, LANG_FRENCH, internalFieldName);

                        // Example: translations A, B and C give "1031=A";"2057=B";"1036=C", each
                        // pair in double quotes and separated by semicolons.
                        var translations = $"\"{LANG_GERMAN}={de}\";\"{LANG_GERMAN_CH}={de_ch}\";\"{LANG_FRENCH}={fr}\"";
                        field.DisplayNameTranslationCSV = translations;
                        isDirty = true;
                    }

                    if (isDirty)
                    {
                        fieldService.Update(field);
                    }
                    factualCheckFields.Add(field);
                }
                catch (Exception ex)
                {
                    // The log entry has the exception message and the internal name; the bare
                    // throw keeps the original stack trace.
                    _log.Error(ex.Message + " at " + internalFieldName);
                    throw;
                }
            }
            return factualCheckFields;
        }

        /// <summary>
        /// Requires a stored field, replaces its value lists with one new Key-type list, and fills
        /// it with NOK and OK rows after saving and reloading it.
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
                TranslationKeys.Schluessel, false, true);

            ValueListHelper.AddOrUpdateValueListColumn(
                valueList,
                "Description",
                TranslationKeys.Beschreibung,
                true,
                true,
                true,
                Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Text);

            // The field ends up referencing only the new list.
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(valueList);

            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);

            // The reload makes GetColumnIndex read the columns as saved.
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);

            var columnIndex = valueList.GetColumnIndex(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Key);
            var columnDescription = valueList.GetColumnIndex(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Text);

            // The Key and Description cells both hold NOK, with Client.NonClientId as the client;
            // the OK row below follows the same pattern.
            var rowNok = ValueListHelper.CreateValueListRow(columnIndex, "NOK", columnDescription, "NOK", Learning.Domain.Entities.Addresses.Clients.Client.NonClientId);
            ValueListHelper.AddRowIfNotExists(valueList, columnIndex, rowNok);

            var rowOk = ValueListHelper.CreateValueListRow(columnIndex, "OK", columnDescription, "OK", Learning.Domain.Entities.Addresses.Clients.Client.NonClientId);
            ValueListHelper.AddRowIfNotExists(valueList, columnIndex, rowOk);

            // Saves the rows added since the reload.
            valueListService.InsertOrUpdate(valueList);
        }
    }
}
