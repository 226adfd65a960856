/*
 * Builds lookup rules in memory for tests instead of reading them from storage. Only a lookup
 * table named Buchungskonto yields rules. This pairs with LookupTableServiceTest, which returns
 * that name for id 1, so its table 1 produces 100000 rules and its other table none.
 * CreateFromTable turns a table's fields into a rule skeleton, and DeleteRule and RefreshRule do
 * nothing. The remaining members throw NotImplementedException, including the insert and update
 * targets that UpdateOrInsertRuleWithConflictCheck dispatches to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services.Lookups;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Lookup;
using Iesi.Collections.Generic;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;

namespace valreza.Learning.Core.Services.LookupsTest.TestServices
{
    public class LookupRuleServiceTest : valreza.AF.Core.Services.ServiceBase, ILookupRuleService
    {
        /// <summary>
        /// Registered under the production LookupRuleService type, so anything written through it
        /// appears under that service's log category.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(valreza.Learning.Core.Services.Lookups.LookupRuleService));

        /// <summary>
        /// This id-list overload throws; only GetLookupRulesForLookupTable and the single-parameter
        /// CreateFromTable return data.
        /// </summary>
        public List<LookupRule> GetById(IEnumerable<int> lookupListIds)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Builds fresh rules on every call, so repeated calls never share rule, condition or
        /// mapping objects, and edits to one result do not show up in the next.
        /// </summary>
        public List<LookupRule> GetLookupRulesForLookupTable(LookupTable lookupTable, bool forceReload = true)
        {
            List<LookupRule> rules = new List<LookupRule>();

            // Exact, case-sensitive string comparison. Any other name, including Glas-Kategorien
            // from the table test service, returns an empty list, and a null lookupTable throws
            // here.
            if (lookupTable.Name == @"Buchungskonto")
            {
                // Creates 100000 rules with identical content, giving tests a large rule set; each
                // iteration allocates its own objects.
                for (int i = 0; i < 100000; i++)
                {
                    var rule = new LookupRule();
                    // Both collections are replaced with empty HashedSet instances so the adds
                    // below start from nothing.
                    rule.OutputMappingGroups = new HashedSet<OutputMappingGroup>();
                    rule.RuleConditions = new HashedSet<RuleCondition>();

                    // Two active conditions per rule: field 1 must contain Telekom and field 2
                    // must start with Grundgebühr.
                    var condition = new RuleCondition();
                    condition.CheckType = CheckType.Contains;
                    condition.FieldId = 1;
                    condition.IsActive = true;
                    condition.CheckValue = "Telekom";
                    rule.RuleConditions.Add(condition);

                    condition = new RuleCondition();
                    condition.CheckType = CheckType.StartsWith;
                    condition.FieldId = 2;
                    condition.IsActive = true;
                    condition.CheckValue = "Grundgebühr";
                    rule.RuleConditions.Add(condition);

                    // One output group per rule. Its OutputMappings collection is not assigned
                    // here, so the adds below need OutputMappingGroup to create it on
                    // construction.
                    var outputMappingGroup = new OutputMappingGroup();
                    rule.OutputMappingGroups.Add(outputMappingGroup);

                    // Two active mappings in the group: field 4 receives the string 290 and field
                    // 3 the string 1157.
                    var outputMapping = new OutputMapping();
                    outputMapping.FieldId = 4;
                    outputMapping.IsActive = true;
                    outputMapping.OutputValue = "290";
                    outputMappingGroup.OutputMappings.Add(outputMapping);

                    outputMapping = new OutputMapping();
                    outputMapping.FieldId = 3;
                    outputMapping.IsActive = true;
                    outputMapping.OutputValue = "1157";
                    outputMappingGroup.OutputMappings.Add(outputMapping);

                    rules.Add(rule);
                }
            }

            return rules;
        }

        /// <summary>
        /// Builds an unsaved rule skeleton from a table: one Contains condition per entry in Fields
        /// and one output mapping per entry in VirtualFields, all active and without check or
        /// output values. A table with 3 Fields and 2 VirtualFields yields 3 conditions and one
        /// group holding 2 mappings; a table with neither yields no conditions and one empty group.
        /// </summary>
        public LookupRule CreateFromTable(LookupTable lookupTable)
        {
            LookupRule rule = new LookupRule();
            var outputMappingGroup = new OutputMappingGroup();
            // Unlike GetLookupRulesForLookupTable, this uses OutputMappingGroups as constructed,
            // so it needs LookupRule to create that collection itself; only RuleConditions is
            // replaced on the next line.
            rule.OutputMappingGroups.Add(outputMappingGroup);
            rule.RuleConditions = new HashedSet<RuleCondition>();

            // A null Fields or VirtualFields collection makes the matching loop throw.
            foreach (FieldForLookup field in lookupTable.Fields)
            {
                RuleCondition condition = new RuleCondition();
                condition.FieldId = field.Id;
                condition.CheckType = CheckType.Contains;
                condition.IsActive = true;

                rule.RuleConditions.Add(condition);
            }

            foreach (FieldForLookup field in lookupTable.VirtualFields)
            {
                OutputMapping outputMapping = new OutputMapping();
                outputMapping.FieldId = field.Id;
                outputMapping.IsActive = true;

                outputMappingGroup.OutputMappings.Add(outputMapping);
            }

            return rule;
        }

        /// <summary>
        /// Delete and refresh complete without effect, so tests can call them with no store behind
        /// the service.
        /// </summary>
        public void DeleteRule(LookupRule rule)
        {
        }

        public void RefreshRule(LookupRule rule)
        {
        }

        /// <summary>
        /// Both conflict-checked write paths throw, so UpdateOrInsertRuleWithConflictCheck fails
        /// whichever branch it takes.
        /// </summary>
        public void InsertRuleWithConflictCheck(LookupRule rule, List<LookupRule> allRules, int profileId)
        {
            throw new NotImplementedException();
        }

        public void UpdateRuleWithConflictCheck(LookupRule rule, List<LookupRule> allRules)
        {
            throw new NotImplementedException();
        }

        public void UpdateRule(LookupRule rule)
        {
            throw new NotImplementedException();
        }

        public void UpdateOrInsertRuleWithConflictCheck(LookupRule rule, List<LookupRule> allRules, int profileId)
        {
            // An Id of 0 or below is treated as a rule not yet stored and goes to the insert path;
            // any positive Id goes to the update path.
            if (rule.Id <= 0)
                InsertRuleWithConflictCheck(rule, allRules, profileId);
            else
                UpdateRuleWithConflictCheck(rule, allRules);
        }

        public void UpdateRuleSearchAndDisplayNames(LookupRule rule, int profileId)
        {
            throw new NotImplementedException();
        }

        public LookupRuleConflictSolveResult SolveLogicalConflict(LookupRule rule, List<LookupRule> conflictedRules,
            List<LookupRule> allRules)
        {
            throw new NotImplementedException();
        }

        public LookupRuleConflictSolveResult SolveRecognitionConflict(List<LookupRule> conflictedRules, List<LookupRule> allRules,
            LookupRuleConflict ruleCconflict, bool ignoreConflict)
        {
            throw new NotImplementedException();
        }

        public void UpdateOrInsertRule(LookupRule rule)
        {
            throw new NotImplementedException();
        }

        public void InsertRule(LookupRule rule)
        {
            throw new NotImplementedException();
        }

        public void DeleteConflictsByArchiveId(string archiveId)
        {
            throw new NotImplementedException();
        }

        public bool EqualRuleExists(LookupRule lookupRule)
        {
            throw new NotImplementedException();
        }

        public List<LookupRule> GetRulesWithEqualConditions(LookupRule c)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// GetAllRules, GetRuleCount, InitCache and the id lookup below all throw, so tests cannot
        /// use the cache-based members.
        /// </summary>
        public System.Collections.Generic.IList<LookupRule> GetAllRules()
        {
            throw new NotImplementedException();
        }

        public int GetRuleCount()
        {
            throw new NotImplementedException();
        }

        public void InitCache(bool forceReload = false)
        {
            throw new NotImplementedException();
        }

        public LookupRule GetById(int id, bool ignoreCache = false)
        {
            throw new NotImplementedException();
        }

        public DateTime GetMaxDateForLookups()
        {
            throw new NotImplementedException();
        }

        public List<LookupRule> GetLookupRulesForLookupTableByFilter(LookupTable lookupTable, string filter)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The two overloads with extra parameters throw; only the single-parameter CreateFromTable
        /// above builds a rule.
        /// </summary>
        public LookupRule CreateFromTable(LookupTable lookupTable, bool createConditions)
        {
            throw new NotImplementedException();
        }

        public LookupRule CreateFromTable(LookupTable lookupTable, bool createConditions, int profileId, List<LookupFormSearchContainer> initializationContainer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The table and row helpers throw, as do the priority, filter, admin, naming and text
        /// members that follow.
        /// </summary>
        public DataTable GetAsDataTable(List<LookupRuleView> lookupRules)
        {
            throw new NotImplementedException();
        }

        public List<object> GetRowContentsForLookupRule(LookupRuleView ruleView)
        {
            throw new NotImplementedException();
        }

        public void InitializePriorizationForRule(LookupRule rule, LookupTable table)
        {
            throw new NotImplementedException();
        }

        public void UpdatePriority(LookupRule rule)
        {
            throw new NotImplementedException();
        }

        public List<LookupRule> GetLookupRulesForLookupTableByFilter(LookupTable lookupTable, string filter, int profileId, bool reloadCache = true)
        {
            throw new NotImplementedException();
        }

        public string GetSearchText(List<valreza.Learning.Core.IServices.Completion.LookupFormSearchContainer> searchContainers, LookupTable lookupTable, int profileId)
        {
            throw new NotImplementedException();
        }

        public List<LookupRuleDummyForAdmin> GetAdminLookupRulesForLookupTable(LookupTable lookupTable, bool reloadCache = true)
        {
            throw new NotImplementedException();
        }

        public List<LookupRuleDummyForAdmin> GetAdminLookupRulesForLookupTableByFilter(LookupTable lookupTable, string searchText,
            Profile profile, List<int> clientFilter, List<string> userFilter, bool reloadCache = true, List<string> clientExternalNumbers = null)
        {
            throw new NotImplementedException();
        }

        public string GetLookupRuleSearchName(LookupRule rule, int profileId)
        {
            throw new NotImplementedException();
        }

        public string UpdateLookupRuleDisplayNames(LookupRule lookupRule, int profileId)
        {
            throw new NotImplementedException();
        }

        public string GetTextToShow(int clientId, string value, int fieldId)
        {
            throw new NotImplementedException();
        }

        public int GetOrderedFieldIndex(int? fieldId, Field senderField, Field senderGroupField, Field clientField,
            List<Field> foeFields = null)
        {
            throw new NotImplementedException();
        }

        public void UpdateRuleNames(LookupTable lookupTable, int chosenProfileId)
        {
            throw new NotImplementedException();
        }

        public int DeleteRulesForLookupTable(int lookupTableId)
        {
            throw new NotImplementedException();
        }

        public bool AnyOutpuMappingsActive(LookupTable lookupTable, string targetFieldInternalName)
        {
            throw new NotImplementedException();
        }

        public bool AnyOutpuMappingsActive(string lookupTableInternalName, string targetFieldInternalName)
        {
            throw new NotImplementedException();
        }

        public bool AnyConditionsActive(LookupTable lookupTable, string conditionFieldInternalName)
        {
            throw new NotImplementedException();
        }

        public List<LookupRule> CreateDefaultRules(LookupTable lookupTable, Profile profile)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Bulk delete throws, unlike DeleteRule, which returns without doing anything.
        /// </summary>
        public void DeleteRules(List<int> ids)
        {
            throw new NotImplementedException();
        }
    }
}
