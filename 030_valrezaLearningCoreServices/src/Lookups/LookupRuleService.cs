/*
 * Creates, stores, caches, names and searches lookup rules; each rule holds conditions on fields
 * and groups of output mappings for one lookup table. Writes pass through CheckRule,
 * AdjustLookupRuleForDatabase and CheckRuleBeforeInsertOrUpdate inside a unit of work, and most of
 * them then update the static EntityCache. Reads call InitCache, which under a static lock reloads
 * the rule cache fully or only for rows changed since the last fill. UpdateLookupRuleDisplayNames
 * and GetLookupRuleSearchName turn a rule into its translated if/then display text and a
 * "|"-separated search string. The admin filter later parses that search string again in
 * AddRuleBySearchValues and AddRuleByCheckValsForAdmin. Conflict-checked saves go through the
 * lookup conflict service first, and the two Solve methods delete and re-save rules once no
 * relevant conflicts remain.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Lookup;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Core.Services.Lookups
{
    /// <summary>
    /// Instances share their state: the lock, the admin-cache timestamp and EntityCache are static,
    /// so writes and reloads made by any instance are seen by all others. Several methods resolve
    /// ILookupRuleService from the IoC kernel instead of using this instance, so those calls go
    /// through whatever binding the kernel holds.
    /// </summary>
    public class LookupRuleService : ServiceBase.ServiceBase, ILookupRuleService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupRuleService));
        /// <summary>
        /// Shared by all instances and taken only by InitCache, so concurrent reloads of
        /// EntityCache.LookupRules run one after another. The admin cache reload in
        /// ReloadCacheForAdminLookupRules does not take this lock.
        /// </summary>
        private static volatile object _lock = new object();
        /// <summary>
        /// Time of the last admin cache reload. While it is still DateTime.MinValue,
        /// ReloadCacheForAdminLookupRules reloads without further checks. Because it is static, one
        /// reload serves every instance.
        /// </summary>
        private static DateTime LastUpdateForAdminLookups;
        /// <summary>
        /// Used by GetOrderedFieldIndex and CheckFieldIdAndInternaldName; the other methods fetch
        /// IFieldService from the kernel on each call.
        /// </summary>
        private readonly IFieldService _fieldService;
        /// <summary>
        /// Prefixes for the condition half and the output half of a display name. Each is built
        /// once per instance from the translation service, upper-cased and followed by ": ". A
        /// later change of language is therefore only picked up by a new instance.
        /// </summary>
        private readonly string _displayTextIf;
        private readonly string _displayTextThen;

        public LookupRuleService(ITranslationService translationService, IFieldService fieldService)
        {
            _displayTextIf = translationService.Translate(TranslationKeys.Wenn, "Wenn").ToUpper() + ": ";
            _displayTextThen = translationService.Translate(TranslationKeys.Dann, "Dann").ToUpper() + ": ";
            _fieldService = fieldService;
        }

        /// <summary>
        /// Convenience overload without an initialization container. Note that the parameter order
        /// differs from the full overload, which takes createConditions before profileId.
        /// </summary>
        public LookupRule CreateFromTable(LookupTable lookupTable, int profileId,
            bool createConditions = false)
        {
            return CreateFromTable(lookupTable, createConditions, profileId, null);
        }

        /// <summary>
        /// Builds an unsaved rule for the table in one of three ways. With a non-empty
        /// initialization container, it adds an Equal condition for each entry whose field belongs
        /// to the table. With createConditions, it adds one empty Equal condition per table field.
        /// Otherwise, it adds client number and supplier number conditions when the profile defines
        /// those fields and the table contains them. Every path then adds one inactive, empty
        /// output mapping per virtual field to the default output group. Nothing is written to the
        /// database here.
        /// </summary>
        public LookupRule CreateFromTable(LookupTable lookupTable, bool createConditions,
            int profileId, List<LookupFormSearchContainer> initializationContainer)
        {
            // Stays NonClientId unless a container entry for the profile's client number field
            // resolves to a stored client. The value only steers the value list lookups in
            // GetTextToShow.
            var clientId = Client.NonClientId;
            var newRule = LookupRule.CreateLookupRule(lookupTable);
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

            // Same call and flag as InsertRule uses, applied up front so the unsaved rule already
            // carries whatever SetEntityValuesByCurrentUserSession sets.
            SetEntityValuesByCurrentUserSession(newRule, true);

            OutputMappingGroup defaultOutputMappingGroup;

            if (initializationContainer != null && initializationContainer.Any())
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();

                // Failures while resolving the client are logged and swallowed. The conditions
                // below are still created, just with NonClientId for their value list lookups.
                try
                {
                    if (profileId > 0)
                    {
                        // The client is looked up only when a profile is given, the profile has a
                        // client number field, and the table uses that field. For example,
                        // profileId 0 skips the whole block.
                        Field clientField = clientService.GetClientNumberField(profileId);
                        // Namen des Kunden in SearchValues ersetzen und beim Erstellen einer Regel benutzen
                        if (clientField != null && lookupTable.Fields.Any(c => c.Id == clientField.Id))
                        {
                            var clientFormSearchContainer =
                                initializationContainer.FirstOrDefault(x => x.FieldId == clientField.Id);

                            if (clientFormSearchContainer != null)
                            {
                                string externalClientNumber = clientFormSearchContainer.Value;

                                if (!String.IsNullOrWhiteSpace(externalClientNumber))
                                {
                                    var client = clientService.GetByExternalNumber(externalClientNumber);
                                    if (client != null)
                                        clientId = client.Id;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                // Entries for fields the table does not contain are dropped without a warning, so
                // the rule gets at most one condition per container entry.
                foreach (var formContainer in initializationContainer)
                {
                    if (lookupTable.Fields.Any(c => c.Id == formContainer.FieldId))
                    {
                        var condition = new RuleCondition();
                        condition.FieldId = formContainer.FieldId;
                        condition.CheckType = CheckType.Equal;
                        condition.IsActive = true;
                        condition.CheckValue = formContainer.Value;
                        var textToShow = formContainer.Value;
                        // GetTextToShow returns the display text and, through ref, may rewrite
                        // textToShow to the keys it actually used. For example, "A\r\nA\r\nB"
                        // becomes "A\nB", or an activity number is replaced by the key found for
                        // it.
                        condition.CheckDisplayValue = GetTextToShow(clientId, ref textToShow,
                            valueListService, fieldService, formContainer.FieldId, condition.CheckType);
                        // When the key text changed, the stored CheckValue takes the rewritten
                        // keys so the saved condition matches the value list, and the change is
                        // logged as a warning.
                        if (textToShow != condition.CheckValue)
                        {
                            _log.Warn("Bedingung: " + condition.CheckValue + " wird zu " + textToShow + " geändert");
                            condition.CheckValue = textToShow;
                        }

                        newRule.RuleConditions.Add(condition);
                    }
                }
            }
            else if (createConditions)
            {
                // Every table field gets a condition with an empty CheckValue;
                // AdjustLookupRuleForDatabase later keeps such a value as String.Empty.
                foreach (var field in lookupTable.Fields)
                {
                    var condition = new RuleCondition();
                    condition.FieldId = field.Id;
                    condition.CheckType = CheckType.Equal;
                    condition.IsActive = true;
                    condition.CheckValue = "";
                    newRule.RuleConditions.Add(condition);
                }
            }
            else
            {
                if (profileId > 0)
                {
                    var clientField = clientService.GetClientNumberField(profileId);
                    if (clientField != null && lookupTable.Fields.Any(c => c.Id == clientField.Id))
                    {
                        // The client number is prefilled only when exactly one client exists. With
                        // zero or several clients the condition starts empty.
                        var clientList = clientService.GetClients();
                        var externalClientNumber = "";
                        if (clientList.Count == 1)
                        {
                            externalClientNumber = clientList.First().ExternalNumber;
                        }
                        var condition = new RuleCondition();
                        condition.FieldId = clientField.Id;
                        condition.CheckType = CheckType.Equal;
                        condition.IsActive = true;
                        condition.CheckValue = externalClientNumber;
                        newRule.RuleConditions.Add(condition);
                    }

                    // The supplier number condition is added independently of the client one, so a
                    // table holding both fields gets two conditions.
                    var senderField = clientService.GetSupplierNumberField(profileId);
                    if (senderField != null && lookupTable.Fields.Any(c => c.Id == senderField.Id))
                    {
                        var condition = new RuleCondition();
                        condition.FieldId = senderField.Id;
                        condition.CheckType = CheckType.Equal;
                        condition.IsActive = true;
                        condition.CheckValue = "";
                        newRule.RuleConditions.Add(condition);
                    }
                }

                // Fallback when no condition was added, either because no profile was given or
                // because the table has neither field: one Equal condition without a FieldId.
                // CheckRule throws "FieldId not set!" for such a condition, so a FieldId must be
                // assigned before InsertRule or UpdateRule.
                if (((ICollection<RuleCondition>)newRule.RuleConditions).Count == 0)
                {
                    var condition = new RuleCondition();
                    condition.CheckType = CheckType.Equal;
                    condition.IsActive = true;
                    condition.CheckValue = "";
                    newRule.RuleConditions.Add(condition);
                }
            }

            // Output mappings for virtual fields go into the default group, which is created here
            // if the rule has none yet.
            defaultOutputMappingGroup = newRule.GetOrCreateDefaultOutputgroup();

            // The display and search name builders skip inactive mappings. These placeholders
            // therefore change neither name until a mapping is made active.
            foreach (var virtualField in lookupTable.VirtualFields)
            {
                OutputMapping outputMapping = new OutputMapping();
                outputMapping.FieldId = virtualField.Id;
                outputMapping.IsActive = false;
                outputMapping.OutputValue = String.Empty;
                defaultOutputMappingGroup.OutputMappings.Add(outputMapping);
            }

            return newRule;
        }

        /// <summary>
        /// Refreshes the cache first; a partial reload is limited to this table's changes unless
        /// forceReload is set. It then filters cached rules by table id and orders them by Prio,
        /// with Id as tie-breaker, so rules of equal priority keep a stable order. Errors are
        /// logged and rethrown.
        /// </summary>
        public List<LookupRule> GetLookupRulesForLookupTable(LookupTable lookupTable, bool forceReload = false)
        {
            try
            {
                InitCache(forceReload, lookupTable);
                var retList = EntityCache.LookupRules.Values
                    .Where(c => c.LookupTable.Id == lookupTable.Id).OrderBy(c => c.Prio)
                    .ThenBy(rule => rule.Id)
                    .ToList();
                return retList;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }


        /// <summary>
        /// Returns false when no lookup table has the given internal name; otherwise it defers to
        /// the table overload.
        /// </summary>
        public bool AnyOutpuMappingsActive(string lookupTableInternalName, string targetFieldInternalName)
        {
            var lookupTablesrv = IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
            var ret = false;

            var lookupTable = lookupTablesrv.GetLookupTable(lookupTableInternalName);

            if (lookupTable != null)
                ret = AnyOutpuMappingsActive(lookupTable, targetFieldInternalName);

            return ret;
        }

        /// <summary>
        /// True if any active rule of the table has an active output mapping, in any group, that
        /// targets the named field. Returns false when the internal name resolves to no field.
        /// Rules are read from the cache, which may be refreshed first.
        /// </summary>
        public bool AnyOutpuMappingsActive(LookupTable lookupTable, string targetFieldInternalName)
        {
            var ret = false;

            var rules = GetLookupRulesForLookupTable(lookupTable).Where(r => r.IsActive);
            var field = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName(targetFieldInternalName);
            if (field != null)
            {
                ret = rules.Any(r => r.OutputMappingGroups.Any(g =>
                    g.OutputMappings.Any(m => m.IsActive && m.FieldId == field.Id)));
            }
            return ret;
        }

        /// <summary>
        /// Same test as the output variant, but over the active conditions of active rules.
        /// </summary>
        public bool AnyConditionsActive(LookupTable lookupTable, string conditionFieldInternalName)
        {
            var ret = false;

            var rules = GetLookupRulesForLookupTable(lookupTable).Where(r => r.IsActive);
            var field = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName(conditionFieldInternalName);
            if (field != null)
            {
                ret = rules.Any(r => r.RuleConditions.Any(c => c.IsActive && c.FieldId.Equals(field.Id)));
            }

            return ret;
        }

        /// <summary>
        /// Delegates to DefaultLookupRuleFactory and hands it this service, so the factory works
        /// through the methods here. The result is whatever list the factory builds.
        /// </summary>
        public List<LookupRule> CreateDefaultRules(LookupTable lookupTable, Profile profile)
        {
            var lookupRuleFactory = new DefaultLookupRuleFactory(this);
            var newRules = lookupRuleFactory.CreateDefaultRules(lookupTable, profile);
            return newRules;
        }

        /// <summary>
        /// A null list throws. Ids of zero or below are skipped. Each remaining id is read straight
        /// from the database, bypassing the cache, so a rule already deleted elsewhere is ignored
        /// instead of reaching DeleteRule.
        /// </summary>
        public void DeleteRules(List<int> ids)
        {
            if (ids == null) throw new ArgumentNullException("ids");

            foreach (var ruleId in ids)
            {
                if (ruleId <= 0) continue;
                var lookupRule = GetById(ruleId, true);
                if (lookupRule != null)
                {
                    DeleteRule(lookupRule);
                }
            }
        }

        /// <summary>
        /// Order matters here. DoConflictCheck throws ConflictsFoundException before anything is
        /// written. The names are built next, because CheckRuleBeforeInsertOrUpdate copies
        /// FullNameForDisplay into Name and rejects an empty FullNameForSearch. This path calls
        /// neither CheckRule nor AdjustLookupRuleForDatabase and leaves EntityCache as it is.
        /// </summary>
        public void InsertRuleWithConflictCheck(LookupRule rule, List<LookupRule> allRules, int profileId)
        {
            try
            {
                // Conflict check
                DoConflictCheck(rule, allRules);

                // NameFields
                UpdateRuleSearchAndDisplayNames(rule, profileId);

                CheckRuleBeforeInsertOrUpdate(rule);

                using (var uow = CreateNHUnitOfWork())
                {
                    var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                    lookupRuleRepository.Insert(rule);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Derives Name from FullNameForDisplay, cut to 255 characters; a 300-character display
        /// name gives its first 255 characters plus a warning. FullNameForDisplay must be set
        /// beforehand, since its Length is read. A blank Name or FullNameForSearch throws
        /// ArgumentNullException, which stops the save before the repository is called.
        /// </summary>
        private static void CheckRuleBeforeInsertOrUpdate(LookupRule lookupRule)
        {
            if (lookupRule.FullNameForDisplay.Length > 255)
            {
                _log.WarnFormatOrConsole(
                    $"Reduce LookupRule-Name: {lookupRule.Id} '{lookupRule.FullNameForDisplay}' to  {255}");
                lookupRule.Name = lookupRule.FullNameForDisplay.Substring(0, 255);
            }
            else
                lookupRule.Name = lookupRule.FullNameForDisplay;

            if (string.IsNullOrWhiteSpace(lookupRule.Name))
                throw new ArgumentNullException("RuleName must be set");

            if (String.IsNullOrWhiteSpace(lookupRule.FullNameForSearch))
                throw new ArgumentNullException("FullNameForSearch must be set");
        }

        /// <summary>
        /// The search name is built from the condition and output values as they stand. The
        /// display-name pass that follows can rewrite CheckValue and OutputValue through
        /// GetTextToShow, and those rewrites are not part of the search name computed here.
        /// </summary>
        public void UpdateRuleSearchAndDisplayNames(LookupRule rule, int profileId)
        {
            rule.FullNameForSearch = GetLookupRuleSearchName(rule, profileId);
            UpdateLookupRuleDisplayNames(rule, profileId);
        }

        /// <summary>
        /// Resolves a logical conflict between rule and conflictedRules. Conflicts described as
        /// "Conflict from Recognition" are dropped throughout. There are three checks: rule against
        /// each conflicted rule, rule against the exchanged list, and each conflicted rule against
        /// the list as it was before. Only when all three find nothing are the conflicted rules
        /// deleted and reinserted as new rules, and rule saved. allRules is modified in place by
        /// the helper calls.
        /// </summary>
        public LookupRuleConflictSolveResult SolveLogicalConflict(LookupRule rule, List<LookupRule> conflictedRules,
            List<LookupRule> allRules)
        {
            var resultConflictsUnrelated = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            var ruleConflictService = IoC_Kernel.Kernel.Instance.Get<ILookupConflictService>();
            List<LookupRuleConflict> conflicts = null;
            var retVal = new LookupRuleConflictSolveResult();
            retVal.SolveResult = SolveResult.ConflictStatic;
            retVal.NewPrimaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            retVal.SecondaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            retVal.PrimaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            retVal.UpdateExceptions = new Dictionary<LookupRule, ConflictsFoundException>();

            // ExchangeRules swaps each stored rule in allRules for the edited instance with the
            // same Id, and returns a copy taken before the swap. RemoveRules then removes those
            // ids from allRules and returns a copy taken after the swap. So newAllRules holds the
            // old instances, removedRules holds the edited ones, and allRules ends without any
            // conflicted id.
            var newAllRules = ExchangeRules(conflictedRules, allRules);
            var removedRules = RemoveRules(conflictedRules, allRules);

            retVal.PrimaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            foreach (var conflictedRule in conflictedRules)
            {
                // Each conflicted rule is checked alone against rule, so each entry of
                // PrimaryConflicts names exactly one opposing rule.
                conflicts = ruleConflictService.CheckForConflict(rule, new List<LookupRule>
                {
                    conflictedRule
                });
                if (conflicts != null && conflicts.Count > 0)
                {
                    var relevantConflicts = new List<LookupRuleConflict>();
                    foreach (var conflict in conflicts)
                    {
                        // Recognition conflicts are left out of the relevant list, so they never
                        // block this solve.
                        if (conflict.Description != "Conflict from Recognition")
                            relevantConflicts.Add(conflict);
                    }

                    if (relevantConflicts.Count > 0)
                        retVal.PrimaryConflicts.Add(conflictedRule, relevantConflicts);
                }
            }

            bool primaryConflictsExist;
            // An empty result is turned into null, so callers must test PrimaryConflicts for null
            // rather than for an empty dictionary.
            if (retVal.PrimaryConflicts.Count == 0)
            {
                retVal.PrimaryConflicts = null;
                primaryConflictsExist = false;
            }
            else
            {
                primaryConflictsExist = true;
            }

            retVal.NewPrimaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            foreach (var removedRule in removedRules)
            {
                // Checks rule against every rule of the exchanged list, which includes the edited
                // versions of the conflicted rules. Any hit also sets primaryConflictsExist, so
                // new primary conflicts block the solve just as primary ones do.
                conflicts = ruleConflictService.CheckForConflict(rule, new List<LookupRule>
                {
                    removedRule
                });
                if (conflicts != null && conflicts.Count > 0)
                {
                    var relevantConflicts = new List<LookupRuleConflict>();
                    foreach (var conflict in conflicts)
                    {
                        if (conflict.Description != "Conflict from Recognition")
                            relevantConflicts.Add(conflict);
                    }

                    if (relevantConflicts.Count > 0)
                        retVal.NewPrimaryConflicts.Add(removedRule, relevantConflicts);
                }
            }

            if (retVal.NewPrimaryConflicts.Count == 0)
            {
                retVal.NewPrimaryConflicts = null;
            }
            else
            {
                primaryConflictsExist = true;
            }

            retVal.SecondaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            foreach (var conflictedRule in conflictedRules)
            {
                // Each conflicted rule is checked against the list as it was before the exchange.
                conflicts = ruleConflictService.CheckForConflict(conflictedRule,
                    newAllRules);
                if (conflicts != null && conflicts.Count > 0)
                {
                    var relevantConflicts = new List<LookupRuleConflict>();
                    foreach (var conflict in conflicts)
                    {
                        if (conflict.Description != "Conflict from Recognition")
                            relevantConflicts.Add(conflict);
                    }

                    if (relevantConflicts.Count > 0)
                        resultConflictsUnrelated.Add(conflictedRule, relevantConflicts);
                }
            }

            bool secondaryConflictsExist;
            if (resultConflictsUnrelated.Count == 0)
            {
                retVal.SecondaryConflicts = null;
                secondaryConflictsExist = false;
            }
            else
            {
                secondaryConflictsExist = true;
            }

            // The four flag combinations map to four results; for example, primary false and
            // secondary true gives ConflictSecondary. Only ConflictStatic, where neither kind
            // remains, goes on to save anything.
            var solveResult = SolveResult.ConflictStatic;
            if (primaryConflictsExist && !secondaryConflictsExist) solveResult = SolveResult.ConflictPrimary;
            if (primaryConflictsExist && secondaryConflictsExist) solveResult = SolveResult.ConflictBoth;
            if (!primaryConflictsExist && !secondaryConflictsExist) solveResult = SolveResult.ConflictStatic;
            if (!primaryConflictsExist && secondaryConflictsExist) solveResult = SolveResult.ConflictSecondary;

            retVal.UpdateExceptions = new Dictionary<LookupRule, ConflictsFoundException>();
            // No Problems
            if (solveResult == SolveResult.ConflictStatic)
            {
                var service = IoC_Kernel.Kernel.Instance.Get<ILookupRuleService>();
                var defaultProfileId = ServiceFactory.Get<IProfileService>().GetDefaultProfile().Id;
                var rulesForSavedBefore = new List<LookupRule>();
                // Each conflicted rule is cloned before its stored row and its stored conflicts
                // are deleted, so its content survives the delete.
                foreach (var saveBefore in conflictedRules)
                {
                    rulesForSavedBefore.Add((LookupRule) saveBefore.Clone());
                    service.DeleteRule(saveBefore);
                }

                // Id -1 makes UpdateOrInsertRuleWithConflictCheck take the insert branch, so each
                // clone is stored as a new rule with rebuilt names.
                foreach (var res in rulesForSavedBefore)
                {
                    res.Id = -1;
                }

                foreach (var res in rulesForSavedBefore)
                {
                    try
                    {
                        // The name builders use the default profile's id. A conflict
                        // is collected per rule; any other error is thrown out after the deletes
                        // have already happened.
                        service.UpdateOrInsertRuleWithConflictCheck(res, allRules, defaultProfileId);
                    }
                    catch (ConflictsFoundException ex)
                    {
                        retVal.UpdateExceptions.Add(res, ex);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                try
                {
                    // rule is saved last, after the clones. It is checked against allRules, from
                    // which the conflicted ids were removed above.
                    service.UpdateOrInsertRuleWithConflictCheck(rule, allRules, defaultProfileId);
                }
                catch (ConflictsFoundException ex)
                {
                    retVal.UpdateExceptions.Add(rule, ex);
                }
                catch (Exception)
                {
                    throw;
                }

                // Any collected ConflictsFoundException turns the result into ErrorUpdateOrInsert
                // and keeps the dictionary; otherwise the dictionary becomes null. The deletes
                // done above stay done either way.
                if (retVal.UpdateExceptions.Count == 0)
                    retVal.UpdateExceptions = null;
                else
                    solveResult = SolveResult.ErrorUpdateOrInsert;
            }

            retVal.SolveResult = solveResult;
            return retVal;
        }

        /// <summary>
        /// Handles a conflict raised by recognition. With ignoreConflict, the conflict record is
        /// only flagged Ignore and stored, which lets DoConflictCheck pass it by later. Otherwise
        /// the conflicted rules are checked against each other and against all rules. If neither
        /// check finds a relevant conflict, the conflict record is deleted and each conflicted rule
        /// is saved without a conflict check.
        /// </summary>
        public LookupRuleConflictSolveResult SolveRecognitionConflict(List<LookupRule> conflictedRules,
            List<LookupRule> allRules, LookupRuleConflict ruleConflict, bool ignoreConflict)
        {
            var ruleConflictService = IoC_Kernel.Kernel.Instance.Get<ILookupConflictService>();

            List<LookupRuleConflict> conflicts = new List<LookupRuleConflict>();
            var retVal = new LookupRuleConflictSolveResult();
            retVal.SolveResult = SolveResult.ConflictStatic;
            retVal.NewPrimaryConflicts = null;
            retVal.SecondaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            retVal.PrimaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            retVal.UpdateExceptions = new Dictionary<LookupRule, ConflictsFoundException>();

            // Ignore
            if (ignoreConflict)
            {
                // NewPrimaryConflicts is null from the start in this method, and the ignore path
                // also sets the other dictionaries to null. Callers therefore see only the
                // ConflictStatic result.
                ruleConflict.Ignore = true;
                ruleConflictService.UpdateLookupRuleConflict(ruleConflict);
                retVal.PrimaryConflicts = null;
                retVal.SecondaryConflicts = null;
                retVal.UpdateExceptions = null;
                retVal.SolveResult = SolveResult.ConflictStatic;
                return retVal;
            }

            // Delete and insert again
            var removedRules = RemoveRules(conflictedRules, allRules);

            retVal.PrimaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            foreach (var conflictedRule in conflictedRules)
            {
                // Each conflicted rule is checked against the whole conflicted set.
                conflicts = ruleConflictService.CheckForConflict(conflictedRule, conflictedRules);
                if (conflicts != null && conflicts.Count > 0)
                {
                    var relevantConflicts = new List<LookupRuleConflict>();
                    foreach (var conflict in conflicts)
                    {
                        if (conflict.Description != "Conflict from Recognition")
                            relevantConflicts.Add(conflict);
                    }

                    if (relevantConflicts.Count > 0)
                        retVal.PrimaryConflicts.Add(conflictedRule, relevantConflicts);
                }
            }

            bool primaryConflictsExist;
            if (retVal.PrimaryConflicts.Count > 0)
            {
                primaryConflictsExist = true;
            }
            else
            {
                retVal.PrimaryConflicts = null;
                primaryConflictsExist = false;
            }


            retVal.SecondaryConflicts = new Dictionary<LookupRule, List<LookupRuleConflict>>();
            foreach (var conflictedRule in conflictedRules)
            {
                // The secondary check compares each conflicted rule with the pre-removal copy of
                // all rules.
                conflicts = ruleConflictService.CheckForConflict(conflictedRule, removedRules);
                if (conflicts != null && conflicts.Count > 0)
                {
                    var relevantConflicts = new List<LookupRuleConflict>();
                    foreach (var conflict in conflicts)
                    {
                        if (conflict.Description != "Conflict from Recognition")
                            relevantConflicts.Add(conflict);
                    }

                    if (relevantConflicts.Count > 0)
                        retVal.SecondaryConflicts.Add(conflictedRule, relevantConflicts);
                }
            }

            bool secondaryConflictsExist;
            if (retVal.SecondaryConflicts.Count > 0)
            {
                secondaryConflictsExist = true;
            }
            else
            {
                retVal.SecondaryConflicts = null;
                secondaryConflictsExist = false;
            }


            var solveResult = SolveResult.ConflictStatic;
            if (primaryConflictsExist && !secondaryConflictsExist) solveResult = SolveResult.ConflictPrimary;
            if (primaryConflictsExist && secondaryConflictsExist) solveResult = SolveResult.ConflictBoth;
            if (!primaryConflictsExist && !secondaryConflictsExist) solveResult = SolveResult.ConflictStatic;
            if (!primaryConflictsExist && secondaryConflictsExist) solveResult = SolveResult.ConflictSecondary;


            retVal.UpdateExceptions = new Dictionary<LookupRule, ConflictsFoundException>();
            // No Problems
            if (solveResult == SolveResult.ConflictStatic)
            {
                var service = IoC_Kernel.Kernel.Instance.Get<ILookupRuleService>();
                // Delete Conflict 
                ruleConflictService.DeleteLookupRuleConflict(ruleConflict);

                foreach (var res in conflictedRules)
                {
                    try
                    {
                        // UpdateOrInsertRule runs no conflict check; it updates rules with a
                        // positive Id and inserts the rest.
                        service.UpdateOrInsertRule(res);
                    }
                    catch (ConflictsFoundException ex)
                    {
                        retVal.UpdateExceptions.Add(res, ex);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

                if (retVal.UpdateExceptions.Count == 0)
                    retVal.UpdateExceptions = null;
                else
                    solveResult = SolveResult.ErrorUpdateOrInsert;
            }

            retVal.SolveResult = solveResult;
            return retVal;
        }

        /// <summary>
        /// Removes from allRules, in place, every rule whose Id equals an edited rule's Id, and
        /// returns a copy taken before the removal. Matching is by Id only, so the stored instance
        /// is removed even when the edited one is a different object. Example: allRules [1, 2, 3]
        /// with edited [2] leaves allRules as [1, 3] and returns [1, 2, 3].
        /// </summary>
        private static List<LookupRule> RemoveRules(List<LookupRule> editedRules, List<LookupRule> allRules)
        {
            //Kopie der allRules
            var lookupRules = new List<LookupRule>();
            foreach (var rule in allRules)
            {
                lookupRules.Add(rule);
            }

            //Alle Id's der editierten Regeln speichern
            var editedids = new List<int>();
            foreach (var editedRule in editedRules)
            {
                editedids.Add(editedRule.Id);
            }

            //Alle Regeln raussuchen, die im editierten Regeln die selbe Id haben
            var rulesToRemove = new List<LookupRule>();
            foreach (var rule in allRules)
            {
                if (editedids.Contains(rule.Id))
                {
                    rulesToRemove.Add(rule);
                }
            }

            //Alle Regeln, die eine der editierten Id's haben, rausnehmen
            foreach (var rule in rulesToRemove)
            {
                allRules.Remove(rule);
            }

            //Kopie der Regeln zurück geben
            return lookupRules;
        }

        /// <summary>
        /// Replaces, in place, each rule in allRules whose Id matches an edited rule. The edited
        /// instance is appended at the end, and a copy of allRules taken before the change is
        /// returned. Example: allRules [A1, B2, C3] with edited [B2'] leaves [A1, C3, B2'] and
        /// returns [A1, B2, C3]. Edited rules whose Id is absent from allRules are not added. Two
        /// edited rules with the same Id make Dictionary.Add throw ArgumentException.
        /// </summary>
        private static List<LookupRule> ExchangeRules(List<LookupRule> editedRules, List<LookupRule> allRules)
        {
            //Kopie der allRules
            var lookupRules = new List<LookupRule>();
            foreach (var rule in allRules)
            {
                lookupRules.Add(rule);
            }

            //Alle Id's der editierten Regeln speichern
            var editedids = new List<int>();
            var rulesById = new Dictionary<int, LookupRule>();
            foreach (var editedRule in editedRules)
            {
                editedids.Add(editedRule.Id);
                rulesById.Add(editedRule.Id, editedRule);
            }

            //Alle Regeln raussuchen, die im editierten Regeln die selbe Id haben
            var rulesToRemove = new List<LookupRule>();
            foreach (var rule in lookupRules)
            {
                if (editedids.Contains(rule.Id))
                {
                    rulesToRemove.Add(rule);
                    allRules.Add(rulesById[rule.Id]);
                }
            }

            //Alle Regeln, die eine der editierten Id's haben, rausnehmen
            foreach (var rule in rulesToRemove)
            {
                allRules.Remove(rule);
            }

            //Kopie der Regeln zurück geben
            return lookupRules;
        }


        /// <summary>
        /// Throws ConflictsFoundException in two cases. First, when any stored conflict for the
        /// rule is neither a recognition conflict nor flagged Ignore; the exception then carries
        /// the whole stored list, ignored entries included. Second, when the live check against
        /// allRules finds any conflict at all; recognition conflicts are not filtered out of that
        /// check. Returns normally when neither case applies.
        /// </summary>
        public static void DoConflictCheck(LookupRule rule, List<LookupRule> allRules)
        {
            var ruleConflictService = IoC_Kernel.Kernel.Instance.Get<ILookupConflictService>();

            var conflicts = ruleConflictService.GetLookupRuleConflictsForRule(rule);
            if (conflicts != null && conflicts.Count > 0)
            {
                var isRuleConflict = false;
                foreach (var c in conflicts)
                {
                    if (c.Description != "Conflict from Recognition" && !c.Ignore)
                        isRuleConflict = true;
                }

                if (isRuleConflict)
                    throw new ConflictsFoundException(conflicts);
            }

            conflicts = ruleConflictService.CheckForConflict(rule, allRules);
            if (conflicts != null && conflicts.Count > 0)
            {
                throw new ConflictsFoundException(conflicts);
            }
        }

        /// <summary>
        /// Conflict-checks, normalises and saves an existing rule. The names are not rebuilt here,
        /// so FullNameForDisplay and FullNameForSearch must already be current. Unlike UpdateRule,
        /// this path neither sets session values nor updates EntityCache.
        /// </summary>
        public void UpdateRuleWithConflictCheck(LookupRule rule, List<LookupRule> allRules)
        {
            if (rule == null) throw new ArgumentNullException("rule");

            try
            {
                DoConflictCheck(rule, allRules);

                using (var uow = CreateNHUnitOfWork())
                {
                    AdjustLookupRuleForDatabase(rule);
                    CheckRuleBeforeInsertOrUpdate(rule);

                    var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                    lookupRuleRepository.Update(rule);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the rule's stored conflicts and then the rule in one unit of work, removes it
        /// from both caches and writes a system log entry before committing. The rule is re-read by
        /// Id inside the unit of work, so the caller's instance is used only for its Id.
        /// </summary>
        public void DeleteRule(LookupRule rule)
        {
            if (rule == null) throw new ArgumentNullException("rule");

            try
            {
                using (var uow = CreateNHUnitOfWork())
                {
                    var lookupRuleConflictRepository = RepositoryFactory.Get<ILookupConflictRepository>(uow);
                    var lookupRuleConflicts = lookupRuleConflictRepository.GetByRule(rule, true);
                    if (lookupRuleConflicts != null && lookupRuleConflicts.Count > 0)
                    {
                        foreach (var rrc in lookupRuleConflicts)
                        {
                            lookupRuleConflictRepository.Delete(rrc);
                        }
                    }

                    var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                    rule = lookupRuleRepository.GetById(rule.Id);
                    if (rule == null) return; //wurde nicht gefunden, evtl schon gelöscht. 
                    lookupRuleRepository.Delete(rule);

                    // Cache entries are removed before Commit, so the caches stop offering the
                    // rule as soon as the delete has been issued.
                    var inCacheRule = EntityCache.LookupRules.Values.FirstOrDefault(c => c.Id == rule.Id);
                    if (inCacheRule != null)
                    {
                        EntityCache.LookupRules.Remove(inCacheRule.Id);
                    }

                    var inAdminCacheRule = EntityCache.AdminLookupRules.Values.FirstOrDefault(c => c.Id == rule.Id);
                    if (inAdminCacheRule != null)
                    {
                        EntityCache.AdminLookupRules.Remove(inAdminCacheRule.Id);
                    }

                    ServiceFactory.Get<ISystemLogService>().Insert(
                        $"Deleted Rule #{rule.Id} {rule.FullNameForDisplay}", "Debug");

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reloads the given instance's state through the repository's Refresh in its own unit of
        /// work; EntityCache is not touched.
        /// </summary>
        public void RefreshRule(LookupRule rule)
        {
            try
            {
                using (var uow = CreateNHUnitOfWork())
                {
                    var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                    lookupRuleRepository.Refresh(rule);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// An Id above zero means the rule is stored. Zero or a negative Id, such as the -1 set by
        /// SolveLogicalConflict, means it is new.
        /// </summary>
        public void UpdateOrInsertRule(LookupRule rule)
        {
            if (rule.Id > 0)
                UpdateRule(rule);
            else
                InsertRule(rule);
        }

        /// <summary>
        /// Validates, normalises, stamps session values, derives Name, inserts, logs and commits.
        /// It then puts the rule into EntityCache under its LastChangeOn and forces an admin cache
        /// reload. Names are not rebuilt here, so the caller must set FullNameForDisplay and
        /// FullNameForSearch first, for example through UpdateRuleSearchAndDisplayNames.
        /// </summary>
        public void InsertRule(LookupRule rule)
        {
            try
            {
                CheckRule(rule);
                using (var uow = CreateNHUnitOfWork())
                {
                    AdjustLookupRuleForDatabase(rule);

                    SetEntityValuesByCurrentUserSession(rule, true);

                    CheckRuleBeforeInsertOrUpdate(rule);

                    var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                    lookupRuleRepository.Insert(rule);


                    ServiceFactory.Get<ISystemLogService>()
                        .Insert($"Inserted Rule #{rule.Id} {rule.FullNameForDisplay}", "Debug");

                    uow.Commit();


                    // The rule is cached only after Commit succeeds. A failure leaves the cache
                    // without the rule and rethrows.
                    EntityCache.LookupRules.AddOrReplace(rule, rule.LastChangeOn);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // Runs outside the try and after the cache update, so the admin list includes the new
            // rule. The force flag skips the cooldown and change checks.
            ReloadCacheForAdminLookupRules(true);
        }


        /// <summary>
        /// A non-custom condition without a FieldId aborts the save with
        /// OperationCanceledException. A custom condition that has a FieldId only triggers a
        /// one-time debugger break and is saved anyway. The method also calls FixWrongChars on
        /// every output mapping, which changes the rule in place.
        /// </summary>
        private void CheckRule(LookupRule lookupRule)
        {
            foreach (var condition in lookupRule.RuleConditions)
            {
                if (condition.CheckType != CheckType.Custom)
                {
                    if (!condition.FieldId.HasValue)
                    {
                        throw new OperationCanceledException("FieldId not set!");
                    }
                }
                else if (condition.CheckType == CheckType.Custom)
                {
                    if (condition.FieldId.HasValue)
                    {
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("FieldId is set!");
                    }
                }
            }

            foreach (var outputMappingGroup in lookupRule.OutputMappingGroups)
            {
                foreach (var outputMapping in outputMappingGroup.OutputMappings)
                {
                    outputMapping.FixWrongChars();
                }
            }
        }

        /// <summary>
        /// Brings the rule into its stored form. A blank CheckValue becomes String.Empty, a blank
        /// CustomSettingImpl becomes null, and a null OutputValue becomes String.Empty. The output
        /// groups are then handed to DistributeOutputMappingGroup with a total of 1.0, and
        /// LastChangeOn is set to now.
        /// </summary>
        private static void AdjustLookupRuleForDatabase(LookupRule rule)
        {
            foreach (var conditon in rule.RuleConditions)
            {
                if (String.IsNullOrWhiteSpace(conditon.CheckValue))
                {
                    conditon.CheckValue = String.Empty;
                }

                if (String.IsNullOrWhiteSpace(conditon.CustomSettingImpl))
                {
                    conditon.CustomSettingImpl = null;
                }
            }

            foreach (var outputMappingGroup in rule.OutputMappingGroups)
            {
                foreach (var outputMapping in outputMappingGroup.OutputMappings)
                {
                    if (outputMapping.OutputValue == null)
                    {
                        outputMapping.OutputValue = String.Empty;
                    }
                }
            }

            var prioCalculator = new DistributeOutputMappingGroup();
            prioCalculator.DistributeToTotalSum(rule.OutputMappingGroups, 1.0m);
            rule.LastChangeOn = DateTime.Now;
        }

        /// <summary>
        /// Same pipeline as InsertRule, but it passes false to SetEntityValuesByCurrentUserSession
        /// and calls Update; after Commit the cached entry is replaced. The admin cache is not
        /// force-reloaded here, so it catches up only through the change checks in
        /// ReloadCacheForAdminLookupRules.
        /// </summary>
        public void UpdateRule(LookupRule rule)
        {
            try
            {
                CheckRule(rule);

                using (var uow = CreateNHUnitOfWork())
                {
                    rule.LastChangeOn = DateTime.Now;

                    AdjustLookupRuleForDatabase(rule);

                    SetEntityValuesByCurrentUserSession(rule, false);
                    CheckRuleBeforeInsertOrUpdate(rule);

                    var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                    lookupRuleRepository.Update(rule);
                    uow.Commit();


                    ServiceFactory.Get<ISystemLogService>()
                        .Insert($"Updated Rule #{rule.Id} {rule.FullNameForDisplay}", "Debug");

                    EntityCache.LookupRules.AddOrReplace(rule, rule.LastChangeOn);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Routes by Id like UpdateOrInsertRule, but through the conflict-checked paths. profileId
        /// is used only by the insert branch, where the names are rebuilt.
        /// </summary>
        public void UpdateOrInsertRuleWithConflictCheck(LookupRule rule, List<LookupRule> allRules, int profileId)
        {
            if (rule.Id > 0)
                UpdateRuleWithConflictCheck(rule, allRules);
            else
                InsertRuleWithConflictCheck(rule, allRules, profileId);
        }

        /// <summary>
        /// Delegates the delete to the repository in its own unit of work; neither cache is
        /// changed.
        /// </summary>
        public void DeleteConflictsByArchiveId(string archiveId)
        {
            try
            {
                using (var uow = CreateNHUnitOfWork())
                {
                    var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                    lookupRuleRepository.DeleteConflictsByArchiveId(archiveId);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Asks the database, not the cache, whether a rule equal to this one exists; what counts
        /// as equal is decided by the repository.
        /// </summary>
        public bool EqualRuleExists(LookupRule lookupRule)
        {
            try
            {
                using (var uow = CreateNHUnitOfWork())
                {
                    var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                    var retVal = lookupRuleRepository.EqualRuleExists(lookupRule);
                    uow.Commit();
                    return retVal;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Scans the cache, refreshed if needed, for rules whose conditions CompareToRuleConditions
        /// reports equal to those of c. The given rule itself is included if it is cached.
        /// </summary>
        public List<LookupRule> GetRulesWithEqualConditions(LookupRule c)
        {
            try
            {
                InitCache(false);
                var exactMatchedRules = EntityCache.LookupRules.Values
                    .Where(x => x.CompareToRuleConditions(c))
                    .ToList();

                return exactMatchedRules;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public IList<LookupRule> GetAllRules()
        {
            try
            {
                InitCache();
                return EntityCache.LookupRules.Values.ToList();
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        public int GetRuleCount()
        {
            InitCache();
            return EntityCache.LookupRules.Values.Count;
        }

        /// <summary>
        /// With ignoreCache, the rule comes straight from the database and is not cached. Otherwise
        /// a cache miss forces a full reload and one more lookup. Each request for an unknown id
        /// therefore costs a full reload before null is returned.
        /// </summary>
        public LookupRule GetById(int id, bool ignoreCache = false)
        {
            try
            {
                if (ignoreCache)
                {
                    using (var uow = CreateNHUnitOfWork())
                    {
                        var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                        var returnVal = lookupRuleRepository.GetById(id);
                        uow.Commit();
                        return returnVal;
                    }
                }

                InitCache();
                if (EntityCache.LookupRules.ContainsKey(id))
                {
                    return EntityCache.LookupRules[id];
                }

                InitCache(true);

                if (EntityCache.LookupRules.ContainsKey(id))
                {
                    return EntityCache.LookupRules[id];
                }

                return null;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Cache-only lookup. Unknown ids are skipped without a reload, so the result can be
        /// shorter than the input; the order follows the input ids.
        /// </summary>
        public List<LookupRule> GetById(IEnumerable<int> lookupRuleIds)
        {
            InitCache();

            var lookupRules = new List<LookupRule>();
            foreach (int id in lookupRuleIds)
            {
                if (EntityCache.LookupRules.ContainsKey(id))
                {
                    var lookupRule = EntityCache.LookupRules[id];
                    lookupRules.Add(lookupRule);
                }
            }

            return lookupRules;
        }

        public void InitCache(bool forceReload = false)
        {
            InitCache(forceReload, null);
        }

        /// <summary>
        /// Refreshes EntityCache.LookupRules under the static lock. ShouldReloadCache receives
        /// delegates for the newest change date and the row count, so the cache decides when the
        /// database is asked. A full reload happens when forced, when the cache was never filled,
        /// or when it holds fewer than 10 rules. Otherwise only rules changed since the last fill
        /// are fetched, for all tables or just for lookupTable, and ids that are no longer in the
        /// database are removed.
        /// </summary>
        public void InitCache(bool forceReload, LookupTable lookupTable)
        {
            lock (_lock)
            {
                if (forceReload || EntityCache.LookupRules.ShouldReloadCache(new LastChangeOnInDB(GetMaxDateForLookups),
                    new ValueCountInDB(GetValueCountInDB)))
                {
                    using (var uow = CreateNHUnitOfWork())
                    {
                        var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
                        // Captured before the queries and passed to Fill or AddOrReplace as the
                        // fill time.
                        var requestDate = DateTime.Now;

                        var sw = new Stopwatch();
                        sw.Start();

                        string fullOrPart;
                        var lastFill = EntityCache.LookupRules.LastFill;
                        // With fewer than 10 cached rules, a full load is taken even after an
                        // earlier fill; for example, 3 cached rules always lead to "Full Reload".
                        if (forceReload || lastFill <= DateTime.MinValue || EntityCache.LookupRules.Values.Count < 10)
                        {
                            _log.InfoFormatOrConsole(
                                $"Load all LookupRules (ForceReload={forceReload}) {lookupTable?.InternalName}");
                            var values = lookupRuleRepository.GetLookupRules();
                            EntityCache.LookupRules.Fill(values, requestDate);
                            fullOrPart = "Full Reload";
                        }
                        else
                        {
                            fullOrPart = "Part Reload";
                            // Without a table, the cache's combined add-or-replace-and-remove call
                            // is used. With a table, the same work is done by hand between
                            // BeginUpdate and EndUpdate.
                            var onlyReplaceOldEntries = lookupTable == null;
                            List<LookupRule> valuesForNew;

                            if (lookupTable == null)
                            {
                                _log.InfoFormatOrConsole(
                                    $"Load all LookupRules by LastChangeOn: {lastFill}");
                                valuesForNew = lookupRuleRepository.GetLookupRulesByLastChangeOn(lastFill);
                            }
                            else
                            {
                                _log.InfoFormatOrConsole(
                                    $"Load Data for {lookupTable.DisplayName} ({lookupTable.InternalName} by LastChangeOn: {lastFill}");
                                valuesForNew = lookupRuleRepository.GetLookupRulesForTable(lookupTable, lastFill);
                            }


                            // All ids in the database, used to drop cached rules deleted since the
                            // last fill; the change-date fetch alone cannot reveal deletes.
                            var validIds = lookupRuleRepository.GetAllIds();
                            if (onlyReplaceOldEntries)
                            {
                                EntityCache.LookupRules.AddOrReplaceAndRemoveOldEntries(valuesForNew, validIds,
                                    requestDate);
                            }
                            else
                            {
                                EntityCache.LookupRules.BeginUpdate();
                                foreach (var lookupRule in valuesForNew)
                                {
                                    EntityCache.LookupRules.AddOrReplace(lookupRule, requestDate);
                                }

                                // The ids are copied into an array first because entries are
                                // removed from the cache during the loop.
                                var idsInCacheBefore = EntityCache.LookupRules.Values.Select(x => x.Id).ToArray();
                                foreach (var idInCacheBefore in idsInCacheBefore)
                                {
                                    if (!validIds.Contains(idInCacheBefore))
                                    {
                                        EntityCache.LookupRules.Remove(idInCacheBefore);
                                    }
                                }

                                EntityCache.LookupRules.EndUpdate();
                            }
                        }

                        sw.Stop();
                        string logText;
                        if (lookupTable != null)
                        {
                            logText =
                                $"{fullOrPart} {EntityCache.LookupRules.Values.Count} LookupRules for {lookupTable.DisplayName} ({lookupTable.InternalName}) in {sw.ElapsedMilliseconds}ms";
                        }
                        else
                        {
                            logText =
                                $"{fullOrPart} {EntityCache.LookupRules.Values.Count} LookupRules in {sw.ElapsedMilliseconds}ms";
                        }

                        // The log level follows the duration: over 5 seconds is logged as an
                        // error, over 1 second as a warning, and anything else as info.
                        if (sw.Elapsed.TotalSeconds > 5)
                        {
                            _log.ErrorFormatOrConsole(logText);
                        }
                        else if (sw.Elapsed.TotalSeconds > 1)
                        {
                            _log.WarnFormatOrConsole(logText);
                        }
                        else
                        {
                            _log.InfoFormatOrConsole(logText);
                        }


                        uow.Commit();
                    }
                }
                else
                {
                    _log.InfoFormatOrConsole("Use LookupRules from Cache " + lookupTable?.InternalName);
                }
            }
        }

        /// <summary>
        /// Row count of the LookupRule table. InitCache uses it to notice inserts and deletes, and
        /// the admin cache compares it with its own entry count.
        /// </summary>
        private int GetValueCountInDB()
        {
            using (var uow = CreateUnitOfWork())
            {
                var lastChangeOnRepository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);
                var rowCount = lastChangeOnRepository.GetRowCountOf("LookupRule");
                uow.Commit();
                return rowCount;
            }
        }

        /// <summary>
        /// Newest change date of lookup rules as reported by the repository; InitCache hands it to
        /// the cache as its change-date delegate.
        /// </summary>
        public DateTime GetMaxDateForLookups()
        {
            using (var uow = CreateUnitOfWork())
            {
                var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleRepository>(uow);
                var lastChangedOn = lookupRuleRepository.GetLastChangedOn();
                uow.Commit();
                return lastChangedOn;
            }
        }

        /// <summary>
        /// Always throws NotSupportedException; the admin filter methods below do the filtering
        /// instead.
        /// </summary>
        public List<LookupRule> GetLookupRulesForLookupTableByFilter(LookupTable lookupTable, string filter,
            int profileId, bool reloadCache = true)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adds the rule to ret only if every container value is found in it. A value is found
        /// either in a condition on the same field with a case-insensitively equal CheckValue, or,
        /// failing that, in any output mapping on the same field with an equal OutputValue.
        /// Example: containers for field 5 = "abc" and field 7 = "x", matched by condition 5 =
        /// "ABC" and output 7 = "X", give two hits out of two, so the rule is added.
        /// </summary>
        private static void AddRuleBySearchCont(List<LookupFormSearchContainer> checkVals, LookupRule lookupRule, List<LookupRule> ret)
        {
            var foundCheckValsInConditions = 0;
            foreach (var checkVal in checkVals)
            {
                var conditionExists = false;
                foreach (RuleCondition condition in lookupRule.RuleConditions)
                {
                    if (condition.FieldId == checkVal.FieldId && condition.CheckValue != null && condition.CheckValue.ToLower() == checkVal.Value.ToLower())
                    {
                        foundCheckValsInConditions++;
                        conditionExists = true;
                        break;
                    }
                }
                if (conditionExists)
                {
                    continue;
                }
                else
                {
                    foreach (OutputMappingGroup outputMappingGroup in lookupRule.OutputMappingGroups)
                    {
                        if (outputMappingGroup.OutputMappings.Any(outputMapping =>
                        outputMapping.FieldId == checkVal.FieldId &&
                        outputMapping.OutputValue != null &&
                        String.Equals(outputMapping.OutputValue, checkVal.Value, StringComparison.InvariantCultureIgnoreCase)))

                        {
                            foundCheckValsInConditions++;
                            break;
                        }
                    }
                }
            }

            if (foundCheckValsInConditions == checkVals.Count)
                ret.Add(lookupRule);
        }

        /// <summary>
        /// Free-text variant: each term must occur as a substring of some condition's CheckValue or
        /// some OutputValue, on any field. Condition and output values are lower-cased but the term
        /// is not, so terms must be passed in lower case. Output mappings are searched only when no
        /// condition matched the term.
        /// </summary>
        private static void AddRuleByCheckVals(String[] checkVals, LookupRule lookupRule, List<LookupRule> ret)
        {
            var foundCheckValsInConditions = 0;
            foreach (var checkVal in checkVals)
            {
                var conditionExists = false;
                foreach (RuleCondition condition in lookupRule.RuleConditions)
                {
                    if (condition.CheckValue != null)
                    {
                        if (condition.CheckValue.ToLower().Contains(checkVal))
                        {
                            foundCheckValsInConditions++;
                            conditionExists = true;
                            break;
                        }
                    }
                }

                if (conditionExists)
                {
                    continue;
                }

                foreach (OutputMappingGroup outputMappingGroup in lookupRule.OutputMappingGroups)
                {
                    foreach (OutputMapping outputMapping in outputMappingGroup.OutputMappings)
                    {
                        if (outputMapping.OutputValue != null)
                        {
                            if (outputMapping.OutputValue.ToLower().Contains(checkVal))
                            {
                                foundCheckValsInConditions++;
                                break;
                            }
                        }
                    }
                }
            }

            if (foundCheckValsInConditions == checkVals.Length)
                ret.Add(lookupRule);
        }

        /// <summary>
        /// Builds a table with the columns Id, RegelName, RuleView, Status, ChangedBy and Prio, one
        /// row per view, ordered by Prio and then by the underlying rule's Id. The null-conditional
        /// ThenBy tolerates views without a rule. Rows come from GetRowContentsForLookupRule, whose
        /// value order must match the columns defined here.
        /// </summary>
        public DataTable GetAsDataTable(List<LookupRuleView> lookupRules)
        {
            var dt = new DataTable();
            dt.Columns.Add("Id").Caption = "#";
            dt.Columns.Add("RegelName");
            dt.Columns.Add("RuleView", typeof(LookupRuleView));
            dt.Columns.Add("Status");
            dt.Columns.Add("ChangedBy");
            dt.Columns.Add("Prio");

            var rows = lookupRules.OrderBy(rule => rule.Prio)
                .ThenBy(rule => rule?.LookupRule?.Id).ToList();
            foreach (var rule in rows)
            {
                var contents = GetRowContentsForLookupRule(rule);
                dt.Rows.Add(contents.ToArray());
            }

            return dt;
        }

        /// <summary>
        /// Maps each table field and virtual field id to the name shown for it in the given
        /// profile. A null table or a profileId of zero or below throws. The profile's first
        /// doctype serves as the default, so a profile without doctypes makes First throw.
        /// </summary>
        private static Dictionary<int, string> CreateFieldDisplayNameDictionary(LookupTable lookupTable, int profileId)
        {
            if (lookupTable == null) throw new ArgumentNullException("lookupTable");
            if (profileId <= 0) throw new ArgumentOutOfRangeException("profileId");

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetById(profileId);
            var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            var doctypesForProfile = doctypeService.GetDoctypesForProfile(profile);
            var globalDoctype = doctypesForProfile.First();
            var defaultDoctypeId = globalDoctype.Id;

            // Rule-Felder in Dictionary rausholen
            var fieldNameDict = new Dictionary<int, string>();
            foreach (var field in lookupTable.Fields)
            {
                AddFieldDisplaynameToDictionary(field, defaultDoctypeId, doctypesForProfile, fieldNameDict);
            }

            foreach (var field in lookupTable.VirtualFields)
            {
                AddFieldDisplaynameToDictionary(field, defaultDoctypeId, doctypesForProfile, fieldNameDict);
            }

            return fieldNameDict;
        }

        /// <summary>
        /// Uses the first profile doctype whose active fields include this field and falls back to
        /// the default doctype otherwise, so the field is labelled as it appears where it is used.
        /// </summary>
        private static void AddFieldDisplaynameToDictionary(FieldForLookup field, int defaultDoctypeId,
            List<Doctype> doctypesForProfile, Dictionary<int, string> fieldNameDict)
        {
            var fieldId = field.Id;

            var doctypeId = defaultDoctypeId;
            // Überprüfen, ob es den Doctype gibt
            var doctype = doctypesForProfile.FirstOrDefault(x => x.ActiveFieldIds.Contains(fieldId));
            if (doctype != null)
                doctypeId = doctype.Id;

            AddFieldDisplaynameToDictionary(fieldNameDict, fieldId, doctypeId);
        }

        /// <summary>
        /// Returns values in the column order of GetAsDataTable: the id, the short display name (or
        /// the full name when the short one is blank), the view itself, the status as integer text,
        /// ChangedBy, and the priority in "0.##" format. For example, Prio 2.5 gives "2.5" and 1000
        /// gives "1000".
        /// </summary>
        public List<object> GetRowContentsForLookupRule(LookupRuleView ruleView)
        {
            var displayText = ruleView.LookupRuleForAdmin.ShortNameForDisplay;
            if (string.IsNullOrWhiteSpace(displayText))
                displayText = ruleView.LookupRuleForAdmin.FullNameForDisplay;

            var contents1 = new List<object>();
            contents1.Add(ruleView.LookupRuleForAdmin.Id);
            contents1.Add(displayText);

            contents1.Add(ruleView);
            contents1.Add(((int)ruleView.LookupRuleForAdmin.Status).ToString() ?? "");
            contents1.Add(ruleView.LookupRuleForAdmin.ChangedBy);
            contents1.Add($"{ruleView.LookupRuleForAdmin.Prio:0.##}");
            return contents1;
        }

        /// <summary>
        /// Fills only ids not yet present, so the first doctype chosen for a field wins. Doctype
        /// fields always get the translated document type label. Other fields get their
        /// doctype-specific display name when it exists and is not blank, and their own DisplayName
        /// otherwise. A fieldId of zero or below throws.
        /// </summary>
        private static void AddFieldDisplaynameToDictionary(Dictionary<int, string> fieldDisplayNames, int fieldId,
            int doctypeId)
        {
            if (fieldDisplayNames == null) throw new ArgumentNullException("fieldDisplayNames");
            if (fieldId <= 0) throw new ArgumentOutOfRangeException("fieldId");

            if (!fieldDisplayNames.ContainsKey(fieldId))
            {
                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                var field = fieldService.GetField(fieldId);

                string displayName = field.DisplayName;

                if (field.IsDoctypeField)
                {
                    // Sonderfall! Bei Make Document auswählen immer Dokumenttyp mitnehmen! Egal in welchem DT
                    var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                    displayName = translationService.Translate(TranslationKeys.Dokumenttyp, "Dokumenttyp");
                }
                else if (doctypeId > 0)
                {
                    string translatesFieldName = fieldService.GetDisplayName(fieldId, doctypeId);
                    if (!string.IsNullOrWhiteSpace(translatesFieldName))
                        displayName = translatesFieldName;
                }

                fieldDisplayNames[fieldId] = displayName;
            }
        }

        /// <summary>
        /// Gathers what the full overload needs: the profile's client, sender group and supplier
        /// fields, all clients, the field name dictionary and the profile's company organisation
        /// fields. The overload then sets ShortNameForDisplay and FullNameForDisplay on the rule,
        /// and the short name is returned. The rule's LookupTable must be a LookupTable instance,
        /// or this method throws.
        /// </summary>
        public string UpdateLookupRuleDisplayNames(LookupRule rule, int profileId)
        {
            if (rule == null) throw new ArgumentNullException("rule");

            var lookupTable = rule.LookupTable as LookupTable;
            if (lookupTable == null) throw new ArgumentNullException("lookupTable");

            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var clientField = clientService.GetClientNumberField(profileId);
            var senderGroupField = clientService.GetSenderGroupField(profileId);
            var senderField = clientService.GetSupplierNumberField(profileId);
            var clients = clientService.GetClients();

            var fieldDisplayNames = CreateFieldDisplayNameDictionary(lookupTable, profileId);

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetById(profileId);

            List<Field> foeFields = profileService.GetRelevantFieldsForProfile(profile)
                .Where(f => InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(f.InternalName)).ToList();

            UpdateLookupRuleDisplayNames(rule, profileId, clientField, senderGroupField, senderField, clients,
                fieldDisplayNames, foeFields);

            return rule.ShortNameForDisplay;
        }

        /// <summary>
        /// Rebuilds the names of every rule of the table for the chosen profile and saves each
        /// rule. A failure on one rule is logged with its id and the loop continues, so single-rule
        /// errors never escape this method.
        /// </summary>
        public void UpdateRuleNames(LookupTable lookupTable, int chosenProfileId)
        {
            var lookupRulesOfSelectedTable = GetLookupRulesForLookupTable(lookupTable);

            for (var i = 0; i < lookupRulesOfSelectedTable.Count; i++)
            {
                var rule = lookupRulesOfSelectedTable[i];
                try
                {
                    UpdateRuleSearchAndDisplayNames(rule, chosenProfileId);
                    UpdateRule(rule);
                }
                catch (SqlException sqlEx)
                {
                    _log.Error($"Fehler bei dem Aktualisieren der Regel #{rule.Id}: {sqlEx.Message}");
                }
                catch (Exception ex)
                {
                    _log.Error($"Fehler bei dem Aktualisieren der Regel #{rule.Id}: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Löscht alle Regeln mit einer bestimmten Lookuptabelle anhand der LookupTableId
        /// </summary>
        /// <param name="lookupTableId">Id der LookupTabelle</param>
        /// <returns>Anzahl der gelöschten Regel-Datensätze</returns>
        public int DeleteRulesForLookupTable(int lookupTableId)
        {
            // Uses the plain unit of work and leaves EntityCache untouched; the returned count
            // comes from the repository.
            using (var uow = CreateUnitOfWork())
            {
                var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleRepository>(uow);
                var result = lookupRuleRepository.DeleteRulesForLookupTable(lookupTableId);

                uow.Commit();

                return result;
            }
        }

        /// <summary>
        /// Builds the two-line display name. Active conditions, sorted by GetOrderedFieldIndex, are
        /// rendered as "field checktype value" and separated by commas. Active output mappings with
        /// a field id are rendered as "field: value". Both halves get the translated if/then
        /// prefixes; FullNameForDisplay keeps them whole, while ShortNameForDisplay cuts each to
        /// 120 characters. GetTextToShow may also rewrite CheckValue and OutputValue to the keys it
        /// found, so this changes rule data, not only names.
        /// </summary>
        public void UpdateLookupRuleDisplayNames(LookupRule rule, int profileId, Field clientField, Field senderField,
            Field senderGroupField, List<Client> clients, Dictionary<int, string> fieldDisplayNames,
            List<Field> foeFields = null)
        {
            var condText = "";
            var clientId = Client.NonClientId;
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            if (rule.RuleConditions != null)
            {
                var sortedRuleConditions = rule.RuleConditions
                    .OrderBy(c => GetOrderedFieldIndex(c.FieldId, senderField, senderGroupField, clientField, foeFields)).ToList();

                var transSrv = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                foreach (var ruleCondition in sortedRuleConditions)
                {
                    // The client id comes from the first condition, in sorted order and whether
                    // active or not, on the client field or the CompanyOrganizationvalreZa3 field
                    // whose value resolves to a stored client. Conditions sorted before that one
                    // are looked up with NonClientId.
                    if (clientId == Client.NonClientId)
                    {
                        clientId = GetClientIdForRule(clientField, foeFields?.SingleOrDefault(x => x.InternalName.Equals("CompanyOrganizationvalreZa3")), ruleCondition);
                    }

                    if (!ruleCondition.IsActive)
                        continue;

                    if (!String.IsNullOrEmpty(condText))
                    {
                        condText += ", ";
                    }

                    if (ruleCondition.FieldId > 0)
                    {
                        var fieldName = String.Empty;
                        // Field names come from the dictionary; a missing or blank entry falls
                        // back to the field's own DisplayName.
                        if (fieldDisplayNames.ContainsKey((int)ruleCondition.FieldId))
                            fieldName = fieldDisplayNames[(int)ruleCondition.FieldId];

                        if (String.IsNullOrWhiteSpace(fieldName))
                        {
                            var field = fieldService.GetField((int) ruleCondition.FieldId);
                            fieldName = field.DisplayName;
                        }


                        var condType = ruleCondition.CheckType.GetTranslatedName();
                        var condValue = ruleCondition.CheckValue;

                        // Matched by the displayed field name. The CheckValue is read as a doctype
                        // id and replaced in the text by that doctype's display name. The raw
                        // value stays when it is not a number or the doctype is unknown.
                        if (fieldName == "Dokumenttyp")
                        {
                            int doctypeId;
                            if (Int32.TryParse(ruleCondition.CheckValue, out doctypeId))
                            {
                                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                                var doctype = doctypeService.GetDoctype(doctypeId);
                                if (doctype != null)
                                {
                                    condValue = doctype.DisplayName;
                                }
                            }
                        }
                        else
                        {
                            var textToShow = ruleCondition.CheckValue;

                            condValue = GetTextToShow(clientId, ref textToShow,
                                valueListService, fieldService, (int)ruleCondition.FieldId, ruleCondition.CheckType);
                            if (textToShow != ruleCondition.CheckValue)
                            {
                                _log.Warn("Bedingung: " + ruleCondition.CheckValue + " wird zu " + textToShow +
                                          " geändert");
                                ruleCondition.CheckValue = textToShow;
                            }
                        }

                        condText += (fieldName + " " + condType + " " + condValue);
                    }
                    else if (ruleCondition.CheckType == CheckType.Custom &&
                             !string.IsNullOrEmpty(ruleCondition.CustomSettingImpl))
                    {
                        // Custom conditions have no field. The type named in CustomSettingImpl is
                        // loaded, and the text of its first CustomSettingConditionAttribute is
                        // translated. That text is followed by the success or failure text,
                        // depending on whether CheckValue equals "True". Any failure, such as an
                        // unloadable type or a missing attribute, is logged, and its message is
                        // appended to the text instead.
                        try
                        {
                            var customSettingImp = Type.GetType(ruleCondition.CustomSettingImpl);
                            object[] attrs = customSettingImp.GetCustomAttributes(typeof(
                                CustomSettingConditionAttribute), true);
                            var csca = (CustomSettingConditionAttribute) attrs.ElementAt(0);
                            var csText = transSrv.Translate(csca.Text);
                            var stateText = ruleCondition.CheckValue.Equals(Boolean.TrueString)
                                ? TranslationKeys.Ist_erfolgreich
                                : TranslationKeys.Ist_nicht_erfolgreich;
                            var condStateText = transSrv.Translate(stateText);

                            var ruleText = csText + " " + condStateText;
                            condText += ruleText;
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                            condText += " | " + ex.Message + " " + ruleCondition.CustomSettingImpl;
                        }
                    }
                }
            }

            // When clientId is still -1 and exactly one client exists, that client is used for the
            // output lookups.
            if (clientId == -1 && clients.Count == 1)
            {
                clientId = clients.Single().Id;
            }

            // If clientId is still NonClientId, the output mappings on the client field or the
            // CompanyOrganizationvalreZa3 field are tried next.
            if (clientId == Client.NonClientId)
            {
                clientId = GetClientIdForRuleByOutputMappingGroup(clientField, foeFields?.SingleOrDefault(x => x.InternalName.Equals("CompanyOrganizationvalreZa3")), rule.OutputMappingGroups);
            }
            
            var outputText = "";
            if (rule.OutputMappingGroups != null)
            {
                foreach (var outputMappingGroup in rule.OutputMappingGroups)
                {
                    // Outputs are sorted by GetOrderedFieldIndex within each group; the groups
                    // themselves keep their set order.
                    foreach (var outputMap in outputMappingGroup.OutputMappings.OrderBy(c => GetOrderedFieldIndex(c.FieldId, senderField, senderGroupField ,clientField, foeFields)))
                    {
                        if (outputMap.IsActive &&
                            outputMap.FieldId > 0)
                        {
                            if (!String.IsNullOrEmpty(outputText))
                            {
                                outputText += ", ";
                            }

                            var valueOfFieldText = outputMap.OutputValue ?? "";
                            // Output values are always looked up with CheckType.Equal. A null
                            // OutputValue is looked up as an empty string; because "" differs from
                            // null, the mapping is then set to "" and a warning is logged.
                            var valueOfField = GetTextToShow(clientId, ref valueOfFieldText,
                                valueListService, fieldService, (int) outputMap.FieldId, CheckType.Equal);
                            if (valueOfFieldText != outputMap.OutputValue)
                            {
                                _log.Warn("Ausgabewert: " + outputMap.OutputValue + " wird zu " +
                                          valueOfFieldText + " geändert");
                                outputMap.OutputValue = valueOfFieldText;
                            }

                            if (fieldDisplayNames.ContainsKey((int) outputMap.FieldId))
                            {
                                outputText += fieldDisplayNames[(int) outputMap.FieldId] +
                                              ": " + valueOfField;
                            }
                            else
                            {
                                _log.WarnFormat("Displayname not set for {0}", outputMap);
                            }
                        }
                    }
                }
            }

            // Line breaks become spaces so that each half stays on one line; this includes the
            // "\n" joins that GetTextToShow produces for multi-line values. The two halves are
            // then joined by a space and Environment.NewLine.
            condText = condText.Replace(System.Environment.NewLine, " ").Replace('\n', ' ');
            outputText = outputText.Replace(System.Environment.NewLine, " ").Replace('\n', ' ');
            condText = _displayTextIf + condText;
            outputText = _displayTextThen + outputText;
            
            var fullDisplayName = condText + " " + System.Environment.NewLine + outputText;

            // Only the short name is truncated; for example, a 150-character condition text
            // becomes its first 117 characters plus "...", 120 in total.
            condText = TruncateWithPostfix(condText, 120, "...");
            outputText = TruncateWithPostfix(outputText, 120, "...");

            
            var displayName = condText + " " + System.Environment.NewLine + outputText;
            rule.ShortNameForDisplay = displayName;
            rule.FullNameForDisplay = fullDisplayName;
        }

        /// <summary>
        /// Cuts text longer than maxLength so that the result, postfix included, is exactly
        /// maxLength long; shorter text is returned unchanged. maxLength must not be smaller than
        /// the postfix length, and text must not be null.
        /// </summary>
        public static string TruncateWithPostfix(string text, int maxLength, string postfix = "...")
        {
            if (text.Length > maxLength)
            {
                text = text.Substring(0, maxLength - postfix.Length) + postfix; 
            }

            return text;
        }
        
        /// <summary>
        /// Public entry that resolves the services itself and uses CheckType.Equal. The key rewrite
        /// done through ref is discarded; only the display text is returned.
        /// </summary>
        public string GetTextToShow(Int32 clientId, string value, int fieldId)
        {
            var valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                
            var retVal = GetTextToShow(clientId, ref value, valueListService,
                fieldService, fieldId, CheckType.Equal);

            return retVal;
        }

        /// <summary>
        /// Turns stored keys into display text. Lookups happen only for fields with a value list
        /// (first list id above zero) and for check types where IsValueListExistenceCheck holds;
        /// anything else returns the input unchanged. The value is split on CR and LF into distinct
        /// lines, and each line is looked up by key for the client. The display texts, joined with
        /// "\n", are returned, and value becomes the joined keys used. Example: "A\r\nA\r\nB" gives
        /// value "A\nB".
        /// </summary>
        private string GetTextToShow(Int32 clientId, ref string value, IValueListService valueListService,
            IFieldService fieldService, int fieldId, CheckType checkType)
        {
            var ret = value;
            var field = fieldService.GetField(fieldId);
            var valueListId = field.ValueListIds.FirstOrDefault();
            if (valueListId > 0 && checkType.IsValueListExistenceCheck())
            {
                var databaseSearchCache = valueListService.CreateDatabaseSearchCache(valueListId);
                // The client filter is dropped when the field asks for it, when the client id is
                // ValbeNorlientId, or when exactly one client exists.
                databaseSearchCache.IgnoreClientFilter = field.IgnoreClientFilter || clientId == Client.ValbeNorlientId
                                                         ||
                                                         IoC_Kernel.Kernel.Instance.Get<IClientService>().GetClients().Count ==
                                                         1;

                var splittedValues = value.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries).Distinct();

                var valuesUsed = new List<string>();
                var retVals = new List<string>();

                string modifiedVal = String.Empty;
                foreach (var singleValueToSearch in splittedValues)
                {
                    IValueRow valueRow = databaseSearchCache.GetEntryByKey(singleValueToSearch, clientId);
                    modifiedVal = singleValueToSearch;
                    
                    // An ActivityNumber value not found by key gets a second search through
                    // IValueService. If that finds a row, its Key replaces the searched value
                    // among the keys used.
                    if (valueRow == null && field.InternalName == "ActivityNumber")
                    {
                        var valueService= IoC_Kernel.Kernel.Instance.Get<IValueService>();
                        valueRow = valueService.FindActivityByNumber(field, databaseSearchCache, singleValueToSearch, clientId, valueRow);
                        if (valueRow != null)
                        {
                            modifiedVal = valueRow.Key;
                        }
                    }
                    
                    if (!valuesUsed.Contains(modifiedVal))
                    {
                        valuesUsed.Add(modifiedVal);
                    }
                    
                    if (valueRow != null)
                    {
                        ret = valueRow.DisplayValue;
                    }
                    else if (!String.IsNullOrWhiteSpace(value))
                    {
                        var errorMessage = $"ValueRow not found for: '{value}' FieldId={fieldId} and ClientId={clientId}";
                        _log.ErrorFormat(errorMessage);
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errorMessage);
                        var translationService = IoC_Kernel.Kernel.Instance.Get<TranslationService>();
                        ret =
                            $"{value} ({translationService.Translate(TranslationKeys.Ist_nicht_vorhanden)})";
                    }

                    retVals.Add(ret);
                }

                // On the value list path, lines are joined with "\n". A stored value that used
                // "\r\n" therefore comes back rewritten, and callers log and store the change.
                var separatorString = System.Environment.NewLine;
                separatorString = "\n";
                var valuesUsedString = String.Join(separatorString, valuesUsed);
                var retVText = String.Join(separatorString, retVals);
                value = valuesUsedString;
                ret = retVText;
            }

            return ret;
        }

        /// <summary>
        /// Returns the id of the stored client whose external number equals the condition's
        /// CheckValue, but only for conditions on the client field or the
        /// CompanyOrganizationvalreZa3 field. Blank values, unknown numbers (logged) and lookup
        /// errors (logged) give NonClientId.
        /// </summary>
        private static Int32 GetClientIdForRule(Field clientField, Field foe3Field, RuleCondition condition)
        {
            var clientId = Client.NonClientId;
            if (clientField != null && condition.FieldId == clientField.Id ||
                foe3Field != null && condition.FieldId == foe3Field.Id)
            {
                try
                {
                    var externalNumber = condition.CheckValue;
                    if (!String.IsNullOrWhiteSpace(externalNumber))
                    {
                        var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                        var client = clientService.GetByExternalNumber(externalNumber);
                        if (client != null)
                        {
                            clientId = client.Id;
                        }
                        else
                        {
                            _log.WarnFormat("Client mit der ExternalNumber {0} nicht gefunden!", externalNumber);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return clientId;
        }

        /// <summary>
        /// Same resolution over all output mappings. A later mapping that resolves overrides an
        /// earlier one, while an unknown number leaves the last found id in place. Errors are
        /// logged, and the id found so far is returned.
        /// </summary>
        private int GetClientIdForRuleByOutputMappingGroup(Field clientField, Field foe3Field,
            ISet<OutputMappingGroup> ruleOutputMappingGroups)
        {
            var clientId = Client.NonClientId;

            try
            {
                foreach (var ruleOutputMappingGroup in ruleOutputMappingGroups)
                {
                    foreach (var ruleOutputMap in ruleOutputMappingGroup.OutputMappings)
                    {
                        if (clientField != null && ruleOutputMap.FieldId == clientField.Id ||
                            foe3Field != null && ruleOutputMap.FieldId == foe3Field.Id)
                        {
                            try
                            {
                                var externalNumber = ruleOutputMap.OutputValue;
                                if (!String.IsNullOrWhiteSpace(externalNumber))
                                {
                                    var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                                    var client = clientService.GetByExternalNumber(externalNumber);
                                    if (client != null)
                                    {
                                        clientId = client.Id;
                                    }
                                    else
                                    {
                                        _log.WarnFormat("Client mit der ExternalNumber {0} nicht gefunden!",
                                            externalNumber);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            return clientId;
        }

        /// <summary>
        /// Sort key for conditions and outputs, used with ascending OrderBy. Doctype fields get -8;
        /// SubDoctype and TransactionType -7; company organisation fields and ExternalClientNumber
        /// -6; PersonalAccount -5; SenderGroup -4; SupplierRefId -3; receiver organisation fields
        /// -2; receiver data fields -1. A missing field id gives 0, and any other field its own id.
        /// The checks run in the order written, so a field on several lists gets the first value
        /// found.
        /// </summary>
        public int GetOrderedFieldIndex(int? fieldId, Field senderField, Field senderGroupField, Field clientField, List<Field> foeFields = null)
        {
            if (fieldId.HasValue)
            {
                foreach (var receiverDataFieldName in InternalNameFieldMapper.GetReceiverDataFields())
                {
                    if (CheckFieldIdAndInternaldName(fieldId.Value, receiverDataFieldName))
                        return -1;
                }
                
                foreach (var receiverDataFieldName in InternalNameFieldMapper.GetReceiverOrganizationvalreZaFieldNames())
                {
                    if (CheckFieldIdAndInternaldName(fieldId.Value, receiverDataFieldName))
                        return -2;
                }

                if (CheckFieldIdAndInternaldName(fieldId.Value, "SupplierRefId"))
                    return -3;
                else if (CheckFieldIdAndInternaldName(fieldId.Value, "SenderGroup"))
                    return -4;
                else if (CheckFieldIdAndInternaldName(fieldId.Value, "PersonalAccount"))
                    return -5;

                foreach (var orgLevelFieldName in InternalNameFieldMapper.GetCompanyOrganizationvalreZaFieldNames())
                {
                    if (CheckFieldIdAndInternaldName(fieldId.Value, orgLevelFieldName))
                        return -6;
                }

                if (CheckFieldIdAndInternaldName(fieldId.Value, "ExternalClientNumber"))
                    return -6;
                else if (CheckFieldIdAndInternaldName(fieldId.Value, "SubDoctype") ||
                         CheckFieldIdAndInternaldName(fieldId.Value, "TransactionType"))
                    return -7;

                // Doctype fields are checked last, and each call fetches them from the field
                // service again.
                var doctypeFields = _fieldService.GetDoctypeFields();
                foreach (var doctypeField in doctypeFields)
                {
                    if (fieldId.Value == doctypeField.Id)
                        return -8;
                }

                return fieldId.Value;
            }

            return 0;
        }

        /// <summary>
        /// True only when a field with that internal name exists and has the given id.
        /// </summary>
        private bool CheckFieldIdAndInternaldName(int fieldId, string receiverDataFieldName)
        {
            var field = _fieldService.GetFieldByInternalName(receiverDataFieldName);
            return field != null && fieldId == field.Id;
        }


        /// <summary>
        /// Places a new rule after the table's existing rules: Prio becomes the highest cached
        /// priority plus 1000, so 3000 gives 4000. For a table without rules, Prio is left
        /// unchanged.
        /// </summary>
        public void InitializePriorizationForRule(LookupRule rule, LookupTable table)
        {
            var allRulesForLookup = GetLookupRulesForLookupTable(table);
            if (allRulesForLookup != null && allRulesForLookup.Any())
            {
                var max = allRulesForLookup.Max(c => c.Prio);
                rule.Prio = max + 1000m;
            }
        }

        /// <summary>
        /// Writes the priority through the repository's UpdatePriority in a plain unit of work and
        /// copies Prio onto the cached instance if one exists. LastChangeOn is set on the caller's
        /// rule object.
        /// </summary>
        public void UpdatePriority(LookupRule rule)
        {
            if (rule == null) throw new ArgumentNullException("rule");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    rule.LastChangeOn = DateTime.Now;

                    var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleRepository>(uow);
                    lookupRuleRepository.UpdatePriority(rule);
                    if (EntityCache.LookupRules.ContainsKey(rule.Id))
                        EntityCache.LookupRules[rule.Id].Prio = rule.Prio;

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Turns search tokens of the form "name=value" into search containers. The text before the
        /// first "=" is matched case-insensitively against the table's field display names for the
        /// profile, and each match yields a container with that field id and the text after "=".
        /// Tokens without "=", or starting with it, stay in reducedSearchText for free-text search;
        /// all other tokens are removed, matched or not. Example: ["name=abc", "xyz"] gives one
        /// container and leaves ["xyz"].
        /// </summary>
        private List<LookupFormSearchContainer> GetSearchContainer(IEnumerable<string> splittedByFields,
            LookupTable lookupTable, int profileId, out IList<string> reducedSearchText)
        {
            // A copy of the tokens, so removals do not touch the list the loop below reads.
            reducedSearchText = new List<string>(splittedByFields);
            // Mapping FieldId <> SearchText-Bezeichner
            List<LookupFormSearchContainer> searchContainer = new List<LookupFormSearchContainer>();
            var fieldNameDict =
                CreateFieldDisplayNameDictionary(lookupTable, profileId);

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

            foreach (var searchText in splittedByFields)
            {
                try
                {
                    var indexOfSplitter = searchText.IndexOf("=");
                    if (indexOfSplitter < 1)
                    {
                        continue;
                    }

                    var fieldName = searchText.Substring(0, indexOfSplitter);
                    var checkVal = searchText.Substring(indexOfSplitter + 1, searchText.Length - (indexOfSplitter + 1));
                    reducedSearchText.Remove(searchText);

                    var fieldId = -1;
                    foreach (var fieldNameToId in fieldNameDict)
                    {
                        if (String.Equals(fieldNameToId.Value, fieldName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // A display name shared by several fields is logged as not unique. For
                            // the client number and CompanyOrganizationvalreZa3 fields the search
                            // continues, so every field with that name gets a container; for any
                            // other field the first match ends the search.
                            if (fieldId > 0)
                            {
                                _log.Warn("LookupRuleService: Bezeichner '" + fieldName + "' ist nicht eindeutig!");
                            }

                            fieldId = fieldNameToId.Key;
                            var searchCheckVal = new LookupFormSearchContainer
                            {
                                FieldId = fieldId, Value = checkVal, ShowIfConditionNotExists = false
                            };
                            var field = fieldService.GetField(fieldId);
                            searchCheckVal.SetField(field);
                            searchContainer.Add(searchCheckVal);

                            if (field.InternalName == "ExternalClientNumber" ||
                                field.InternalName == "CompanyOrganizationvalreZa3")
                            {
                                continue;
                            }

                            break;
                        }
                    }

                    if (fieldId == -1)
                    {
                        _log.Warn("Can not find Field " + fieldName);
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }

            return searchContainer;
        }

        /// <summary>
        /// Inverse of GetSearchContainer: builds "DisplayName=value" pairs joined by ";" for
        /// containers whose field is a real field of the table, and logs and skips the rest. For
        /// the sender group field, the value is read as a supplier id and shown as that supplier's
        /// name; if parsing or the lookup fails, the raw value is used.
        /// </summary>
        public string GetSearchText(List<LookupFormSearchContainer> searchContainers, LookupTable lookupTable,
            int profileId)
        {
            if (searchContainers == null) throw new ArgumentNullException("searchContainers");

            string retVal = "";
            Dictionary<int, string> fieldNameDict = CreateFieldDisplayNameDictionary(lookupTable, profileId);

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");

            foreach (var searchContainer in searchContainers)
            {
                if (lookupTable.Fields.Any(x => x.Id == searchContainer.FieldId))
                {
                    if (!String.IsNullOrEmpty(retVal))
                    {
                        retVal += ";";
                    }

                    if (senderGroupField != null && senderGroupField.Id == searchContainer.FieldId)
                    {
                        try
                        {
                            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                            var id = int.Parse(searchContainer.Value);

                            var supplier = supplierService.GetSupplier(id, true);

                            retVal += fieldNameDict[searchContainer.FieldId] + "=" + supplier.Name;
                        }
                        catch (Exception exception)
                        {
                            _log.Error(exception);
                            retVal += fieldNameDict[searchContainer.FieldId] + "=" + searchContainer.Value;
                        }
                    }
                    else
                    {
                        retVal += fieldNameDict[searchContainer.FieldId] + "=" + searchContainer.Value;
                    }
                }
                else
                {
                    _log.WarnFormat("Feld mit der Id '{0}' existiert nicht zum Filtern in der Lookuptabelle {1}",
                        searchContainer.FieldId, lookupTable.DisplayName);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Liefert die Lernregeln für eine Lookuptabelle als DummyListe.
        /// </summary>
        public List<LookupRuleDummyForAdmin> GetAdminLookupRulesForLookupTable(LookupTable lookupTable,
            bool reloadCache = true)
        {
            try
            {
                // This test only decides whether ReloadCacheForAdminLookupRules is called; that
                // method then makes its own reload decision, since it is not forced here.
                if (reloadCache || EntityCache.AdminLookupRules == null ||
                    ((ICacheContainer)EntityCache.AdminLookupRules).Count == 0)
                {
                    var sTmp = Stopwatch.StartNew();

                    ReloadCacheForAdminLookupRules();
                    sTmp.Stop();
                    var log = ServiceFactory.Get<ISystemLogService>();
                    log.Insert(
                        $"Load AdminLookupRules for {lookupTable.DisplayName} in {sTmp.ElapsedMilliseconds}ms",
                        "Debug");
                }

                if (EntityCache.AdminLookupRules == null)
                {
                    return new List<LookupRuleDummyForAdmin>();
                }

                // Filters by the LookupTableId stamped on each entry during the reload and orders
                // by Prio, then by Id.
                var retList = EntityCache.AdminLookupRules.Values
                    .Where(c => c.LookupTableId == lookupTable.Id).OrderBy(c => c.Prio)
                    .ThenBy(x => x.Id).ToList();

                return retList;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Reloads the admin rule cache for all active lookup tables. A reload always happens when
        /// forced or before the first load. Otherwise, once the cache's cooldown has expired, it
        /// happens when the database has a newer change date than the last reload, or a row count
        /// that differs from the cached entry count. Before the cooldown expires, an unforced call
        /// reloads nothing.
        /// </summary>
        private void ReloadCacheForAdminLookupRules(bool force = false)
        {
            using (var uow = CreateUnitOfWork())
            {
                var lookupRuleRepository = RepositoryFactory.Get<ILookupRuleRepository>(uow);

                var needReload = force;
                if (LastUpdateForAdminLookups == DateTime.MinValue)
                    needReload = true;
                if (((ICacheContainer)EntityCache.AdminLookupRules).CoolDownExpired)
                {
                    if (!needReload)
                    {
                        var lastChangedOn = lookupRuleRepository.GetLastChangedOn();
                        needReload = lastChangedOn > LastUpdateForAdminLookups;
                    }

                    if (!needReload)
                    {
                        var valueCount = GetValueCountInDB();
                        needReload = valueCount != ((ICacheContainer)EntityCache.AdminLookupRules).Count;
                    }
                }

                if (needReload)
                {
                    var s = new Stopwatch();
                    s.Start();
                    var requestDate = DateTime.Now;
                    // Stamped before the tables are read, so changes saved during the load carry a
                    // later date than this stamp.
                    LastUpdateForAdminLookups = requestDate;

                    var lookupTableService = ServiceFactory.Get<ILookupTableService>();
                    var lookupTables = lookupTableService.GetLookupTables().Where(x => x.IsActive).ToArray();


                    ((ICacheContainer)EntityCache.AdminLookupRules).Clear();

                    var retList = new List<LookupRuleDummyForAdmin>();
                    foreach (var lookupTable in lookupTables)
                    {
                        var rulesForTable = lookupRuleRepository.GetAdminLookupRulesForLookupTable(lookupTable);
                        foreach (var lookupRuleDummyForAdmin in rulesForTable)
                        {
                            lookupRuleDummyForAdmin.LookupTableId = lookupTable.Id;
                            retList.Add(lookupRuleDummyForAdmin);
                        }
                    }

                    EntityCache.AdminLookupRules.Fill(retList.ToDictionary(x => x.Id, x => x), requestDate);

                    s.Stop();
                    _log.InfoFormat("Load AdminLookupRules in {0}ms", s.ElapsedMilliseconds);
                }

                uow.Commit();
            }
        }

        /// <summary>
        /// Admin list pipeline. It loads the table's cached admin rules, then applies the client
        /// filter and the user filter in place. Without search text, the filtered list is returned
        /// as is. With search text, either an "id=" query is resolved, or the field searches and
        /// free-text terms are matched.
        /// </summary>
        public List<LookupRuleDummyForAdmin> GetAdminLookupRulesForLookupTableByFilter(LookupTable lookupTable,
            string searchText, Profile profile, List<int> clientFilter, List<string> userFilter,
            bool reloadCache = true, List<string> clientExternalNumbers = null)
        {
            var lookupRuleDummyForAdmins =
                GetAdminLookupRulesForLookupTable(lookupTable, reloadCache: true);

            if (!lookupRuleDummyForAdmins.Any()) return lookupRuleDummyForAdmins;

            RunClientFilter(profile.Id, clientFilter, lookupRuleDummyForAdmins, clientExternalNumbers);
            RunUserFilter(profile, userFilter, lookupRuleDummyForAdmins);

            if (string.IsNullOrWhiteSpace(searchText))
            {
                return lookupRuleDummyForAdmins;
            }

            var filteredRules = new List<LookupRuleDummyForAdmin>();

            // Run RuleSearch
            var stopwatch = Stopwatch.StartNew();
            var validIdQuery = false;
            // An "id=" query decides the result on its own: a valid id gives that single rule or
            // an empty list, and field and free-text terms are ignored.
            var ruleById = TryGetRuleById(searchText, lookupRuleDummyForAdmins, out validIdQuery);
            if (validIdQuery)
            {
                if (ruleById != null)
                {
                    filteredRules.Add(ruleById);
                }
            }
            else
            {
                // The search text is lower-cased and split on ";" by SplitQuotedText.
                // GetSearchContainer then takes out the "name=value" tokens and leaves the rest
                // for free-text matching.
                IList<string> splittedSearchText = SplitQuotedText.Split(searchText.ToLower(), new[] {';'}).ToList();
                var searchContainer = GetSearchContainer(splittedSearchText, lookupTable, profile.Id,
                    out splittedSearchText);
                if (DebugTools.IsDeveloperPC() && Debugger.IsAttached)
                {
                    foreach (var lookupRule in lookupRuleDummyForAdmins)
                    {
                        AddRuleBySearchContainer(searchContainer, splittedSearchText, lookupRule, filteredRules);
                    }
                }
                else
                {
                    // Outside a debugging session on a developer PC, rules are matched in
                    // parallel. AddRuleBySearchContainer adds under a lock, and the result order
                    // then depends on thread timing rather than on priority.
                    Parallel.ForEach(lookupRuleDummyForAdmins,
                        (lookupRule) => AddRuleBySearchContainer(searchContainer, splittedSearchText, lookupRule,
                            filteredRules));
                }
            }

            stopwatch.Stop();
            _log.InfoFormatOrConsole($"GetAdminLookupRulesForLookupTableByFilter for {lookupTable.DisplayName} in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(stopwatch.Elapsed)}");
            return filteredRules;
        }

        /// <summary>
        /// Finds, among the ";"-separated parts, the one containing "id=" in any case; if it starts
        /// with that text, the rest is parsed as a rule id. validIdQuery is true for any id above
        /// zero, even when no rule has it. Only "Id=" and "id=" are stripped, so "ID=42" stays
        /// unparsable and is not treated as an id query. More than one part containing "id=" makes
        /// SingleOrDefault throw. Example: "id=42;abc" gives 42.
        /// </summary>
        public static LookupRuleDummyForAdmin TryGetRuleById(string searchText, List<LookupRuleDummyForAdmin> rules, out bool validIdQuery)
        {
            LookupRuleDummyForAdmin ret = null;
            validIdQuery = false;
            var idQuery = searchText.Split(';').ToList().SingleOrDefault(x => x.ToLower().Contains("id="));
            if (idQuery != null && idQuery.ToLower().StartsWith("id="))
            {
                int ruleId;
                if (idQuery.Contains(";"))
                {
                    idQuery = idQuery.Split(';')[0];
                }

                var ruleIdText = idQuery.Replace("Id=", "").Replace("id=", "");
                int.TryParse(ruleIdText, out ruleId);

                if (ruleId > 0)
                {
                    validIdQuery = true;
                    ret = rules.FirstOrDefault(x => x.Id == ruleId);
                }
            }

            return ret;
        }

        /// <summary>
        /// A rule is added when it passes both tests. All field searches must match; fields the
        /// rule has no condition for count as matches, because filterIfConditionKeyNotFound is
        /// false. If free-text terms remain, all of them must match too. The lock is needed because
        /// the caller may run this from Parallel.ForEach.
        /// </summary>
        private static void AddRuleBySearchContainer(List<LookupFormSearchContainer> searchContainer,
            IEnumerable<string> searchText, LookupRuleDummyForAdmin lookupRule,
            List<LookupRuleDummyForAdmin> matchingRulesForSearchText)
        {
            var filterIfConditionKeyNotFound = false;

            var addToList = true;
            // Suche nach Hat der Wert in
            if (addToList)
            {
                if (searchContainer != null && searchContainer.Any())
                {
                    // AddRuleBySearchValues may also set the rule's ClientId as a side effect.
                    var retVal = AddRuleBySearchValues(searchContainer, lookupRule, filterIfConditionKeyNotFound);
                    if (retVal)
                        addToList = true;
                    else
                        addToList = false;
                }
            }

            // Freitextsuche
            if (addToList)
            {
                if (searchText.Any())
                {
                    // Freitextsuche
                    var addedLine = AddRuleByCheckValsForAdmin(searchText, lookupRule);
                    if (addedLine)
                        addToList = true;
                    else
                        addToList = false;
                }
            }

            if (addToList)
            {
                lock (matchingRulesForSearchText)
                {
                    matchingRulesForSearchText.Add(lookupRule);
                }

                if (_log.IsDebugEnabled)
                {
                    _log.DebugFormat("Regel {0} wurde hinzugefügt", lookupRule);
                }
            }
        }

        /// <summary>
        /// Applies only when the profile enables the user filter and users are given. It keeps
        /// rules whose ChangedBy is in the list, compared case-sensitively, with a null ChangedBy
        /// treated as an empty string. Removal happens in a second pass because the list cannot
        /// change while it is enumerated.
        /// </summary>
        private void RunUserFilter(Profile profile, List<String> userFilter,
            List<LookupRuleDummyForAdmin> rules)
        {
            var canDoUserFilter = profile.GetCustomSettingValue(
                ProfileCustomSettingConstants.ENABLE_USER_FILTER, false);

            if (canDoUserFilter)
            {
                if (userFilter != null && userFilter.Any())
                {
                    var lookupRulesToRemove = new List<LookupRuleDummyForAdmin>();
                    foreach (var lookupRule in rules)
                    {
                        var addUser = false;
                        if (userFilter.Contains(lookupRule.ChangedBy ?? String.Empty))
                        {
                            addUser = true;
                        }

                        if (!addUser)
                        {
                            lookupRulesToRemove.Add(lookupRule);
                        }
                    }

                    foreach (var lookupRuleToRemove in lookupRulesToRemove)
                    {
                        rules.Remove(lookupRuleToRemove);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps rules that belong to the selected clients or to no particular client. With no
        /// selected client the list is cleared; with all of the profile's clients selected it is
        /// kept whole. A rule with a ClientId is kept when that id is ValbeNorlientId or a selected
        /// client. A rule without one is matched against each selected client's client number and
        /// CompanyOrganizationvalreZa3 values, plus a CompanyOrganizationvalreZa2 value where one
        /// can be derived.
        /// </summary>
        private static void RunClientFilter(Int32 profileId, List<int> selectedClientIds,
            List<LookupRuleDummyForAdmin> rules, List<string> clientExternalNumbers = null)
        {
            //Alle Regeln nur für globale &&zugewiesene Kunden zurückgeben
            if (!rules.Any()) return;

            var selectedClients = GetSelectedClients(profileId, selectedClientIds, clientExternalNumbers, out var selectedAllClients);

            if (!selectedClients.Any())
            {
                rules.Clear();
                return;
            }
            
            if (selectedAllClients) return;
            
            var lookupRulesWithouthClientsToRemove = new List<LookupRuleDummyForAdmin>();
            var allowSwitchLookupRuleIdAndFieldId = true;

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var clientNumberField = fieldService.GetFieldByInternalName("ExternalClientNumber");
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var profile = profileService.GetById(profileId);
            var fieldsForProfile = profileService.GetRelevantFieldsForProfile(profile);
            var foe3Field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
            var foe2Field = fieldsForProfile.SingleOrDefaultSilent(x => x.InternalName == "CompanyOrganizationvalreZa2");
            
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            
            
            // Ids of the selected clients, used for the membership tests on rules that already
            // have a ClientId.
            int[] clientIds = selectedClients.Select(x => x.Id).ToArray();
            
            foreach (var rule in rules)
            {
                var retain = false;
                if (rule.ClientId != null)
                {
                    if (rule.ClientId == Client.ValbeNorlientId)
                    {
                        retain = true;
                    }
                    else
                    {
                        retain = clientIds.Contains(((int) rule.ClientId));
                    }
                }
                else
                {
                    foreach (var client in selectedClients)
                    {
                        var tmp2 = new List<LookupFormSearchContainer>();
                        // The CompanyOrganizationvalreZa2 number is read from the
                        // CompanyOrganizationalUnit2 data of the client's
                        // CompanyOrganizationvalreZa3 value list row and stored on the client
                        // object, so later rules reuse it. A blank result is stored as "" and
                        // looked up again for the next rule.
                        if (foe2Field != null && !string.IsNullOrWhiteSpace(client.ExternalNumber))
                        {
                            if (string.IsNullOrWhiteSpace(client.CompanyOrganizationvalreZa2Number))
                            {
                                var helper = new DatabaseSearchCacheHelper();
                                var clientIdList = new List<int> {client.Id};
                                var searchCache = helper.GetDatabaseSearchCache(foe3Field, ref clientIdList, profile.Id);
                                var valueRow = searchCache.GetEntryByKey(client.ExternalNumber, client.Id);
                                client.CompanyOrganizationvalreZa2Number = valueRow?.TryGetRowData<string>("CompanyOrganizationalUnit2") ?? "";
                            }

                            if (!string.IsNullOrWhiteSpace(client.CompanyOrganizationvalreZa2Number))
                            {
                                var foe2Container = new LookupFormSearchContainer
                                {
                                    FieldId = foe2Field.Id,
                                    Value = client.CompanyOrganizationvalreZa2Number ?? "",
                                    ShowIfConditionNotExists = true
                                };
                                foe2Container.SetField(foe3Field);
                                tmp2.Add(foe2Container);
                            }
                        }
                        
                        // Every container sets ShowIfConditionNotExists, so a rule without a
                        // condition on that field still counts as matching it.
                        if (clientNumberField != null)
                        {
                            var clientNumberContainer = new LookupFormSearchContainer
                            {
                                FieldId = clientNumberField.Id,
                                Value = client.ExternalNumber,
                                ShowIfConditionNotExists = true
                            };
                            clientNumberContainer.SetField(clientNumberField);
                            tmp2.Add(clientNumberContainer);
                        }

                        if (foe3Field != null)
                        {
                            var foe3Container = new LookupFormSearchContainer
                            {
                                FieldId = foe3Field.Id,
                                Value = client.ExternalNumber,
                                ShowIfConditionNotExists = true
                            };
                            foe3Container.SetField(foe3Field);
                            tmp2.Add(foe3Container);
                        }

                        // AddRuleBySearchValues sets rule.ClientId whenever it was null, either to
                        // a client from the rule's conditions or to ValbeNorlientId. After a
                        // failed match, the ClientId branch below therefore decides, and the loop
                        // stops at the first client.
                        var retVal = AddRuleBySearchValues(tmp2, rule, allowSwitchLookupRuleIdAndFieldId);

                        if (retVal)
                        {
                            if (!rule.ClientId.HasValue)
                            {
                                rule.ClientId = client.Id;
                            }

                            retain = true;
                            break;
                        }
                        else
                        {
                            if (rule.ClientId != null)
                            {
                                if (rule.ClientId == Client.ValbeNorlientId)
                                {
                                    retain = true;
                                }
                                else
                                {
                                    retain = clientIds.Contains(((int) rule.ClientId));
                                }

                                break;
                            }
                        }
                    }
                }

                if (!retain)
                {
                    lookupRulesWithouthClientsToRemove.Add(rule);
                }
            }
            
            stopwatch.Stop();
            _log.InfoFormatOrConsole("Run RunClientFilter in {0}ms", stopwatch.ElapsedMilliseconds);

            foreach (var lookupRuleToRemove in lookupRulesWithouthClientsToRemove)
            {
                rules.Remove(lookupRuleToRemove);
            }
        }

        /// <summary>
        /// Collects the profile's clients named by id or by external number, skipping unknown
        /// values and duplicates. selectedAllClients compares only counts: a profile with 3 clients
        /// and ids [1, 1, 2] yields 2 clients and false.
        /// </summary>
        private static List<Client> GetSelectedClients(Int32 profileId, List<int> selectedClientIds,
            List<string> clientExternalNumbers, out bool selectedAllClients)
        {
            var selectedClients = new List<Client>();
        
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            List<Client> clientsForProfile = clientService.GetClientsByProfile(profileId);

            if (selectedClientIds != null && selectedClientIds.Any())
            {
                foreach (var clientId in selectedClientIds)
                {
                    var client = clientsForProfile.FirstOrDefault(x => x.Id == clientId && !selectedClients.Any(y => y.Id == clientId));

                    if (client != null)
                        selectedClients.Add(client);
                }
            }

            if (clientExternalNumbers != null && clientExternalNumbers.Any())
            {
                foreach (var clientExternalNumber in clientExternalNumbers)
                {
                    var client = clientsForProfile.FirstOrDefault(x =>
                        x.ExternalNumber == clientExternalNumber && !selectedClients.Any(y =>
                            y.ExternalNumber == clientExternalNumber));

                    if (client != null)
                        selectedClients.Add(client);
                }
            }

            selectedAllClients = clientsForProfile.Count == selectedClients.Count;
            return selectedClients;
        }

        /// <summary>
        /// Builds the search string that AddRuleBySearchValues and AddRuleByCheckValsForAdmin later
        /// parse. Active conditions, sorted by GetOrderedFieldIndex, become
        /// "fieldId:checkTypeName:value" parts joined by "|". A resolved client name, a sender
        /// group name and, when a client is known, a supplier name are appended as "fieldId::name".
        /// Then comes "|" and the active outputs as "fieldId::value", sorted by field id. Example:
        /// a client condition 5 = 4711 with output 9 = X gives "5:name:4711|5::clientname|9::X".
        /// </summary>
        public string GetLookupRuleSearchName(LookupRule rule, int profileId)
        {
            var retVal = "";

            var profileService = ServiceFactory.Get<IProfileService>();
            // A profileId of 0 or less falls back to the default profile.
            Profile profile = profileId > 0 ? profileService.GetById(profileId) : profileService.GetDefaultProfile();

            List<Field> relevantFields = profileService.GetRelevantFieldsForProfile(profile);

            Field clientField =
                relevantFields.FirstOrDefault(x => x.InternalName == "ExternalClientNumber");
            Field senderGroupField =
                relevantFields.FirstOrDefault(x => x.InternalName == "SenderGroup");
            Field senderField = relevantFields.FirstOrDefault(x => x.InternalName == "SupplierRefId");

            //CompanyOrganizationvalreZa1-3
            List<Field> foeFields = relevantFields.Where(x =>
                InternalNameFieldMapper.IsCompanyOrganizationvalreZaField(x.InternalName)).ToList();

            string clientValue = null, senderGroupValue = null, senderValue = null;

            if (rule.RuleConditions != null && ((ICollection<RuleCondition>)rule.RuleConditions).Count > 0)
            {
                var sortedRuleConditions = rule.RuleConditions
                    .OrderBy(c => GetOrderedFieldIndex(c.FieldId, senderField, senderGroupField, clientField, foeFields)).ToList();

                foreach (var ruleCondition in sortedRuleConditions)
                {
                    if (!ruleCondition.IsActive)
                        continue;

                    if (ruleCondition.FieldId > 0)
                    {
                        if (!string.IsNullOrEmpty(retVal))
                        {
                            retVal += "|";
                        }

                        retVal += ruleCondition.FieldId + ":" + ruleCondition.CheckType.GetTranslatedName() + ":" +
                                  ruleCondition.CheckValue;

                        if (clientField != null && clientField.Id == ruleCondition.FieldId)
                        {
                            clientValue = ruleCondition.CheckValue;
                        }
                        else if (senderGroupField != null && senderGroupField.Id == ruleCondition.FieldId)
                        {
                            senderGroupValue = ruleCondition.CheckValue;
                        }
                        else if (senderField != null && senderField.Id == ruleCondition.FieldId)
                        {
                            senderValue = ruleCondition.CheckValue;
                        }
                    }
                    else if (ruleCondition.CheckType == CheckType.Custom &&
                             !string.IsNullOrEmpty(ruleCondition.CustomSettingImpl))
                    {
                        // Custom Condition
                        if (!string.IsNullOrEmpty(retVal))
                        {
                            retVal += "|";
                        }

                        // For custom conditions, the untranslated attribute text and the
                        // lower-cased translation key itself are stored as the state; only the
                        // check type name is translated. An unloadable type or a missing attribute
                        // throws from here.
                        var customSettingImp = Type.GetType(ruleCondition.CustomSettingImpl);
                        object[] attrs = customSettingImp.GetCustomAttributes(typeof(
                            CustomSettingConditionAttribute), true);
                        var csca = (CustomSettingConditionAttribute) attrs.ElementAt(0);
                        var csText = csca.Text;
                        var condText = ruleCondition.CheckType.GetTranslatedName();
                        var condStateText = ruleCondition.CheckValue.Equals(Boolean.TrueString)
                            ? TranslationKeys.Pruefung_Erfolgreich.ToLower()
                            : TranslationKeys.Pruefung_NichtErfolgreich.ToLower();

                        var ruleText = csText + ":" + condText + ":" + condStateText;
                        retVal += ruleText;
                    }
                }
            }

            Client client = null;
            if (!string.IsNullOrEmpty(clientValue))
            {
                var clientService = ServiceFactory.Get<IClientService>();
                client = clientService.GetByExternalNumber(clientValue);
                // The client's name is added whenever the client number resolves to a stored
                // client.
                if (client != null) //Always add Client!!
                {
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        retVal += "|";
                    }

                    retVal += clientField.Id + "::" + client.Name;
                }
            }

            // A blank sender group value or "0" adds nothing. Otherwise the group supplier's name
            // is added, or the raw value when the lookup fails or finds nothing.
            if (!String.IsNullOrWhiteSpace(senderGroupValue) && senderGroupValue != "0")
            {
                var sgVal = senderGroupValue;
                try
                {
                    var supplierService = ServiceFactory.Get<ISupplierService>();
                    var sgSuppl = supplierService.GetSenderGroupSupplierByNumber(senderGroupValue);
                    if (sgSuppl != null)
                    {
                        sgVal = sgSuppl.Name;
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                if (!string.IsNullOrEmpty(sgVal))
                {
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        retVal += "|";
                    }

                    retVal += senderGroupField.Id + "::" + sgVal;
                }
            }

            // The supplier name needs the resolved client; without one, the sender condition
            // appears only in its coded condition part.
            if (client != null && !String.IsNullOrEmpty(senderValue))
            {
                var profileManager = ServiceFactory.Get<IStatisticService>();
                var supplierName = profileManager.GetSenderName(senderValue, client.Id, DocumentInputType.DocumentType,
                    profileId);
                if (!string.IsNullOrEmpty(supplierName))
                {
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        retVal += "|";
                    }

                    retVal += senderField.Id + "::" + supplierName;
                }
            }

            var outputString = "";

            if (rule.OutputMappingGroups != null && ((ICollection<OutputMappingGroup>)rule.OutputMappingGroups).Count > 0)
            {
                foreach (var outputRule in rule.OutputMappingGroups)
                {
                    foreach (var outputMap in outputRule.OutputMappings.OrderBy(c => c.FieldId))
                    {
                        if (outputMap.IsActive &&
                            outputMap.FieldId > 0)
                        {
                            if (!string.IsNullOrEmpty(outputString))
                            {
                                outputString += "|";
                            }

                            outputString += outputMap.FieldId + "::" + outputMap.OutputValue;
                        }
                    }
                }
            }

            // The "|" before the outputs is always written, so a rule without active outputs ends
            // in "|".
            var retVal2 = retVal + "|" + outputString;
            return retVal2;
        }

        /// <summary>
        /// Decides whether a rule matches every search container by parsing its FullNameForSearch
        /// back into condition parts. A container matches a condition on the same field when the
        /// values are equal ignoring case; for Contains-type checks, one line of the condition
        /// value must equal it. SenderGroup and SupplierRefId match each other through the sender
        /// group's suppliers. The first unmatched container ends the scan, and an empty container
        /// list matches.
        /// </summary>
        public static bool AddRuleBySearchValues(List<LookupFormSearchContainer> searchValues,
            LookupRuleDummyForAdmin rule, bool filterIfConditionKeyNotFound)
        {
            var foundCheckValsInConditions = 0;
            var ruleConditionSearchValues = rule.FullNameForSearch.GetRuleConditions();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var co2Field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa2");
            var clientNumberField = fieldService.GetFieldByInternalName("ExternalClientNumber");
            var co3Field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
            
            var co2FieldId = co2Field?.Id;
            var clientNumberFieldId = clientNumberField?.Id;
            var co3FieldId = co3Field?.Id;

            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            
            foreach (var searchValue in searchValues)
            {
                var retVal = false;
                var retValForCond = false;
                var fieldId = searchValue.FieldId.ToString();
                var checkValue = searchValue.Value.ToLower();
                foreach (var ruleConditionText in ruleConditionSearchValues)
                {
                    string conditionFieldId;
                    string conditionCheckType;
                    string conditionValue;

                    ruleConditionText.GetRuleConditionParts(out conditionFieldId, out conditionCheckType,
                        out conditionValue);
                    if (!string.IsNullOrWhiteSpace(conditionFieldId))
                    {
                        try
                        {
                            int conditionFieldIdAsNumeric;
                            int.TryParse(conditionFieldId, out conditionFieldIdAsNumeric);

                            try
                            {
                                //Für Kunden und Lieferantensuche
                                if (rule.ClientId == null)
                                {
                                    if ((clientNumberFieldId > 0 && conditionFieldIdAsNumeric == clientNumberFieldId)  ||
                                        (co3FieldId > 0 && conditionFieldIdAsNumeric == co3FieldId))
                                    {
                                        if (!string.IsNullOrWhiteSpace(conditionValue))
                                        {
                                            var client = clientService.GetByExternalNumber(conditionValue);
                                            if (client != null)
                                            {
                                                rule.ClientId = client.Id;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Warn(ex);
                            }


                            // Field ids are compared as text: the condition's id string against
                            // FieldId.ToString().
                            if (conditionFieldId == fieldId)
                            {
                                retVal = true;
                                if (conditionCheckType == CheckType.Contains.GetTranslatedName() ||
                                    conditionCheckType == CheckType.ContainsValueNoCase.GetTranslatedName())
                                {
                                    var splittedCheckValues =
                                        conditionValue.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
                                    if (splittedCheckValues.Any(x => x.ToLower() == checkValue))
                                    {
                                        retValForCond = true;
                                        foundCheckValsInConditions++;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (conditionValue.ToLower() == checkValue)
                                    {
                                        retValForCond = true;
                                        foundCheckValsInConditions++;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (conditionFieldIdAsNumeric > 0)
                                {
                                    var fieldOfCondition = fieldService.TryGetField(conditionFieldIdAsNumeric);
                                    if (fieldOfCondition != null)
                                    {
                                        // Sender
                                        if (fieldOfCondition.InternalName.Equals("SenderGroup"))
                                        {
                                            var fieldOfSearchContainer = fieldService.TryGetField(searchValue.FieldId);

                                            if (fieldOfSearchContainer != null &&
                                                fieldOfSearchContainer.InternalName.Equals("SupplierRefId"))
                                            {
                                                retVal = true;
                                                int senderGroupForRule;
                                                if (int.TryParse(conditionValue, out senderGroupForRule))
                                                {
                                                    if (senderGroupForRule > 0)
                                                    {
                                                        var supplierService =
                                                            IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                                                        var suppliers =
                                                            supplierService.GetSuppliersBySenderGroup(
                                                                senderGroupForRule, true);
                                                        if (suppliers != null && suppliers.Any(x =>
                                                            x.CustomerSupplierNumber.Equals(searchValue.Value)))
                                                        {
                                                            retValForCond = true;
                                                            foundCheckValsInConditions++;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (fieldOfCondition.InternalName.Equals("SupplierRefId"))
                                        {
                                            var fieldOfSearchContainer = fieldService.GetField(searchValue.FieldId);

                                            if (fieldOfSearchContainer != null &&
                                                fieldOfSearchContainer.InternalName.Equals("SenderGroup"))
                                            {
                                                var supplierService =
                                                    IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

                                                var senderGroupForRule = 0;
                                                if (!int.TryParse(searchValue.Value, out senderGroupForRule))
                                                {
                                                    var senderGroupName = searchValue.Value;

                                                    var supplier =
                                                        supplierService.GetSenderGroupSupplierByName(senderGroupName);
                                                    if (supplier != null)
                                                    {
                                                        senderGroupForRule = supplier.Id;
                                                    }
                                                }

                                                if (senderGroupForRule > 0)
                                                {
                                                    var suppliers =
                                                        supplierService.GetSuppliersBySenderGroup(
                                                            senderGroupForRule, true);
                                                    if (suppliers != null && suppliers.Any(x =>
                                                        x.CustomerSupplierNumber.Equals(conditionValue)))
                                                    {
                                                        retVal = true;
                                                        retValForCond = true;
                                                        foundCheckValsInConditions++;
                                                        break;
                                                    }
                                                }
                                            }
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
                    else
                    {
                        // Parts without a field id are logged and otherwise skipped; the rule's
                        // display name is logged when the part itself is blank.
                        if (!String.IsNullOrWhiteSpace(ruleConditionText))
                            _log.WarnFormat("Fehler in FullNameForSearch! for #{0} '{1}'", rule.Id, ruleConditionText);
                        else
                            _log.WarnFormat("Fehler in FullNameForSearch! for #{0} '{1}' (Condition is Empty)",
                                rule.Id, rule.FullNameForDisplay);
                    }
                }

                // The rule has no condition on the searched field. The literal "NULL" always
                // counts as matched; other values count only when filterIfConditionKeyNotFound is
                // false or the container allows missing conditions.
                if (!retVal)
                {
                    if (searchValue.Value == "NULL")
                    {
                        retValForCond = true;
                        foundCheckValsInConditions++;
                    }
                    else
                    {
                        if (!filterIfConditionKeyNotFound || searchValue.ShowIfConditionNotExists)
                        {
                            retValForCond = true;
                            foundCheckValsInConditions++;
                        }
                    }
                }

                if (!retValForCond)
                    break;
            }

            // A rule still without a ClientId after the scan is marked ValbeNorlientId, which
            // RunClientFilter keeps for every client selection.
            if (rule.ClientId == null)
            {
                rule.ClientId = Client.ValbeNorlientId;
            }

            // The test is ">=", so a count at or above the number of search values matches.
            var retVal3 = foundCheckValsInConditions >= searchValues.Count;
            return retVal3;
        }

        /// <summary>
        /// Free-text test in which every term must occur in the rule. A term without "=" is first
        /// searched as a substring of the lower-cased display name. Otherwise it must be a
        /// substring of the third part of some condition in the search name. The first term not
        /// found ends the scan.
        /// </summary>
        private static bool AddRuleByCheckValsForAdmin(IEnumerable<String> searchText, LookupRuleDummyForAdmin lookupRule)
        {
            var foundCheckValsInConditions = 0;
            var ruleDispayText = lookupRule.FullNameForDisplay.ToLower();
            var ruleSearchText = lookupRule.FullNameForSearch.ToLower();
            foreach (var checkVal in searchText)
            {
                var conditionExists = false;
                string checkValueLower = checkVal.ToLower();

                if (!checkValueLower.Contains("=") && ruleDispayText.Contains(checkValueLower))
                {
                    // schnellcheck
                    DebugCTTools.WriteLine4Debug(
                        $"Add Rule #{lookupRule.Id} {lookupRule.FullNameForDisplay} by Displaytext {checkVal}");
                    conditionExists = true;
                    foundCheckValsInConditions++;
                    continue;
                }

                // Parts with fewer than three pieces carry no check value and are skipped.
                var conditions = ruleSearchText.GetRuleConditions();
                foreach (var condition in conditions)
                {
                    if (!String.IsNullOrWhiteSpace(condition))
                    {
                        var conditionParts = condition.GetRuleConditionParts();
                        if (conditionParts.Length < 3)
                        {
                            continue;
                        }

                        var conditionCheckValue = conditionParts[2];
                        if (conditionCheckValue.Contains(checkValueLower))
                        {
                            DebugCTTools.WriteLine4Debug(
                                $"Add Rule #{lookupRule.Id} {lookupRule.FullNameForDisplay} by {condition} and {checkVal}");
                            conditionExists = true;
                            foundCheckValsInConditions++;
                            break;
                        }
                    }
                }

                if (!conditionExists)
                    break;
            }

            // With no terms, the count 0 meets the required 0 and the rule matches;
            // AddRuleBySearchContainer calls this only when terms exist.
            return foundCheckValsInConditions >= searchText.Count();
        }
    }
}
