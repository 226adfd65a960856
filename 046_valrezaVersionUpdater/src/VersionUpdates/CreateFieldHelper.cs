/*
 * Creates or updates field definitions and links them to document types, value lists and
 * per-doctype display settings. The public GetOrCreateFieldByInternalName overloads map their
 * older parameter names onto one private worker. The worker looks a field up by internal name,
 * then by stored name, and builds a new one with translated display names if none exists. It
 * applies only the settings that were passed and saves only when something changed or the field
 * has no id. The boolean and status helpers need that saved id to attach a two-column value list
 * with two rows, and the doctype methods add or remove a field and then reload the completion
 * behaviour cache.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.SQL;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using valreza.CaptureIntelligence.Services;
using valreza.Translation.Domain;
using DisplayBehaviour = valreza.Learning.Domain.ValueObjects.FieldBehaviour.FieldDisplayBehaviour;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Ninject;
using valreza.Translation.Service;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using System.Windows.Forms;

namespace valreza.VersionUpdater.VersionUpdates
{
    public static class CreateFieldHelper
    {
        /// <summary>
        /// Shared by every method here; creation and display-name changes use InfoFormatOrConsole,
        /// while saves, skipped saves and missing field types are logged through the regular
        /// methods.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CreateFieldHelper));

        /// <summary>
        /// A field found by internal name or by name is returned as it stands, so the display name,
        /// flags, value type and translations passed in are ignored. The exception is a development
        /// database, where it goes through the worker again.
        /// </summary>
        public static Field CreateFieldByInternalNameOnlyIfNotExists(FieldType textType, IFieldService fieldService, string internalFieldName, string displayname, bool isVirtual, bool ignoreInStatistic, FieldValueType.Value? fieldValueType = null, Dictionary<int, string> translations = null)
        {
            // The lookup by internal name comes first; the lookup by name is only a fallback for
            // fields whose internal name is not yet set.
            var field = fieldService.GetFieldByInternalName(internalFieldName);
            if (field == null)
            {
                field = fieldService.GetField(internalFieldName);
            }
            // Only a missing field gets the caller's flags, value type and translations.
            if (field == null)
            {
                field = GetOrCreateFieldByInternalName(textType, fieldService,
                                                       internalFieldName,
                                                       displayname,
                                                       isVirtual, ignoreInStatistic, fieldValueType, translations);
            }
            else if (UpdaterSession.Instance.IsDevelopmentDatabase)
            {
                // The found field's own internal name, virtual and statistic flags and value type
                // are passed back, so those stay as they are. Only the display name and field-type
                // rules of the worker can change anything, and no translations are passed.
                field = GetOrCreateFieldByInternalName(textType, fieldService,
                                                       field.InternalName,
                                                       displayname,
                                                       field.IsVirtual, field.IgnoreForStatistic, field.ValueType?.ValueType);

            }

            return field;
        }

        
        /// <summary>
        ///     Verwendet den internen Namen auch als Namen des Feldes.
        ///     valueType, value and valueTypeValue are older names of fieldValueType, isValueList asks for a value list and
        ///     defaultValue is the value type else; isEnabled is an older name of isActive, onlyOnCompletion (not in the
        ///     training) of doNotShowInTraining. isVisible, repeatedField, repeatedRecognition, exported, valueListEditable,
        ///     loadDefaultValuesFromRemoteService, createInHaul and createInHaul10 name settings that Field does not hold and are not used.
        /// </summary>
        public static Field GetOrCreateFieldByInternalName(FieldType fieldType, IFieldService fieldService, string internalFieldName, string displayName,
                                                           bool? isVirtual = null, bool? ignoreInStatistic = null,
                                                           FieldValueType.Value? fieldValueType = null, Dictionary<int, string> translations = null,
                                                           FieldValueType.Value? valueType = null, bool? isActive = null, bool? doNotShowInTraining = null,
                                                           bool? repeatedField = null, bool? repeatedRecognition = null, bool? exported = null, bool? valueListEditable = null,
                                                           bool? isVisible = null, FieldValueType.Value? value = null,
                                                           FieldValueType.Value? valueTypeValue = null, bool? isEnabled = null, bool? onlyOnCompletion = null,
                                                           bool? isValueList = null, FieldValueType.Value? defaultValue = null, bool? loadDefaultValuesFromRemoteService = null,
                                                           bool? createInHaul = null, bool? createInHaul10 = null)
        {
            // Resolves the value type by precedence. With fieldValueType and valueType null and
            // value set to Text, the result is Text. With all four null and isValueList true, the
            // result is ValueList. With isValueList null or false, defaultValue is used, which may
            // also be null.
            fieldValueType = fieldValueType ?? valueType ?? value ?? valueTypeValue ?? (isValueList == true ? FieldValueType.Value.ValueList : defaultValue);
            // The internal name is passed as both the internal and the stored name, and the retry
            // counter starts at 0. isActive wins over isEnabled, and doNotShowInTraining wins over
            // onlyOnCompletion.
            var field = GetOrCreateFieldByInternalName(fieldType, fieldService, internalFieldName, internalFieldName, displayName, 0, isVirtual, ignoreInStatistic, fieldValueType, translations, isActive ?? isEnabled, doNotShowInTraining ?? onlyOnCompletion);
            return field;
        }

        /// <summary>
        ///     Form without a display name: the internal name is also the display name.
        /// </summary>
        public static Field GetOrCreateFieldByInternalName(FieldType fieldType, IFieldService fieldService, string internalFieldName, bool isVirtual, bool ignoreInStatistic, FieldValueType.Value fieldValueType)
        {
            // Because the display name equals the internal name, the worker replaces it with the
            // translation service's LCID 1031 text when it creates the field.
            return GetOrCreateFieldByInternalName(fieldType, fieldService, internalFieldName, internalFieldName, isVirtual, ignoreInStatistic, fieldValueType);
        }

        /// <summary>
        ///     Form naming the field and its display name; isHidden and isRequired have no setting on Field and are not used.
        /// </summary>
        public static Field GetOrCreateFieldByInternalName(FieldType fieldType, IFieldService fieldService, string internalFieldName, string displayName, bool isHidden, bool isRequired, FieldValueType.Value fieldValueType, Dictionary<int, string> translations)
        {
            // isVirtual and ignoreInStatistic stay null here. A new field therefore becomes
            // virtual and ignored for statistics through the worker's defaults, while an existing
            // field keeps both flags.
            return GetOrCreateFieldByInternalName(fieldType, fieldService, internalFieldName, displayName, fieldValueType: fieldValueType, translations: translations);
        }

        /// <summary>
        ///     Form naming the field (its internal name) and its display name; isVisible has no setting on Field and is not used.
        /// </summary>
        public static Field GetOrCreateFieldByInternalName(FieldType fieldType, IFieldService fieldService, string fieldName, string fieldDisplayName, bool? isVirtual, FieldValueType.Value? value, bool? isVisible)
        {
            // ignoreInStatistic and translations are passed as null. A new field is therefore
            // ignored for statistics, and its display names come from the translation service
            // only.
            return GetOrCreateFieldByInternalName(fieldType, fieldService, fieldName, fieldDisplayName, isVirtual, null, value, null);
        }

        /// <summary>
        /// Overload for fields whose stored name differs from the internal name; lookups try both
        /// names. value is an older name of fieldValueType; isVisible is not used.
        /// </summary>
        public static Field GetOrCreateFieldByInternalName(FieldType fieldType, IFieldService fieldService, string internalFieldName, string fieldName,
                                                            string displayName, bool? isVirtual = null, bool? ignoreInStatistic = null,
                                                            FieldValueType.Value? fieldValueType = null, Dictionary<int, string> translations = null,
                                                            bool? isActive = null, bool? doNotShowInTraining = null, bool? isVisible = null, FieldValueType.Value? value = null)
        {
            // When both are given, fieldValueType wins over value.
            var field = GetOrCreateFieldByInternalName(fieldType, fieldService, internalFieldName, fieldName, displayName, 0, isVirtual, ignoreInStatistic, fieldValueType ?? value, translations, isActive, doNotShowInTraining);
            return field;
        }

        /// <summary>
        /// Finds or creates a field and reconciles it with the non-null arguments, collecting
        /// updateRequired so the save happens once at the end. retry counts SQL failures: 0 on the
        /// first call and 1 on the single retry.
        /// </summary>
        private static Field GetOrCreateFieldByInternalName(FieldType fieldType, IFieldService fieldService, string internalFieldName, string fieldName, string displayName,
                                                            int retry, bool? isVirtual = null, bool? ignoreInStatistic = null,
                                                            FieldValueType.Value? fieldValueType = null, Dictionary<int, string> translations = null,
                                                            bool? isActive = null, bool? doNotShowInTraining = null)
        {
            try
            {
                // A hit here skips both name lookups, so the stored name plays no part for fields
                // whose internal name is already set.
                var field = fieldService.GetFieldByInternalName(internalFieldName);
                var newField = false;
                var updateRequired = false;
                if (field == null)
                {
                    // The stored-name lookup is tried only when it differs from the internal name;
                    // the internal name is then tried as a stored name too.
                    if (internalFieldName != fieldName)
                    { 
                        field = fieldService.GetField(fieldName);
                    }
                    if (field == null)
                    {
                        field = fieldService.GetField(internalFieldName);
                        if (field == null)
                        {
                            // A new field always needs saving; Id <= 0 below would force it
                            // anyway.
                            updateRequired = true;
                            _log.InfoFormatOrConsole("Create Field: '{0}'", fieldName);
                            field = new Field();
                            newField = true;
                            field.Name = fieldName;
                            // Only an explicit false gives false, so null or true both create a
                            // virtual field. The same holds for IgnoreForStatistic on the next
                            // line.
                            field.IsVirtual = (isVirtual == false) ? false : true;
                            field.IgnoreForStatistic = (ignoreInStatistic == false) ? false : true;
                            // A translation failure is logged and swallowed, so the field is still
                            // created, possibly with incomplete display names.
                            try
                            {
                                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                                // When no real display name was supplied, the LCID 1031
                                // translation of the internal name is used, with displayName
                                // passed as the third argument.
                                if (displayName == internalFieldName)
                                {
                                    displayName = translationService.Translate(internalFieldName, 1031, displayName);
                                }
                                field.DisplayNameTranslationContainer.Init(displayName, false);
                                // For each available LCID, an entry in translations takes priority
                                // over the translation service.
                                foreach (var LCID in TranslationSession.Instance.Available_LCIDs)
                                {
                                    string translationText;
                                    if (translations != null && translations.TryGetValue(LCID, out translationText))
                                    {
                                        field.DisplayNameTranslationContainer.SetText(LCID, translationText);
                                    }
                                    else
                                    {
                                        var translation = translationService.Translate(internalFieldName, LCID, displayName);
                                        field.DisplayNameTranslationContainer.SetText(LCID, translation);
                                    }
                                }
                                // Runs after the loop, so the LCID 1031 text is always
                                // displayName. For example, a translations entry for 1031 set
                                // inside the loop is overwritten here.
                                field.DisplayNameTranslationContainer.SetText(1031, displayName);
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                            // Without a requested type the new field gets Undefined; a requested
                            // type is applied further down for new and existing fields alike.
                            if (fieldValueType == null)
                            {
                                var valueType = FieldValueType.GetValueType(FieldValueType.Value.Undefined);
                                field.ValueType = valueType;
                            }

                        }
                    }
                }

                // Field types are only assigned to new fields or fields that have none. Existing
                // types are never replaced, which is why a mismatch below only logs a warning.
                if (fieldType != null && (newField || !field.FieldTypes.Any()))
                {
                    // it does not have fieldtypes
                    if (!field.FieldTypes.Contains(fieldType))
                    {
                        updateRequired = true;
                        field.FieldTypes.Clear();
                        field.FieldTypes.Add(fieldType);
                    }
                }

                // Always reconciled, so a field found by stored name receives the internal name
                // and gets saved.
                if (field.InternalName != internalFieldName)
                {
                    field.InternalName = internalFieldName;
                    updateRequired = true;
                }
                if (!newField)
                {
                    // Display names of existing fields are refreshed only on an empty database and
                    // when the DebugTools check returns true; otherwise existing display names
                    // stay untouched.
                    if (UpdaterSession.Instance.IsDatabaseEmpty && DebugTools.IsValrezaPC())
                    {
                        try
                        {
                            if (displayName == internalFieldName)
                            {
                                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                                displayName = translationService.Translate(internalFieldName, 1031, displayName);
                            }
                            // A display name that is just the internal name is translated first,
                            // so an unchanged translation does not count as a change.
                            if (field.DisplayName != displayName)
                            {                                
                                _log.InfoFormatOrConsole("Change DisplayName for '" + field.InternalName + "' from '" + field.DisplayName + "' to '" + displayName + "'");


                                // Replacing the container drops every earlier translation. The
                                // texts are then rebuilt from the translation service only,
                                // because the translations dictionary is not used on this path.
                                field.DisplayNameTranslationContainer = new DisplayNameTranslationContainer(displayName);

                                    field.DisplayNameTranslationContainer.Init(displayName, false);
                                    foreach (var LCID in TranslationSession.Instance.Available_LCIDs)
                                    {
                                        var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                                        var translation = translationService.Translate(internalFieldName, LCID, displayName);
                                        field.DisplayNameTranslationContainer.SetText(LCID, translation);
                                    }
                                    field.DisplayNameTranslationContainer.SetText(1031, displayName);
                                updateRequired = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                        }

                    }
                }
                // Compared by the ValueType value rather than by reference, so an equal type
                // loaded separately causes no save.
                if (fieldValueType != null)
                {
                    var valueType = FieldValueType.GetValueType(fieldValueType.Value);

                    if (field.ValueType == null || field.ValueType.ValueType != valueType.ValueType)
                    {
                        field.ValueType = valueType;
                        updateRequired = true;
                    }
                }

                // From here on a null argument leaves the stored value alone, unlike creation,
                // where a null virtual or statistic flag means true.
                if (isVirtual != null)
                {
                    if (field.IsVirtual != isVirtual)
                    {
                        field.IsVirtual = (bool) isVirtual;
                        updateRequired = true;
                    }
                }

                if (isActive != null && field.IsActive != isActive)
                {
                    field.IsActive = (bool) isActive;
                    updateRequired = true;
                }

                if (doNotShowInTraining != null && field.DoNotShowInTraining != doNotShowInTraining)
                {
                    field.DoNotShowInTraining = (bool) doNotShowInTraining;
                    updateRequired = true;
                }

                if (ignoreInStatistic != null)
                {
                    if (field.IgnoreForStatistic != ignoreInStatistic)
                    {
                        field.IgnoreForStatistic = (bool) ignoreInStatistic;
                        updateRequired = true;
                    }
                }

                // Reached when an existing field already had other field types, which the rule
                // above leaves in place.
                if (fieldType != null)
                {
                    if (!field.FieldTypes.Contains(fieldType))
                    {
                        _log.WarnFormat("{0} does not contain {1}", field.Name, fieldType.Name);
                    }
                }

                // Id <= 0 forces a save even without changes, for example for a field that was
                // built but never stored.
                if (updateRequired || field.Id <= 0)
                {
                    fieldService.InsertOrUpdate(field);

                    _log.InfoFormat("Insert or Updated {0}",field);

                    // Runs after the save because it needs field.Id. It repeats on every save with
                    // ignoreInStatistic true, not only when the flag changed.
                    if (ignoreInStatistic == true)
                    {
                        _log.InfoFormat("AddIgnoringFieldForAllSuppliers for {0}", field);
                        var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                        statisticService.AddIgnoringFieldForAllSuppliers(field.Id);
                    }
                }
                else
                {
                    _log.InfoFormat("Read only {0} (no Update required!)", field);
                }

                return field;
            }
            catch (SqlException ex)
            {
                // The first SqlException reloads the field cache and runs the whole method once
                // more with retry 1; a second failure is rethrown to the caller.
                _log.Error(ex);
                if (retry <= 0)
                {
                    fieldService.InitCache(true);
                    return GetOrCreateFieldByInternalName(fieldType, fieldService, internalFieldName,
                                                          fieldName, displayName, retry + 1, isVirtual,
                                                          ignoreInStatistic, fieldValueType, translations, isActive, doNotShowInTraining);
                }

                throw;
            }
        }

        /// <summary>
        /// Writes the flag with one UPDATE per internal name directly through the script runner, so
        /// the field service and its cache are not involved. An empty names array runs nothing.
        /// </summary>
        public static void SetVirtual(ISqlScriptRunner sqlScriptRunner, bool isVirtual, params string[] internalNames)
        {
            if (isVirtual)
            {
                foreach (var d in internalNames)
                {
                    // The name is passed through EscapeSqlLiteral before it is placed inside the
                    // quoted literal.
                    sqlScriptRunner.RunScriptFile(
                        string.Format("UPDATE [dbo].[Fields] SET [IsVirtual] = 1 WHERE [InternalName] = '{0}'", EscapeSqlLiteral(d)), false,
                        false);
                }
            }
            else
            {
                foreach (var d in internalNames)
                {
                    sqlScriptRunner.RunScriptFile(
                        string.Format("UPDATE [dbo].[Fields] SET [IsVirtual] = 0 WHERE [InternalName] = '{0}'", EscapeSqlLiteral(d)), false,
                        false);
                }
            }
        }

        /// <summary>
        /// Same pattern as SetVirtual, for the IgnoreForStatistic column. The per-supplier ignore
        /// entries that the worker adds are not touched.
        /// </summary>
        public static void SetIgnoreInStatistic(ISqlScriptRunner sqlScriptRunner, bool ignoreForStatistic, params string[] internalNames)
        {
            if (ignoreForStatistic)
            {
                foreach (var d in internalNames)
                {
                    sqlScriptRunner.RunScriptFile(
                        string.Format("UPDATE [dbo].[Fields] SET [IgnoreForStatistic] = 1 WHERE [InternalName] = '{0}'", EscapeSqlLiteral(d)), false,
                        false);
                }
            }
            else
            {
                foreach (var d in internalNames)
                {
                    sqlScriptRunner.RunScriptFile(
                        string.Format("UPDATE [dbo].[Fields] SET [IgnoreForStatistic] = 0 WHERE [InternalName] = '{0}'", EscapeSqlLiteral(d)), false,
                        false);
                }
            }
        }


        /// <summary>
        /// Same pattern as SetVirtual, for the DoNotShowInTraining column.
        /// </summary>
        public static void SetDoNotShowInTraining(ISqlScriptRunner sqlScriptRunner, bool doNotShowInTraining, params string[] internalNames)
        {
            if (doNotShowInTraining)
            {
                foreach (var d in internalNames)
                {
                    sqlScriptRunner.RunScriptFile(
                        string.Format("UPDATE [dbo].[Fields] SET [DoNotShowInTraining] = 1 WHERE [InternalName] = '{0}'", EscapeSqlLiteral(d)), false,
                        false);
                }
            }
            else
            {
                foreach (var d in internalNames)
                {
                    sqlScriptRunner.RunScriptFile(
                        string.Format("UPDATE [dbo].[Fields] SET [DoNotShowInTraining] = 0 WHERE [InternalName] = '{0}'", EscapeSqlLiteral(d)), false,
                        false);
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the name stays one SQL string literal, for example it's
        /// becomes it''s; null is returned unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Loads the field's display-setting container or starts a new one, finds or adds the entry
        /// for the doctype, sets its behaviour and display text, and saves the whole container at
        /// once.
        /// </summary>
        public static void SetDoctypeDisplaySetting(ICompletionFieldBehaviorService fieldBehaviourService,
                                         int fieldId, int doctypeId, string displaytext,
                                         CompletionFieldBehavior completionFieldBehavior,int? tableId = null)                                        
        {
            if (fieldBehaviourService == null) throw new ArgumentNullException("fieldBehaviourService");
            if (doctypeId <= 0) throw new ArgumentOutOfRangeException("doctypeId");
            if (fieldId <= 0) throw new ArgumentOutOfRangeException("fieldId");
            // Enum.IsDefined rejects values cast from integers outside CompletionFieldBehavior.
            if (!Enum.IsDefined(typeof(CompletionFieldBehavior), completionFieldBehavior)) throw new InvalidEnumArgumentException("completionFieldBehavior", (int)completionFieldBehavior, typeof(CompletionFieldBehavior));
            var doctypeDisplaySetting = fieldBehaviourService.GetSettingContainer(fieldId);
            if (doctypeDisplaySetting == null)
            {
                doctypeDisplaySetting = new DoctypeDisplaySettingContainer();
                doctypeDisplaySetting.FieldId = fieldId;
            }

            // SingleOrDefault throws InvalidOperationException if the container holds more than
            // one setting for the same doctype.
            var setting = doctypeDisplaySetting.DoctypeSettings.SingleOrDefault(x => x.DoctypeId == doctypeId);
            var isnew = true;
            if (setting == null)
            {
                setting = new DoctypeDisplaySetting(doctypeId);
                setting.FieldId = fieldId;
                // The new setting is added to the container before it is filled in, so the single
                // save below includes it.
                doctypeDisplaySetting.Set(setting);
                isnew = true;
            }
            setting.DisplayBehaviour = DisplayBehaviour.GetFieldBehaviour(completionFieldBehavior);
            setting.DisplayNameTranslationContainer.Init(displaytext, isnew);
            fieldBehaviourService.InsertOrUpdate(doctypeDisplaySetting);
        }

        /// <summary>
        /// Form with defaultValue, an older name of completionFieldBehavior.
        /// </summary>
        public static void SetDoctypeDisplaySetting(ICompletionFieldBehaviorService fieldBehaviourService, int fieldId, int doctypeId, string displaytext, CompletionFieldBehavior defaultValue)
        {
            // tableId is passed as null.
            SetDoctypeDisplaySetting(fieldBehaviourService, fieldId, doctypeId, displaytext, defaultValue, null);
        }

        /// <summary>
        /// Creates a Text field and then rebuilds its True/False value list on every call.
        /// </summary>
        internal static Field GetOrCreateBooleanField(string fieldName, string displayName, IServiceFactory serviceFactory, Dictionary<int, string> translations = null)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");

            // These arguments match the overload taking isHidden and isRequired, so no flags reach
            // the worker. A new field still becomes virtual and ignored for statistics by the
            // worker's defaults, while an existing field keeps its flags.
            var field = GetOrCreateFieldByInternalName(textType, fieldService, fieldName, displayName, true,
                                                           true, FieldValueType.Value.Text, translations: translations);


            // Called unconditionally, unlike the status field helper, which builds its list only
            // when the field lacks a saved one.
            InitBooleanValueList(serviceFactory, fieldService, field);
            return field;
        }

        private static void InitBooleanValueList(IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList)
        {
            // The field must already have an id, because the value list is linked to the saved
            // field.
            if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            var valueListService = serviceFactory.Get<IValueListService>();
            // The field is passed by ref, so after this call the variable holds whatever field
            // instance the helper leaves there, and the updates below act on that instance.
            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService);

            // Column setup: Key is the Value column and Description the FreeText column. Their
            // indexes are looked up by type after the reload.
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", false, true, false, ValueListColumnType.Value);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung", true, true, true, ValueListColumnType.FreeText);

            // The list is attached to the field, and both are saved before any rows are added. The
            // list is then reloaded by id, so the column indexes come from the stored list.
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);
            var val = valueList.GetColumnIndex(ValueListColumnType.Value);
            var freeText = valueList.GetColumnIndex(ValueListColumnType.FreeText);
            // Each row is added only if its key is not already in the Value column, so repeated
            // calls do not duplicate True or False. The second save stores the rows.
            ValueListHelper.AddRowIfNotExists(valueList, val, ValueListHelper.CreateValueListRow(val, "True", freeText, "Ja", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, val, ValueListHelper.CreateValueListRow(val, "False", freeText, "Nein", Client.NonClientId));
            valueListService.InsertOrUpdate(valueList);
        }

        /// <summary>
        /// Same Text field setup as the boolean helper, but with OK and NOK rows.
        /// </summary>
        internal static Field GetOrCreateSimpleStatusField(string internalName, string displayName, IServiceFactory serviceFactory, Dictionary<int, string> translations = null)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var textType = fieldTypeService.GetFieldTypeByInternalName("Text");

            var field = GetOrCreateFieldByInternalName(textType, fieldService, internalName, displayName, true,
                true, FieldValueType.Value.Text, translations: translations);

            // An empty id list, or an id of 0 or below that was never stored, means the value list
            // still has to be built.
            if (!field.ValueListIds.Any() || field.ValueListIds.Any(x => x <= 0))
            {
                InitSimpleStatusFieldValueList(serviceFactory, fieldService, field);
            }
            
            return field;
        }

        /// <summary>
        /// Same steps as InitBooleanValueList; only the two row keys and texts differ.
        /// </summary>
        private static void InitSimpleStatusFieldValueList(IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList)
        {
            if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService);

            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", false, true, false, ValueListColumnType.Value);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung", true, true, true, ValueListColumnType.FreeText);

            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(valueList);
            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);
            var val = valueList.GetColumnIndex(ValueListColumnType.Value);
            var freeText = valueList.GetColumnIndex(ValueListColumnType.FreeText);
            ValueListHelper.AddRowIfNotExists(valueList, val, ValueListHelper.CreateValueListRow(val, "OK", freeText, "OK", Client.NonClientId));
            ValueListHelper.AddRowIfNotExists(valueList, val, ValueListHelper.CreateValueListRow(val, "NOK", freeText, "NOK", Client.NonClientId));
            valueListService.InsertOrUpdate(valueList);
        }

        /// <summary>
        /// Delegates to AddFieldToDoctypes. If no doctypes are selected, that overload throws
        /// ArgumentNullException.
        /// </summary>
        public static void AddFieldToAllDoctypes(Field newField, bool onlyUsedOnProfile)
        {
            if (newField == null) throw new ArgumentNullException("newField");

            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            var doctypes = GetDoctypes(doctypeService, onlyUsedOnProfile);

            AddFieldToDoctypes(newField, doctypeService, doctypes);
        }

        public static void AddFieldToDoctypes(Field newField, IDoctypeService doctypeService, params string[] internalDoctypeNames)
        {
            if (newField == null) throw new ArgumentNullException("newField");
            // An empty name array is rejected here. Names that match no doctype are simply
            // skipped, but if none match, the delegate throws on the empty result.
            if (!internalDoctypeNames.Any()) throw new ArgumentNullException("internalDoctypeNames");


            // All doctypes are loaded and filtered in memory by InternalName.
            var doctypes = doctypeService.GetDoctypes().Where(x => internalDoctypeNames.Contains(x.InternalName)).ToArray();
            AddFieldToDoctypes(newField, doctypeService, doctypes);
       
        }

        /// <summary>
        /// For each doctype that lacks the field by id, adds it with the next free priority and
        /// records its statistic flag. The behaviour cache is reloaded once if anything changed.
        /// </summary>
        public static void AddFieldToDoctypes(Field newField, IDoctypeService doctypeService, IEnumerable<Doctype> doctypes)
        {
            if (newField == null) throw new ArgumentNullException("newField");
            if (doctypes == null || !doctypes.Any()) throw new ArgumentNullException("doctypes");

            var changed = false;
            var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
            foreach (var doctype in doctypes)
            {
                // Matched by Id, so a different instance of the same field counts as present and
                // the doctype is skipped.
                if (!doctype.ActiveFields.Any(x => x.Id == newField.Id))
                {
                    changed = true;

                    doctype.ActiveFields.Add(newField);

                    // 99 is used when the doctype has no fields; otherwise the highest priority
                    // plus one, so priorities 3 and 7 give 8.
                    var priority = 99;
                    var doctypeFields = doctypeService.GetDoctypeFields(doctype.Id);
                    if (doctypeFields.Any())
                    {
                        priority = doctypeFields.Max(x => x.Priority) + 1;
                    }

                    // Stores the field's current IgnoreForStatistic flag for this doctype; -1 is
                    // passed unchanged as the second argument.
                    statisticService.AddIgnoringField(newField.Id, -1, doctype.Id, newField.IgnoreForStatistic);
                    // AddFieldToDoctype is called for every active field of the doctype, not only
                    // the new one, all with the priority just computed.
                    foreach (var f in doctype.ActiveFields)
                    {
                        doctypeService.AddFieldToDoctype(f.Id, doctype.Id, priority);
                    }
                }
            }

            // The cache is reloaded at most once, and only when at least one doctype was changed.
            if (changed)
            {
                var fieldBehaviourService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                fieldBehaviourService.InitCache(true);
            }
        }

        /// <summary>
        /// Selects doctypes the same way as AddFieldToAllDoctypes and delegates; an empty selection
        /// makes the delegate throw.
        /// </summary>
        public static void RemoveFieldFromAllDoctypes(Field fieldToRemove, bool onlyUsedOnProfile)
        {
            if (fieldToRemove == null) throw new ArgumentNullException("fieldToRemove");
            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            var doctypes = GetDoctypes(doctypeService, onlyUsedOnProfile);
            RemoveFieldFromAllDoctypes(fieldToRemove, doctypeService, doctypes);
        }

        /// <summary>
        /// The presence check uses Id, while the removal uses the ActiveFields collection's own
        /// matching. Only that in-memory collection is changed here before the cache reload.
        /// </summary>
        public static void RemoveFieldFromAllDoctypes(Field fieldToRemove, IDoctypeService doctypeService, IEnumerable<Doctype> doctypes)
        {
            if (fieldToRemove == null) throw new ArgumentNullException("fieldToRemove");
            if (doctypes == null || !doctypes.Any()) throw new ArgumentNullException("doctypes");

            var changed = false;
            foreach (var doctype in doctypes)
            {
                if (doctype.ActiveFields.Any(x => x.Id == fieldToRemove.Id))
                {
                    changed = true;

                    doctype.ActiveFields.Remove(fieldToRemove);
                }
            }

            if (changed)
            {
                var fieldBehaviourService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();
                fieldBehaviourService.InitCache(true);
            }
        }

        /// <summary>
        /// Returns either all doctypes or the doctypes referenced by active profiles.
        /// </summary>
        private static List<Doctype> GetDoctypes(IDoctypeService doctypeService, bool onlyUsedOnProfile)
        {
            List<Doctype> doctypes;
            if (onlyUsedOnProfile)
            {
                var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                var profiles = profileService.GetAllActiveProfiles();
                doctypes = new List<Doctype>();
                foreach (var p in profiles)
                {
                    foreach (var id in p.DoctypeIds)
                    {
                        var doctype = doctypeService.GetDoctype(id);
                        // Profiles can share doctypes, so each doctype is added once, judged by
                        // Doctype equality in Contains.
                        if (!doctypes.Contains(doctype))
                        {
                            doctypes.Add(doctype);
                        }
                    }
                }
            }
            else
            {
                doctypes = doctypeService.GetDoctypes();
            }

            return doctypes;
        }
    }
}
