/*
 * Declares LookupRule storage and editing per LookupTable. It covers reading by id or table,
 * inserting, updating and deleting with or without a conflict check against a list of all rules,
 * and solving logical or recognition conflicts. GetAllRules and GetRuleCount read a cache that
 * InitCache fills, and several readers take forceReload or reloadCache flags. Further members
 * build search and display names per profile, set priorities, and produce DataTable views and
 * admin listings.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Lookup;
using System;
using System.Collections.Generic;
using System.Data;

namespace valreza.Learning.Core.IServices.Lookup
{
    public interface ILookupRuleService : IService
    {
        /// <summary>
        /// ignoreCache defaults to false, so a plain call by id may be answered from the cache.
        /// </summary>
        LookupRule GetById(int id, bool ignoreCache = false);

        List<LookupRule> GetById(IEnumerable<int> lookupListIds);

        /// <summary>
        /// forceReload defaults to true here, unlike InitCache, so callers that omit it ask for a
        /// reload.
        /// </summary>
        List<LookupRule> GetLookupRulesForLookupTable(LookupTable lookupTable, bool forceReload = true);

        LookupRule CreateFromTable(LookupTable lookupTable, bool createConditions, int profileId, List<LookupFormSearchContainer> initializationContainer);

        /// <summary>
        /// The conflict-checking variants take allRules as the set to check against. The insert and
        /// upsert variants also need a profileId, while the update variant does not.
        /// </summary>
        void InsertRuleWithConflictCheck(LookupRule rule, List<LookupRule> allRules, int profileId);
        
        void UpdateRuleWithConflictCheck(LookupRule rule, List<LookupRule> allRules);

        void UpdateOrInsertRuleWithConflictCheck(LookupRule rule, List<LookupRule> allRules, int profileId);

        void UpdateRule(LookupRule rule);

        void DeleteRule(LookupRule rule);

        void RefreshRule(LookupRule rule);

        void UpdateOrInsertRule(LookupRule rule);

        void InsertRule(LookupRule rule);

        void UpdateRuleSearchAndDisplayNames(LookupRule rule, int profileId);
        /// <summary>
        /// Both solvers return a LookupRuleConflictSolveResult. The recognition solver additionally
        /// takes the stored conflict and an ignoreConflict flag.
        /// </summary>
        LookupRuleConflictSolveResult SolveLogicalConflict(LookupRule rule, List<LookupRule> conflictedRules, List<LookupRule> allRules);
        LookupRuleConflictSolveResult SolveRecognitionConflict(List<LookupRule> conflictedRules, List<LookupRule> allRules, LookupRuleConflict ruleCconflict, bool ignoreConflict);

        void DeleteConflictsByArchiveId(string archiveId);

        bool EqualRuleExists(LookupRule lookupRule);
        List<LookupRule> GetRulesWithEqualConditions(LookupRule c);

        /// <summary>
        /// Get cached rules. Make sure, that cache is initialized initially and that is is fresh enough.
        /// </summary>
        IList<LookupRule> GetAllRules();

        /// <summary>
        /// Gets count of rules for the current cached lookup table. 
        /// Use this instead of GetAllRules().Count() for performance reason.
        /// </summary>
        int GetRuleCount();

        /// <summary>
        /// forceReload defaults to false, the opposite of GetLookupRulesForLookupTable.
        /// </summary>
        void InitCache(bool forceReload = false);

        /// <summary>
        /// Gets max date used for lookup ruleset with regard to ActiveFrom or ActiveTo.
        /// </summary>
        DateTime GetMaxDateForLookups();

        /// <summary>
        /// reloadCache defaults to true, so callers that omit it request a reload.
        /// </summary>
        List<LookupRule> GetLookupRulesForLookupTableByFilter(LookupTable lookupTable, string filter, int profileId, bool reloadCache = true);

        DataTable GetAsDataTable(List<LookupRuleView> lookupRules);
        List<object> GetRowContentsForLookupRule(LookupRuleView ruleView);

        void InitializePriorizationForRule(LookupRule rule, LookupTable table);

        void UpdatePriority(LookupRule rule);

        string GetSearchText(List<LookupFormSearchContainer> searchContainers, LookupTable lookupTable, int profileId);

        List<LookupRuleDummyForAdmin> GetAdminLookupRulesForLookupTable(LookupTable lookupTable, bool reloadCache = true);

        /// <summary>
        /// clientExternalNumbers comes after the optional reloadCache, so passing it by position
        /// also requires reloadCache; a named argument avoids this.
        /// </summary>
        List<LookupRuleDummyForAdmin> GetAdminLookupRulesForLookupTableByFilter(LookupTable lookupTable, string searchText, Profile profile, List<int> clientFilter, List<string> userFilter, bool reloadCache = true,
            List<string> clientExternalNumbers = null);

        string GetLookupRuleSearchName(LookupRule rule, int profileId);
        string UpdateLookupRuleDisplayNames(LookupRule lookupRule, int profileId);
        string GetTextToShow(int clientId, string value, int fieldId);
        /// <summary>
        /// fieldId is nullable, and foeFields is optional and null by default.
        /// </summary>
        int GetOrderedFieldIndex(int? fieldId, Field senderField, Field senderGroupField, Field clientField, List<Field> foeFields = null);

        void UpdateRuleNames(LookupTable lookupTable, int chosenProfileId);

        int DeleteRulesForLookupTable(int lookupTableId);

        /// <summary>
        /// Overloaded to name the table either as a LookupTable object or by its internal name.
        /// </summary>
        bool AnyOutpuMappingsActive(LookupTable lookupTable, string targetFieldInternalName);
        bool AnyOutpuMappingsActive(string lookupTableInternalName, string targetFieldInternalName);
        bool AnyConditionsActive(LookupTable lookupTable, string conditionFieldInternalName);

        List<LookupRule> CreateDefaultRules(LookupTable lookupTable, Profile profile);

        void DeleteRules(List<int> ids);
    }
}
