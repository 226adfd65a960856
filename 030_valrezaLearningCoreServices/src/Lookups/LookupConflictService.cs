/*
 * Detects, stores, caches and resolves conflicts between lookup rules. CheckForConflict compares
 * one rule's conditions and output mapping groups against other rules and reports overlapping
 * pairs. The insert, delete, update and query methods go through the conflict repository inside an
 * NHibernate unit of work and mirror changes in a shared per-rule conflict cache. Recognition-time
 * records are loaded by ProcessStoredConflicts, turned into new conflicts unless an existing
 * conflict already covers the same rules, and inserted. ConflictsSolvedForRule removes a rule from
 * its conflicts, then deletes or updates each conflict depending on how many rules remain in it.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CustomObjects;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.ValueObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.AF.Data.NHibernate;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Domain.ValueObjects.Lookup;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Core.Services.Lookups
{
    /// <summary>
    /// The cache used throughout is EntityCache.LookupRuleConflictsForRules, which maps a rule to
    /// the list of conflicts it takes part in. Lookups in it try the rule object as key first and
    /// then fall back to a key with the same Id, because callers may hold a different instance of
    /// the same stored rule.
    /// </summary>
    public class LookupConflictService : valreza.Learning.Core.ServiceBase.ServiceBase, ILookupConflictService, IService
    {
        /// <summary>
        /// Shared logger; every method wrapped in try/catch logs the exception here and rethrows it
        /// unchanged.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(LookupConflictService));

        public List<LookupRuleConflict> CheckForConflictsAfterRecognition(IEnumerable<LookupRule> matchedRules)
        {
            return null;
        }

        /// <summary>
        /// Returns one conflict per rule in rulesToCheck whose conditions cover all of
        /// ruleToCheck's conditions and whose output mapping group count equals ruleToCheck's. A
        /// matching rule with a different group count produces no conflict. The result may be empty
        /// but is never null.
        /// </summary>
        public List<LookupRuleConflict> CheckForConflict(LookupRule ruleToCheck, IEnumerable<LookupRule> rulesToCheck)
        {
            List<LookupRuleConflict> conflicts = new List<LookupRuleConflict>();

            foreach (LookupRule lookupRule in rulesToCheck)
            {
                // Ausschliessen, dass gleiche Regel gecheckt wird
                if (ruleToCheck == lookupRule)
                {
                    continue;
                }

                // Ausschluss, wenn IDs gleich (das geht schonmal auf)
                if (ruleToCheck.Id > 0 && ruleToCheck.Id == lookupRule.Id)
                {
                    continue;
                }

                //Regelbedingungen checken
                List<RuleCondition> checkedConditions= new List<RuleCondition>();
                foreach (RuleCondition cond1 in lookupRule.RuleConditions)
                {
                    
                    foreach (RuleCondition cond2 in ruleToCheck.RuleConditions)
                    {
                        if (checkedConditions.Contains(cond2)) continue;
                        if (cond1.ContentEqual(cond2))
                        {
                            checkedConditions.Add(cond2);
                            break;
                        }
                    }
                }

                // The rules overlap only if every condition of ruleToCheck found a partner. The
                // other rule may have extra conditions. Example: ruleToCheck {X,Y} against {X,Y,Z}
                // matches 2 of 2 and goes on. ruleToCheck {X,Y,Z} against {X,Y} matches 2 of 3 and
                // is skipped.
                if (checkedConditions.Count != ruleToCheck.RuleConditions.Count)
                {
                    continue;
                }
                
                // The conflict always has exactly two entries, the checked rule first and the
                // other rule second.
                LookupRuleConflict conflict = new LookupRuleConflict();
                    conflict.LookupRuleConflictEntries.Add(new LookupRuleConflictEntry { LookupRule = ruleToCheck });
                    conflict.LookupRuleConflictEntries.Add(new LookupRuleConflictEntry { LookupRule = lookupRule });

                List<OutputMapping> equalOutputsRule1 = new List<OutputMapping>();
                List<OutputMapping> equalOutputsRule2 = new List<OutputMapping>();
                // Outputs are compared group by group only when both rules have the same number of
                // output mapping groups. Otherwise the conflict built above is discarded.
                if (ruleToCheck.OutputMappingGroups.Count == lookupRule.OutputMappingGroups.Count)
                {
                    bool isEqual = true;

                    foreach (var outputMappingGroup in ruleToCheck.OutputMappingGroups)
                    {
                        // Candidate groups in the other rule must have the same mapping count and
                        // the same SplitDistribution. A group with none of these ends the
                        // comparison as unequal.
                        var sameSplitDistributionGroups = lookupRule.OutputMappingGroups
                            .Where(x => x.OutputMappings.Count == outputMappingGroup.OutputMappings.Count
                                        && x.SplitDistribution == outputMappingGroup.SplitDistribution).ToList();
                        
                        if (sameSplitDistributionGroups.Count == 0)
                        {
                            isEqual = false;
                            break;
                        }
                        
                        bool foundEqualGroup = false;
                        foreach (var sameSplitDistributionGroup in sameSplitDistributionGroups)
                        {
                            // Any candidate with content-equal mappings is enough. Candidates are
                            // not reserved, so one group of the other rule can match several
                            // groups of ruleToCheck.
                            if (OutputEqual(outputMappingGroup.OutputMappings, sameSplitDistributionGroup.OutputMappings, out equalOutputsRule1, out equalOutputsRule2))
                            {
                                foundEqualGroup = true;
                            }
                        }

                        if (!foundEqualGroup)
                        {
                            isEqual = false;
                            break;
                        }
                    }
                    // A fully equal comparison yields the "completely equal" description; a failed
                    // group yields the "output differs" description. Both cases are added as
                    // conflicts.
                    if (isEqual)
                    {
                        conflict.Description = "Regeln sind komplett gleich";
                    }
                    else
                    {
                        conflict.Description = "Ausgabe unterscheidet sich";
                    }
                    
                    conflicts.Add(conflict);
                }
            }

            return conflicts;
        }

        /// <summary>
        /// Pairs each mapping of mappings1 with the first unused content-equal mapping of
        /// mappings2. It returns true when every mapping in mappings1 found its own partner. The
        /// out lists split mappings2 into matched and unmatched. Example: [a,b] against [a',c],
        /// where a equals a', gives equal [a'], conflicted [c] and returns false. Extra entries in
        /// mappings2 do not make the result false by themselves.
        /// </summary>
        public bool OutputEqual(ICollection<OutputMapping> mappings1, ICollection<OutputMapping> mappings2, out List<OutputMapping> equalMappingsFromList2, out List<OutputMapping> conflictedMappingsFromList2)
        {
            equalMappingsFromList2 = new List<OutputMapping>();
            conflictedMappingsFromList2 = new List<OutputMapping>();
            foreach (OutputMapping om1 in mappings1 )
            {
                foreach (OutputMapping om in mappings2)
                {
                    
                    // Skipping already matched entries keeps two equal mappings in mappings1 from
                    // both pairing with the same single mapping in mappings2.
                    if (equalMappingsFromList2.Contains(om)) continue;
                    if (om1.ContentEqual(om))
                    {
                        equalMappingsFromList2.Add(om);
                        break;
                    }
                }
            }

            foreach (OutputMapping om in mappings2)
            {
                if (!equalMappingsFromList2.Contains(om))
                {
                    conflictedMappingsFromList2.Add(om);
                }
            }
            
            // The result compares the match count with the size of mappings1 only. The list sizes
            // themselves are not compared.
            if (equalMappingsFromList2.Count == mappings1.Count)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the conflict to the cache first and then writes it to the database in one unit of
        /// work. The database insert needs every participating rule to have an Id of at least 1.
        /// Otherwise an ArgumentException is thrown before Commit, and the conflict stays in the
        /// cache but not in the database.
        /// </summary>
        public void InsertLookupRuleConflict(LookupRuleConflict conflict)
        {
            try
            {
                using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
                {
                    //add conflict to cache
                    AddConflictsToCache(conflict);
                    // The flag starts true and turns false as soon as any entry's rule has an Id
                    // below 1. It is true only when all rules are stored.
                    bool bruleIdBelow0 = true;
                    foreach (var entry in conflict.LookupRuleConflictEntries)
                    {
                        if (entry.LookupRule.Id < 1) bruleIdBelow0 = false;
                    }
                    if (bruleIdBelow0)
                    {
                        //insert conflict into db
                        RepositoryFactory.Get<ILookupConflictRepository>(unitOfWork).Insert(conflict);
                    }
                    else
                    {
                        throw new ArgumentException("Alle LookupRegeln müssen in der Datenbank vorhanden sein. Regel wurde trotzdem in den Cache eingefügt");
                    }

                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Clears the cache for each rule in the conflict, then deletes the conflict in the
        /// database. Each participating rule's whole cache list is removed, not only this conflict,
        /// so the next GetLookupRuleConflictsForRule for those rules reads from the repository. The
        /// cache is cleared before Commit, so a failed commit leaves the cache already emptied for
        /// these rules.
        /// </summary>
        public void DeleteLookupRuleConflict(LookupRuleConflict conflict)
        {
            try
            {
                using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
                {
                    //delete conflict from cache
                    foreach (var entry in conflict.LookupRuleConflictEntries) RemoveConflictsForRuleFromCache(entry.LookupRule);

                    //delete conflict from db
                    RepositoryFactory.Get<ILookupConflictRepository>(unitOfWork).Delete(conflict);

                    try
                    {
                        unitOfWork.Commit();
                    }
                    catch
                    {
                        throw;

                    }
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Returns the conflict keys that are not in toRemove, de-duplicated by Id and kept in
        /// dictionary order. stillConflicted collects the Ids of keys that are in toRemove.
        /// Example: keys with Ids 3, 4, 3 and toRemove with Id 4 return the rules with Ids [3] and
        /// stillConflicted [4]. The conflict lists themselves are not read.
        /// </summary>
        public List<LookupRule> GetAllRules(Dictionary<LookupRule, List<LookupRuleConflict>> conflicts,
            List<LookupRule> toRemove, out List<int> stillConflicted)
        {
            List<int> ruleIdListToRemove = new List<int>();
            List<LookupRule> returnList = new List<LookupRule>();
            List<int> ruleIdList = new List<int>();
            stillConflicted = new List<int>();
            foreach (LookupRule rur in toRemove)
            {
                ruleIdListToRemove.Add(rur.Id);
            }
            foreach (KeyValuePair<LookupRule, List<LookupRuleConflict>> rc in conflicts)
            {
                // ruleIdList keeps the first key for each Id, so a second rule instance with an Id
                // already returned is dropped.
                if (!ruleIdListToRemove.Contains(rc.Key.Id) && !ruleIdList.Contains(rc.Key.Id))
                {
                    returnList.Add(rc.Key);
                    ruleIdList.Add(rc.Key.Id);
                }
                // Ids here are added once per key, so two keys with the same removed Id add that
                // Id twice.
                if (ruleIdListToRemove.Contains(rc.Key.Id))
                    stillConflicted.Add(rc.Key.Id);

            }

            return returnList;
        }

        /// <summary>
        /// Looks in the cache by reference, then by Id for stored rules, and only then queries the
        /// repository. With withIgnoredConflicts set, a cache hit returns the cached list itself,
        /// not a copy. Otherwise a new list without ignored conflicts is built. Repository results
        /// are not written back to the cache.
        /// </summary>
        public List<LookupRuleConflict> GetLookupRuleConflictsForRule(LookupRule rule, bool withIgnoredConflicts = false)
        {
            try
            {
                if (EntityCache.LookupRuleConflictsForRules.ContainsKey(rule))
                {
                    var ruleConflicts = EntityCache.LookupRuleConflictsForRules[rule];
                    if (withIgnoredConflicts)
                    {
                        return ruleConflicts;
                    }
                    List<LookupRuleConflict> lookupRuleWithoutIgnoredConflicts = new List<LookupRuleConflict>();
                    foreach (LookupRuleConflict conflict in ruleConflicts)
                    {
                        if (conflict.Ignore == false)
                            lookupRuleWithoutIgnoredConflicts.Add(conflict);
                    }
                    return lookupRuleWithoutIgnoredConflicts;
                }
                else
                {
                    // Rules with Id 0 or less are never looked up by Id, because unsaved rules
                    // could share that value.
                    if (rule.Id > 0)
                    {
                        LookupRule ruleInCache = EntityCache.LookupRuleConflictsForRules.Keys.FirstOrDefault(c =>
                            c.Id == rule.Id);

                        if (ruleInCache != null)
                        {
                            var ruleConflicts = EntityCache.LookupRuleConflictsForRules[ruleInCache];
                            if (withIgnoredConflicts)
                            {
                                return ruleConflicts;
                            }
                            List<LookupRuleConflict> lookupRuleWithoutIgnoredConflicts = new List<LookupRuleConflict>();
                            foreach (LookupRuleConflict conflict in ruleConflicts)
                            {
                                if (conflict.Ignore == false)
                                    lookupRuleWithoutIgnoredConflicts.Add(conflict);
                            }
                            return lookupRuleWithoutIgnoredConflicts;
                        }
                    }



                    // Cache miss: the repository is asked with the same flag, and ignored
                    // conflicts are filtered again here as well. A null result from the repository
                    // is passed through as null.
                    using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
                    {
                        IList<LookupRuleConflict> conflicts = RepositoryFactory
                            .Get<ILookupConflictRepository>(unitOfWork).GetByRule(rule, withIgnoredConflicts);
                        unitOfWork.Commit();

                        if (conflicts == null) return null;

                        return withIgnoredConflicts ? conflicts.ToList() : conflicts.Where(c => !c.Ignore).ToList();
                    }
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }

        }

        /// <summary>
        /// Always reads the repository, never the cache. The flag has the opposite sense to the
        /// other getters: true drops ignored conflicts.
        /// </summary>
        public List<LookupRuleConflict> GetLookupRuleConflicts(bool onlyNotIgnoredConflicts)
        {
            try
            {
                using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
                {
                    IList<LookupRuleConflict> conflicts = RepositoryFactory.Get<ILookupConflictRepository>(unitOfWork)
                        .GetAll();
                    unitOfWork.Commit();

                    if (conflicts == null) return null;

                    return onlyNotIgnoredConflicts ? conflicts.Where(c => !c.Ignore).ToList() : conflicts.ToList();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }

        }

        /// <summary>
        /// Queries the repository by table. Despite its name, the parameter is a LookupTable. When
        /// withIgnoredConflicts is false, ignored conflicts are filtered out after the query.
        /// </summary>
        public List<LookupRuleConflict> GetLookupRuleConflictsForTable(LookupTable rule, bool withIgnoredConflicts)
        {
            try
            {
                using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
                {
                    IList<LookupRuleConflict> conflicts = RepositoryFactory
                        .Get<ILookupConflictRepository>(unitOfWork).GetByTable(rule, withIgnoredConflicts);
                    unitOfWork.Commit();

                    if (conflicts == null) return null;

                    return withIgnoredConflicts ? conflicts.ToList() : conflicts.Where(c => !c.Ignore).ToList();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Deletes every conflict of the rule, ignored ones included, each in its own unit of work
        /// through DeleteLookupRuleConflict. The list comes from the cache when the rule is cached
        /// there.
        /// </summary>
        public void DeleteConflictsForRule(LookupRule rule)
        {
            try
            {
                //local cache test
                List<LookupRuleConflict> conflicts = GetLookupRuleConflictsForRule(rule, true);

                // Deleting removes cache keys but does not change the list being enumerated, so
                // iterating the cached list here is not disturbed.
                foreach (var conflict in conflicts)
                {
                    DeleteLookupRuleConflict(conflict);
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Persists changes to an existing conflict only; the cache is not touched here.
        /// </summary>
        public void UpdateLookupRuleConflict(LookupRuleConflict item)
        {
            try
            {
                using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
                {
                    RepositoryFactory.Get<ILookupConflictRepository>(unitOfWork).Update(item);
                    unitOfWork.Commit();
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        //only use when conflict is your conflict
        public void ConflictsSolvedForRule(LookupRule rule, List<LookupRuleConflict> conflicts,
            bool solveIgnoredConflicts)
        {
            // Ignored conflicts are skipped unless solveIgnoredConflicts is true.
            foreach (var conflict in conflicts)
            {
                if (conflict.Ignore == false || solveIgnoredConflicts == true)
                {
                    // The rule is found among the entries by Id, so the object taken is the
                    // conflict's own instance. RemoveConflictFromRule matches entries by reference
                    // and needs that instance.
                    LookupRule ruleTosolve =
                        conflict.LookupRuleConflictEntries.Where(c => c.LookupRule.Id == rule.Id).Select(x => x.LookupRule).FirstOrDefault();

                    if (ruleTosolve != null)
                    {
                        RemoveConflictFromRule(ruleTosolve, conflict);

                        // A conflict left with one rule or none is no longer a conflict and is
                        // deleted, which also clears the remaining rule's cache list. Example: a
                        // conflict of rules A and B, solved for A, keeps only B and is deleted.
                        // With three rules, two remain and the conflict is updated.
                        if (conflict.LookupRuleConflictEntries.Count <= 1)
                        {
                            DeleteLookupRuleConflict(conflict);
                        }
                        else
                        {
                            UpdateLookupRuleConflict(conflict);
                        }
                    }
                }
            }
        }

        public void ConflictsSolvedForRule(LookupRule rule, bool solveIgnoredConflicts)
        {
            //local cache test
            List<LookupRuleConflict> conflicts = GetLookupRuleConflictsForRule(rule, solveIgnoredConflicts)?.ToList();

            // The conflicts are fetched with ignored ones only when they are to be solved. ToList
            // makes a copy, so RemoveConflictFromRule can remove items from the cached list while
            // this loop runs over the copy.
            ConflictsSolvedForRule(rule, conflicts, solveIgnoredConflicts);
        }

        /// <summary>
        /// Repository-only lookup by rule, used by Process to find conflicts that already exist.
        /// Unlike GetLookupRuleConflictsForRule, it neither reads the cache nor filters ignored
        /// conflicts a second time.
        /// </summary>
        public List<LookupRuleConflict> GetConflictsByRule(LookupRule rule, bool withIgnoredConflicts)
        {
            try
            {
                using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
                {
                    IList<LookupRuleConflict> conflicts = RepositoryFactory
                        .Get<ILookupConflictRepository>(unitOfWork).GetByRule(rule, withIgnoredConflicts);
                    unitOfWork.Commit();

                    if (conflicts == null) return null;

                    return conflicts.ToList(); ;
                }
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                throw;
            }
        }

        /// <summary>
        /// Removes the rule's entries from the conflict in memory and drops the conflict from that
        /// rule's cached list. It does not persist anything; the caller must delete or update the
        /// conflict afterwards.
        /// </summary>
        private void RemoveConflictFromRule(LookupRule rule, LookupRuleConflict conflict)
        {
            //remove from conflict object
            conflict.LookupRuleConflictEntries.ExceptWith(conflict.LookupRuleConflictEntries.Where(x => x.LookupRule == rule).ToList());
            //remove the whole conflict from cache of the rule
            if (EntityCache.LookupRuleConflictsForRules.ContainsKey(rule))
            {
                // Only this rule's list is changed. Other rules' cached lists keep the conflict
                // object, which now has fewer entries.
                EntityCache.LookupRuleConflictsForRules[rule].Remove(conflict);
            }
            else
            {
                // The fallback finds another instance of the same rule by Id. Unlike the other
                // lookups, it does not require the Id to be positive.
                LookupRule ruleInCache = EntityCache.LookupRuleConflictsForRules.Keys.FirstOrDefault(c => c.Id == rule.Id);
                if (ruleInCache != null)
                {
                    EntityCache.LookupRuleConflictsForRules[ruleInCache].Remove(conflict);
                }
            }
        }

        /// <summary>
        /// Drops the rule's whole cache entry, found by reference or, for stored rules, by Id. A
        /// rule not in the cache is ignored.
        /// </summary>
        private void RemoveConflictsForRuleFromCache(LookupRule rule)
        {
            if (EntityCache.LookupRuleConflictsForRules.ContainsKey(rule))
            {
                EntityCache.LookupRuleConflictsForRules.Remove(rule);
            }
            else
            {
                if (rule.Id > 0)
                {
                    LookupRule ruleInCache = EntityCache.LookupRuleConflictsForRules.Keys.FirstOrDefault(c => c.Id == rule.Id);

                    if (ruleInCache != null)
                    {
                        EntityCache.LookupRuleConflictsForRules.Remove(ruleInCache);
                    }
                }
            }
        }

        /// <summary>
        /// Registers the conflict under every participating rule, creating an empty list for rules
        /// not yet in the cache. A conflict already in a rule's list is not added a second time.
        /// </summary>
        private void AddConflictsToCache(LookupRuleConflict conflict)
        {
            foreach (var entry in conflict.LookupRuleConflictEntries)
            {
                LookupRule toAddRule = null;
                // No exact key: look for a cached key with the same Id. If several share it, the
                // last one found is used.
                if (!EntityCache.LookupRuleConflictsForRules.ContainsKey(entry.LookupRule))
                {
                    foreach (LookupRule rule in EntityCache.LookupRuleConflictsForRules.Keys)
                    {
                        if (rule.Id == entry.LookupRule.Id)
                        {
                            toAddRule = rule;
                        }
                    }

                    // No key at all: the entry's own rule object becomes the new key, with a fresh
                    // empty list.
                    if (toAddRule == null)
                    {
                        toAddRule = entry.LookupRule;
                        EntityCache.LookupRuleConflictsForRules.AddOrReplace(entry.LookupRule, new List<LookupRuleConflict>());
                    }
                }
                else
                {
                    toAddRule = entry.LookupRule;
                }

                // The check uses List.Contains, so the same conflict passed again is added only
                // once per rule.
                if (!EntityCache.LookupRuleConflictsForRules[toAddRule].Contains(conflict))
                {
                    EntityCache.LookupRuleConflictsForRules[toAddRule].Add(conflict);
                }
            }
        }

        /// <summary>
        /// Turns stored recognition records, custom objects named "LookupConflict", into conflicts
        /// and deletes each record after processing. The record deletions are committed together at
        /// the end, while each inserted conflict commits in its own unit of work. An exception from
        /// Process stops the loop before Commit.
        /// </summary>
        public void ProcessStoredConflicts()
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork())
            {
                ICustomObjectService customObjService = ServiceFactory.Get<ICustomObjectService>(unitOfWork);

                List<CustomObject> customObjects = customObjService.GetByName("LookupConflict");

                foreach (CustomObject obj in customObjects)
                {
                    // The stored data object is cast directly, so a record of another type throws
                    // InvalidCastException here.
                    Process((LookupConflictTempObject)obj.DataObject);
                    customObjService.Delete(obj);
                }

                unitOfWork.Commit();
            }

        }

        /// <summary>
        /// Loads the matched rules by Id, skipping Ids that return null, and inserts a conflict
        /// listing them unless an existing conflict already covers all of them. The archive Id from
        /// the record is copied onto the new conflict.
        /// </summary>
        private void Process(LookupConflictTempObject tmpObject)
        {
            string archiveId = tmpObject.ArchiveId;
            List<LookupRule> matchedRules = new List<LookupRule>();
            Dictionary<int, Dictionary<int, OcrItem>> ruleOcrItems = tmpObject.OcrItems;

            LineItemDataRow row = tmpObject.Row;
            
            foreach (int ruleId in tmpObject.MatchedRuleIds)
            {
                LookupRule rule = ServiceFactory.Get<ILookupRuleService>().GetById(ruleId, false);
                if (rule != null)
                {
                    matchedRules.Add(rule);
                }
            }

            // With no rule found there is nothing to compare, so the record is dropped without a
            // conflict.
            if (matchedRules == null || matchedRules.Count == 0) return;

            // Looking only at the first rule's conflicts is enough: a conflict covering all
            // matched rules must include the first one. Ignored conflicts count too, so an ignored
            // conflict stops a new one from being created.
            List<LookupRuleConflict> existingConflicts = GetConflictsByRule(matchedRules.First(), true);

            // A single matched rule also forms a conflict here if none exists for it yet. That
            // conflict has one entry.
            if (IsNewConflict(matchedRules, existingConflicts))
            {
                LookupRuleConflict newConflict = new LookupRuleConflict { Description = "Conflict from Recognition" };

                foreach (var rule in matchedRules)
                {
                    LookupRuleConflictData data = new LookupRuleConflictData();
                    data.DataRow = row;
                    data.RuleId = rule.Id;
                    data.OcrItemsForConflict = null;
                    if (ruleOcrItems.ContainsKey(rule.Id) && ruleOcrItems[rule.Id].Count > 0)
                    {
                        data.OcrItemsForConflict = ruleOcrItems[rule.Id];
                    }
                    newConflict.LookupRuleConflictEntries.Add(new LookupRuleConflictEntry{LookupRule = rule});
                }

                newConflict.ArchiveId = archiveId;

                InsertLookupRuleConflict(newConflict);
            }
        }

        /// <summary>
        /// Returns false if some existing conflict contains every rule's Id, even when that
        /// conflict has extra rules. Example: rules {5,7} against an existing {5,7,9} is not new,
        /// and against {5} it is new. A null or empty list counts as new.
        /// </summary>
        private static bool IsNewConflict(List<LookupRule> rules, List<LookupRuleConflict> conflicts)
        {
            if (conflicts == null || conflicts.Count == 0) return true;

            bool isNewConflictForRuleConfiguration = true;

            foreach (var conflict in conflicts)
            {
                bool foundEqualRuleConfiguration = true;

                foreach (var rule in rules)
                {
                    // True when no entry of this conflict refers to the rule, so this conflict
                    // cannot cover the whole set.
                    if (conflict.LookupRuleConflictEntries.All(v => v.LookupRule.Id != rule.Id))
                    {
                        foundEqualRuleConfiguration = false;
                        break;
                    }
                }

                if (foundEqualRuleConfiguration)
                {
                    isNewConflictForRuleConfiguration = false;
                    break;
                }
            }

            return isNewConflictForRuleConfiguration;
        }
    }
}
