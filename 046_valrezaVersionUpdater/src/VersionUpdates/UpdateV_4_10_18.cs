/*
 * Migrates the configuration so that formal checks run through the if-then lookup rules of the
 * "ERP" lookup table. For booking-product profiles, ExecuteUpdate first initialises the
 * factual-check fields and then runs three SQL resource scripts. It then works through ordered
 * regions: formal-check fields and doctype detail pages, two inactive default rules, profile
 * custom settings plus migration of active Ustg14Check custom settings into active rules,
 * household-service value list setup when Quanetro may be used, value list captions, and protected
 * fields. Each region turns its own exceptions into a failed result, so one failure ends the run.
 * The value list index creation at the end runs for every profile kind.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureIntelligence.Services.CustomSettings;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Iesi.Collections;
using Ninject;
using ICIService = valreza.Learning.Core.IServices.ICIService;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 18, 0)]
    [VersionDescription("Formale Prüfungen in die Wenn-Dann-Regeln integrieren v1.0")]
    public class UpdateV_4_10_18 : VersionUpdaterBase
    {
        /// <summary>
        /// One logger shared by ExecuteUpdate and every static helper; each region's catch logs the
        /// exception here before returning its message in a failed result.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_18));

        public override string Module => "CaptureThis.Core";

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // Some services come from the global Ninject kernel and others from the passed
            // serviceFactory; only fieldService and lookupRuleService are checked for null, and
            // only after the SQL scripts have already run.
            var translationService = IoC_Kernel.Kernel.Instance.Get<valreza.Translation.Service.ITranslationService>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var lookupRuleService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Lookup.ILookupRuleService>();
            var lookupTableService = serviceFactory.Get<ILookupTableService>();
            var profileService = serviceFactory.Get<IProfileService>();
            // The same profile instance is changed and saved by several regions and helpers below,
            // so each later profileService.Update also carries the setting changes made before it.
            var defaultProfile = profileService.GetDefaultProfile();
            // For booking products, the factual-check helper loads or creates the status field,
            // the text field and the factual check fields before the SQL scripts run; its results
            // are held only in locals of this block.
            if (defaultProfile.IsBookingProduct())
            {
                Field formalCheckStatusField = null;
                Field formalCheckTextField = null;
                List<Field> checkFields = null;

                var formalCheckStateHelper = new InitFactualCheckStatesHelper();
                formalCheckStatusField = formalCheckStateHelper.InitStatusField(serviceFactory);
                formalCheckTextField = formalCheckStateHelper.InitTextField(serviceFactory);
                checkFields = formalCheckStateHelper.InitFactualCheckFields(serviceFactory, translationService);
            }

            // These three scripts run for every profile kind, before any of the booking-product
            // steps that follow.
            SqlScriptRunner.RunScriptFile(Resources.FK_For_Fields);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_15_BarcodeName);
            SqlScriptRunner.RunScriptFile(Resources.PerformanceAndLogEntries);

            if (fieldService == null)
                throw new ArgumentNullException("fieldService");

            if (lookupRuleService == null)
                throw new ArgumentNullException("lookupRuleService");

            if (defaultProfile.IsBookingProduct())
            {
                var formalCheckStateHelper = new InitFormalCheckStatesHelper();
                var formalCheckFields = formalCheckStateHelper.InitFormalCheckFields(serviceFactory, translationService);

                Field formalCheckStatusField = null;
                Field formalCheckTextField = null;

                formalCheckStatusField = formalCheckStateHelper.InitStatusField(serviceFactory);
                // Both flags are set, and the field is hidden from training, only when one of them
                // is off, so an already prepared status field is not written again.
                if (!formalCheckStatusField.IsActive || !formalCheckStatusField.UseForCustomSettings)
                //damit Felder bekannt sind
                {
                    formalCheckStatusField.UseForCustomSettings = true;
                    formalCheckStatusField.IsActive = true;
                    formalCheckStatusField.DoNotShowInTraining = true;

                    fieldService.Update(formalCheckStatusField);
                }

                formalCheckTextField = formalCheckStateHelper.InitTextField(serviceFactory);
                if (formalCheckTextField == null)
                    throw new ArgumentNullException("formalCheckTextField");

                // The text field is hidden from training and saved on every run, whatever its
                // earlier state.
                formalCheckTextField.DoNotShowInTraining = true;
                fieldService.Update(formalCheckTextField);

                var lookupTables = lookupTableService.GetLookupTables();
                // SingleOrDefault throws if more than one table is named "ERP"; if none is found
                // the update fails in the else branch below.
                var checkLookupTable =
                    lookupTables.SingleOrDefault(t => t.InternalName.Equals("ERP"));

                if (checkLookupTable != null)
                {
                    var executionAreasChanged = false;
                    // The areas are rebuilt as one semicolon-joined string with the missing ones
                    // appended, then split back. For example, an empty list joins to "", appending
                    // Completion gives ";Completion", and RemoveEmptyEntries turns that into a
                    // one-item list. The table is saved only when something was appended.
                    var executionAreas = string.Join(";", checkLookupTable.ExecutionAreas);
                    if (!checkLookupTable.ExecutionAreas.Contains(ExecutionArea.Completion))
                    {
                        executionAreasChanged = true;
                        executionAreas += ";" + ExecutionArea.Completion;
                    }
                    if (!checkLookupTable.ExecutionAreas.Contains(ExecutionArea.RecognitionPrePostProcessing))
                    {
                        executionAreasChanged = true;
                        executionAreas += ";" + ExecutionArea.RecognitionPrePostProcessing;
                    }

                    if (executionAreasChanged)
                    {
                        checkLookupTable.ExecutionAreas = executionAreas.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                        lookupTableService.UpdateLookupTable(checkLookupTable);
                    }
                }
                else
                {
                    // Returning here keeps the field updates made above but skips every later
                    // region and the final index creation.
                    return new StandardVersionUpdateResult {Success = false, Message = "Wenn-Dann-Regeltabelle Prüfung fehlt"};
                }

                //Berechnung UStG14-Text eingetragen
                var ustg14Text = fieldService.GetFieldByInternalName("UStG14_Text");
                // Raises the maximum value length of the UStG14_Text field to 1000 and saves it; a
                // missing field is not checked for here.
                ustg14Text.MaxValueLength = 1000;
                fieldService.Update(ustg14Text);


                #region Update Doctype Detail Pages

                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                var doctypeFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Completion.ICompletionFieldBehaviorService>();
                var doctypes = doctypeService.GetDoctypes();
                // Only doctypes that the mapper classes as invoice or debit note are touched;
                // their internal names are what the shared helper receives below.
                var invoiceDebitNoteDoctypes = doctypes.Where(d => InternalNameDoctypeMapper.IsInvoiceOrDebitNote(d.InternalName)).ToList();
                var invoiceDebitNoteDoctypesInternalNames = invoiceDebitNoteDoctypes.Select(d => d.InternalName).ToList();

                //Fehlende Textfelder anlegen
                var checkFields = new List<Field>();

                var fieldTypeService = serviceFactory.Get<valreza.Learning.Core.IServices.IFieldTypeService>();

                var textType = fieldTypeService.GetFieldTypeByInternalName("Text");

                // For each formal check status name, a text field is found or created. Names
                // ending in ExistsStatus reuse the field mapped by GetTextFieldForStatusField,
                // which must exist. Every other name goes through CreateFormalCheckTextField. Each
                // resulting field is hidden from training, excluded from statistics, saved and
                // collected in checkFields.
                List<string> formalCheckInternalNameFields = InternalNameFieldMapper.GetFormalCheckFields();
                foreach (string checkStatusInternalName in formalCheckInternalNameFields)
                {
                    Field checkTextField = null;
                    if (checkStatusInternalName.EndsWith("ExistsStatus"))
                    {
                        //special case: Die Felder IBANFound, BICFound und Phone (auf Kunden- bzw, Lieferantendaten bezogen) habe keinen TextAHP Feld. Deswegen suchen wir das Feld mit dem Datenwert
                        var textFieldInternalName = InternalNameFieldMapper.GetTextFieldForStatusField(checkStatusInternalName);
                        checkTextField = fieldService.GetFieldByInternalName(textFieldInternalName);
                        if (checkTextField == null) {
                            throw new ArgumentNullException("checkTextField", $"checkTextField für {textFieldInternalName} nicht vorhanden") ;
                        }
                    }
                    else
                    {
                        checkTextField = CreateFormalCheckTextField(fieldService, textType, checkStatusInternalName);
                    }

                    if (checkTextField != null)
                    {
                        checkTextField.DoNotShowInTraining = true;
                        checkTextField.IgnoreForStatistic = true;
                        fieldService.Update(checkTextField);
                        checkFields.Add(checkTextField);
                    }
                }

                // Client number, supplier reference and the status field are required by the rules
                // built below. A missing one throws outside any try block, so the exception leaves
                // ExecuteUpdate instead of becoming a failed result.
                Field clientField = fieldService.GetFieldByInternalName("ExternalClientNumber");
                if (clientField == null)
                    throw new ArgumentNullException("clientField");

                Field senderField = fieldService.GetFieldByInternalName("SupplierRefId");
                if (senderField == null)
                    throw new ArgumentNullException("senderField");

                formalCheckStatusField = fieldService.GetFieldByInternalName("FormalCheckStatus");
                if (formalCheckStatusField == null)
                    throw new ArgumentNullException("formalCheckStatusField");

                //Unbenötigte Formalprüfungs-Felder auf AHB entfernen
                var alteUnbenoetigteFelderFuerAHB = fieldService.GetFields().Where(f => (checkFields.All(cf => cf.InternalName != f.InternalName) &&
                                         InternalNameFieldMapper.IsOldTawLawStatusField(f.InternalName)) ||
                                         InternalNameFieldMapper.IsOldTawLawTextField(f.InternalName) ||
                                         InternalNameFieldMapper.IsFormalValidationStatusField(f.InternalName) ||
                                         InternalNameFieldMapper.IsFormalValidationTextField(f.InternalName)
                                     ).ToList();
                try
                {
                    // The selected old and validation fields join the new text fields in one list,
                    // so the shared helper receives them together.
                    checkFields.AddRange(alteUnbenoetigteFelderFuerAHB);

                    // Hands the status field, the ERP table, the text field, the combined field
                    // list and the invoice/debit note doctype names to the shared helper in a
                    // single call.
                    InitFormalCheckStatesHelper.AddFieldToDoctypesAndTables(serviceFactory, formalCheckStatusField, checkLookupTable,
                        lookupTableService, formalCheckTextField, checkFields, invoiceDebitNoteDoctypesInternalNames);
                    // The doctype cache is reinitialised and the doctypes are read again, so the
                    // removal loop works on doctype objects loaded after the helper call and not
                    // on the list read earlier.
                    doctypeService.InitCache(true);

                    //XSD für Regex-Prüfung entfernen
                    doctypes = doctypeService.GetDoctypes();
                    invoiceDebitNoteDoctypes = doctypes.Where(d => InternalNameDoctypeMapper.IsInvoiceOrDebitNote(d.InternalName)).ToList();
                    // In each invoice or debit note doctype, active fields that the mapper marks
                    // as formal check detail status or text fields are removed, and the doctype is
                    // saved; no matching doctype means nothing is changed.
                    if (invoiceDebitNoteDoctypes.Any())
                    {
                        foreach (var doctype in invoiceDebitNoteDoctypes)
                        {
                            // The matching fields are gathered into a list first and then removed
                            // from the doctype one by one.
                            var schemaFields = doctype.ActiveFields.Where(f => 
                                InternalNameFieldMapper.IsFormalCheckDetailStatusField(f.InternalName) || 
                                InternalNameFieldMapper.IsFormalCheckDetailTextField(f.InternalName) 
                            ).ToList();
                            
                            schemaFields.ForEach(f => doctype.RemoveField(f));
                            doctypeService.Update(doctype);
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    return new StandardVersionUpdateResult { Success = false, Message = e.Message };
                }

                #endregion

                #region Update Lookup Rule

                try
                {
                    // A deferred filter over the removal list: only the old status fields among
                    // them become conditions of the default rule.
                    var alteUnbenoetigteFelderFuerAHBStatusFields = alteUnbenoetigteFelderFuerAHB.Where(f => InternalNameFieldMapper.IsOldTawLawStatusField(f.InternalName));
                    // The default rule gets priority 999990 and the fallback rule gets 999991, one
                    // above it.
                    var rulePrio = 999990;

                    var onceRuleName = "Formale Prüfung: Standardregel";

                    // The default rule's output mapping sets the status field to FORMALCHECK_OK
                    // when the rule applies.
                    var outputValueMapping = new OutputMapping
                    {
                        IsActive = true,
                        FieldId = formalCheckStatusField.Id,
                        OutputValue = "FORMALCHECK_OK"
                    };

                    var outputMappingGroup = new OutputMappingGroup();

                    // Both default rules are created inactive on the ERP table; the log message
                    // further down tells users where to switch them on.
                    LookupRule rule = new LookupRule();
                    rule.LookupTable = checkLookupTable;
                    rule.Status = RuleStatus.Inactive;
                    rule.Prio = rulePrio;

                    // Equal conditions on the client number and supplier reference fields are
                    // added with no check value set here.
                    var equalSenderCondition = new RuleCondition
                    {
                        FieldId = clientField.Id,
                        CustomSettingImpl = null,
                        CheckType = CheckType.Equal,
                        IsActive = true
                    };
                    rule.RuleConditions.Add(equalSenderCondition);

                    var equalSupplierCondition = new RuleCondition
                    {
                        FieldId = senderField.Id,
                        CustomSettingImpl = null,
                        CheckType = CheckType.Equal,
                        IsActive = true
                    };
                    rule.RuleConditions.Add(equalSupplierCondition);

                    // Each distinct old status field adds a Text condition whose check value is
                    // bool.TrueString, that is "True".
                    foreach (var oldTawLawCheckStatus in alteUnbenoetigteFelderFuerAHBStatusFields.Distinct())
                    {
                        var ruleCondition = new RuleCondition
                        {
                            CheckType = CheckType.Text,
                            CustomSettingImpl = null,
                            FieldId = oldTawLawCheckStatus.Id,
                            CheckValue = bool.TrueString,
                            IsActive = true
                        };
                        rule.RuleConditions.Add(ruleCondition);
                    }

                    outputMappingGroup.OutputMappings.Add(outputValueMapping);
                    rule.OutputMappingGroups.Add(outputMappingGroup);

                    if (rule.LookupTable == null)
                        throw new ArgumentNullException("rule.LookupTable");

                    _log.Info("Standardregel für formale Prüfungen ist deaktviert. Zum Aktivieren bitte den Wenn-Dann-Regelbereich 'Prüfung' wählen und die Regel aktivieren");

                    // Search and display names are computed for the default profile before the
                    // equality check. The rule is inserted only when no equal rule exists, so
                    // running the update again does not add a second copy.
                    lookupRuleService.UpdateRuleSearchAndDisplayNames(rule, defaultProfile.Id);

                    if (!lookupRuleService.EqualRuleExists(rule))
                    {
                        lookupRuleService.InsertRule(rule);
                    }

                    //Alternativ-Rule:

                    CustomConditionType alwaysSuccesfulCheck = null;
                    // The AlwaysSuccesfulCheck condition type is reused when it is already
                    // attached to the ERP table. Otherwise it is looked up among all custom
                    // condition types, attached to the table, and the table is saved. In either
                    // case SingleOrDefault throws if more than one type name contains that text.
                    if (checkLookupTable.CustomConditionTypes.Any(t => t.TypeName.Contains("AlwaysSuccesfulCheck")))
                    {
                        alwaysSuccesfulCheck =
                            checkLookupTable.CustomConditionTypes.SingleOrDefault(
                                t => t.TypeName.Contains("AlwaysSuccesfulCheck"));
                    }
                    else
                    {
                        //add
                        var customConditionTypeService =
                            IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Lookup.ICustomConditionTypeService>();
                        var allTypes = customConditionTypeService.List();
                        alwaysSuccesfulCheck =
                            allTypes.SingleOrDefault(x => x.TypeName.Contains("AlwaysSuccesfulCheck"));

                        checkLookupTable.CustomConditionTypes.Add(alwaysSuccesfulCheck);
                        lookupTableService.UpdateLookupTable(checkLookupTable);
                    }

                    // Without this type no fallback rule can be built, so the update fails with no
                    // message; the default rule may already be inserted by then.
                    if (alwaysSuccesfulCheck == null)
                    {
                        _log.Error("AlwaysSuccesfulCheck null");
                        return new StandardVersionUpdateResult {Success = false};
                    }

                    // The fallback rule has a single AlwaysSuccessfulOperation condition with no
                    // field and the check value "True", and its output mapping sets the status
                    // field to FORMALCHECK_NOK.
                    var else_rule = new LookupRule();
                    else_rule.LookupTable = checkLookupTable;
                    else_rule.Status = RuleStatus.Inactive;
                    else_rule.Prio = rulePrio + 1;

                    var else_condition = new RuleCondition
                    {
                        FieldId = null,
                        CustomSettingImpl = alwaysSuccesfulCheck.TypeName,
                        CheckType = CheckType.AlwaysSuccessfulOperation,
                        CheckValue = true.ToString() ?? "",
                        IsActive = true
                    };
                    else_rule.RuleConditions.Add(else_condition);


                    var else_outputValueMapping = new OutputMapping
                    {
                        IsActive = true,
                        FieldId = formalCheckStatusField.Id,
                        OutputValue = "FORMALCHECK_NOK"
                    };

                    var else_outputMappingGroup = new OutputMappingGroup();
                    else_outputMappingGroup.OutputMappings.Add(else_outputValueMapping);
                    else_rule.OutputMappingGroups.Add(else_outputMappingGroup);


                    if (else_rule.LookupTable == null)
                        throw new ArgumentNullException("rule.LookupTable");

                    _log.Info("Standardregel für formale Prüfungen ist deaktviert. Zum Aktivieren bitte den Wenn-Dann-Regelbereich 'Prüfung' wählen und die Regel aktivieren");

                    // The same naming step and equality check as for the default rule keep a
                    // repeated run from inserting the fallback rule twice.
                    lookupRuleService.UpdateRuleSearchAndDisplayNames(else_rule, defaultProfile.Id);

                    if (!lookupRuleService.EqualRuleExists(else_rule))
                    {
                        lookupRuleService.InsertRule(else_rule);
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    return new StandardVersionUpdateResult { Success = false, Message = e.Message };
                }

                #endregion

                #region Update Profiles

                try
                {
                    // The export formal-check setting is added only when absent. It defaults to
                    // "False" but takes the value of the old P14 check-always setting when that
                    // key exists, written through bool.ToString as "True" or "False".
                    var exportRunFormalCheckKey = ProfileCustomSettingConstants.EXPORT_RUN_FORMALCHECK;
                    //Einführung formale Prüfung als Export-Bedingung
                    if (!defaultProfile.CustomSettings.ContainsKey(exportRunFormalCheckKey))
                    {
                        var exportRunFormalCheck = new KeyValuePair<string, string>(exportRunFormalCheckKey, false.ToString());
                        if (defaultProfile.CustomSettings.ContainsKey("ACCOUNTING_DARKPROCESSING_HEADER_P14_CHECK_ALLWAYS"))
                        {
                            var p14CheckAllways = defaultProfile.GetCustomSettingValue<bool>(
                                "ACCOUNTING_DARKPROCESSING_HEADER_P14_CHECK_ALLWAYS", false);
                            exportRunFormalCheck = new KeyValuePair<string, string>(exportRunFormalCheckKey,
                                p14CheckAllways.ToString());
                        }

                        defaultProfile.CustomSettings.Add(exportRunFormalCheck.Key, exportRunFormalCheck.Value);
                        profileService.Update(defaultProfile);
                    }

                    // Each negative-ID setting is added under its new key only when absent. The
                    // value is copied from the old key if that key exists, otherwise it is an
                    // empty string. The old key stays in the profile.
                    var negativeVatIdsKeyold = "NegativeVatIds";
                    var negativeVatIdsKey = ProfileCustomSettingConstants.Recognition_SenderRecognition_NegativeVatIds;
                    if (!defaultProfile.CustomSettings.ContainsKey(negativeVatIdsKey))
                    {
                        var negativeVatIds = new KeyValuePair<string, string>(negativeVatIdsKey, "");
                        if (defaultProfile.CustomSettings.ContainsKey(negativeVatIdsKeyold))
                        {
                            var val = defaultProfile.GetCustomSettingValue<string>(negativeVatIdsKeyold, "");
                            negativeVatIds = new KeyValuePair<string, string>(negativeVatIdsKey, val.ToString());
                        }

                        defaultProfile.CustomSettings.Add(negativeVatIds.Key, negativeVatIds.Value);
                        profileService.Update(defaultProfile);
                    }

                    var negativeTaxIdsKeyOld = "NegativeTaxNos";
                    var negativeTaxIdsKey = ProfileCustomSettingConstants.Recognition_SenderRecognition_NegativeTaxNos;
                    if (!defaultProfile.CustomSettings.ContainsKey(negativeTaxIdsKey))
                    {
                        var negativeTaxIds = new KeyValuePair<string, string>(negativeTaxIdsKey, "");
                        if (defaultProfile.CustomSettings.ContainsKey(negativeTaxIdsKeyOld))
                        {
                            var val = defaultProfile.GetCustomSettingValue<string>(negativeTaxIdsKeyOld, "");
                            negativeTaxIds = new KeyValuePair<string, string>(negativeTaxIdsKey, val.ToString());
                        }

                        defaultProfile.CustomSettings.Add(negativeTaxIds.Key, negativeTaxIds.Value);
                        profileService.Update(defaultProfile);
                    }

                    #region Formale Prüfung: Erstellen einer Regel für positive Ustg14-Erkennung

                    // Migrates active custom settings that carry an Ustg14Check condition into
                    // active lookup rules on the ERP table; an exception inside is logged,
                    // rethrown and turned into a failed result by the catch below.
                    RunRuleMigration(fieldService, checkLookupTable, clientField, senderField, formalCheckStatusField,
                        defaultProfile, lookupRuleService, lookupTableService);

                    #endregion
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    return new StandardVersionUpdateResult { Success = false, Message = e.Message };
                }

                #endregion

                #region 5.000.42 Einführung Dienstleistsung-Pflicht (House hold Service-Type) Quanetro

                try
                {
                    // Household-service settings are changed only for profiles that may use Quanetro.
                    var canUseQuanetro = defaultProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false);
                    if (canUseQuanetro)
                    {
                        // The value list and master-data change runs before the export exclusion;
                        // both save the same profile instance.
                        UpdateHouseholdServiceType(serviceFactory, fieldService, defaultProfile, profileService);
                        UpdateSettingExportSettingNameParts_Not_To_ExportWithNewQuanetroExport(defaultProfile, profileService);
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    return new StandardVersionUpdateResult { Success = false, Message = e.Message };
                }
                #endregion

                #region Update Valuelists
                try
                {
                    // For AreaCode and ObjectNumber, every value list column named Key or
                    // Schlüssel takes the field's display name translation container as its
                    // caption; a field that does not exist is skipped without a warning.
                    var valueListService = serviceFactory.Get<IValueListService>();

                    var fieldsWtihValuelist = new List<string>{"AreaCode", "ObjectNumber"};
                    foreach (var fieldIdentifier in fieldsWtihValuelist)
                    {
                        var field = fieldService.GetFieldByInternalName(fieldIdentifier);
                        if (field != null)
                        {
                            foreach (var valueList in field.ValueLists)
                            {
                                var valueListDescription = valueListService.GetValueListDescription(valueList);

                                var columnDescriptions = valueListDescription.ValueListColumnDescriptions.Where(d =>
                                    d.ColumnName == "Key" ||
                                    d.ColumnName == "Schlüssel");

                                foreach (var description in columnDescriptions)
                                {
                                    description.DisplayNameTranslationContainer = field.DisplayNameTranslationContainer ;
                                }

                                // Each value list is saved after its column descriptions have been
                                // changed.
                                valueListService.Update(valueList);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    return new StandardVersionUpdateResult { Success = false, Message = e.Message };
                }

                #endregion

                #region Update protected Fields

                try
                {
                    // The fields to protect are all formal check fields from the mapper plus the
                    // status, text, UStG14 and UStG14_Text fields. Each one that exists is hidden
                    // from training and marked virtual; a missing one only logs a warning.
                    var protectableFields = InternalNameFieldMapper.GetFormalCheckFields();
                    protectableFields.Add("FormalCheckStatus");
                    protectableFields.Add("FormalCheckText");
                    protectableFields.Add("UStG14");
                    protectableFields.Add("UStG14_Text");

                    foreach (string internalNameField in protectableFields)
                    {
                        var field = fieldService.GetFieldByInternalName(internalNameField);
                        if (field != null)
                        {
                            field.DoNotShowInTraining = true;
                            field.IsVirtual = true;
                            fieldService.Update(field);
                        }
                        else
                        {
                            _log.Warn($"{internalNameField} does not exist");
                        }

                    }
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    return new StandardVersionUpdateResult { Success = false, Message = e.Message };
                }

                #endregion
            }
            
            #region Update valuelist internalname indexes

            // Runs for every profile kind, but only when the booking branch has not already
            // returned a failure.
            new ValueListColumnIndexCreator().CreateIndexForValueLists(this.SqlScriptRunner);

            #endregion
            
            return new StandardVersionUpdateResult { Success = true };

        }

        /// <summary>
        /// Configures the HouseholdServiceType value list on every call. The field is added to the
        /// global master-data fields setting only if it is absent, and only in that case are
        /// Accounting rules that write this field deactivated, so a repeated run leaves those rules
        /// alone.
        /// </summary>
        private static void UpdateHouseholdServiceType(IServiceFactory serviceFactory, IFieldService fieldService, Profile defaultProfile, IProfileService profileService)
        {
            var householdServiceField = fieldService.GetFieldByInternalName("HouseholdServiceType");
            ConfigureValuelistHouseholdServiceType(householdServiceField, serviceFactory, fieldService);

            // When the setting is absent, GetCustomSettingValues yields the default [""]. Removing
            // "" before adding keeps that empty entry out of the saved list; for example, [""]
            // becomes ["HouseholdServiceType"].
            var fields = defaultProfile.GetCustomSettingValues(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS, new string[] {""}).ToList();
            if (fields.Contains("HouseholdServiceType"))
            {
                //already exists
            }
            else
            {
                fields.Remove("");
                fields.Add("HouseholdServiceType");
                
                defaultProfile.SetCustomSettingValues(ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS, fields);
                profileService.Update(defaultProfile);

                DeactivateAccountingRulesForGivenField(serviceFactory, householdServiceField);
            }
        }

        /// <summary>
        /// Adds QuanetroExport_PositionsdatenV to the CSV export name parts that are not exported,
        /// if it is absent, handling the empty default entry the same way as the household-service
        /// list.
        /// </summary>
        private static void UpdateSettingExportSettingNameParts_Not_To_ExportWithNewQuanetroExport(Profile defaultProfile, IProfileService profileService)
        {
            var QuanetroNeuer_Filename = "QuanetroExport_PositionsdatenV";
            var Export_Filename_to_Exclude = defaultProfile.GetCustomSettingValues(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, new string[] { "" }).ToList();
            if (Export_Filename_to_Exclude.Contains(QuanetroNeuer_Filename))
            {
                //already exists
            }
            else
            {
                Export_Filename_to_Exclude.Remove("");
                Export_Filename_to_Exclude.Add(QuanetroNeuer_Filename);

                defaultProfile.SetCustomSettingValues(ProfileCustomSettingConstants.CSV_ExportSettingNameParts_Not_To_Export, Export_Filename_to_Exclude);

                profileService.Update(defaultProfile);
            }
        }

        private static void ConfigureValuelistHouseholdServiceType(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            // The field must already be saved with a positive Id; otherwise
            // OperationCanceledException is thrown before any value list work.
            if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld " + fieldForValueList.Name + " muss vorher gespeichert werden!");

            var valueListService = serviceFactory.Get<IValueListService>();
            var valueList = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, valueListService, ValueListType.Value.DirectValueList, true);
            // The older column names are renamed first: Key and Schluessel become Schlüssel, and
            // Description becomes DienstleistungText. This way the AddOrUpdate calls below look up
            // the columns under their new names.
            if (valueList.Columns.Any(x => x.ColumnName.Equals("Key")))
            {
                ValueListHelper.RenameValueListColumn(valueList, "Key", "Schlüssel", valueListService);
            }
            if (valueList.Columns.Any(x => x.ColumnName.Equals("Schluessel")))
            {
                ValueListHelper.RenameValueListColumn(valueList, "Schluessel", "Schlüssel", valueListService);
            }
            if (valueList.Columns.Any(x => x.ColumnName.Equals("Description")))
            {
                ValueListHelper.RenameValueListColumn(valueList, "Description", "DienstleistungText", valueListService);
            }

            //ist fürs Export
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Schlüssel", "Schlüssel", false, false, false, ValueListColumnType.Export, 0, false, false);

            //ist für die Anzeige
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "DienstleistungText", "Art Haushaltsnahe Dienstleistung", true, true, true, ValueListColumnType.Display, 0, false, false);

            //ist für die Anzeige
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Beschriftung", "Beschriftung", false, true, true, ValueListColumnType.Display, 0, false, false);

            // Marks the value list column named DienstleistungText, compared case-insensitively
            // under the current culture, as the one used for export.
            ValueListHelper.SetUseColumnForExport(fieldForValueList, true,
                x =>
                    x.ColumnName.Equals("DienstleistungText",
                        StringComparison.CurrentCultureIgnoreCase));

        }

        /// <summary>
        /// Deactivates each active rule of the Accounting lookup table that has an active output
        /// mapping writing to the given field. If the table is absent, nothing happens.
        /// </summary>
        private static void DeactivateAccountingRulesForGivenField(IServiceFactory serviceFactory, Field fieldForValueList)
        {
            var lookupRuleService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Lookup.ILookupRuleService>();
            var lookupTableService = serviceFactory.Get<ILookupTableService>();
            var lookupTables = lookupTableService.GetLookupTables();
            // SingleOrDefault throws if more than one table is named "Accounting".
            var lookupTable = lookupTables.SingleOrDefault(t => t.InternalName.Equals("Accounting"));

            if(lookupTable == null)
                return;

            var lookupRules = lookupRuleService.GetLookupRulesForLookupTable(lookupTable, true)
                .Where(r => r.IsActive);
            foreach (var rule in lookupRules)
            {
                foreach (var group in rule.OutputMappingGroups)
                {
                    var outputMapping = group.OutputMappings.FirstOrDefault(x =>
                        x.FieldId == fieldForValueList.Id && x.IsActive);

                    if (outputMapping != null)
                    {
                        rule.Status = RuleStatus.Inactive;
                        lookupRuleService.UpdateRule(rule);
                        // Leaves the group loop once the rule is deactivated, so each rule is
                        // updated at most once even when several groups write to the field.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the short class name from an assembly-qualified type name. For example,
        /// "A.B.Ustg14Check, Asm" is cut at the comma to "A.B.Ustg14Check"; that has 2 dots, so the
        /// segment at index 2, "Ustg14Check", is returned.
        /// </summary>
        private static string GetTypeName(CustomSettingCondition condition)
        {
            var typeNameFull = condition.TypeName.Split(',')[0];
            var dotCount = typeNameFull.Count(c => c.Equals('.'));
            var typeName = typeNameFull.Split('.')[dotCount];
            return typeName;
        }

        /// <summary>
        /// Builds the text field that belongs to a formal check status field. Its internal name
        /// comes from the mapper. Its name and German, English and French captions are derived from
        /// the status field's own name and captions. The field is saved and returned.
        /// </summary>
        private static Field CreateFormalCheckTextField(IFieldService fieldService, FieldType textType,
            string stateFieldInternalName)
        {
            var stateField = fieldService.GetFieldByInternalName(stateFieldInternalName);
            var textDisplayName = "";
            // Entry 1031 is the LCID for German. Its caption is rewritten by suffix; for example,
            // "X_OK" becomes "X_Text" and "Y gefunden" becomes "Y gefunden Text". Replace changes
            // every occurrence, not just the suffix.
            var stateDisplayName_DE = stateField.DisplayNameTranslationContainer
                .GetEntry(1031).Text;
            if (stateDisplayName_DE.EndsWith("_OK"))
            {
                textDisplayName = stateDisplayName_DE.Replace("_OK", "_Text");
            }
            else if (stateDisplayName_DE.EndsWith(" gefunden"))
            {
                textDisplayName = stateDisplayName_DE.Replace(" gefunden", " gefunden Text");
            }
            else if (stateDisplayName_DE.EndsWith("oundOnDocument"))
            {
                textDisplayName = stateDisplayName_DE.Replace("oundOnDocument", "oundOnDocumentText");
            }

            // When no suffix matched, the caption falls back to the status field's Name, or to its
            // internal name if Name is null.
            if (string.IsNullOrWhiteSpace(textDisplayName))
            {
                textDisplayName = stateField.Name ?? stateField.InternalName;
            }

            var textInternalName = InternalNameFieldMapper.GetTextFieldForStatusField(stateFieldInternalName);
            var textName = "";
            // The Name must end in _OK or FoundOnDocument; any other Name leaves textName empty
            // and ArgumentNullException is thrown before a field is created.
            if (stateField.Name.EndsWith("_OK"))
            {
                textName = stateField.Name.Replace("_OK", "_Text");
            }
            else if (stateField.Name.EndsWith("FoundOnDocument"))
            {
                textName = stateField.Name.Replace("FoundOnDocument", "FoundOnDocumentText");
            }

            if (string.IsNullOrWhiteSpace(textName))
            {
                throw new ArgumentNullException(textName);
            }

            // Returns an existing field with this internal name or creates an active text field;
            // either way the captions are overwritten and the field is saved below.
            var textField = CreateFieldHelper.GetOrCreateFieldByInternalName(textType, fieldService, textInternalName, textName, textDisplayName, isActive: true);

            textField.IgnoreForStatistic = true;
            var displayName_EN_FormalCheckStatusField = stateField.DisplayNameTranslationContainer.GetEntry(2057).Text;
            var displayName_FR_FormalCheckStatusField = stateField.DisplayNameTranslationContainer.GetEntry(1036).Text;

            // The English (2057) and French (1036) captions are derived from the status field's: "
            // OK" becomes " Text" and " document" becomes " document Text", so "VAT ID OK" becomes
            // "VAT ID Text".
            var displayName_EN_FormalCheckTextField = displayName_EN_FormalCheckStatusField.Replace(" OK", " Text").Replace(" document", " document Text");
            var displayName_FR_FormalCheckTextField = displayName_FR_FormalCheckStatusField.Replace(" OK", " Text").Replace(" document", " document Text");

            textField.DisplayNameTranslationContainer.SetText(1031, textDisplayName);
            textField.DisplayNameTranslationContainer.SetText(2057, displayName_EN_FormalCheckTextField);
            textField.DisplayNameTranslationContainer.SetText(1036, displayName_FR_FormalCheckTextField);

            fieldService.Update(textField);

            return textField;
        }

        /// <summary>
        /// For each active custom setting with an Ustg14Check condition, an active rule on the ERP
        /// table is built with the setting's priority. Selected field conditions are copied into
        /// it, the setting's own conditions are rewritten, and the setting is saved. The rule is
        /// then inserted with a FORMALCHECK_OK output.
        /// </summary>
        private static void RunRuleMigration(IFieldService fieldService, LookupTable checkLookupTable, Field clientField, Field senderField, Field statusField,
            Profile defaultProfile, ILookupRuleService lookupRuleService, ILookupTableService lookupTableService)
        {
            var customSettingService = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.CaptureIntelligence.ICustomSettingService>();
            var customSettings = customSettingService.GetCustomSettings().ToList();
            // Deferred query: it is evaluated again by the loop below, so both uses see the same
            // active settings from the list read above.
            var customSettingsHavingUsgCondition = customSettings.Where(r =>
                r.IsActive && r.Conditions.Any(c => c.TypeName != null && c.TypeName.Contains("CustomSettings.Conditions.Ustg14Check")));
            if (customSettingsHavingUsgCondition.Any())
            {
                // The ERP table is activated and saved only when at least one such setting exists
                // and the table is inactive.
                if (!checkLookupTable.IsActive)
                {
                    checkLookupTable.IsActive = true;
                    lookupTableService.UpdateLookupTable(checkLookupTable);
                }
            }

            var senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");
            RuleCondition ruleCondition = null;

            foreach (var setting in customSettingsHavingUsgCondition)
            {
                LookupRule rule = new LookupRule();
                rule.LookupTable = checkLookupTable;
                rule.Status = RuleStatus.Active;
                rule.Prio = setting.Prio;
                rule.ChangedBy = "Valreza"; //marking as valreza rule

                // The loop runs over clones, so the setting's own Conditions collection can be
                // cleared and refilled below without changing the sequence being enumerated.
                var clonedConditions = new List<CustomSettingCondition>();

                foreach (var c in setting.Conditions)
                {
                    var clonedCondition = c.Clone() as CustomSettingCondition;
                    clonedConditions.Add(clonedCondition);
                }
                foreach (var condition in clonedConditions)
                {
                    int conditionFieldId = -1;
                    // A condition whose Settings parse as an integer is a field condition. A
                    // positive ID is copied only if it is the client, supplier or sender group
                    // field. Zero or negative IDs are dropped, with a debugger break on a
                    // development machine.
                    if (!string.IsNullOrEmpty(condition.Settings) &&
                        int.TryParse(condition.Settings, out conditionFieldId))
                    {
                        if (conditionFieldId > 0)
                        {
                            // The negated test means the ID equals the client or supplier field
                            // ID; the second part also admits the sender group field ID.
                            if (!(conditionFieldId != clientField.Id && conditionFieldId != senderField.Id) ||
                                conditionFieldId == senderGroupField.Id)
                            {
                                ruleCondition = new RuleCondition();

                                // The stored check type string is converted to the CheckType used
                                // by rule conditions; the check value is copied unchanged.
                                ruleCondition.CheckType = condition.CheckType.GetCheckTypeFromString();
                                ruleCondition.FieldId = conditionFieldId;
                                ruleCondition.CheckValue = condition.CheckValue;
                                ruleCondition.IsActive = true;

                                rule.RuleConditions.Add(ruleCondition);
                            }
                        }
                        else
                        {
                            DebugTools.BreakIfOnDevelopmentPc();
                            //Valuelist-Condition hier nicht übernehmen, denn Classification-TABLE-Rules sind noch inaktiv
                        }
                    }
                    else if (!string.IsNullOrEmpty(condition.TypeName))
                    {
                        // For an Ustg14Check condition, the setting's conditions are rebuilt.
                        // Every non-Ustg14Check condition is cloned, a FieldCondition requiring
                        // the status field to equal FORMALCHECK_OK is appended, and the list is
                        // ordered by the service's field index for the default profile before it
                        // replaces the setting's conditions.
                        string ustg14CheckCustomSettingKey = "Ustg14Check";
                        var typeName = GetTypeName(condition);
                        if (typeName.Equals(ustg14CheckCustomSettingKey))
                        {
                            List<CustomSettingCondition> migratedConditions = new List<CustomSettingCondition>();
                            foreach (CustomSettingCondition localCondition in setting.Conditions)
                            {
                                string typeNameL = GetTypeName(localCondition);
                                if(!typeNameL.Equals(ustg14CheckCustomSettingKey))
                                {
                                    var clonedConditionL = localCondition.Clone() as CustomSettingCondition;
                                    migratedConditions.Add(clonedConditionL);
                                }
                            }

                            CustomSettingCondition statusProperty = new CustomSettingCondition()
                            {
                                TypeName = typeof(FieldCondition).AssemblyQualifiedName,
                                Settings = statusField.Id.ToString(),
                                CheckType = CheckType.Text.ToString(),
                                CheckValue = "FORMALCHECK_OK"
                            };
                            migratedConditions.Add(statusProperty);


                            var ruleService = IoC_Kernel.Kernel.Instance.Get<ICustomSettingService>();

                            var orderedFieldConditions = migratedConditions.OrderBy(c => ruleService.GetOrderedFieldIndex(c, defaultProfile.Id)).ToList().Clone();
                            if (orderedFieldConditions.Any())
                            {
                                setting.Conditions.Clear();
                                foreach (var orderedFieldCondition in orderedFieldConditions)
                                {
                                    setting.Conditions.Add(orderedFieldCondition);
                                }
                            }

                            // The rule also gets one Text condition with the value "True" for each
                            // old status field from the mapper that exists; a missing field yields
                            // ID 0 and is skipped.
                            var formalCheckInternalNameFields = InternalNameFieldMapper.GetFormalCheckFields().Where(InternalNameFieldMapper.IsOldTawLawStatusField);
                            foreach (var oldTawLawCheckStatusName in formalCheckInternalNameFields)
                            {
                                int statusFieldId = 0;
                                var oldTawLawCheckStatusField = fieldService.GetFieldByInternalName(oldTawLawCheckStatusName);
                                statusFieldId = oldTawLawCheckStatusField?.Id ?? 0;
                                if (statusFieldId > 0)
                                {
                                    ruleCondition = new RuleCondition();

                                    ruleCondition.CheckType = CheckType.Text;
                                    ruleCondition.FieldId = statusFieldId;
                                    ruleCondition.CheckValue = bool.TrueString;
                                    ruleCondition.IsActive = true;

                                    rule.RuleConditions.Add(ruleCondition);
                                }
                            }
                        }
                    }
                    else
                    {
                        DebugCTTools.BreakIfOnDevelopmentPc("condition.setting & condition.typeName null");
                    }
                }
                try
                {
                    // The rewritten setting is saved first. The rule then gets its FORMALCHECK_OK
                    // output mapping, names computed for the default profile, the current time and
                    // a default Id before InsertRule; no equality check is made here.
                    var ciService = IoC_Kernel.Kernel.Instance.Get<ICIService>();
                    ciService.UpdateCustomSetting(setting);

                    var outputValueMapping = new OutputMapping
                    {
                        Id = default,
                        IsActive = true,
                        FieldId = statusField.Id,
                        OutputValue = "FORMALCHECK_OK"
                    };

                    var outputMappingGroup = new OutputMappingGroup() { Id = default };
                    outputMappingGroup.OutputMappings.Add(outputValueMapping);
                    rule.OutputMappingGroups.Add(outputMappingGroup);


                    lookupRuleService.UpdateRuleSearchAndDisplayNames(rule, defaultProfile.Id);
                    rule.LastChangeOn = DateTime.Now;
                    rule.Id = default;

                    lookupRuleService.InsertRule(rule);
                }
                catch (Exception e)
                {
                    _log.Error(e);
                    // Rethrowing after logging lets the profile region's catch turn the failure
                    // into a failed update result.
                    throw;
                }
            }
        }
    }
}
