/*
 * Provides the building steps of a version update: plain and translated fields, database and
 * key/description value lists, default field types, line item tables, field flags, if-then lookup
 * tables, doctypes and profile settings. Almost every step first looks its object up by internal
 * name. It creates the object only when missing and saves only when something changed, so a repeat
 * run on an updated database leaves it as it is. Progress goes to the UI through a WriteLog
 * delegate. A field must be saved, with an Id above zero, before a value list is built for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation.Service;
using valreza.VersionUpdater.Helper;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Standard;
using valreza.VersionUpdater.VersionUpdates;
using Ninject;

namespace valreza.VersionUpdater
{
    /// <summary>
    /// The steps that Run (StandardBookingSettings.Run.cs) calls, and the field creation forms that the
    /// version steps call.
    /// </summary>
    public partial class StandardBookingSettings : StandardSettingsBase
    {
        #region Field creation used by the version steps

        /// <summary>
        /// Uses internalName also as the field name and passes null for the two optional values. It
        /// returns whatever CreateFieldHelper.GetOrCreateFieldByInternalName gives back.
        /// </summary>
        public static Field CreateField(IFieldService fieldService, FieldType fieldType, string internalName, string displayName, FieldValueType.Value fieldValueType)
        {
            return CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService, internalName, internalName, displayName, null, null, fieldValueType);
        }

        /// <summary>
        /// The display names come from the translation key, for every available language.
        /// </summary>
        public static Field CreateFieldWithTranslation(IFieldService fieldService, ITranslationService translationService, FieldType fieldType, string internalName,
            string translationKey, FieldValueType.Value fieldValueType, bool? ignoreInStatistic = null, string fieldName = null)
        {
            // Maps each available LCID to its translated name. Distinct matters because
            // ToDictionary throws on a repeated key. The key itself is passed as the third
            // argument of every Translate call.
            var translations = TranslationSession.Instance.Available_LCIDs.Distinct().ToDictionary(lcid => lcid, lcid => translationService.Translate(translationKey, lcid, translationKey));
            // fieldName falls back to internalName. The main display name is the translation for
            // LCID 1031. ignoreInStatistic is passed on as given, null included.
            return CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService, internalName, fieldName ?? internalName,
                translationService.Translate(translationKey, 1031, translationKey), null, ignoreInStatistic, fieldValueType, translations);
        }

        /// <summary>
        /// Creates the field when it is missing; its value list is then inserted or updated by
        /// insertOrUpdateValueLists.
        /// </summary>
        public static Field CreateFieldAndValueListIfNotExits(WriteLog writeInfoToUi, IServiceFactory serviceFactory, IFieldService fieldService, FieldType textType, string internalFieldName,
            string displayName, FieldValueType.Value fieldValueType, Func<Field, IServiceFactory, IFieldService, IValueList> insertOrUpdateValueLists)
        {
            // An existing field is taken as it is, with its type, value type and display name;
            // only a missing field is created. The value list step runs in both cases.
            var field = fieldService.GetFieldByInternalName(internalFieldName) ?? CreateField(fieldService, textType, internalFieldName, displayName, fieldValueType);
            return InsertOrUpdateValueList(writeInfoToUi, serviceFactory, fieldService, field, insertOrUpdateValueLists);
        }

        public static Field CreateFieldAndValueListIfNotExitsWithTranslation(WriteLog writeInfoToUi, IServiceFactory serviceFactory, IFieldService fieldService, ITranslationService translationService,
            FieldType textType, string internalFieldName, string translationKey, FieldValueType.Value fieldValueType, Func<Field, IServiceFactory, IFieldService, IValueList> initValueList)
        {
            // Works like the method above, except that a missing field gets its display names from
            // translationKey in every available language.
            var field = fieldService.GetFieldByInternalName(internalFieldName) ?? CreateFieldWithTranslation(fieldService, translationService, textType, internalFieldName, translationKey, fieldValueType);
            return InsertOrUpdateValueList(writeInfoToUi, serviceFactory, fieldService, field, initValueList);
        }

        /// <summary>
        /// Runs the list step only when there is a field, so a null field is returned as it is. The
        /// IValueList that the step returns is not used.
        /// </summary>
        private static Field InsertOrUpdateValueList(WriteLog writeInfoToUi, IServiceFactory serviceFactory, IFieldService fieldService, Field field,
            Func<Field, IServiceFactory, IFieldService, IValueList> initValueList)
        {
            if (field != null)
            {
                // writeInfoToUi may be null here, unlike in the steps that call it directly.
                writeInfoToUi?.Invoke("Erstelle/Prüfe Werteliste: " + field.DisplayName);
                initValueList(field, serviceFactory, fieldService);
            }
            return field;
        }

        /// <summary>
        /// The line category list: one row per internal name of InternalNameLineCategoryMapper.
        /// The field keeps its value type.
        /// </summary>
        public static void InitLineCategoryField(IServiceFactory serviceFactory, IFieldService fieldService, IFieldTypeService fieldTypeService, Field lineCategoryField)
        {
            // Each internal name from InternalNameLineCategoryMapper becomes a row whose key and
            // description are both that name, valid for all clients. A key that exists already is
            // not added again. An unsaved field makes InitKeyDescriptionValueList throw
            // OperationCanceledException.
            InitKeyDescriptionValueList(lineCategoryField, serviceFactory, fieldService, fieldTypeService.GetFieldTypeByInternalName("Text"), InternalNameLineCategoryMapper.GetAllInternalNames());
        }

        #endregion

        #region Field types (the public two also run by the supervisor on its first profile load)

        /// <summary>
        /// Inserts only the default field types whose internal name is not yet in the database, and
        /// leaves existing types unchanged. writeInfoToUi is invoked without a null check, so it
        /// must be set.
        /// </summary>
        private void CretaeNewType(WriteLog writeInfoToUi)
        {
            var fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
            var existing = fieldTypeService.GetAllInternalNames();
            foreach (var fieldType in FieldTypeCreator.CreateDefaultFieldtypes().Where(x => !existing.Contains(x.InternalName)))
            {
                writeInfoToUi("Erstelle Feldtyp: " + fieldType.Name);
                fieldTypeService.InsertOrUpdateFieldtype(fieldType);
            }
        }

        public void SetDefaultFieldtypesIfEmpty()
        {
            var fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();
            // Acts only on a database with no field types at all. Once any type exists, nothing is
            // added here.
            if (fieldTypeService.GetFieldtypes().Any()) return;
            fieldTypeService.InsertOrUpdateAll(false, FieldTypeCreator.CreateDefaultFieldtypes());
        }

        /// <summary>
        /// Runs once per process (the supervisor calls it on its first profile load).
        /// </summary>
        public void RunCurrentUpdaterHotfixes()
        {
            // The flag is set before anything else, so any later call returns at once. At present
            // the step only writes a log line.
            if (_updaterHotfixesExecuted) return;
            _updaterHotfixesExecuted = true;
            _log.Info("RunCurrentUpdaterHotfixes: no hotfix for this version");
        }

        #endregion

        #region ERP table

        /// <summary>
        /// Moves the columns of all further types into the first one and drops the further types.
        /// </summary>
        private void MergeTableForERP(LineItemTable table, ILineItemService lineItemService)
        {
            var lineItemTypeService = Kernel.Instance.Get<ILineItemTypeService>();
            // Fields must be loaded for every type first, because mainType.Fields is read below to
            // skip the columns it already has.
            table.Types.ForEach(lineItemTypeService.LoadFields);
            // Throws InvalidOperationException when the table has no types.
            var mainType = table.Types.First();
            // The ToList copies are needed because the loop removes entries from table.Types and
            // adds fields to mainType while it iterates. A field found in several types by Id is
            // taken once: if types 2 and 3 both hold field 7 and the main type does not, it is
            // added from type 2 and skipped at type 3.
            foreach (var type in table.Types.Skip(1).ToList())
            {
                foreach (var field in type.Fields.Values.Where(x => !mainType.Fields.ContainsKey(x.Id)).ToList())
                {
                    mainType.AddField(field);
                }
                table.Types.Remove(type);
            }
            // The merged type is saved before the table. Both saves are done before
            // RemoveNotConnectedLienItemTyps runs, so the table no longer lists the dropped types
            // at that point.
            lineItemTypeService.InsertOrUpdate(mainType);
            lineItemService.InsertOrUpdate(table);
            RemoveNotConnectedLienItemTyps(lineItemService);
        }

        private LineItemType CreateLineItemTypeERP(IServiceFactory serviceFactory, IFieldService fieldService, LineItemTable table)
        {
            // The type is only built here, not saved; the caller adds it to the table and saves
            // the table.
            var type = new LineItemType { Name = "Data", InternalName = "Data", InternalNameOfTable = table.InternalName, TableLineType = TableLineType.CommoditiesManagementDeliveredData };
            type.DisplayNameTranslationContainer.Init(table.DisplayName, false);
            AddMissingColumns(type, fieldService, false);
            return type;
        }

        /// <summary>
        /// The statistic compares the line items' TotalPrice with the NetTotal field; references that
        /// are set already stay.
        /// </summary>
        private void SetStatisticReferencesForLineItemTable(IServiceFactory serviceFactory, LineItemTable table, IFieldService fieldService)
        {
            var service = serviceFactory.Get<ITablesStatisticConfigurationService>();
            // A table without a statistic configuration gets a new one, with Id -1 and its TableId
            // set.
            var configuration = service.GetTablesStatisticConfiguration(table.Id, null, null) ?? new TablesStatisticConfiguration(-1) { TableId = table.Id };
            var sumField = fieldService.GetFieldByInternalName("NetTotal");
            var sumColumn = fieldService.GetFieldByInternalName("TotalPrice");
            // Leaves everything as it is when either reference field is missing or when both
            // references are set already.
            if (sumField == null || sumColumn == null || (configuration.ReferenceSumFieldId > 0 && configuration.ReferenceSumColumnId > 0)) return;
            // Only unset references (0 or less) are filled. With ReferenceSumFieldId 12 and
            // ReferenceSumColumnId 0, only the column gets the Id of TotalPrice.
            if (configuration.ReferenceSumFieldId <= 0) configuration.ReferenceSumFieldId = sumField.Id;
            if (configuration.ReferenceSumColumnId <= 0) configuration.ReferenceSumColumnId = sumColumn.Id;
            service.InsertOrUpdate(configuration);
        }

        /// <summary>
        /// The delivery note line items ("Lieferpositionen").
        /// </summary>
        private void CreateDeliveryTable(IServiceFactory serviceFactory)
        {
            var lineItemService = serviceFactory.Get<ILineItemService>();
            // A table with this internal name ends the step, so the table is created only once.
            if (lineItemService.GetTableByInternalName("Delivery note Line Items") != null) return;
            var table = new LineItemTable { InternalName = "Delivery note Line Items", FFSkriptName = "Delivery note Line Items" };
            table.DisplayNameTranslationContainer = new valreza.Translation.Domain.DisplayNameTranslationContainer("Lieferpositionen");
            table.TableName = table.DisplayName;
            // The table is saved before its type is built, and saved again once the type is in
            // table.Types.
            lineItemService.InsertOrUpdate(table);
            var type = CreateLineItemTypeERP(serviceFactory, serviceFactory.Get<IFieldService>(), table);
            // Replaces the TableLineType that CreateLineItemTypeERP sets.
            type.TableLineType = TableLineType.DeliveryNoteData;
            table.Types.Add(type);
            lineItemService.InsertOrUpdate(table);
        }

        #endregion

        #region Fields

        /// <summary>
        /// An entry's position gives the number in its display name: TaxRate2, at index 1, becomes
        /// "Steuersatz 2".
        /// </summary>
        private static readonly string[] TaxRateFields = { "TaxRate1", "TaxRate2", "TaxRate3" };

        private static void CreateTaxRateFields(IFieldService fieldService, bool databaseIsEmptyOrIsDeveloperDB, FieldType percentType)
        {
            for (var i = 0; i < TaxRateFields.Length; i++)
            {
                // A missing field is created. On an empty or developer database the helper is
                // called for every tax rate field, existing ones included.
                if (fieldService.GetFieldByInternalName(TaxRateFields[i]) == null || databaseIsEmptyOrIsDeveloperDB)
                {
                    CreateFieldHelper.GetOrCreateFieldByInternalName(percentType, fieldService, TaxRateFields[i], "Steuersatz " + (i + 1), false, true, FieldValueType.Value.Auto);
                }
            }
        }

        private static void AddTaxRateFieldsToAllDoctypes(IFieldService fieldService)
        {
            // Fields that do not exist are skipped.
            foreach (var field in TaxRateFields.Select(fieldService.GetFieldByInternalName).Where(x => x != null))
            {
                CreateFieldHelper.AddFieldToAllDoctypes(field, true);
            }
        }

        /// <summary>
        /// The comment and state fields of the approval workflow steps 1 to 3, beside the step
        /// users that Run creates; the approval lookup table reads all of them.
        /// </summary>
        private void CreateApprovalWorkflowFields(IServiceFactory serviceFactory, WriteLog writeInfoToUi)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var textType = serviceFactory.Get<IFieldTypeService>().GetFieldTypeByInternalName("Text");
            for (var step = 1; step <= 3; step++)
            {
                writeInfoToUi("Erstelle/Prüfe Felder: Workflowschritt " + step);
                // Each step gets a comment field with value type Value and a state field with
                // value type Auto; for step 2 these are WorkflowStep2Comment and
                // WorkflowStep2State.
                CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, $"WorkflowStep{step}Comment", $"Workflowschritt {step} Kommentar", true, true, FieldValueType.Value.Value);
                CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, $"WorkflowStep{step}State", $"Workflowschritt {step} Status", true, true, FieldValueType.Value.Auto);
            }
        }

        /// <summary>
        /// The address fields of sender and receiver; existing fields are kept as they are.
        /// </summary>
        private void CreateSenderAndReceiverFields(FieldType textType, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            var fields = new Dictionary<string, string>
            {
                { "SenderName", "Absender Name" }, { "SenderStreet", "Absender Strasse" }, { "SenderZip", "Absender Plz" }, { "SenderCity", "Absender Stadt" }, { "SenderCountry", "Absender Land" },
                { "ReceiverName", "Empfänger Name" }, { "ReceiverStreet", "Empfänger Strasse" }, { "ReceiverZip", "Empfänger Plz" }, { "ReceiverCity", "Empfänger Stadt" }, { "ReceiverCountry", "Empfänger Land" },
            };
            // The Where is evaluated for each entry, so only names without a field are created.
            // Each new field gets value type SingleValue.
            foreach (var field in fields.Where(x => fieldService.GetFieldByInternalName(x.Key) == null))
            {
                CreateField(fieldService, textType, field.Key, field.Value, FieldValueType.Value.SingleValue);
            }
        }

        private void PrepareSenderGroupField(IFieldService fieldService)
        {
            var textType = Kernel.Instance.Get<IFieldTypeService>().GetFieldTypeByInternalName("Text");
            // Ensures the SenderGroup text field, with value type Auto.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, "SenderGroup", "Absendergruppe", true, true, FieldValueType.Value.Auto);
        }

        /// <summary>
        /// The field's master data is global: it is listed in MASTERDATA_GLOBAL_FIELDS of the
        /// default profile, which Run saves at its end.
        /// </summary>
        private void SetDataIsGlobal(string internalName)
        {
            // The default is a single empty entry. A profile without the setting therefore yields
            // one empty entry, which is removed before the name is added, leaving just
            // internalName. A name that is listed already ends the step without any change.
            var fields = _defaultProfile.GetCustomSettingValues(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS, new string[] { "" }).ToList();
            if (fields.Contains(internalName)) return;
            fields.Remove("");
            fields.Add(internalName);
            _defaultProfile.SetCustomSettingValues(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS, fields);
        }

        /// <summary>
        /// These three wrappers name the flag for the log line and pass its getter and setter to
        /// SetFieldFlag.
        /// </summary>
        private void SetIsVirtualFields(IFieldService fieldService, bool isVirtual, WriteLog writeInfoToUi, params string[] internalNames)
        {
            SetFieldFlag(fieldService, writeInfoToUi, "IsVirtual", isVirtual, internalNames, x => x.IsVirtual, (x, v) => x.IsVirtual = v);
        }

        private void SetDoNotShowInTrainingFields(IFieldService fieldService, bool doNotShow, WriteLog writeInfoToUi, params string[] internalNames)
        {
            SetFieldFlag(fieldService, writeInfoToUi, "DoNotShowInTraining", doNotShow, internalNames, x => x.DoNotShowInTraining, (x, v) => x.DoNotShowInTraining = v);
        }

        private void SetIgnoreForStatistic(IFieldService fieldService, bool ignoreForStatistic, WriteLog writeInfoToUi, params string[] internalNames)
        {
            SetFieldFlag(fieldService, writeInfoToUi, "IgnoreForStatistic", ignoreForStatistic, internalNames, x => x.IgnoreForStatistic, (x, v) => x.IgnoreForStatistic = v);
        }

        private void SetGroupingFields(IFieldService fieldService, bool isUsed, GroupingAction groupingAction, WriteLog writeInfoToUi, params string[] internalNames)
        {
            // Only fields whose IsGroupingField or GroupingAction differs from the target are
            // logged, changed and saved. Both values are always set together.
            foreach (var field in internalNames.Select(fieldService.GetFieldByInternalName).Where(x => x != null && (x.IsGroupingField != isUsed || x.GroupingAction != groupingAction)))
            {
                writeInfoToUi($"{field.InternalName}: IsGroupingField = {isUsed}, GroupingAction = {groupingAction}");
                field.IsGroupingField = isUsed;
                field.GroupingAction = groupingAction;
                fieldService.Update(field);
            }
        }

        private static void SetFieldFlag(IFieldService fieldService, WriteLog writeInfoToUi, string flagName, bool value, string[] internalNames, Func<Field, bool> get, Action<Field, bool> set)
        {
            // Missing names are skipped, and fields that already hold the value are left alone, so
            // a repeat run logs and saves nothing. For names A and B where only B differs, only B
            // is updated.
            foreach (var field in internalNames.Select(fieldService.GetFieldByInternalName).Where(x => x != null && get(x) != value))
            {
                writeInfoToUi($"{field.InternalName}: {flagName} = {value}");
                set(field, value);
                fieldService.Update(field);
            }
        }

        /// <summary>
        /// The fields of the dark processing (automatic export) lookup table, as virtual (output)
        /// or as condition fields.
        /// </summary>
        private void SetIsDarkFields(IFieldService fieldService, bool isVirtualField, WriteLog writeInfoToUi, params string[] internalNames)
        {
            var lookupTableService = Kernel.Instance.Get<ILookupTableService>();
            var lookupTable = lookupTableService.GetLookupTable(InternalNameLookupTableMapper.DarkProcessing);
            // Does nothing when the dark processing lookup table does not exist.
            if (lookupTable == null) return;
            // isVirtualField chooses between the output list (VirtualFields) and the condition
            // list (Fields).
            var target = isVirtualField ? lookupTable.VirtualFields : lookupTable.Fields;
            var changed = false;
            foreach (var field in internalNames.Select(fieldService.GetFieldByInternalName).Where(x => x != null))
            {
                // The non-short-circuit |= tries every field and records whether any was added.
                // The table is then saved once at most, and only when it changed.
                changed |= AddLookupField(target, field);
            }
            if (changed)
            {
                writeInfoToUi("Aktualisiere Wenn-Dann-Regeln: " + lookupTable.Name);
                lookupTableService.UpdateLookupTable(lookupTable);
            }
        }

        #endregion

        #region Value lists

        private void InitAssignedUser(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            UpdateV_4_8_7.InitAssignedUser(fieldForValueList, serviceFactory, fieldService);
        }

        /// <summary>
        /// The sub doctype list; its default rows are only saved when saveValues is set.
        /// </summary>
        private void InitSubDoctype(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService, bool saveValues)
        {
            var textType = serviceFactory.Get<IFieldTypeService>().GetFieldTypeByInternalName("Text");
            // With saveValues false the key list is empty, so only the list and its columns are
            // ensured. The three default rows are added only when saveValues is set.
            InitKeyDescriptionValueList(fieldForValueList, serviceFactory, fieldService, textType,
                saveValues ? new[] { "Kostenrechnung", "Warenrechnung", "Speditionsrechnung" } : new string[0]);
        }

        private void InitExportSource(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            // An export source list with key and description columns and no rows.
            InitKeyDescriptionValueList(fieldForValueList, serviceFactory, fieldService, serviceFactory.Get<IFieldTypeService>().GetFieldTypeByInternalName("Text"), new string[0]);
        }

        /// <summary>
        /// The workflow users of steps 1 to 5 for each sender.
        /// </summary>
        private void InitUsersFromSender(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            // InitDatabaseValueList saves the list once. The five user columns are added after
            // that save, so the list is saved a second time.
            var list = InitDatabaseValueList(fieldForValueList, serviceFactory, fieldService, "Absender", "Absender2");
            AddWorkflowUserColumns(list, new[] { 1, 2, 3, 4, 5 });
            serviceFactory.Get<IValueListService>().InsertOrUpdate(list);
        }

        private void InitDeliveryNote(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            // In these database lists the first name after fieldService is the control column and
            // the rest are further columns. Here "Lieferscheinnummer" is the control column,
            // followed by "Absender", "Absender2" and "Bestellnummer".
            InitDatabaseValueList(fieldForValueList, serviceFactory, fieldService, "Lieferscheinnummer", "Absender", "Absender2", "Bestellnummer");
        }

        private void InitOrder(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            InitDatabaseValueList(fieldForValueList, serviceFactory, fieldService, "Bestellnummer", "Absender", "Absender2");
        }

        private void InitDeliveryPositions(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            InitDatabaseValueList(fieldForValueList, serviceFactory, fieldService, "Eindeutige Lieferpositionsnummer", "Lieferpositionsnummer", "Lieferscheinnummer", "Bestellnummer",
                "Bestellpositionsnummer", "Absender", "Artikelnummer", "Menge");
        }

        private void InitOrderPositions(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            InitDatabaseValueList(fieldForValueList, serviceFactory, fieldService, "Eindeutige Bestellpositionsnummer", "Bestellpositionsnummer", "Bestellnummer", "Absender",
                "Artikelnummer", "Menge", "Einzelpreis Netto", "Gesamtpreis Netto");
        }

        private void InitServiceCodeReference(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            InitDatabaseValueList(fieldForValueList, serviceFactory, fieldService, "Leistungscode", "Leistungsbeschreibung");
        }

        private void InitArticleReferenceData(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            InitDatabaseValueList(fieldForValueList, serviceFactory, fieldService, "Artikelnummer", "Absender", "Einzelpreis Netto");
        }

        private void CreateValueListInitCostObject(IServiceFactory serviceFactory, IFieldService fieldService, WriteLog writeInfoToUi)
        {
            CreateKeyDescriptionValueListField(serviceFactory, fieldService, writeInfoToUi, "CostObject", "Kostenträger");
        }

        private void CreateValueListCostCenter2(IServiceFactory serviceFactory, IFieldService fieldService, WriteLog writeInfoToUi)
        {
            CreateKeyDescriptionValueListField(serviceFactory, fieldService, writeInfoToUi, "CostCentre2", "Kostenstelle 2");
        }

        private void CreateValueListCostType(IServiceFactory serviceFactory, IFieldService fieldService, WriteLog writeInfoToUi)
        {
            CreateKeyDescriptionValueListField(serviceFactory, fieldService, writeInfoToUi, "CostType", "Kostenart");
        }

        /// <summary>
        /// Creates the text field with value type ValueList when it is missing, and gives it a
        /// key/description list with no rows. textType is captured, so the list's key column uses
        /// the same type.
        /// </summary>
        private static void CreateKeyDescriptionValueListField(IServiceFactory serviceFactory, IFieldService fieldService, WriteLog writeInfoToUi, string internalName, string displayName)
        {
            var textType = serviceFactory.Get<IFieldTypeService>().GetFieldTypeByInternalName("Text");
            CreateFieldAndValueListIfNotExits(writeInfoToUi, serviceFactory, fieldService, textType, internalName, displayName, FieldValueType.Value.ValueList,
                (field, factory, service) => InitKeyDescriptionValueList(field, factory, service, textType, new string[0]));
        }

        /// <summary>
        /// Adds the columns "Workflowschritt N Benutzer" of the given steps to the first list found
        /// under one of the names.
        /// </summary>
        private void AddWorkflowUser(IValueListService valueListService, int[] levels, string[] valueListNames)
        {
            AddColumnsToValueList(valueListService, valueListNames, list => AddWorkflowUserColumns(list, levels));
        }

        /// <summary>
        /// Adds the columns "Benutzerdefiniert N" to the first list found under one of the names.
        /// </summary>
        private void AddUserDefinedFields(IValueListService valueListService, int[] levels, string[] valueListNames)
        {
            AddColumnsToValueList(valueListService, valueListNames, list =>
            {
                foreach (var level in levels)
                {
                    // User-defined columns are text, used for recognition and exported. The
                    // workflow user columns below are numbers and are not exported.
                    ValueListHelper.AddOrUpdateValueListColumn(list, "Benutzerdefiniert " + level, "Benutzerdefiniert " + level, controlColumn: false, useForRecognition: true,
                        exportColumn: true, type: ValueListColumnType.Text, length: 0);
                }
            });
        }

        private static void AddColumnsToValueList(IValueListService valueListService, string[] valueListNames, Action<IValueList> addColumns)
        {
            // Names are tried in order, and because Select is lazy the lookups stop at the first
            // list found. When no name gives a list, nothing is changed or saved.
            var list = valueListNames.Select(name => valueListService.GetValueListByName(name, true)).FirstOrDefault(x => x != null);
            if (list == null) return;
            addColumns(list);
            valueListService.Update(list);
        }

        private static void AddWorkflowUserColumns(IValueList list, IEnumerable<int> levels)
        {
            foreach (var level in levels)
            {
                // One number column per level: levels 1 and 2 give "Workflowschritt 1 Benutzer"
                // and "Workflowschritt 2 Benutzer".
                ValueListHelper.AddOrUpdateValueListColumn(list, $"Workflowschritt {level} Benutzer", $"Workflowschritt {level} Benutzer", controlColumn: false, useForRecognition: true,
                    exportColumn: false, type: ValueListColumnType.Number, length: 0);
            }
        }

        /// <summary>
        /// A database list as the job number lists have it: integer key, the control column, the
        /// further columns, "Aktiv" and the company organisational levels 2 to 5. The field keeps
        /// its value type.
        /// </summary>
        private static ValueList InitDatabaseValueList(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService, string controlColumn, params string[] columns)
        {
            // An unsaved field (Id 0 or less) stops the update with OperationCanceledException.
            // Its message says that the field must be saved first.
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            var valueListService = serviceFactory.Get<IValueListService>();
            var list = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, valueListService, ValueListType.Value.Database, false);
            DefaultFieldAndValuelistCreationHelper.UpdateOldOrganizationalFields(list);
            // The column order is: integer Key, not used for recognition or export; the control
            // column; the further columns; "Aktiv", which is not exported; and finally the
            // organisational levels 2 to 5.
            ValueListHelper.AddOrUpdateValueListColumn(list, "Key", "Schlüssel", false, false, false, ValueListColumnType.Integer, 0);
            ValueListHelper.AddOrUpdateValueListColumn(list, controlColumn, controlColumn, controlColumn: true, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            foreach (var column in columns)
            {
                ValueListHelper.AddOrUpdateValueListColumn(list, column, column, controlColumn: false, useForRecognition: true, exportColumn: true, type: ValueListColumnType.Text, length: 0);
            }
            ValueListHelper.AddOrUpdateValueListColumn(list, "Aktiv", "Aktiv", controlColumn: false, useForRecognition: true, exportColumn: false, type: ValueListColumnType.Text, length: 0);
            for (var level = 2; level <= 5; level++)
            {
                DefaultFieldAndValuelistCreationHelper.AddCompanyOrganizationvalreZa(list, level);
            }
            // The field accepts values that are not in the list.
            list.AllowNonListValues = true;
            // The field ends up with exactly this one list; any other list it had is dropped from
            // it.
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(list);
            // The list is saved before the field that holds it is updated.
            valueListService.InsertOrUpdate(list);
            fieldService.Update(fieldForValueList);
            return list;
        }

        /// <summary>
        /// A list with key and description; each key is added once as a row for all clients.
        /// </summary>
        private static ValueList InitKeyDescriptionValueList(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService, FieldType textType, IEnumerable<string> keys)
        {
            if (fieldForValueList.Id <= 0)
                throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
            var valueListService = serviceFactory.Get<IValueListService>();
            var list = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, valueListService, ValueListType.Value.ListWithDescription, false);
            // Unlike in the database list, columns here are added only when missing, so existing
            // Key and Description columns keep their settings.
            ValueListHelper.AddValueListColumnIfNotExists(list, "Key", "Schlüssel", false, true, false, ValueListColumnType.Key, textType.Id, false, false);
            ValueListHelper.AddValueListColumnIfNotExists(list, "Description", "Bezeichnung", true, true, true, ValueListColumnType.Description, 0, false, false);
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(list);
            valueListService.InsertOrUpdate(list);
            fieldService.Update(fieldForValueList);

            // The list is read back by Id after the save, and the Key and Description column
            // positions are taken from that stored copy.
            list = (ValueList)valueListService.GetValueList(list.Id);
            var keyIndex = list.GetColumnIndex(ValueListColumnType.Key);
            var descriptionIndex = list.GetColumnIndex(ValueListColumnType.Description);
            foreach (var key in keys)
            {
                // Each key becomes a row whose key and description are the key itself, for
                // Client.NonClientId, and a key that is present already is not added again. For
                // example, "Kostenrechnung" gives the row Kostenrechnung / Kostenrechnung.
                ValueListHelper.AddRowIfNotExists(list, keyIndex, ValueListHelper.CreateValueListRow(keyIndex, key, descriptionIndex, key, Client.NonClientId));
            }
            // A second save stores the rows added after the reload.
            valueListService.InsertOrUpdate(list);
            return list;
        }

        /// <summary>
        /// Value list columns that link to a field by its internal name: the linked field must
        /// exist, else the link is reported.
        /// </summary>
        private void UpdateValueListColumnMapping(WriteLog writeInfoToUi)
        {
            var fieldService = Kernel.Instance.Get<IFieldService>();
            // Collects, across all value-list fields, every column of their lists that links to a
            // field by internal name.
            var columns = fieldService.GetFields().Where(x => x.IsValueList).SelectMany(x => x.ValueLists)
                .SelectMany(x => x.ValueListDescription.ValueListColumnDescriptions.Select(column => new { List = x, Column = column }))
                .Where(x => !string.IsNullOrEmpty(x.Column.LinkedInternalNameOfField));
            // Only reports: each link to a field that does not exist gets a log line, and nothing
            // is changed.
            foreach (var link in columns.Where(x => fieldService.GetFieldByInternalName(x.Column.LinkedInternalNameOfField) == null))
            {
                writeInfoToUi($"Werteliste {link.List.InternalName}: Spalte {link.Column.ColumnName} verweist auf das fehlende Feld {link.Column.LinkedInternalNameOfField}");
            }
        }

        #endregion

        #region Lookup tables

        /// <summary>
        /// The condition fields that every standard lookup table gets, in addition to the doctype
        /// fields of the profile.
        /// </summary>
        private static readonly string[] StandardLookupFields = { "ExternalClientNumber", "SupplierRefId", "FullTextPage1", "FullText", "UserDefined1" };

        private void CreateOrUpdateUserAssignmentLookupTable(IServiceFactory serviceFactory, IFieldService fieldService, Profile profile)
        {
            UpdateV_4_8_7.CreateOrUpdateUserAssignmentLookupTable(serviceFactory, fieldService, profile);
        }

        private void CreateOrUpdateExportLookupTable(IServiceFactory serviceFactory, IFieldService fieldService)
        {
            var lookupTableService = serviceFactory.Get<ILookupTableService>();
            // GetOrCreateLookupTable ensures the table exists, and CheckExportLookupTable then
            // works on it.
            CheckExportLookupTable(GetOrCreateLookupTable(lookupTableService, InternalNameLookupTableMapper.Export, "Export"), fieldService, lookupTableService);
        }

        private void CreateOrUpdateFactualCheckLookupTable(IServiceFactory serviceFactory, IFieldService fieldService)
        {
            CreateOrUpdateLookupTable(serviceFactory, fieldService, InternalNameLookupTableMapper.FactualCheck, "Sachliche Prüfung", "FactualCheckStatus", "FactualCheckText");
        }

        private void CreateOrUpdateReceiverLookupTable(IServiceFactory serviceFactory, IFieldService fieldService)
        {
            CreateOrUpdateLookupTable(serviceFactory, fieldService, InternalNameLookupTableMapper.Receiver, "Empfänger");
        }

        private void CreateOrUpdateDoctypeLookupTable(IServiceFactory serviceFactory, IFieldService fieldService)
        {
            CreateOrUpdateLookupTable(serviceFactory, fieldService, InternalNameLookupTableMapper.Doctype, "Dokumenttyp");
        }

        private void CreateOrUpdateTableAndLineCategoriesLookupTable(IServiceFactory serviceFactory, IFieldService fieldService)
        {
            CreateOrUpdateLookupTable(serviceFactory, fieldService, InternalNameLookupTableMapper.TableAndLineCategories, "Zeilenkategorie", "LineCategory");
        }

        private void CreateOrUpdateProjectSpecificLookupTable(IServiceFactory serviceFactory, IFieldService fieldService)
        {
            CreateOrUpdateLookupTable(serviceFactory, fieldService, InternalNameLookupTableMapper.ProjectSpecific1, "Projektspezifisch");
        }

        /// <summary>
        /// The lookup table with the standard condition fields and the profile's doctype fields,
        /// and the given output fields.
        /// </summary>
        private void CreateOrUpdateLookupTable(IServiceFactory serviceFactory, IFieldService fieldService, string internalName, string name, params string[] outputFields)
        {
            var lookupTableService = serviceFactory.Get<ILookupTableService>();
            var lookupTable = GetOrCreateLookupTable(lookupTableService, internalName, name);
            var changed = false;
            // Null entries from either source are dropped after the concatenation, so a missing
            // field does not stop the step.
            foreach (var field in StandardLookupFields.Select(fieldService.GetFieldByInternalName).Concat(GetDoctypeFieldsForProfile(fieldService)).Where(x => x != null))
            {
                changed |= AddLookupField(lookupTable.Fields, field);
            }
            // Output fields go to VirtualFields. A repeat run with the same fields adds nothing
            // and saves nothing.
            foreach (var field in outputFields.Select(fieldService.GetFieldByInternalName).Where(x => x != null))
            {
                changed |= AddLookupField(lookupTable.VirtualFields, field);
            }
            if (changed)
            {
                lookupTableService.UpdateLookupTable(lookupTable);
            }
        }

        /// <summary>
        /// A new table starts active only on an empty database, as the approval and accounting
        /// tables do.
        /// </summary>
        private static LookupTable GetOrCreateLookupTable(ILookupTableService lookupTableService, string internalName, string name)
        {
            // Tables are matched by internal name. An existing table is returned untouched,
            // whatever its name, activity or priority.
            var lookupTable = lookupTableService.GetLookupTables().FirstOrDefault(x => x.InternalName == internalName);
            if (lookupTable != null) return lookupTable;
            // A new table gets priority 5 and the Default execution area, and it is inserted
            // before it is returned.
            lookupTable = new LookupTable { IsActive = UpdaterSession.Instance.IsDatabaseEmpty, InternalName = internalName, Name = name, Prio = 5 };
            lookupTable.ExecutionAreas.Add(ExecutionArea.Default);
            lookupTable.DisplayNameTranslationContainer.Init(name, false);
            lookupTableService.InsertLookupTable(lookupTable);
            return lookupTable;
        }

        private static bool AddLookupField(List<FieldForLookup> fields, Field field)
        {
            // Fields are compared by Id. The result is true only when the field was added, and
            // callers OR it into their changed flag.
            if (fields.Any(x => x.Id == field.Id)) return false;
            fields.Add(FieldForLookup.Convert(field, ""));
            return true;
        }

        /// <summary>
        /// Points the rule conditions on the field oldInternalName at the field newInternalName.
        /// </summary>
        private void ChangeLookupCondition(IFieldService fieldService, string oldInternalName, string newInternalName, WriteLog writeInfoToUi)
        {
            var oldField = fieldService.GetFieldByInternalName(oldInternalName);
            var newField = fieldService.GetFieldByInternalName(newInternalName);
            // Both fields must exist; otherwise nothing changes.
            if (oldField == null || newField == null) return;
            var lookupRuleService = Kernel.Instance.Get<ILookupRuleService>();
            // Only rules with a condition on the old field are touched. All of a rule's matching
            // conditions are moved first, then the rule is saved once.
            foreach (var rule in lookupRuleService.GetAllRules().Where(x => x.RuleConditions.Any(c => c.FieldId == oldField.Id)))
            {
                foreach (var condition in rule.RuleConditions.Where(x => x.FieldId == oldField.Id))
                {
                    condition.FieldId = newField.Id;
                }
                writeInfoToUi($"Regel {rule.Name}: Bedingung {oldInternalName} -> {newInternalName}");
                lookupRuleService.UpdateRule(rule);
            }
        }

        #endregion

        #region Doctypes and profile settings

        private void PrepareForAvis(IServiceFactory serviceFactory)
        {
            PrepareDoctype(serviceFactory, "Zahlungsavis", StandardDoctype.RemittanceAdvice);
        }

        private void PrepareForDebitAvis(IServiceFactory serviceFactory)
        {
            PrepareDoctype(serviceFactory, "Lastschriftavis", StandardDoctype.DirectDebitAdvice);
        }

        private void PrepareForConfirmationOfOrder(IServiceFactory serviceFactory)
        {
            PrepareDoctype(serviceFactory, "Auftragsbestätigung", StandardDoctype.ConfirmationOfOrder);
        }

        /// <summary>
        /// Creates the doctype once, as PrepareForRequestForPayment does, and links its standard
        /// fields on every run.
        /// </summary>
        private static void PrepareDoctype(IServiceFactory serviceFactory, string name, StandardDoctype standardDoctype)
        {
            // The doctype is looked up by name. Only a missing one is created, inserted and given
            // its doctype field.
            var doctypeService = serviceFactory.Get<IDoctypeService>();
            var doctype = doctypeService.TryGetDoctypeByName(name);
            if (doctype == null)
            {
                doctype = new Doctype { Name = name, InternalName = name, StandardDoctype = standardDoctype };
                doctype.DisplayNameTranslationContainer.Init(name);
                doctypeService.Insert(doctype);
                doctypeService.CreateDoctypeFieldForDoctype(doctype);
            }
            var fieldService = serviceFactory.Get<IFieldService>();
            // These five standard fields are linked on every run, and missing fields are skipped.
            foreach (var field in new[] { "Barcode", "ExternalClientNumber", "SupplierRefId", "InvoiceNumber", "InvoiceDate" }.Select(fieldService.GetFieldByInternalName).Where(x => x != null))
            {
                doctypeService.AddFieldToDoctype(field.Id, doctype.Id);
            }
        }

        /// <summary>
        /// FibuNet exports every export configuration, as the upgrade branch of Run sets it too.
        /// </summary>
        private void SetFibuNetSettings(Profile profile, IFieldService fieldService)
        {
            // Sets the CSV export setting for name parts not to export to "AllExportConfigsActive"
            // on the given profile object.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, "AllExportConfigsActive");
        }

        private void SetBecauseSoftwareSettings(Profile profile)
        {
            // This profile gets no settings of its own; only a log line with its display name is
            // written.
            _log.Info("Profil '" + profile.DisplayName + "': keine eigenen Standardeinstellungen");
        }

        #endregion

        /// <summary>
        /// Writes a line to the given log and to the class log.
        /// </summary>
        private static void dx(string text, ref Action<string> writeLog)
        {
            // Writes to the class log always, and to writeLog only when it is set.
            _log.Info(text);
            writeLog?.Invoke(text);
        }
    }
}
