/*
 * Runs a version update that first applies two SQL scripts and then, for the accounting profile,
 * turns each ordered custom setting whose conditions refer to line items into a new active or
 * inactive lookup rule on the "Export" lookup table. ExecuteUpdate checks the profile and a set of
 * preconditions, sorts each custom setting's conditions into client, sender, field and custom
 * groups, and rewrites the amount and line-item conditions in place through
 * GetNewDarkProcessingCondition. CreateExportRule turns those groups into rule conditions plus one
 * output mapping that sets DataSourceToExport to the chosen booking table. Problems with single
 * rules do not stop the run; they are collected into one text report, shown in a message box only
 * in interactive sessions and written to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Presentation.Forms;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.Workflow.Core;
using Ninject;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 9, 4, 0)]
    [VersionDescription("Volldurchläufe überarbeitet")]
    public class UpdateV_4_9_4 : VersionUpdaterBase
    {
        /// <summary>
        /// Names the module this update belongs to.
        /// </summary>
        public override string Module => "CaptureThis.Core";

        /// <summary>
        /// Logger shared by every instance, so the static helper GetNewDarkProcessingCondition can
        /// also write warnings.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_9_4));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {

            // The default profile decides below whether the migration runs at all and which
            // booking table line-item rules get.
            var profileService = serviceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            // Exceptions are not suppressed, so a failing script stops the update before any
            // profile check is made.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_9_4, suppressExceptions: false, outputHandling: false);

             
            // missing columns for sender 
            WriteInfoToUI("Erstelle/Prüfe Normalisierungsspalten für Absender");
            // Both scripts run for every profile, because the profile checks only come afterwards.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_9_3_NormalizedColumns, suppressExceptions: false, outputHandling: false);

            // The names are compared after ToLower on both sides, so only the case is ignored; any
            // other profile ends the update here as successful.
            if (!profile.Name.ToLower().Equals(ProfileNameConstants.BUCHHALTUNG.ToLower()))
            {
                return new StandardVersionUpdateResult { Success = true };
            }

            // Post distributor products skip the rule migration but still count as a successful
            // update.
            if (profile.IsPostDistributorProduct())
            {
                return new StandardVersionUpdateResult { Success = true };
            }

            if (profile.Name.ToLower().Equals(ProfileNameConstants.DRASANOR.ToLower()))
            {
                // Throwing instead of returning a result aborts the update for this profile with
                // the given message.
                throw new OperationCanceledException("Neue Exportregel werden für " + profile.Name + " noch nicht angelegt. Siehe #10261");
            }


            // Becomes true only if the export table, a matching condition type and the client,
            // sender and DataSourceToExport fields are all found.
            bool readyForRuleMigration = false;

            // Maps the display name a condition type must have to the full .NET type name its
            // TypeName must contain.
            var newConditionForDarkProcessingCheck = new Dictionary<string, string>
            {
                { "Sachkonten vorhanden", typeof(AccountsExists).FullName },
                { "Projekt vorhanden", typeof(ProjectExists).FullName },
                { "Kostenträger vorhanden", typeof(CostObjectExists).FullName },
                { "Kostenstellen vorhanden", typeof(CostCentresExists).FullName }
            };

            bool anyOldExportTableExists = false;
            bool allNewExportConditionsExists = false;

            var lookupTableService = IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
            lookupTableService.InitCache(true);

            // SingleOrDefault gives null when no table has the internal name "Export" and throws
            // if more than one has it.
            var exportLookupTable = lookupTableService.GetLookupTables().SingleOrDefault(x => x.InternalName.Equals("Export"));
            anyOldExportTableExists = exportLookupTable != null;

            var customConditionTypeService = IoC_Kernel.Kernel.Instance.Get<ICustomConditionTypeService>();
            // The available types are synchronized before List is called, so the list reflects the
            // current assemblies.
            customConditionTypeService.SyncAvailableTypes();
            var customConditionTypes = customConditionTypeService.List();

            foreach (var kv in newConditionForDarkProcessingCheck)
            {
                // A type counts only when its Name equals the key exactly and its TypeName
                // contains the full type name; with |= the flag becomes true as soon as one of the
                // four entries matches.
                bool conditionExists = customConditionTypes.Any(x => x.Name.Equals(kv.Key) && x.TypeName.Contains(kv.Value));
                allNewExportConditionsExists |= conditionExists;
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // Each lookup by internal name may return null; the readiness check below turns a
            // missing client, sender or data source field into an abort.
            var clientField = fieldService.GetFieldByInternalName("ExternalClientNumber");
            var senderField = fieldService.GetFieldByInternalName("SupplierRefId");
            var sendergroupField = fieldService.GetFieldByInternalName("SenderGroup");
            var dataSourceToExportField = fieldService.GetFieldByInternalName("DataSourceToExport");

            bool allNewExportTableConditionsExists = false;
            bool allNewExportLineItemConditionsExists = false;

            if (dataSourceToExportField != null)
            {
                if (dataSourceToExportField.ValueLists != null && dataSourceToExportField.ValueLists.Any())
                {
                    // Only the first value list of the field is looked at.
                    var valueList = dataSourceToExportField.ValueLists[0];
                    
                    var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListServiceTemp>();
 
                    var valueListRows = valueListService.LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.None);

                    if (valueList != null && valueListRows.Any())
                    {
                        var needed = BookingTableToUse.Amounts.ToString();
                        // Enum ToString gives the member name, so this is true when any cell of
                        // any row holds exactly "Amounts"; the same test runs next for
                        // "LineItems".
                        allNewExportTableConditionsExists = valueListRows.Any(row => row.Values.Any(value => value.Value.Equals(needed)));

                        needed = BookingTableToUse.LineItems.ToString();
                        allNewExportLineItemConditionsExists = valueListRows.Any(row => row.Values.Any(value => value.Value.Equals(needed)));
                    }

                }
            }

            // All five parts must hold; for example, a missing sender field alone makes this false
            // and aborts the whole update.
            readyForRuleMigration = anyOldExportTableExists && allNewExportConditionsExists && clientField != null && senderField != null && dataSourceToExportField != null;

            if (!readyForRuleMigration)
            {
                var sb = new System.Text.StringBuilder();
                sb.AppendLine("Vorbedingungen für Regelmigration sind nicht erfüllt:");
                // Only the failed checks are written, one per line, so the exception message lists
                // just what is missing.
                if (!anyOldExportTableExists) sb.AppendLine("Export-LookupTable:" + anyOldExportTableExists);
                if (!allNewExportConditionsExists) sb.AppendLine("New-RuleConditions:" + allNewExportConditionsExists);
                if (clientField == null) sb.AppendLine("Client Field is missing!");
                if (senderField == null) sb.AppendLine("Sender Field is missing!");
                if (dataSourceToExportField == null) sb.AppendLine("DataSource Field is missing!");

                var str = sb.ToString();
                // Thrown before any custom setting is touched, so nothing has been migrated when
                // the preconditions fail.
                throw new OperationCanceledException(str);
            }


            var lookupRuleService = serviceFactory.Get<ILookupRuleService>();

            var customSettingService = IoC_Kernel.Kernel.Instance.Get<ICustomSettingService>();
            // Sorting by Prio makes the new export rules get ascending priorities in the same
            // order as the custom settings.
            var customSettings = customSettingService.GetCustomSettings().OrderBy(x => x.Prio).ToList();
            // Collects one line per problem over all custom settings; its text becomes the report
            // at the end.
            var sbError = new System.Text.StringBuilder();

            // Maps German display texts to the simple class names of the amount checks; the values
            // are matched by substring against condition TypeNames.
            var amounts = new Dictionary<string, string>
            {
                { "Sachkonten zu Endbeträgen vorhanden", nameof(AccountsExistForAmounts) },
                { "Kostenstellen zu Endbeträgen vorhanden", nameof(CostCentresExistForAmounts) },
                { "Projekt zu Endbeträgen vorhanden", nameof(ProjectExistForAmounts) },
                { "Kostenträger zu Endbeträgen vorhanden", nameof(CostObjectExistForAmounts) },
                { "Steuerschlüssel zu Endbeträgen vorhanden", nameof(TaxRateKeyExistForAmounts) }
            };

            // Same as the amount map, for the line-item checks; these names are also used to find
            // conditions that need rewriting.
            var lineItems = new Dictionary<string, string>
            {
                { "Einzelpositionen vollständig mit Sachkonten", nameof(AccountsExistForLineItems) },
                { "Einzelpositionen vollständig mit Kostenstellen", nameof(CostCentresExistForLineItems) },
                { "Einzelpositionen mit Projekt", nameof(ProjectExistForLineItems) },
                { "Einzelpositionen vollständig mit Kostenträger", nameof(CostObjectExistForLineItems) },
                { "Einzelpositionen vollständig", nameof(LineItemsCompleteByReferenceAndFromTraining) },
                { "Einzelpositionen Brutto/Netto vollständig", nameof(LineItemsFromTraining) },
                { "Einzelpositionen vollständig mit Mengen", nameof(QuantityExistForLineItems) },
                { "Einzelpositionen vollständig mit Steuerschlüsseln", nameof(TaxRateKeyExistForLineItems) }
            };


            // First rule gets 8 and each created rule 8 more, so the k-th rule gets 8·k: 8, 16, 24
            // and so on.
            int prio = 8;
            foreach (var customSetting in customSettings)
            {
                // Any exception for one custom setting is caught at the end of this block, logged
                // and reported, and the loop goes on with the next setting.
                try
                {
                    bool anyAmount = false;
                    bool anyLineItem = false;

                    foreach (var fieldCondition in amounts)
                    {
                        // Each pass overwrites anyAmount, and the break keeps the first true
                        // result; a null condition or empty TypeName never counts.
                        anyAmount = customSetting.Conditions.Any(x => x is not null && !string.IsNullOrEmpty(x.TypeName) && x.TypeName.Contains(fieldCondition.Value));
                        if (anyAmount) break;
                    }

                    foreach (var lineItemCondition in lineItems)
                    {
                        // Besides the listed names, any TypeName containing "LineItems" counts, so
                        // for example "AccountsExistForLineItems" marks the setting as a line-item
                        // rule.
                        anyLineItem = customSetting.Conditions.Any(x => x is not null && !string.IsNullOrEmpty(x.TypeName) && (x.TypeName.Contains(lineItemCondition.Value) || x.TypeName.Contains("LineItems")));
                        if (anyLineItem) break;
                    }

                    // A setting with neither kind of condition is treated as an amount rule and is
                    // then skipped like one.
                    if (!anyAmount && !anyLineItem)
                    {
                        anyAmount = true;
                    }

                    _log.InfoFormat($"Process Rule #{customSetting.Id}");

                    string dataSourceToExportValue = "";

                    // Settings classed as amount-only reach continue, so they get no export rule
                    // and their conditions stay unchanged.
                    if (anyAmount && !anyLineItem)
                    {
                        dataSourceToExportValue = BookingTableToUse.Amounts.ToString() ?? "";
                        continue;
                    }
                    else
                    {
                        // Line-item-only settings and mixed settings get the same booking table.
                        if (!anyAmount && anyLineItem)
                        {
                            // When line item grouping is disabled in the profile, the booking
                            // table is LineItemsNotGrouped instead of LineItems.
                            if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.COMPLETION_DISABLE_LINEITEM_GROUPING, false))
                            {
                                dataSourceToExportValue = BookingTableToUse.LineItemsNotGrouped.ToString() ?? "";
                            }
                            else
                            {
                                dataSourceToExportValue = BookingTableToUse.LineItems.ToString() ?? "";
                            }
                        }
                        else
                        {
                            if (anyAmount && anyLineItem)
                            {
                                // The profile setting defaults to false, so without it the value
                                // is "LineItems".
                                if (profile.GetCustomSettingValue(ProfileCustomSettingConstants.COMPLETION_DISABLE_LINEITEM_GROUPING, false))
                                {
                                    dataSourceToExportValue = BookingTableToUse.LineItemsNotGrouped.ToString() ?? "";
                                }
                                else
                                {
                                    dataSourceToExportValue = BookingTableToUse.LineItems.ToString() ?? "";
                                }
                            }
                        }

                    }

                    // The conditions are sorted into the groups below; together they decide which
                    // rule conditions CreateExportRule builds.
                    if (!string.IsNullOrWhiteSpace(dataSourceToExportValue))
                    {
                        var clientConditionsDarkProcessing = new List<CustomSettingCondition>();
                        var senderConditionsDarkProcessing = new List<CustomSettingCondition>();
                        var migratedConditions = new List<CustomSettingCondition>();
                        var fieldConditions = new List<CustomSettingCondition>();
                        var sendergroupConditions = new List<CustomSettingCondition>();
                        var customConditions = new List<CustomSettingCondition>();


                        foreach (var condition in customSetting.Conditions)
                        {
                            // A condition whose TypeName contains any amount or line-item check
                            // name is rewritten to the general check and kept; it is not added to
                            // any export-rule group.
                            if (!string.IsNullOrEmpty(condition.TypeName) && (amounts.Values.Any(v => condition.TypeName.Contains(v)) ||
                                lineItems.Values.Any(v => condition.TypeName.Contains(v))))
                            {
                                //for dark processing a new rule is needed
                                var migratedCondition = GetNewDarkProcessingCondition(condition);
                                // The helper changes the same condition object, so the custom
                                // setting's own list already holds the rewritten condition.
                                migratedConditions.Add(migratedCondition);
                                continue;
                            }

                            // Every other condition stays on the custom setting unchanged; the
                            // checks below only decide whether it is also copied into the export
                            // rule.
                            migratedConditions.Add(condition);



                            // Conditions without Settings are kept on the custom setting but are
                            // not added to the export rule.
                            if (string.IsNullOrWhiteSpace(condition.Settings)) continue;//e.g Haus Condition

                            // The lookarounds make the field id match only as a whole number: with
                            // id 12, "12" or "a12;" match but "112" and "120" do not.
                            if (System.Text.RegularExpressions.Regex.IsMatch(condition.Settings, @"(?<!\d)" + clientField.Id.ToString() + @"(?!\d)"))
                            {
                                // The client test runs before the sender test, so a setting that
                                // mentions both ids is classed as a client condition only.
                                clientConditionsDarkProcessing.Add(condition);
                                continue;
                            }

                            if (System.Text.RegularExpressions.Regex.IsMatch(condition.Settings, @"(?<!\d)" + senderField.Id.ToString() + @"(?!\d)"))
                            {
                                // Sender conditions are mapped onto the sender field in
                                // CreateExportRule.
                                senderConditionsDarkProcessing.Add(condition);
                                continue;
                            }

                            int conditionFieldId = -1;
                            // Settings that are a plain integer are read as a field id.
                            if (int.TryParse(condition.Settings, out conditionFieldId))
                            {
                                //check if exists in field list
                                FieldForLookup fieldForCondition = exportLookupTable.Fields.FirstOrDefault(field => field.Id == conditionFieldId);


                                //condition exists only in workflow tab #11840
                                //trying to migrate but the field don't exists in lookuptable
                                //add field to lookup table for now
                                if (fieldForCondition == null)
                                {
                                    // The missing field is loaded, added to the export table and
                                    // the table is saved at once, so later conditions with the
                                    // same id find it there.
                                    var newField = fieldService.GetField(conditionFieldId);
                                    fieldForCondition = FieldForLookup.Convert(newField);
                                    exportLookupTable.Fields.Add(fieldForCondition);
                                    lookupTableService.UpdateLookupTable(exportLookupTable);
                                    // The report names the setting and the added field so the rule
                                    // can be checked by hand.
                                    sbError.AppendFormat("Volldurchlaufsregel #{0} bitte prüfen (Feld war nicht in Exporttabelle enthalten: {1})", customSetting.Id, newField.DisplayName);
                                    sbError.AppendLine();
                                    //we will migrate this condition
                                    fieldConditions.Add(condition);
                                    continue;
                                }

                                // The field id is read again from Settings in CreateExportRule to
                                // build the rule condition.
                                fieldConditions.Add(condition);
                                continue;
                            }

                            if (!string.IsNullOrWhiteSpace(condition.TypeName))
                            {
                                // Exact match against the type names already registered on the
                                // export table.
                                bool typeNameForConditionExists = exportLookupTable.CustomConditionTypes.Any(x => x.TypeName.Equals(condition.TypeName));
                                if (typeNameForConditionExists)
                                {
                                    customConditions.Add(condition);
                                    continue;
                                }

                                // if table is the only condition, we do not need to add the condition
                                if (IgnoreTypeNameForLookup(condition.TypeName)) continue;

                                //trying to migrate but the typename for condition don't exists in conditiontypes
                                //add type name to lookup table for now
                                Type conditionType = Type.GetType(condition.TypeName);
                                // The table is saved only when the helper reports that it added
                                // the type.
                                bool added = UpdateV_4_9_0.AddIfConditionNotExists(customConditionTypes, conditionType, exportLookupTable);
                                if (added)
                                {
                                    lookupTableService.UpdateLookupTable(exportLookupTable);
                                }

                                // The condition is still added to the export rule, and the report
                                // asks for a manual check.
                                sbError.AppendFormat("Volldurchlaufsregel #{0} bitte prüfen (Prüfbedingung war nicht in Exporttabelle enthalten: {1})", customSetting.Id, condition.TypeName);
                                sbError.AppendLine();
                                customConditions.Add(condition);
                                continue;

                            }

                            //we cannot migrate this rule, so we just inform user so he can fix the rule manually
                            sbError.AppendFormat("Volldurchlaufsregel #{0} bitte prüfen (??? Unbekannter Fehler !!!)", customSetting.Id);
                            sbError.AppendLine();
                        }

                        if (migratedConditions.Any())
                        {
                            int anzahlAlterRegelBedingungen = customSetting.Conditions.Count;
                            // The list is cleared and filled from migratedConditions, so the
                            // setting keeps the same order with the rewritten objects in place.
                            customSetting.Conditions.Clear();

                            // The report gets an entry and an attached debugger breaks when the
                            // counts differ, but the new list is used anyway.
                            if (anzahlAlterRegelBedingungen != migratedConditions.Count)
                            {
                                sbError.AppendFormat("Volldurchlaufsregel #{0} bitte prüfen (Anzahl bei Migration von Bedingungen stimmt nicht)", customSetting.Id);
                                sbError.AppendLine();

                                DebugCTTools.BreakIfDebuggerIsAttached("Count bei Migration von Volldurchlaufsbedingungen stimmt nicht");
                            }

                            foreach (var condition in migratedConditions)
                            {
                                customSetting.Conditions.Add(condition);
                            }
                        }

                        LookupRule newExportLookupRule = null;

                        // Empty for the "Amounts" table, so only line-item rules get the extra
                        // completeness check.
                        string conditionToAddAssembly = GetConditionToAddAssembly(dataSourceToExportValue);
                        newExportLookupRule = CreateExportRule(exportLookupTable, clientField, senderField, dataSourceToExportField, dataSourceToExportValue, conditionToAddAssembly, clientConditionsDarkProcessing, senderConditionsDarkProcessing, sendergroupConditions: sendergroupConditions, moreFieldConditions: fieldConditions, moreCustomConditions: customConditions);

                        if (newExportLookupRule != null)
                        {
                            var ciService = serviceFactory.Get<ICIService>();
                            try
                            {
                                // The custom setting is saved before the export rule, so a failure
                                // while inserting the rule leaves the rewritten setting already
                                // stored.
                                ciService.UpdateCustomSetting(customSetting);
                            }
                            catch (Exception ex)
                            {
                                // Source is set before rethrowing so the outer catch logs which
                                // call and which setting failed.
                                ex.Source = "customSetting: cIs.UpdateCustomSetting(customSetting), Id = " + customSetting.Id.ToString();
                                throw;
                            }

                            //insert rule
                            newExportLookupRule.Prio = prio;
                            // The counter advances only for rules actually created, so skipped
                            // settings leave no gaps.
                            prio += 8;

                            // Reaching 999990 needs about 125000 created rules (8·124999 =
                            // 999992); it is only logged and the rule is still saved.
                            if (newExportLookupRule.Prio >= 999990)
                            {
                                const string m = "Priorität muss überprüft werden";
                                DebugCTTools.BreakIfDebuggerIsAttached(m);
                                _log.ErrorFormat(m);
                            }

                            // The new rule copies the custom setting's active state.
                            newExportLookupRule.Status = RuleStatus.Active;
                            if (!customSetting.IsActive)
                            {
                                newExportLookupRule.Status = RuleStatus.Inactive;
                            }

                            try
                            {
                                // Display names are computed for the profile first; Name is then
                                // taken from FullNameForDisplay, so this order is needed.
                                lookupRuleService.UpdateRuleSearchAndDisplayNames(newExportLookupRule, profile.Id);
                                newExportLookupRule.Name = newExportLookupRule.FullNameForDisplay;
                                lookupRuleService.UpdateOrInsertRule(newExportLookupRule);
                            }
                            catch (Exception ex)
                            {
                                // The rule's display name is put into Source so the log shows
                                // which rule could not be saved.
                                ex.Source = "newExportLookupRule: lookupRuleService.UpdateOrInsertRule()/SetRuleName() , Name = " + newExportLookupRule.FullNameForDisplay;
                                throw;
                            }
                        }
                        else
                        {
                            sbError.AppendFormat("Volldurchlaufsregel #{0} bitte prüfen (Exportregel konnte nicht angelegt werden)", customSetting.Id);
                            sbError.AppendLine();
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    // Uses the custom setting's ToString and the full exception text, so the
                    // report holds the stack trace too.
                    sbError.AppendLine($"Error at {customSetting}: {ex}");
                }
            }

            var sbErrorString = sbError.ToString();
            if (!string.IsNullOrWhiteSpace(sbErrorString))
            {

                // A message box only appears when the process runs interactively and the updater
                // session is not marked non-interactive.
                if (Environment.UserInteractive && !UpdaterSession.Instance.NonInteractive)
                {
                    MessageBoxAdapter.Show(sbErrorString, null, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

                // The relative path puts the report in the current working directory and replaces
                // an earlier file of the same name.
                File.WriteAllText("DarkprocessingMigrationReport.txt", sbErrorString);
            }

            // The update counts as successful even when the report lists problems.
            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Returns true for condition types that get no rule condition in the export table; the
        /// compare uses the exact assembly-qualified name, so a string with other version or
        /// culture parts does not match.
        /// </summary>
        private bool IgnoreTypeNameForLookup(string conditionTypeName)
        {
            if (conditionTypeName == typeof(InvoiceDataComplete).AssemblyQualifiedName)
            {
                return true;
            }
                
            if (conditionTypeName == typeof(InvoiceDataCompleteFromTraining).AssemblyQualifiedName)
            {
                return true;
            }
            
            if (conditionTypeName == typeof(InvoiceDataCompleteFromTrainingOnlyGross).AssemblyQualifiedName)
            {
                return true;
            }

            if (conditionTypeName == typeof(InvoiceDataCompleteAnySource).AssemblyQualifiedName)
            {
                return true;
            }

            if (conditionTypeName == typeof(TaxRateKeyExistForAmounts).AssemblyQualifiedName)
            {
                return true;
            }

            if (conditionTypeName == typeof(TaxRateKeyExistForLineItems).AssemblyQualifiedName)
            {
                return true;
            }

            if (conditionTypeName == typeof(Ustg14Check).AssemblyQualifiedName)
            {
                return true;
            }

            if (conditionTypeName == typeof(ClientRecognizedCheck).AssemblyQualifiedName)
            {
                return true;
            }

            if (conditionTypeName == typeof(SenderRecognizedCheck).AssemblyQualifiedName)
            {
                return true;
            }

            if (conditionTypeName == typeof(AccountingTableIsFilled).AssemblyQualifiedName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the assembly-qualified name of LineItemsCompleteByReferenceAndFromTraining for
        /// "LineItems" or "LineItemsNotGrouped", and an empty string for any other value, such as
        /// "Amounts".
        /// </summary>
        private string GetConditionToAddAssembly(string dataSourceToExportValue)
        {
            string result = "";

            if (dataSourceToExportValue.Equals(BookingTableToUse.LineItems.ToString()) || dataSourceToExportValue.Equals(BookingTableToUse.LineItemsNotGrouped.ToString()))
            {
                result = typeof(LineItemsCompleteByReferenceAndFromTraining).AssemblyQualifiedName;
            }

            return result;
        }

        /// <summary>
        /// Rewrites the given condition in place and returns the same object; the tests run in
        /// order, so a name containing both "Accounts" and "Project" becomes AccountsExists.
        /// </summary>
        private static CustomSettingCondition GetNewDarkProcessingCondition(CustomSettingCondition condition)
        {
            // For example "AccountsExistForLineItems" contains "Accounts" and becomes
            // AccountsExists.
            if (condition.TypeName.Contains("Accounts"))//Sachkonten -- New für Endbeträge
            {
                condition.TypeName = typeof(AccountsExists).AssemblyQualifiedName;
            }
            else if (condition.TypeName.Contains("CostCentre"))//Kostenstellen
            {
                condition.TypeName = typeof(CostCentresExists).AssemblyQualifiedName;
            }
            else if (condition.TypeName.Contains("Project"))//Projekt
            {
                condition.TypeName = typeof(ProjectExists).AssemblyQualifiedName;
            }
            else if (condition.TypeName.Contains("CostObject"))//Kostenträger
            {
                condition.TypeName = typeof(CostObjectExists).AssemblyQualifiedName;
            }
            else if (condition.TypeName.Contains("TaxRateKey"))//Steuerschlüssel
            {
                condition.TypeName = typeof(TaxRateKeyExists).AssemblyQualifiedName;
            }
            else
            {
                // Names matching none of the five, such as "LineItemsFromTraining", keep their
                // TypeName and only a warning is logged.
                _log.WarnFormat("{0} wird nicht migriert", condition.TypeName);
            }
            // Settings is cleared in every branch, including the unmatched one.
            condition.Settings = "";
            return condition;
        }

        /// <summary>
        /// Builds an export rule whose conditions come from the grouped custom setting conditions
        /// and whose single output sets the assignment field to the given value.
        /// </summary>
        private static LookupRule CreateExportRule(
                        LookupTable exportLookupTable, 
                        Field clientField, Field senderField, Field assignmentField,
                        string assignmentValue, 
                        string conditionToAddAssembly, 
                        List<CustomSettingCondition> clientConditionsDarkProcessing,
                        List<CustomSettingCondition> senderConditionsDarkProcessing,
                        List<CustomSettingCondition> sendergroupConditions,
                        List<CustomSettingCondition> moreFieldConditions,
                        List<CustomSettingCondition> moreCustomConditions)
        {
            // The rule is created for the export table, so its conditions and mappings refer to
            // that table's fields and types.
            var lookupRule = LookupRule.CreateLookupRule(exportLookupTable);
            var conditionList = new Iesi.Collections.Generic.HashedSet<RuleCondition>();
            if (clientConditionsDarkProcessing != null)
            {
                foreach (var condition in clientConditionsDarkProcessing)
                {
                    // Client conditions compare the client field against the old CheckValue; the
                    // check type is parsed from the old rule's RuleName.
                    var ruleCondition = new RuleCondition
                    {
                        IsActive = true,
                        FieldId = clientField.Id,
                        CheckValue = condition.CheckValue,
                        CheckType = CheckTypeExtensions.GetCheckTypeFromString(condition.RuleName),
                        CustomSettingImpl = null
                    };

                    conditionList.Add(ruleCondition);
                }
            }

            if (senderConditionsDarkProcessing != null)
            {
                foreach (var condition in senderConditionsDarkProcessing)
                {
                    // Sender conditions get the same mapping as client conditions, only on the
                    // sender field.
                    var ruleCondition = new RuleCondition
                    {
                        IsActive = true,
                        FieldId = senderField.Id,
                        CheckValue = condition.CheckValue,
                        CheckType = CheckTypeExtensions.GetCheckTypeFromString(condition.RuleName),
                        CustomSettingImpl = null
                    };
                    conditionList.Add(ruleCondition);
                }
            }

            if (moreFieldConditions != null)
            {
                foreach (var condition in moreFieldConditions)
                {
                    int fieldId = -1;
                    // Settings is parsed again as the field id; a condition whose Settings is not
                    // an integer is skipped here.
                    if (!int.TryParse(condition.Settings, out fieldId)) continue;
                    var ruleCondition = new RuleCondition
                    {
                        IsActive = true,
                        FieldId = fieldId,
                        CheckValue = condition.CheckValue,
                        CheckType = CheckTypeExtensions.GetCheckTypeFromString(condition.RuleName),
                        CustomSettingImpl = null
                    };
                    conditionList.Add(ruleCondition);
                }
            }

            if (moreCustomConditions != null)
            {
                foreach (var condition in moreCustomConditions)
                {
                    // Custom conditions call the named type and expect the text "True", which is
                    // what true.ToString() gives.
                    var ruleCondition = new RuleCondition()
                    {
                        IsActive = true,
                        CustomSettingImpl = condition.TypeName,
                        CheckType = CheckType.Custom,
                        CheckValue = true.ToString(),
                        FieldId = null
                    };
                    conditionList.Add(ruleCondition);
                }
            }


            // Added only for line-item booking tables, as decided by GetConditionToAddAssembly.
            if (!string.IsNullOrWhiteSpace(conditionToAddAssembly))
            {
                var ruleCondition = new RuleCondition()
                {
                    IsActive = true,
                    CustomSettingImpl = conditionToAddAssembly,
                    CheckType = CheckType.Custom,
                    CheckValue = true.ToString(),
                    FieldId = null
                };
                conditionList.Add(ruleCondition);
            }

            lookupRule.RuleConditions = conditionList;

            var outputMappingGroupList = new Iesi.Collections.Generic.HashedSet<OutputMappingGroup>();

            var outputMappingGroup = new OutputMappingGroup();
            // The only output of the rule: it writes the chosen booking table name into the
            // assignment field, which ExecuteUpdate passes as the DataSourceToExport field.
            var outputMapping = new OutputMapping
            {
                IsActive = true,
                FieldId = assignmentField.Id,
                OutputValue = assignmentValue
            };
            outputMappingGroup.OutputMappings.Add(outputMapping);

            outputMappingGroupList.Add(outputMappingGroup);

            lookupRule.OutputMappingGroups = outputMappingGroupList;

            return lookupRule;
        }


    }
}
