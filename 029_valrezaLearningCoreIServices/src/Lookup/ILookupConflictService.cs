/*
 * Declares finding, storing and resolving conflicts between LookupRule objects. Conflicts are
 * detected either among rules matched after recognition or for one rule against a set. They are
 * then persisted with insert, update and delete calls and queried per rule, per table or across
 * all rules, with flags that include or exclude ignored ones. ConflictsSolvedForRule has two
 * overloads, one taking an explicit conflict list.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Lookup;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Lookup
{
    public interface ILookupConflictService : IService
    {
        List<LookupRuleConflict> CheckForConflictsAfterRecognition(IEnumerable<LookupRule> matchedRules);
        List<LookupRuleConflict> CheckForConflict(LookupRule ruleToCheck, IEnumerable<LookupRule> rulesToCheck);

        void InsertLookupRuleConflict(LookupRuleConflict conflict);

        void DeleteLookupRuleConflict(LookupRuleConflict conflict);

        /// <summary>
        /// Returns one bool and also splits mappings2 into two out lists, one equal to and one
        /// conflicting with mappings1, so a single call yields both partitions.
        /// </summary>
        bool OutputEqual(ICollection<OutputMapping> mappings1, ICollection<OutputMapping> mappings2, out List<OutputMapping> equalMappingsFromList2, out List<OutputMapping> conflictedMappingsFromList2);

        /// <summary>
        /// withIgnoredConflicts defaults to false here only; the table and rule variants below
        /// require it.
        /// </summary>
        List<LookupRuleConflict> GetLookupRuleConflictsForRule(LookupRule rule, bool withIgnoredConflicts = false);
        List<LookupRuleConflict> GetLookupRuleConflicts(bool onlyNotIgnoredConflicts);
        List<LookupRuleConflict> GetLookupRuleConflictsForTable(LookupTable rule, bool withIgnoredConflicts);

        void DeleteConflictsForRule(LookupRule rule);
        void UpdateLookupRuleConflict(LookupRuleConflict item);

        void ConflictsSolvedForRule(LookupRule rule, List<LookupRuleConflict> conflicts, bool solveIgnoredConflicts);

        void ConflictsSolvedForRule(LookupRule rule, bool solveIgnoredConflicts);

        List<LookupRuleConflict> GetConflictsByRule(LookupRule rule, bool withIgnoredConflicts);

        /// <summary>
        /// Takes conflicts keyed by rule and a list of rules to remove. It returns rules and also
        /// hands back int ids through the out list stillConflicted.
        /// </summary>
        List<LookupRule> GetAllRules(Dictionary<LookupRule, List<LookupRuleConflict>> conflicts,
                                     List<LookupRule> toRemove,
                                     out List<int> stillConflicted);

        /// <summary>
        /// Rechecks all stored conflicts whether a rule has been changed, the conflict relation still exists
        /// </summary>
        void ProcessStoredConflicts();
    }
}
