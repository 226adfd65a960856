/*
 * Moves the default profile of a booking product to per-task settings and splits one rule lookup
 * table into a formal-check table and a factual-check table. ExecuteUpdate runs an embedded SQL
 * script first. Only for booking products does it then rename two settings, do the split, derive
 * each task flag from profile fields and lookup rules, and save the profile. The split creates any
 * missing target table and moves each rule whose active outputs write check-status fields. It
 * merges fields and strips the other check kind, then deletes the source table once it has no
 * rules left. Every helper relies on the services and profile that ExecuteUpdate stores in fields
 * first.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using valreza.Learning.Core.Services.Lookup;
using System.Collections.Generic;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates._4._12._00
{
    [Version(4, 12, 0, 0, 1, false, false)]
    [VersionDescription("Neue Oberflächen für die Grundkonfiguration")]
    public class UpdateV_4_12_00_Facelift : VersionUpdaterBase
    {
        /// <summary>
        /// Services and the profile below are assigned once at the top of ExecuteUpdate, and every
        /// private helper reads them. No helper may therefore run before that assignment, or it
        /// would dereference null.
        /// </summary>
        private IServiceFactory _serviceFactory;
        private IProfileService _profileService;
        private ILookupTableService _lookupTableService;
        private ILookupRuleService _lookupRuleService;
        /// <summary>
        /// Resolves fields by internal name. This is used both for the rule-routing Id lists and
        /// for each field that is merged into a lookup table.
        /// </summary>
        private IFieldService _fieldService;
        /// <summary>
        /// The default profile, shared by every step. ExecuteUpdate writes its task flags and the
        /// Update*Settings helpers read Task_FormalCheck and Task_FactualCheck, so the value each
        /// helper sees depends on where it runs in ExecuteUpdate.
        /// </summary>
        private Profile _profile;

        /// <summary>
        /// Fixed module name that this update is filed under. It does not vary with the profile or
        /// the database.
        /// </summary>
        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        /// <summary>
        /// Returns a success result whenever it finishes. A failing service call surfaces only as
        /// an exception, never as Success = false. A profile that is not a booking product receives
        /// only the SQL script and is neither changed nor saved here.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            this._serviceFactory = serviceFactory;
            this._profileService = serviceFactory.Get<IProfileService>();
            this._lookupTableService = serviceFactory.Get<ILookupTableService>();
            this._lookupRuleService = serviceFactory.Get<ILookupRuleService>();
            this._fieldService = serviceFactory.Get<IFieldService>();
            // Every later step edits this one profile object. None of its custom-setting changes
            // are persisted until the profile Update call near the end of the booking branch.
            this._profile = this._profileService.GetDefaultProfile();

            // The script runs before any service is queried, so the lookup tables, rules and
            // fields read below reflect whatever state it leaves in the database.
            this.SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_12_00_Facelift);

            if (this._profile.IsBookingProduct())
            {
                // These run before the split, which reads Task_FormalCheck and Task_FactualCheck
                // when it decides IsActive for the new tables. At that moment the flags hold
                // whatever these calls left, not the values recomputed a few lines further down.
                this.RenameCustomSetting(this._profileService, "FormalCheckEnabled", ProfileCustomSettingConstants.Task_FormalCheck);
                this.RenameCustomSetting(this._profileService, "FactualCheckEnabled", ProfileCustomSettingConstants.Task_FactualCheck);

                // Ensures the FormalCheck and FactualCheck tables exist and redistributes the
                // rules, all before the task flags are recomputed and HandleSelectedTasks runs.
                this.SplitERPBusinessRulesToFormalAndFactualCheckRules();

                // These two task flags are fixed for every booking product, regardless of fields
                // or rules.
                this._profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_OnlyDetermineDocumentFields, false);
                this._profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_Tagging, true);

                // One field list serves all the flag checks below. Each flag turns true as soon as
                // a single field's internal name passes its mapper test. Example: a profile whose
                // relevant fields include only a factual-check field ends with FormalCheck false
                // and FactualCheck true.
                List<Field> relevantFieldsAndColumnsForProfile = this._profileService.GetRelevantFieldsAndColumnsForProfile(this._profile);
                bool hasFormalCheck = relevantFieldsAndColumnsForProfile.Any(x => InternalNameFieldMapper.IsFormalCheck(x.InternalName));
                this._profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_FormalCheck, hasFormalCheck);

                bool hasFactualCheck = relevantFieldsAndColumnsForProfile.Any(x => InternalNameFieldMapper.IsFactualCheckField(x.InternalName));
                this._profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, hasFactualCheck);

                bool hasAccounting = relevantFieldsAndColumnsForProfile.Any(x => InternalNameFieldMapper.IsAccounting(x.InternalName));
                this._profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_Accounting, hasAccounting);

                // Distribution is true if either source says so. A profile with no distribution
                // field still gets true when the ApprovalWorkflow table returns at least one rule,
                // and false only when both tests fail.
                bool hasDistributionByField = relevantFieldsAndColumnsForProfile.Any(x => InternalNameFieldMapper.IsDistribution(x.InternalName));
                var approvalLookupTable = this._lookupTableService.GetLookupTable("ApprovalWorkflow");
                bool hasApprovalLookupTable = this._lookupRuleService.GetLookupRulesForLookupTable(approvalLookupTable, true).Any();
                this._profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_Distribution, hasDistributionByField || hasApprovalLookupTable);

                // Master-data creation is always switched off by this update.
                this._profile.SetCustomSettingValue(ProfileCustomSettingConstants.Task_MasterDataCreation, false);

                // The second argument is true only when the database already held data. The
                // profile save comes after this call, so anything HandleSelectedTasks does to this
                // profile object before then is persisted with it.
                this._lookupTableService.HandleSelectedTasks(this._profile, !UpdaterSession.Instance.IsDatabaseEmpty);
                this._profileService.Update(this._profile);

                // Priority re-sorting happens only on an empty database, which is the same case in
                // which HandleSelectedTasks was passed false just above.
                if (UpdaterSession.Instance.IsDatabaseEmpty)
                {
                    LookupTablePriorizer lookupTablePriorizer = new LookupTablePriorizer();
                    lookupTablePriorizer.SortByPrioAndUpdateIfRequired(true);
                }
            }

            // Reached for both booking and non-booking profiles. Success is fixed here and is not
            // derived from any of the preceding steps.
            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Runs in four phases: build the Id lists of formal and factual output fields, make sure
        /// both target tables exist, move rules into them, then refresh both tables' settings and
        /// fields and drop the ERP table if it is empty. A missing ERP table is allowed: the
        /// targets are still created or refreshed with default settings, and no ERP rules move.
        /// </summary>
        private void SplitERPBusinessRulesToFormalAndFactualCheckRules()
        {
            // The named status fields are listed explicitly in addition to every field the mapper
            // classifies as formal check, so they count as formal outputs even if IsFormalCheck
            // does not match them.
            List<Field> fields = this._fieldService.GetFields();
            var formalCheckFields = new List<Field>
            {
                this._fieldService.GetFieldByInternalName("BankDataCheckStatus"),
                this._fieldService.GetFieldByInternalName("FormalCheckStatus")
            };
            formalCheckFields.AddRange(fields.Where(x => InternalNameFieldMapper.IsFormalCheck(x.InternalName)));
            // Null entries come from names that GetFieldByInternalName could not resolve, and they
            // are dropped. Distinct keeps a field that is both named and matched only once; for
            // example, if FormalCheckStatus also passes IsFormalCheck, its Id appears a single
            // time.
            IList<int> formalCheckFieldIds = formalCheckFields.Where(field => field != null).Select(field => field.Id).Distinct().ToList();

            var factualCheckFields = new List<Field>
            {
                this._fieldService.GetFieldByInternalName("ArticleCheckStatus"),
                this._fieldService.GetFieldByInternalName("JobNumberCheckStatus"),
                this._fieldService.GetFieldByInternalName("OrderCheckStatus"),
                this._fieldService.GetFieldByInternalName("DeliveryCheckStatus"),
                this._fieldService.GetFieldByInternalName("FactualCheckStatus")
            };
            factualCheckFields.AddRange(fields.Where(x => InternalNameFieldMapper.IsFactualCheckField(x.InternalName)));
            // Same construction for the factual side, with five named status fields plus every
            // field that IsFactualCheckField accepts.
            IList<int> factualCheckFieldIds = factualCheckFields.Where(field => field != null).Select(field => field.Id).Distinct().ToList();

            LookupTable erpLookupTable = this._lookupTableService.GetLookupTable("ERP");
            LookupTable factualCheckLookupTable = this._lookupTableService.GetLookupTable("FactualCheck");
            LookupTable formalCheckLookupTable = this._lookupTableService.GetLookupTable("FormalCheck");
            // Existence is captured before any insert, so these flags describe the database as
            // this update found it. A table created below still counts as missing for the rule
            // passes.
            bool hasErpLookupTable = erpLookupTable != null;
            bool hasFactualCheckLookupTable = factualCheckLookupTable != null;
            bool hasFormalCheckLookupTable = formalCheckLookupTable != null;

            if (!hasFactualCheckLookupTable)
            {
                // With a null ERP table, the new table gets inactive status, the default execution
                // area and priority 6 (see UpdateSettingsFactualCheckLookupTable).
                factualCheckLookupTable = this.CreateFactualCheckLookupTable(erpLookupTable);
                this._lookupTableService.InsertLookupTable(factualCheckLookupTable);
            }

            if (!hasFormalCheckLookupTable)
            {
                // The new formal table is seeded from the factual table rather than from the ERP
                // table. These values only matter for the insert, because
                // UpdateSettingsFormalCheckLookupTable reapplies ERP-based settings before the
                // final update.
                formalCheckLookupTable = this.CreateFormalCheckLookupTable(factualCheckLookupTable);
                this._lookupTableService.InsertLookupTable(formalCheckLookupTable);
            }

            // Only a formal table that existed before this update can already hold rules. Those
            // rules whose active outputs write factual-check fields move to the factual table.
            // Doing this before the ERP pass means rules that the ERP pass places into the formal
            // table are not re-examined and moved on.
            if (hasFormalCheckLookupTable)
            {
                IList<LookupRule> newFormalRules = this._lookupRuleService.GetLookupRulesForLookupTable(formalCheckLookupTable, true);
                foreach (LookupRule rule in newFormalRules)
                {
                    this.MoveRuleIfHasThenField(rule, factualCheckFieldIds, factualCheckLookupTable);
                }
            }

            if (hasErpLookupTable)
            {
                // The rule list is fetched once, before any moves. Moving a rule therefore deletes
                // it from the ERP table without disturbing this loop's collection.
                IList<LookupRule> erpLookupRules = this._lookupRuleService.GetLookupRulesForLookupTable(erpLookupTable, true);
                foreach (LookupRule erpRule in erpLookupRules)
                {
                    // The formal check wins ties: a rule writing both kinds goes to the formal
                    // table only. Example, assuming both status fields resolve: outputs to
                    // FormalCheckStatus and FactualCheckStatus go to formal, FactualCheckStatus
                    // alone goes to factual, and neither keeps the rule in the ERP table.
                    bool moved = this.MoveRuleIfHasThenField(erpRule, formalCheckFieldIds, formalCheckLookupTable);
                    if (!moved)
                    {
                        this.MoveRuleIfHasThenField(erpRule, factualCheckFieldIds, factualCheckLookupTable);
                    }
                }
            }

            //Settings
            this.UpdateSettingsFactualCheckLookupTable(erpLookupTable, factualCheckLookupTable);
            // Settings were just refreshed from the ERP table. Fields are merged next and then
            // fields of the other check kind are stripped. The strip must follow the merge,
            // because the merge copies every ERP field, including formal ones. All of this is in
            // memory until UpdateLookupTable persists it.
            this.AddNotExistingFieldsToFactualCheckLookupTable(factualCheckLookupTable, erpLookupTable);
            this.RemoveFormalCheckFields(factualCheckLookupTable);
            this._lookupTableService.UpdateLookupTable(factualCheckLookupTable);

            // Same refresh, merge, strip and save for the formal table. These settings overwrite
            // the values seeded from the factual table at creation; for example, with no ERP
            // table, Prio ends at 5.
            this.UpdateSettingsFormalCheckLookupTable(erpLookupTable, formalCheckLookupTable);
            this.AddNotExistingFieldsToFormalCheckLookupTable(formalCheckLookupTable, erpLookupTable);
            this.RemoveFactualCheckFields(formalCheckLookupTable);
            this._lookupTableService.UpdateLookupTable(formalCheckLookupTable);

            // The ERP table is deleted only when the rule passes have emptied it. A single rule
            // that writes neither kind of check field keeps the table. The early return skips
            // nothing else, because this is the method's last step.
            if (hasErpLookupTable)
            {
                bool hasRules = this._lookupRuleService.GetLookupRulesForLookupTable(erpLookupTable, true).Any();
                if (hasRules)
                {
                    return;
                }
                erpLookupTable.CustomConditionTypes = null;
                this._lookupTableService.DeleteLookupTable(erpLookupTable);
            }
        }

        /// <summary>
        /// Removes every entry whose internal name IsFactualField accepts from both the condition
        /// list (Fields) and the output list (VirtualFields). The debug lines label the list as
        /// Conditions or Output.
        /// </summary>
        private void RemoveFactualCheckFields(LookupTable formalCheckLookupTable)
        {
            // ToArray snapshots the matches so the removals below do not change the collection the
            // query is still enumerating.
            FieldForLookup[] ffeldsToRemove = formalCheckLookupTable.Fields.Where(x => InternalNameFieldMapper.IsFactualField(x.InternalNameOfField)).ToArray();
            foreach (FieldForLookup field in ffeldsToRemove)
            {
                DebugCTTools.WriteLine4Debug("Remove " + field.InternalNameOfField + " from " + formalCheckLookupTable.InternalName + " Conditions");
                formalCheckLookupTable.Fields.Remove(field);
            }

            FieldForLookup[] fieldsToRemove = formalCheckLookupTable.VirtualFields.Where(x => InternalNameFieldMapper.IsFactualField(x.InternalNameOfField)).ToArray();
            foreach (FieldForLookup field in fieldsToRemove)
            {
                DebugCTTools.WriteLine4Debug("Remove " + field.InternalNameOfField + " from " + formalCheckLookupTable.InternalName + " Output");
                formalCheckLookupTable.VirtualFields.Remove(field);
            }
        }

        /// <summary>
        /// Mirror of RemoveFactualCheckFields for the factual table. An entry is removed if
        /// IsFormalCheck or IsBankDataCheck accepts it, in conditions and outputs alike. The
        /// bank-data test keeps fields on the formal side, where BankDataCheckStatus is also routed
        /// as an output.
        /// </summary>
        private void RemoveFormalCheckFields(LookupTable factualCheckLookupTable)
        {
            // Snapshot taken with ToArray for the same reason as in RemoveFactualCheckFields.
            FieldForLookup[] ffeldsToRemove = factualCheckLookupTable.Fields.Where(x => InternalNameFieldMapper.IsFormalCheck(x.InternalNameOfField) || InternalNameFieldMapper.IsBankDataCheck(x.InternalNameOfField)).ToArray();
            foreach (FieldForLookup field in ffeldsToRemove)
            {
                DebugCTTools.WriteLine4Debug("Remove " + field.InternalNameOfField + " from " + factualCheckLookupTable.InternalName + " Conditions");
                factualCheckLookupTable.Fields.Remove(field);
            }

            FieldForLookup[] fieldsToRemove = factualCheckLookupTable.VirtualFields.Where(x => InternalNameFieldMapper.IsFormalCheck(x.InternalNameOfField) || InternalNameFieldMapper.IsBankDataCheck(x.InternalNameOfField)).ToArray();
            foreach (FieldForLookup field in fieldsToRemove)
            {
                DebugCTTools.WriteLine4Debug("Remove " + field.InternalNameOfField + " from " + factualCheckLookupTable.InternalName + " Output");
                factualCheckLookupTable.VirtualFields.Remove(field);
            }
        }

        /// <summary>
        /// Returns false only when no active output of the rule hits thenFieldIds. The ERP pass
        /// uses that false to fall through and try the factual table.
        /// </summary>
        private bool MoveRuleIfHasThenField(LookupRule oldCheckLookupRule, IList<int> thenFieldIds, LookupTable targetLookupTable)
        {
            bool ruleHasThenField = UpdateV_4_12_00_Facelift.CheckIfRuleHasThenField(oldCheckLookupRule, thenFieldIds);
            if (!ruleHasThenField) { return false; }

            // The rule is copied, pointed at the target table and inserted before the original is
            // deleted. If the insert throws, the original rule is still in place.
            LookupRule newLookupRule = oldCheckLookupRule.Clone() as LookupRule;
            if (newLookupRule == null) { return true; }
            newLookupRule.LookupTable = targetLookupTable;
            this._lookupRuleService.InsertRule(newLookupRule);
            this._lookupRuleService.DeleteRule(oldCheckLookupRule);
            return true;
        }

        /// <summary>
        /// Returns a new table that has not been saved; the caller inserts it.
        /// </summary>
        private LookupTable CreateFactualCheckLookupTable(LookupTable oldCheckLookupTable)
        {
            LookupTable newCheckLookupTable = new LookupTable();
            this.UpdateSettingsFactualCheckLookupTable(oldCheckLookupTable, newCheckLookupTable);
            return newCheckLookupTable;
        }

        private void UpdateSettingsFactualCheckLookupTable(LookupTable sourceCheckLookupTable, LookupTable destinationCheckLookupTable)
        {
            // Active only if all three hold: a source table exists, that source is active, and the
            // profile's Task_FactualCheck flag is set. Example: no ERP table gives an inactive
            // table, whatever the flag says.
            destinationCheckLookupTable.IsActive = sourceCheckLookupTable != null && sourceCheckLookupTable.IsActive && this._profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Task_FactualCheck);
            destinationCheckLookupTable.InternalName = "FactualCheck";
            destinationCheckLookupTable.Name = "Sachliche Prüfung";
            destinationCheckLookupTable.DisplayNameTranslationContainer.Init("Sachliche Prüfung");
            // With a source table, execution areas and Prio come from it, so both target tables
            // share the ERP table's priority. Without one, they fall back to the default execution
            // area and 6.
            destinationCheckLookupTable.ExecutionAreas = sourceCheckLookupTable?.ExecutionAreas ?? new List<string> { ExecutionArea.Default };
            destinationCheckLookupTable.Prio = sourceCheckLookupTable?.Prio ?? 6;
        }

        private LookupTable CreateFormalCheckLookupTable(LookupTable oldCheckLookupTable)
        {
            LookupTable newCheckLookupTable = new LookupTable();
            this.UpdateSettingsFormalCheckLookupTable(oldCheckLookupTable, newCheckLookupTable);
            return newCheckLookupTable;
        }

        /// <summary>
        /// Same rules as the factual variant, but gated on Task_FormalCheck and with default
        /// priority 5. With no ERP table, the formal table therefore sorts at 5 and the factual
        /// table at 6.
        /// </summary>
        private void UpdateSettingsFormalCheckLookupTable(LookupTable sourceCheckLookupTable, LookupTable destinationCheckLookupTable)
        {
            destinationCheckLookupTable.IsActive = sourceCheckLookupTable != null && sourceCheckLookupTable.IsActive && this._profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Task_FormalCheck);
            destinationCheckLookupTable.InternalName = "FormalCheck";
            destinationCheckLookupTable.Name = "Formale Prüfung";
            destinationCheckLookupTable.DisplayNameTranslationContainer.Init("Formale Prüfung");
            destinationCheckLookupTable.ExecutionAreas = sourceCheckLookupTable?.ExecutionAreas ?? new List<string> { ExecutionArea.Default };
            destinationCheckLookupTable.Prio = sourceCheckLookupTable?.Prio ?? 5;
        }

        /// <summary>
        /// Adds the fixed factual condition fields, then every condition field of the old table,
        /// then the fixed output fields and the old outputs. Names that do not resolve, or whose
        /// field Id is already on the table, are skipped, so running this again on the same data
        /// adds nothing.
        /// </summary>
        private void AddNotExistingFieldsToFactualCheckLookupTable(LookupTable factualCheckLookupTable, LookupTable oldCheckLookupTable)
        {
            //Conditions
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckArticleRowCheckSenderStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckArticleRowCheckSenderText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckArticleRowCheckUnitPriceAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckArticleRowCheckUnitPriceAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckArticleRowCheckRowmatchStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckArticleRowCheckRowmatchText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckSenderStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckSenderText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckServicePeriodStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckServicePeriodText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckNumberOnDocumentStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckNumberOnDocumentText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckNumberInReferenceSystemUniqueStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckNumberInReferenceSystemUniqueText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckLockedStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckLockedText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckRowmatchStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberCheckRowmatchText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckSenderStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckSenderText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckUnitPriceAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckUnitPriceAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckServicePeriodStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckServicePeriodText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckQuantityStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckQuantityText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckNumberOnDocumentStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckNumberOnDocumentText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckNumberInReferenceSystemUniqueText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckLockedStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckLockedText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckRowmatchStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckJobNumberRowCheckRowmatchText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckSenderStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckSenderText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckServicePeriodStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckServicePeriodText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckNumberOnDocumentStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckNumberOnDocumentText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckNumberInReferenceSystemUniqueStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckNumberInReferenceSystemUniqueText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckLockedStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckLockedText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckRowmatchStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderCheckRowmatchText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckSenderStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckSenderText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckUnitPriceAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckUnitPriceAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckServicePeriodStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckServicePeriodText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckQuantityStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckQuantityText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckNumberOnDocumentStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckNumberOnDocumentText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckNumberInReferenceSystemUniqueStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckNumberInReferenceSystemUniqueText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckLockedStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckLockedText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckRowmatchStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckOrderRowCheckRowmatchText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckSenderStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckSenderText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckNumberOnDocumentStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckNumberOnDocumentText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckNumberInReferenceSystemUniqueStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckNumberInReferenceSystemUniqueText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckLockedStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckLockedText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckRowmatchStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryCheckRowmatchText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckSenderStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckSenderText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckUnitPriceAmountStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckUnitPriceAmountText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckQuantityStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckQuantityText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckNumberOnDocumentStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckNumberOnDocumentText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckNumberInReferenceSystemUniqueText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckLockedStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckLockedText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckRowmatchStatus");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckDeliveryRowCheckRowmatchText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "PostingAccount");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FullText");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "FullTextPage1");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "LineCategory");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "UserDefined1");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "UserDefined2");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "UserDefined3");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "UserDefined4");
            this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, "UserDefined5");
            // Every ERP condition field is copied, formal ones included. RemoveFormalCheckFields
            // strips those afterwards, so the order of these two calls in the split must stay as
            // it is.
            if (oldCheckLookupTable != null)
            {
                foreach (FieldForLookup field in oldCheckLookupTable.Fields)
                {
                    this.AddFieldConditionIfNotAlreadyAdded(factualCheckLookupTable, field.InternalNameOfField);
                }
            }

            //Output
            this.AddFieldOutputValueIfNotAlreadyAdded(factualCheckLookupTable, "ArticleCheckStatus");
            this.AddFieldOutputValueIfNotAlreadyAdded(factualCheckLookupTable, "JobNumberCheckStatus");
            this.AddFieldOutputValueIfNotAlreadyAdded(factualCheckLookupTable, "OrderCheckStatus");
            this.AddFieldOutputValueIfNotAlreadyAdded(factualCheckLookupTable, "DeliveryCheckStatus");
            this.AddFieldOutputValueIfNotAlreadyAdded(factualCheckLookupTable, "FactualCheckStatus");
            // ERP outputs are copied the same way. Any formal-check or bank-data outputs among
            // them are removed later by RemoveFormalCheckFields.
            if (oldCheckLookupTable != null)
            {
                foreach (FieldForLookup virtualField in oldCheckLookupTable.VirtualFields)
                {
                    this.AddFieldOutputValueIfNotAlreadyAdded(factualCheckLookupTable, virtualField.InternalNameOfField);
                }
            }
        }

        /// <summary>
        /// Formal counterpart of AddNotExistingFieldsToFactualCheckLookupTable, with its own fixed
        /// condition list and with BankDataCheckStatus and FormalCheckStatus as outputs. Names
        /// repeated in the list are harmless because of the Id check.
        /// </summary>
        private void AddNotExistingFieldsToFormalCheckLookupTable(LookupTable formalCheckLookupTable, LookupTable oldCheckLookupTable)
        {
            //Conditions
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "13b_Suchfeld");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "SenderBankDataFromDbFoundOnDocument");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "SenderBankDataFromDbFoundOnDocument_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "EUErwerb_Suchfeld");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckSenderExistsStatus");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckSenderExistsText");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckReceiverExistsStatus");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckGrossTotalExistsStatus");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckGrossTotalExistsText");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckServiceDateExistsStatus");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckServiceDateExistsText");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckInvoiceDateExistsStatus");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckInvoiceDateExistsText");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckInvoiceNumberExistsStatus");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckInvoiceNumberExistsText");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckTaxValueExistsStatus");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckTaxValueExistsText");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckTaxRateExistsStatus");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckTaxRateExistsText");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckVatIdOrTaxNoExistsStatus");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckVatIdOrTaxNoExistsText");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "NetTotal");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "ExternalClientNumber");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "ReceiverVatIdFromDbFoundOnDocument_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "PostingAccount");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "SenderCheckedIbanChars");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "SenderCheckedMissingIbanOnDocument");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "SenderCheckedWrongIbanInDatabase");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_SENDER_OK");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_SENDER_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_RECEIVER_OK");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_RECEIVER_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_TOTAL_AMOUNT_OK");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_TOTAL_AMOUNT_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_SERVICEDATE_OK");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_SERVICEDATE_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_INVOICEDATE_OK");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_INVOICEDATE_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_INVOICENO_OK");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_INVOICENO_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_VAT_VALUE_OK");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_VAT_VALUE_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_TAXRATE_OK");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_TAXRATE_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_VAT_OR_TAXNO_OK");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "TAX_LAW_VAT_OR_TAXNO_TEXT");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "SenderTaxIdFromDbFoundOnDocument");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "UStG14");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "UStG14_Text");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "SenderVatIdFromDbFoundOnDocument");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "ReceiverVatId");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "ReceiverVatIdFromDbFoundOnDocument");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FullText");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "FullTextPage1");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "UserDefined1");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "UserDefined2");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "UserDefined3");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "UserDefined4");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "UserDefined5");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "SenderNumber2");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "EUErwerb");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "13b");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "VatIdOfSender");
            this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, "ReceiverVatIdFromDbFoundOnDocument");
            // ERP condition fields that IsFactualField accepts are added here too, and
            // RemoveFactualCheckFields drops them again in the split.
            if (oldCheckLookupTable != null)
            {
                foreach (FieldForLookup field in oldCheckLookupTable.Fields)
                {
                    this.AddFieldConditionIfNotAlreadyAdded(formalCheckLookupTable, field.InternalNameOfField);
                }
            }

            //Output
            this.AddFieldOutputValueIfNotAlreadyAdded(formalCheckLookupTable, "BankDataCheckStatus");
            // Outputs from the ERP table follow these two fixed outputs, subject to the same Id
            // check and the later factual strip.
            this.AddFieldOutputValueIfNotAlreadyAdded(formalCheckLookupTable, "FormalCheckStatus");
            if (oldCheckLookupTable != null)
            {
                foreach (FieldForLookup virtualField in oldCheckLookupTable.VirtualFields)
                {
                    this.AddFieldOutputValueIfNotAlreadyAdded(formalCheckLookupTable, virtualField.InternalNameOfField);
                }
            }
        }

        /// <summary>
        /// Duplicates are judged by field Id, not by the name passed in. A name already present
        /// from an earlier run adds nothing, and a name that GetFieldByInternalName cannot resolve
        /// is silently skipped.
        /// </summary>
        private void AddFieldConditionIfNotAlreadyAdded(LookupTable lookupTable, string internalFieldName)
        {
            Field fieldToAddAsCondition = this._fieldService.GetFieldByInternalName(internalFieldName);
            if (fieldToAddAsCondition == null) { return; }

            // Comparing Ids also catches an entry that got onto the table by copying from the ERP
            // table under the same field.
            if (lookupTable.Fields.Any(fieldForLookup => fieldForLookup.Id == fieldToAddAsCondition.Id)) { return; }

            lookupTable.Fields.Add(FieldForLookup.Convert(fieldToAddAsCondition));
        }

        /// <summary>
        /// Output-side twin of AddFieldConditionIfNotAlreadyAdded, working on VirtualFields instead
        /// of Fields, with the same Id-based duplicate check and the same skip for unresolved
        /// names.
        /// </summary>
        private void AddFieldOutputValueIfNotAlreadyAdded(LookupTable lookupTable, string internalFieldName)
        {
            Field fieldToAddAsOutputValue = this._fieldService.GetFieldByInternalName(internalFieldName);
            if (fieldToAddAsOutputValue == null) { return; }

            if (lookupTable.VirtualFields.Any(x => x.Id == fieldToAddAsOutputValue.Id)) { return; }

            lookupTable.VirtualFields.Add(FieldForLookup.Convert(fieldToAddAsOutputValue));
        }

        /// <summary>
        /// Scans every output mapping of every group and stops at the first match. A rule with no
        /// groups, or with only empty groups, yields false.
        /// </summary>
        private static bool CheckIfRuleHasThenField(LookupRule lookupRule, IList<int> thenFieldIds)
        {
            foreach (OutputMappingGroup outputMappingGroup in lookupRule.OutputMappingGroups)
            {
                foreach (OutputMapping outputMapping in outputMappingGroup.OutputMappings)
                {
                    // Inactive mappings and mappings without a field never count. Example: with
                    // thenFieldIds {17}, an inactive mapping to 17 plus an active mapping to 42
                    // yields false, while an active mapping to 17 yields true.
                    if (outputMapping.FieldId != null && outputMapping.IsActive && thenFieldIds.Contains(outputMapping.FieldId.Value))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
