/*
 * Holds version-update steps for booking settings. They mark fields to be ignored in statistics,
 * swap SupplierRefId for PersonalAccount in lookup tables and automatic export rules, and add the
 * DebitAndCreditSign column to invoice line item types. They also create activity-related
 * value-list fields and set up a "Mahnung" doctype. Most steps look up fields by internal name
 * through IFieldService, change the returned objects in memory and persist them with explicit
 * Update or Insert calls. Services come either from the passed IServiceFactory or from
 * Kernel.Instance. The steps share the class-level _log, _defaultProfile and _writeInfoToUi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.FieldDefinitions;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Standard;
using valreza.VersionUpdater.VersionUpdates;
using Ninject;

namespace valreza.VersionUpdater
{
    public partial class StandardBookingSettings : StandardSettingsBase
    {
        #region Analyse

        /// <summary>
        /// Setzt alle Felder, die NICHT konfigurierbar sind auf
        /// IgnoreForStatistic = True
        /// </summary>
        private static void SetAllNotConfigurableFieldsToIgnoreInStatistic(IFieldService fieldService)
        {
            var allFields = fieldService.GetFields();

            foreach (Field field in allFields)
            {
                // Fields already flagged are skipped before the definition lookup, so a repeated
                // run issues no Update for them.
                if (field.IgnoreForStatistic) continue;

                var fieldDefinition = FieldDefinitionHelper.GetFieldDefinition(field.InternalName);
                // Without a registered definition the field's configurability cannot be decided,
                // so it is only warned about and left unchanged.
                if (fieldDefinition == null)
                {
                    _log.Warn("No FieldDefinition for field '" + field.InternalName + "' found.");
                    continue;
                }
                // Only fields whose definition says they are not configurable get past this point;
                // configurable fields keep counting for statistics.
                if (fieldDefinition.Configurable) continue;

                _log.Info("Set IgnoreForStatistic = True for field '" + field.InternalName + "'.");

                // Each changed field is persisted on its own, one Update call per field.
                field.IgnoreForStatistic = true;
                fieldService.Update(field);
            }
        }

        /// <summary>
        /// Setzt die Felder Absender/Sender und Absendergruppe/SenderGroup auf "won't be evaluated".
        /// </summary>
        private static void RemoveSenderAndSenderGroupFromStatistic(IFieldService fieldService)
        {
            var senderField = fieldService.GetFieldByInternalName("SupplierRefId");
            // The flag is written and saved only when it is still false, so a field already
            // excluded causes no extra update.
            if (senderField.IgnoreForStatistic == false)
            {
                senderField.IgnoreForStatistic = true;
                fieldService.Update(senderField);
            }

            var senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");
            if (senderGroupField.IgnoreForStatistic == false)
            {
                senderGroupField.IgnoreForStatistic = true;
                fieldService.Update(senderGroupField);
            }

            // Besides the per-field flag, each field id is also registered with the statistic
            // service. These two calls run on every invocation, whether or not the flags changed
            // above.
            var statisticStrategyService = Kernel.Instance.Get<IStatisticService>();
            statisticStrategyService.AddIgnoringFieldWithoutStatistic(senderField.Id);
            statisticStrategyService.AddIgnoringFieldWithoutStatistic(senderGroupField.Id);
        }

        #endregion


        #region Artikeltablle

        private void RemoveNotConnectedLienItemTyps(ILineItemService lineItemService)
        {
            try
            {
                // Any exception from the removal is logged and swallowed, so the version update
                // continues with its later steps.
                lineItemService.RemoveNotConnectedLienItemTyps();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #endregion

        #region PersonalAccount

        /// <summary>
        /// Replaces every SupplierRefId entry in each lookup table's Fields and VirtualFields with
        /// a single new entry built from the PersonalAccount field. For each table that changed, it
        /// then updates the rule names for the default profile and saves the table; tables without
        /// such entries are left untouched.
        /// </summary>
        private void ExchangeSenderWithPersonalAccountInLookupTables(IServiceFactory serviceFactory, IFieldService fieldService,
            WriteLog writeInfoToUi)
        {
            // Without a PersonalAccount field there is nothing to swap to, so the whole step ends
            // here.
            var personalAccountField = fieldService.GetFieldByInternalName("PersonalAccount");
            if (personalAccountField == null)
            {
                _log.Debug("Field PersonalAccount was not found");
                return;
            }

            var lookupTableService = serviceFactory.Get<ILookupTableService>();
            lookupTableService.InitCache(false);
            var lookupTables = lookupTableService.GetLookupTables();

            // One list is reused for both collections of every table. It is cleared after each
            // replacement, so matches from one collection never carry over into the next.
            List<FieldForLookup> outputFields = new List<FieldForLookup>();

            foreach (var lookupTable in lookupTables)
            {
                var lookupTableChanged = false;

                // Matches are collected first and removed in a second pass, because removing from
                // lookupTable.Fields while enumerating it would break the enumeration.
                foreach (var field in lookupTable.Fields)
                {
                    if (field.InternalNameOfField.Equals("SupplierRefId"))
                        outputFields.Add(field);
                }

                // Example: a table with two SupplierRefId entries loses both and gains one
                // PersonalAccount entry, so its Fields count drops by one.
                if (outputFields.Count > 0)
                {
                    outputFields.ForEach(field =>
                        lookupTable.Fields.Remove(field));

                    var fieldToAdd = new FieldForLookup();
                    FieldForLookup.UpdateWithFieldData(fieldToAdd, personalAccountField);

                    lookupTable.Fields.Add(fieldToAdd);
                    outputFields.Clear();
                    lookupTableChanged = true;
                }

                // Virtual fields get the same treatment independently, so a table can be changed
                // in either collection or in both.
                foreach (var field in lookupTable.VirtualFields)
                {
                    if (field.InternalNameOfField.Equals("SupplierRefId"))
                        outputFields.Add(field);
                }

                if (outputFields.Count > 0)
                {
                    outputFields.ForEach(field =>
                        lookupTable.VirtualFields.Remove(field));

                    var fieldToAdd = new FieldForLookup();
                    FieldForLookup.UpdateWithFieldData(fieldToAdd, personalAccountField);

                    lookupTable.VirtualFields.Add(fieldToAdd);
                    outputFields.Clear();
                    lookupTableChanged = true;
                }

                // Only tables that changed reach the rule-name update and the save.
                if (!lookupTableChanged) continue;

                // update Ruls + Ruleset
                Kernel.Instance.Get<ILookupRuleService>().UpdateRuleNames(lookupTable, _defaultProfile.Id);

                // update LookupTable
                lookupTableService.UpdateLookupTable(lookupTable);
            }
        }

        /// <summary>
        /// Points automatic export rules from SupplierRefId to PersonalAccount. Each condition
        /// whose Settings text equals the SupplierRefId field id is rewritten to the
        /// PersonalAccount id. PersonalAccount is marked UseForCustomSettings once any rule has
        /// changed, and any exception is logged and swallowed.
        /// </summary>
        private void ExchangeSenderWithPersonalAccountInAutomaticExportRulesAndActivatePersonalAccountForRules(IFieldService fieldService,
            WriteLog writeInfoToUi)
        {
            try
            {
                var personalAccountField = fieldService.GetFieldByInternalName("PersonalAccount");
                if (personalAccountField == null)
                {
                    _log.Debug("Field PersonalAccount was not found");
                    return;
                }

                // Settings are read through ICustomSettingService but written back through
                // ICIService.
                var customSettingService = Kernel.Instance.Get<ICIService>();
                var _customSettingService = Kernel.Instance.Get<ICustomSettingService>();
                var settings = _customSettingService.GetCustomSettings();

                Field supplierRefIdField = fieldService.GetFieldByInternalName("SupplierRefId");

                foreach (var customSetting in settings)
                {
                    var settingHasChanged = false;

                    // The match is on the id's string form. Example: if SupplierRefId has id 17
                    // and PersonalAccount id 42, a condition with Settings "17" becomes "42". The
                    // filter is lazy and runs during the loop below; changing Settings alters the
                    // items, not the collection.
                    var conditionsWithSenderValue = customSetting.Conditions.Where(condition =>
                        condition.Settings.Equals(supplierRefIdField.Id.ToString()));

                    foreach (var customSettingCondition in conditionsWithSenderValue)
                    {
                        // Reports one UI message per rewritten condition, naming the rule id and
                        // both fields' display names.
                        writeInfoToUi($"Aktualisiere Regel #{customSetting.Id} " +
                                      $"für den automatischen Export von Feld {supplierRefIdField.DisplayName} auf {personalAccountField.DisplayName}");
                        customSettingCondition.Settings = personalAccountField.Id.ToString();
                        settingHasChanged = true;
                    }

                    if (!settingHasChanged) continue;

                    // Each changed setting is saved once, after all its matching conditions have
                    // been rewritten.
                    customSettingService.UpdateCustomSetting(customSetting);

                    // The field is updated only for the first changed rule; after that the
                    // in-memory flag is true and later rules skip this block.
                    if (personalAccountField.UseForCustomSettings) continue;

                    personalAccountField.UseForCustomSettings = true;
                    fieldService.Update(personalAccountField);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
        #endregion

        #region Soll-Haben-Feld

        /// <summary>
        /// Adds the DebitAndCreditSign field as a column to each "Data" line item type of the
        /// "Invoice Line Items" table that lacks it. The seven standard columns are added first if
        /// missing. A type is saved only if it changed and has at least four columns. If the field
        /// itself does not exist, the method does nothing.
        /// </summary>
        private void CheckSollHabenField (
            IServiceFactory serviceFactory,
            IFieldService fieldService,
            ILineItemService lineItemService,
            FieldType textType,
            WriteLog writeInfoToUi)
        {
            var debitAndCreditSignField = fieldService.GetFieldByInternalName("DebitAndCreditSign");

            if (debitAndCreditSignField != null)
            {
                try
                {
                    // suche Artikeltabelle 
                    var itemTable = lineItemService.GetTableByInternalName("Invoice Line Items");
                    if (itemTable != null)
                    {
                        var itemTypeService = Kernel.Instance.Get<ILineItemTypeService>();

                        // nur die Zeile 'Data'
                        var itemTypes = itemTypeService.GetLineItemTypes(itemTable.Id)
                            .Where(x => x.InternalName == "Data").ToArray();

                        foreach (var itemType in itemTypes)
                        {
                            bool boChanged = false;

                            // Columns are loaded before the checks, since both the membership test
                            // and the column count read itemType.Fields.
                            itemTypeService.LoadFields(itemType);

                            // Only types lacking the sign column are processed; types that already
                            // have it are not checked for the standard columns.
                            if (itemType.Fields.Any(x => x.Value.Id == debitAndCreditSignField.Id) == false)
                            {
                                // A type with no columns at all is logged and skipped rather than
                                // filled with the standard set.
                                if (!itemType.Fields.Any())
                                {
                                    _log.Error(
                                        $"Keine Spalten auf {itemType.DisplayName} / {itemType.InternalName} konfiguriert.");
                                    continue;
                                }

                                // If one of the standard fields is missing, this throws
                                // OperationCanceledException. The catch below logs it, which ends
                                // the loop for all remaining types.
                                boChanged = AddMissingColumns(itemType, fieldService, boChanged);

                                // The standard column list does not include DebitAndCreditSign, so
                                // it is added here on its own.
                                if (itemType.Fields.Any(x => x.Value.Id == debitAndCreditSignField.Id) == false)
                                {
                                    itemType.AddField(debitAndCreditSignField);
                                    boChanged = true;
                                }

                                // With fewer than four columns the type is logged and not saved,
                                // even if columns were added in memory.
                                if (itemType.Fields.Count < 4)
                                {
                                    _log.Error($"Nur {itemType.Fields.Count} Spalten auf {itemType.DisplayName} / {itemType.InternalName} konfiguriert.");
                                }
                                else if (boChanged)
                                {
                                    // The type is persisted only when at least one column was
                                    // added.
                                    itemTypeService.Update(itemType);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }
        #endregion

        #region CheckActivityList

        private static void CheckActivityList()
        {
            var _ti = Kernel.Instance.Get<IValueListService>();
            // The value-list cache is reinitialised before the list is looked up by name.
            _ti.InitCache(true);
            var activity = _ti.GetValueListByName("ActivityNumber_ValueList", true);
        }
        #endregion

        #region RunAndMeasure

        private void RunAndMeasure(Action action, string context)
        {
            // The helper times the action under the given context and forwards each message it
            // produces to _writeInfoToUi.
            SimpleAutoStopwatchWithAction.Measure(action, context, delegate(string message) { _writeInfoToUi(message); });
        }
        #endregion

        /// <summary>
        /// Fügt die fehlenden Spalten in das LineItemType hinzu.
        /// </summary>
        /// <returns>true wenn mindestens eine neue Spalte hinzugefügt wurde, false wenn es keine Änderung gab.</returns>
        private bool AddMissingColumns(LineItemType lineItemType, IFieldService fieldService, bool anyChanges)
        {
            // These are the standard invoice line item columns, checked in this order. The
            // incoming anyChanges passes through, so a true from the caller stays true.
            anyChanges = AddMissingColumns(
                lineItemType,
                fieldService,
                anyChanges,
                "PositionNumber",
                "ArticleNo",
                "Description",
                "Quantity",
                "TotalPrice",
                "TaxRate",
                "TotalPriceGross");

            return anyChanges;
        }

        /// <summary>
        /// Returns true if the caller's flag was already true or any named column was added.
        /// Example: with anyChanges false and names A and B, where A exists and B does not, the
        /// result is true.
        /// </summary>
        private bool AddMissingColumns(
            LineItemType lineItemType,
            IFieldService fieldService,
            bool anyChanges,
            params string[] internalNameOfFields)
        {
            foreach (var internalName in internalNameOfFields)
            {
                if (AddColumnIfNotExists(lineItemType, internalName, fieldService))
                    anyChanges = true;
            }

            return anyChanges;
        }

        private bool AddColumnIfNotExists(LineItemType lineItemType, string
            internalNameOfField, IFieldService fieldService)
        {
            // The precondition is checked before any lookup, so a null type fails with
            // ArgumentNullException.
            if (lineItemType == null) throw new ArgumentNullException("lineItemType");
            var fieldToAdd = fieldService.GetFieldByInternalName(internalNameOfField);
            // A missing field aborts the run with OperationCanceledException instead of silently
            // skipping the column.
            if (fieldToAdd == null) throw new OperationCanceledException($"Field {internalNameOfField} is missing");
            // Presence is checked by field id as the key, so a field already in the type is never
            // added twice.
            if (!lineItemType.Fields.ContainsKey(fieldToAdd.Id))
            {
                lineItemType.AddField(fieldToAdd);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ensures the ActivityNumber field exists as a value-list field and builds its value list
        /// through InitAktivitaeten. An existing field of another value type is only reported, not
        /// converted.
        /// </summary>
        private void CreateActivityNumberField(IFieldService fieldService, bool databaseIsEmptyOrIsDeveloperDB, FieldType fieldType,
            IServiceFactory serviceFactory, WriteLog writeLog)
        {
            var fieldActivityNumber = fieldService.GetFieldByInternalName("ActivityNumber");
            var displayNameActivityNumber = "Aktivitätsnummer";
            // The creation call also runs when the database is empty or a developer database, even
            // if the field already exists.
            if (fieldActivityNumber == null || databaseIsEmptyOrIsDeveloperDB)
            {
                writeLog("Erstelle Feld: " + displayNameActivityNumber);
                fieldActivityNumber = CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService,
                    "ActivityNumber", displayNameActivityNumber, false, true, FieldValueType.Value.ValueList);
            }

            // The value list is initialised only for value-list fields; any other type just
            // produces a UI message.
            if (fieldActivityNumber.ValueType.ValueType != FieldValueType.Value.ValueList)
            {
                writeLog(string.Format("'{0}' ist kein WertelistenFeld !!", displayNameActivityNumber));
            }
            else
            {
                writeLog("Erstelle/Prüfe Werteliste: " + displayNameActivityNumber);
                
                InitAktivitaeten(fieldActivityNumber, 
                    serviceFactory, 
                    fieldService, 
                    writeLog);
            }
        }

        /// <summary>
        /// In TBAF-3504 wurde das Feld 'Zeilenkategorie' (LineCategory) eingeführt.
        /// Erstelle das Feld beim BookingSetting-Import, da nur beim Import von
        /// Days relevante Werte gefüllt werden.
        /// </summary>
        private static void CreateAndInitLineCategoryField(
            IServiceFactory    serviceFactory,
            IFieldService      fieldService,
            FieldType          fieldTypeText,
            IFieldTypeService  fieldTypeService)
        {
            // The field is set up only when it is missing; an existing LineCategory field is left
            // untouched.
            var lineCategoryField = fieldService.GetFieldByInternalName("LineCategory");
            if (lineCategoryField == null)
            {
                lineCategoryField =
                    CreateFieldHelper.GetOrCreateFieldByInternalName(
                        fieldTypeText,
                        fieldService,
                        "LineCategory",
                        "Zeilenkategorie",
                        true,
                        true,
                        FieldValueType.Value.ValueList);
                // The grouping properties and the empty LineCategory are set on the returned
                // object before it is passed to InitLineCategoryField.
                lineCategoryField.GroupingAction = GroupingAction.GroupByIndex;
                lineCategoryField.IsGroupingField = true;
                lineCategoryField.LineCategory = "";

                InitLineCategoryField(serviceFactory, fieldService, fieldTypeService, lineCategoryField);
            }
        }

        #region Vorbereitung fuer Mahnwesen

        /// <summary>
        /// Erstellt die Basiskonfiguration (Doctype, DisplaySettings) um einen Beleg passend
        /// der Vorgabe des Android-Moduls einzulesen.
        /// </summary>
        /// <param name="serviceFactory"></param>
        private void PrepareForRequestForPayment(IServiceFactory serviceFactory)
        {
            // Ensures a "Mahnung" doctype with StandardDoctype.RequestForPayment exists, then
            // attaches Barcode, ExternalClientNumber, SupplierRefId, InvoiceNumber and InvoiceDate
            // to it. Field attachment, registration and display settings run on every call,
            // whether the doctype was just created or already existed.
            var doctypeService = serviceFactory.Get<IDoctypeService>();
            var doctype = doctypeService.TryGetDoctypeByName("Mahnung");

            // erkenne, ob schon vorbereitet wurde
            if (doctype == null)
            {
                // Einen Doctype mit 'Mahung' warad noch nicht konfiguriert.
                // Zuerst den Doctype anlegen
                doctype = new Doctype()
                {
                    Name = "Mahnung",
                    InternalName = "Mahnung",
                    StandardDoctype = StandardDoctype.RequestForPayment
                };
                // The doctype is inserted before CreateDoctypeFieldForDoctype is called, so that
                // call works with a stored doctype.
                doctypeService.Insert(doctype);

                // Fuer den neuen Beleg den Dokument-Assistenten anlegen, falls in den 
                // allgemeinen Systemeinstellungen "Dokumentenassistent für alle Belegabbildungen konfigurieren" gesetzt ist.
                doctypeService.CreateDoctypeFieldForDoctype(doctype);
            }

            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var typeDate = fieldTypeService.GetFieldTypeByInternalName("Date");
            var typeText = fieldTypeService.GetFieldTypeByInternalName("Text");
            var typeCurrency = fieldTypeService.GetFieldTypeByInternalName("Currency");


            var fieldService = serviceFactory.Get<IFieldService>();
            // These three fields are looked up by name and added as they are returned, with no
            // creation step.
            doctype.ActiveFields.Add(fieldService.GetFieldByInternalName("Barcode"));
            doctype.ActiveFields.Add(fieldService.GetFieldByInternalName("ExternalClientNumber"));
            doctype.ActiveFields.Add(fieldService.GetFieldByInternalName("SupplierRefId"));

            // Invoice number and date are created through the helper if absent, using the text and
            // date field types loaded above.
            Field fieldInvoiceNumber = CreateFieldHelper.GetOrCreateFieldByInternalName(typeText, fieldService,
                "InvoiceNumber", "Belegnummer");
            doctype.ActiveFields.Add(fieldInvoiceNumber);

            Field fieldInvoiceDate = CreateFieldHelper.GetOrCreateFieldByInternalName(typeDate, fieldService,
                "InvoiceDate", "Belegdatum");
            doctype.AddField(fieldInvoiceDate);


            // Every field currently in ActiveFields is registered with the doctype, passing 0 as
            // the last argument for each.
            foreach (var field in doctype.ActiveFields)
            {
                doctypeService.AddFieldToDoctype(field.Id, doctype.Id, 0);
            }

            var srv = Kernel.Instance.Get<ICompletionFieldBehaviorService>();
            // Both the invoice number and the invoice date become mandatory for this doctype.
            CreateFieldHelper.SetDoctypeDisplaySetting(srv, fieldInvoiceNumber.Id, doctype.Id, "Belegnummer", CompletionFieldBehavior.MandatoryField);
            CreateFieldHelper.SetDoctypeDisplaySetting(srv, fieldInvoiceDate.Id, doctype.Id, "Belegdatum", CompletionFieldBehavior.MandatoryField);
            // The behaviour cache is rebuilt after both display settings are written, so later
            // reads see them.
            srv.InitCache(true);
        }

        #endregion

        #region Aktivitaet anlegen

        /// <summary>
        /// Ensures the ActivityLevel value-list field exists, initialises its value list and then
        /// adds the rows returned by that initialisation. Only when the field did not exist before
        /// is it also added to all doctypes and passed to the lookup virtual-field helper.
        /// </summary>
        private void CreateActivityLevel(IFieldService fieldService,
            bool databaseIsEmptyOrIsDeveloperDb, 
            FieldType fieldType,
            IServiceFactory serviceFactory, 
            WriteLog writeLog)
        {
            var fieldActivityLevel = fieldService.GetFieldByInternalName("ActivityLevel");
            var displayNameActivityLecel = "Aktivitätsebene ";
            // allowCrossdocs is true only when the field was missing. Example: in a developer
            // database with an existing field, the creation branch still runs but allowCrossdocs
            // stays false, so the method returns after adding rows.
            var allowCrossdocs = fieldActivityLevel == null;
            if (allowCrossdocs || databaseIsEmptyOrIsDeveloperDb)
            {
                writeLog("Erstelle Feld: " + displayNameActivityLecel);
                fieldActivityLevel = CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService,
                    "ActivityLevel", displayNameActivityLecel, false, true, FieldValueType.Value.ValueList);
                // The second display name is stored under key 2057, and only when the creation
                // branch runs.
                fieldActivityLevel.DisplayNameTranslationContainer.SetText(
                    2057
                    , "Activitylevel");
            }

            if (fieldActivityLevel.ValueType.ValueType != FieldValueType.Value.ValueList)
            {
                writeLog(string.Format("'{0}' ist kein WertelistenFeld !!", displayNameActivityLecel));
            }
            else
            {
                writeLog("Erstelle/Prüfe Werteliste: " + displayNameActivityLecel);

                // InitActivityLevel produces addRows, which the next call consumes, so the two
                // calls must stay in this order.
                InitActivityLevel(fieldActivityLevel,
                    serviceFactory,
                    fieldService,
                    out var addRows);

                AddRowsToActivityLevel(addRows,
                    fieldActivityLevel,
                    serviceFactory,
                    fieldService);

                // A field that existed before the run is not added to doctypes or lookup tables
                // again.
                if (!allowCrossdocs) return;

                CreateFieldHelper.AddFieldToAllDoctypes(fieldActivityLevel, true);

                // Passes ActivityNumber as the other field's internal name, together with the
                // class log.
                AddToLookupTableVirtualFieldsIfOtherIsConfigured (fieldActivityLevel, "ActivityNumber", _log);
            }
        }

        /// <summary>
        /// Forwards to the wider overload, passing internalFieldName for both name parameters.
        /// </summary>
        public static Field CreateFieldAndValueListIfNotExits(WriteLog                                                      writeInfoToUi,
                                                              IServiceFactory                                              serviceFactory,
                                                              IFieldService                                                fieldService,
                                                              FieldType                                                    textType,
                                                              string                                                       internalFieldName,
                                                              FieldValueType.Value                                         fieldValueType,
                                                              Func<Field, IServiceFactory, IFieldService, IValueList> initValueList)
        {
            return CreateFieldAndValueListIfNotExits (writeInfoToUi, serviceFactory, fieldService, textType, internalFieldName,
                                                      internalFieldName, fieldValueType, initValueList);
        }



        /// <summary>
        /// Same pattern as CreateActivityLevel for the DefaultActivity field, without the extra row
        /// step. The field is added to all doctypes and lookup virtual fields only when it was
        /// newly created.
        /// </summary>
        private void CreateDefaultActivityField(IFieldService fieldService,
            bool databaseIsEmptyOrIsDeveloperDb, 
            FieldType fieldType,
            IServiceFactory serviceFactory, 
            WriteLog writeLog)
        {
            var defaultActivityField = fieldService.GetFieldByInternalName("DefaultActivity");
            var displayDefaultActivityField = "Standardaktivität";

            // true only when DefaultActivity was missing at the start, which gates the doctype and
            // lookup additions below.
            var allowCrossdocs = defaultActivityField == null;
            if (allowCrossdocs || databaseIsEmptyOrIsDeveloperDb)
            {
                writeLog("Erstelle Feld: " + displayDefaultActivityField);
                defaultActivityField = CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService,
                    "DefaultActivity", displayDefaultActivityField, false, true, FieldValueType.Value.ValueList);
                defaultActivityField.DisplayNameTranslationContainer.SetText(2057,
                    "Default Activity");
            }

            if (defaultActivityField.ValueType.ValueType != FieldValueType.Value.ValueList)
            {
                writeLog(string.Format("'{0}' ist kein WertelistenFeld !!", displayDefaultActivityField));
            }
            else
            {
                writeLog("Erstelle/Prüfe Werteliste: " + displayDefaultActivityField);
                
                // The value list is initialised on every run in which the field is a value list,
                // whether it is new or existing.
                InitDefaultActivity(defaultActivityField, 
                    serviceFactory, 
                    fieldService);

                if (!allowCrossdocs) return;

                CreateFieldHelper.AddFieldToAllDoctypes(defaultActivityField, true);

                AddToLookupTableVirtualFieldsIfOtherIsConfigured(defaultActivityField, "ActivityNumber", _log);
            }
        }
        
        /// <summary>
        /// Same pattern for the ActivityTitle field. A newly created field is passed only to the
        /// lookup virtual-field helper, not added to all doctypes.
        /// </summary>
        private void CreateActivityTitleField(IFieldService fieldService,
            bool databaseIsEmptyOrIsDeveloperDb,
            FieldType fieldType,
            IServiceFactory serviceFactory,
            WriteLog writeLog)
        {
            var fieldActivity = fieldService.GetFieldByInternalName("ActivityTitle");
            var displayNameActivityName = "Aktivitätstitel";
            // Records whether ActivityTitle was missing before creation, which gates the
            // lookup-table step below.
            var allowCrossDocs = fieldActivity == null;
            if (allowCrossDocs || databaseIsEmptyOrIsDeveloperDb)
            {
                writeLog("Erstelle Feld: " + displayNameActivityName);
                fieldActivity = CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService,
                    "ActivityTitle", displayNameActivityName, false, true, FieldValueType.Value.ValueList);
                fieldActivity.DisplayNameTranslationContainer.SetText(
                    2057
                    , "Activity Title");
            }

            if (fieldActivity.ValueType.ValueType != FieldValueType.Value.ValueList)
            {
                writeLog(string.Format("'{0}' ist kein WertelistenFeld !!", displayNameActivityName));
            }
            else
            {
                writeLog("Erstelle/Prüfe Werteliste: " + displayNameActivityName);

                // The title value list is initialised whenever the field is a value list, before
                // the creation-only lookup step.
                InitActivityTitle(fieldActivity, 
                    serviceFactory, 
                    fieldService);

                if (!allowCrossDocs) return;
                
                AddToLookupTableVirtualFieldsIfOtherIsConfigured(fieldActivity, "ActivityNumber", _log);
            }
        }

        #endregion
    }
}
