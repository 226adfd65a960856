/*
 * LookupTableService keeps an in-memory cache of lookup tables (EntityCache.LookupTables) in step
 * with the database and serves reads from it. Every public read first calls InitCache, which
 * reloads all tables under a per-instance lock when forced or when the cache's reload check, fed
 * by the database's latest change time and row count, asks for it. Writes go through an NHibernate
 * unit of work that updates the repository, touches the cache and commits, and most then force a
 * full reload. CustomCheck, below, builds a condition object from a type name by reflection and
 * compares its boolean result with the first expected value.
 */
namespace valreza.Learning.Core.Services.Lookups
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   using valreza.AF.Common;
   using valreza.AF.Common.Logging;
   using valreza.AF.Core.Services;
   using valreza.AF.Data.NHibernate;
   using valreza.Learning.Core.IServices.Lookup;
   using valreza.Learning.Core.ServiceBase;
   using valreza.Learning.Data.IRepositories.Lookup;

   using valreza.Learning.Domain.Entities.Lookup;
   using valreza.Learning.Domain.Entities.Profiles;

   using Ninject;

   /// <summary>
   /// The table service.
   /// </summary>
   public class LookupTableService : valreza.Learning.Core.ServiceBase.ServiceBase, ILookupTableService, IService
   {
      #region Static Fields

      /// <summary>
      ///   The _log.
      /// </summary>
      private static readonly ILog _log = LogManager.GetLogger(typeof(LookupTableService));
      #endregion



      /// <summary>
      /// The _lock.
      /// </summary>
      private readonly object _lock = new object();

      /// <summary>
      /// The init cache lookup tables.
      /// </summary>
      /// <param name="forceReload">
      /// The force reload.
      /// </param>
      public bool InitCache(bool forceReload = false)
      {
         // The lock is per service instance, so two calls on the same instance cannot both decide
         // to reload and fill the cache at once.
         lock (_lock)
         {
            // The two private methods are passed as method groups, so ShouldReloadCache decides
            // whether and when they run; with forceReload they are skipped by short-circuit
            // evaluation.
            if (forceReload || EntityCache.LookupTables.ShouldReloadCache(GetMaxLastChangeOnInDB, GetValueCountInDB))
            {
               using (INHUnitOfWork nhUnitOfWork = CreateNHUnitOfWork())
               {
                  ILookupTableRepository tableRepository = RepositoryFactory.Get<ILookupTableRepository>(nhUnitOfWork);
                  // The time is taken before the rows are read and is handed to Fill together with
                  // them.
                  DateTime cacheStartTime = DateTime.Now;
                  IList<LookupTable> lookupTableCacheRaw = tableRepository.GetAll();

                  EntityCache.LookupTables.Fill(lookupTableCacheRaw, cacheStartTime);

                  nhUnitOfWork.Commit();
               }

               // True means a reload happened; false means it was neither forced nor needed.
               return true;
            }
         }

         return false;
      }

      /// <summary>
      ///   The get max last change on in db.
      /// </summary>
      /// <returns>
      ///   The <see cref="DateTime" />.
      /// </returns>
      private DateTime GetMaxLastChangeOnInDB()
      {
         try
         {
            // Opens a unit of work of the FromOtherAssembly kind just to ask for the last change
            // time of the LookupTable rows.
            using (var unitOfWork = CreateUnitOfWork(AF.Data.UnitOfWork.UnitOfWorkType.FromOtherAssembly))
            {
               var lastChangeOnRepository = RepositoryFactory.Get<valreza.Learning.Data.IRepositories.ILastChangeOnRepository>(unitOfWork);
               var maxLastChangeOnInDB = lastChangeOnRepository.GetLastChangeOn("LookupTable");

               unitOfWork.Commit();
               return maxLastChangeOnInDB;
            }
         }
         catch (Exception exc)
         {
            // A failure only logs a warning, and DateTime.MaxValue goes to the reload check in
            // place of an exception.
            _log.Warn(exc);
            return DateTime.MaxValue;
         }
      }

      /// <summary>
      ///   The get value count in db.
      /// </summary>
      /// <returns>
      ///   The <see cref="int" />.
      /// </returns>
      private int GetValueCountInDB()
      {
         try
         {
            using (var unitOfWork = CreateUnitOfWork(AF.Data.UnitOfWork.UnitOfWorkType.FromOtherAssembly))
            {
               var lastChangeOnRepository = RepositoryFactory.Get<valreza.Learning.Data.IRepositories.ILastChangeOnRepository>(unitOfWork);
               // Unlike the change-time query, a failure of this count query is logged and
               // rethrown to the caller of the reload check.
               var valueCount = lastChangeOnRepository.GetRowCountOf("LookupTable");

               unitOfWork.Commit();
               return valueCount;
            }
         }
         catch (Exception exc)
         {
            _log.Error(exc);
            throw;
         }
      }

      /// <summary>
      /// The get all lookup tables.
      /// </summary>
      /// <returns>
      /// The <see cref="IList"/>.
      /// </returns>
      public IList<LookupTable> GetLookupTables()
      {
         try
         {
            // Brings the cache up to date first, so the list reflects the database as of this
            // check.
            InitCache();

            // ToList copies the cached values into a new list before it is handed on.
            var all = EntityCache.LookupTables.Values.ToList();

            // The prioritizer is resolved from the IoC kernel on each call and receives this
            // service plus the copied list; whatever it returns is the result.
            var table = AF.Common.IoC_Kernel.Kernel.Instance.Get<ILookupTablePriorizer>().SortByPrioAndUpdateIfRequired(this, all, false);

            return table;
         }
         catch (Exception ex)
         {
            _log.Error(ex);
            throw;
         }
      }

      /// <summary>
      /// The delete lookup table.
      /// </summary>
      /// <param name="table">
      /// The table.
      /// </param>
      public void DeleteLookupTable(LookupTable table)
      {
         try
         {
            using (INHUnitOfWork nhUnitOfWork = CreateNHUnitOfWork())
            {
               // Rules are deleted through the rule service before the table itself is deleted.
               var lookupRuleService = ServiceFactory.Get<ILookupRuleService>();

               // delete all Rules from Table
               var ruleList = lookupRuleService.GetLookupRulesForLookupTable(table, true);
               foreach (var rule in ruleList)
               {
                  lookupRuleService.DeleteRule(rule);
               }

               var tableRepository = RepositoryFactory.Get<ILookupTableRepository>(nhUnitOfWork);
               tableRepository.Delete(table);
               // The entry is removed from the cache right away; the forced reload after the
               // commit then rebuilds the whole cache from the database.
               EntityCache.LookupTables.Remove(table.Id);

               nhUnitOfWork.Commit();
               InitCache(true);
            }
         }
         catch (Exception ex)
         {
            _log.Error(ex);
            throw;
         }
      }

      /// <summary>
      /// The refresh lookup table.
      /// </summary>
      /// <param name="table">
      /// The table.
      /// </param>
      public void RefreshLookupTable(LookupTable table)
      {
         try
         {
            using (INHUnitOfWork nhUnitOfWork = CreateNHUnitOfWork())
            {
               var tableRepository = RepositoryFactory.Get<ILookupTableRepository>(nhUnitOfWork);
               // Reloads the given entity from the database and then puts that same object into
               // the cache, replacing any entry with its id.
               tableRepository.Refresh(table);
               EntityCache.LookupTables.AddOrReplace(table);
               nhUnitOfWork.Commit();
            }
         }
         catch (Exception ex)
         {
            _log.Error(ex);
            throw;
         }
      }

      /// <summary>
      /// The get lookup table.
      /// </summary>
      /// <param name="id">
      /// The id.
      /// </param>
      /// <returns>
      /// The <see cref="LookupTable"/>.
      /// </returns>
      public LookupTable GetLookupTable(int id)
      {
         // Negative ids are rejected before any cache or database access; zero passes.
         if (id < 0) throw new ArgumentOutOfRangeException("id");
         try
         {
            InitCache();

            LookupTable getLookupTable;

            // A cache hit returns without touching the database.
            if (EntityCache.LookupTables.TryGetValue(id, out getLookupTable))
            {
               return getLookupTable;
            }

            using (INHUnitOfWork nhUnitOfWork = CreateNHUnitOfWork())
            {
               ILookupTableRepository tableRepository = RepositoryFactory.Get<ILookupTableRepository>(nhUnitOfWork);

               // On a cache miss the table is read by id and added to the cache, so the next call
               // for this id is served from memory.
               getLookupTable = tableRepository.GetById(id);

               EntityCache.LookupTables.AddOrReplace(getLookupTable);

               nhUnitOfWork.Commit();

               return getLookupTable;
            }
         }
         catch (Exception ex)
         {
            _log.Error(ex);
            throw;
         }
      }

      /// <summary>
      /// The get lookup table by name.
      /// </summary>
      /// <param name="lookupTableInternalName">
      /// The lookup table internal name.
      /// </param>
      /// <returns>
      /// The <see cref="LookupTable"/>.
      /// </returns>
      public LookupTable GetLookupTable(string lookupTableInternalName)
      {
         // An empty or whitespace-only name also raises ArgumentNullException, not only null.
         if (string.IsNullOrWhiteSpace(lookupTableInternalName)) throw new ArgumentNullException("lookupTableInternalName");
         try
         {
            InitCache();

            // string.Equals here is ordinal and case-sensitive, so "export" does not match
            // "Export".
            var lookupTables = EntityCache.LookupTables.ValuesWithLock.Where(t => t.InternalName.Equals(lookupTableInternalName)).ToArray();
            if (lookupTables.Length > 1)
            {
               // Two or more tables with the same internal name are treated as an error instead of
               // picking one.
               throw new OperationCanceledException("'" + lookupTableInternalName + "' is not a Unique LookupTable!");
            }

            // No match returns null.
            var lookupTable = lookupTables.FirstOrDefault();

            return lookupTable;
         }
         catch (Exception ex)
         {
            _log.Error(ex);
            throw;
         }
      }

      /// <summary>
      /// The insert lookup table.
      /// </summary>
      /// <param name="table">
      /// The table.
      /// </param>
      public void InsertLookupTable(LookupTable table)
      {
         try
         {
            using (INHUnitOfWork nhUnitOfWork = CreateNHUnitOfWork())
            {
               ILookupTableRepository tableRepository = RepositoryFactory.Get<ILookupTableRepository>(nhUnitOfWork);

               // Stamps LastChangeOn with the local time before the insert, so the stored change
               // time moves forward.
               AdjustTableForInsertOrUpdate(table);

               tableRepository.Insert(table);

               EntityCache.LookupTables.AddOrReplace(table);

               nhUnitOfWork.Commit();
            }
         }
         catch (Exception ex)
         {
            _log.Error(ex);
            throw;
         }

         // The forced reload sits outside the try block, so it runs only when the insert and
         // commit succeeded.
         InitCache(true);
      }

      /// <summary>
      /// The adjust table for insert or update.
      /// </summary>
      /// <param name="table">
      /// The table.
      /// </param>
      private static void AdjustTableForInsertOrUpdate(LookupTable table)
      {
         // Shared by insert, update and SetIsActiveForLookupTable; it uses local time, not UTC.
         table.LastChangeOn = DateTime.Now;
      }

      /// <summary>
      /// The update lookup table.
      /// </summary>
      /// <param name="table">
      /// The table.
      /// </param>
      public void UpdateLookupTable(LookupTable table)
      {
         try
         {
            using (INHUnitOfWork nhUnitOfWork = CreateNHUnitOfWork())
            {
               ILookupTableRepository tableRepository = RepositoryFactory.Get<ILookupTableRepository>(nhUnitOfWork);

               AdjustTableForInsertOrUpdate(table);

               tableRepository.Update(table);

               EntityCache.LookupTables.AddOrReplace(table);

               nhUnitOfWork.Commit();
            }
         }
         catch (Exception ex)
         {
            _log.Error(ex);
            throw;
         }

         // As with insert, the full reload runs only after a successful commit.
         InitCache(true);
      }

      /// <summary>
      /// Reports whether a named table exists and is active, with FormalCheck and FactualCheck able
      /// to stand in for each other.
      /// </summary>
      public bool IsBusinessRuleAreaActive(string lookupTableInternalName)
      {
         bool result = false;
         // Goes through GetLookupTables, so the cache is refreshed if needed and the list is in
         // the prioritizer's order.
         IList<LookupTable> lookupTables = GetLookupTables();
         LookupTable searchedLookupTable = lookupTables.FirstOrDefault(t => t.InternalName == lookupTableInternalName);
         if (searchedLookupTable == null || !searchedLookupTable.IsActive)
         {
            if (lookupTableInternalName.Equals("FactualCheck") || lookupTableInternalName.Equals("FormalCheck"))
            {
               // Example: asked for "FormalCheck" while it is inactive, this returns the first
               // table named either FormalCheck or FactualCheck in list order; if FactualCheck
               // comes first and is active the result is true, but if the inactive FormalCheck
               // comes first it is found again and the result stays false.
               searchedLookupTable = lookupTables.FirstOrDefault(t => t.InternalName == "FactualCheck" || t.InternalName == "FormalCheck");
            }
         }
         // Null and inactive both give false.
         result = searchedLookupTable != null && searchedLookupTable.IsActive;
         return result;
      }

      /// <summary>
      ///   Set IsActive
      /// </summary>
      public void SetIsActiveForLookupTable(string lookupTableInternalName, bool isActive, bool keepActive = false)
      {
         // A blank name silently does nothing, unlike GetLookupTable, which throws for it.
         if (string.IsNullOrWhiteSpace(lookupTableInternalName)) return;
         try
         {
            // The name lookup throws when the name is not unique; that exception is logged and
            // rethrown below.
            LookupTable getLookupTable = GetLookupTable(lookupTableInternalName);
            if (getLookupTable == null)
            {
               return;
            }

            // With keepActive an active table is never switched off; an inactive one can still be
            // switched on.
            if (getLookupTable.IsActive && keepActive)
            {
               return;
            }

            // Writing is skipped when the flag already has the requested value, which also avoids
            // the forced reload at the end.
            if (getLookupTable.IsActive == isActive)
            {
               return;
            }

            using (INHUnitOfWork nhUnitOfWork = CreateNHUnitOfWork())
            {
               // The flag is set on the object returned by the lookup, and the change time is
               // stamped before the update.
               getLookupTable.IsActive = isActive;
               AdjustTableForInsertOrUpdate(getLookupTable);
               ILookupTableRepository tableRepository = RepositoryFactory.Get<ILookupTableRepository>(nhUnitOfWork);

               tableRepository.Update(getLookupTable);

               // The cache is not touched directly here; the forced reload after this block brings
               // it in line with the database.
               nhUnitOfWork.Commit();
            }
         }
         catch (Exception ex)
         {
            _log.Error(ex);
            throw;
         }

         // Reached only after an actual update; every early return above skips it.
         InitCache(true);
      }

      /// <summary>
      /// Maps the profile's task switches onto the IsActive flags of fixed table names. Each call
      /// that changes a flag forces its own full cache reload.
      /// </summary>
      public void HandleSelectedTasks(Domain.Entities.Profiles.Profile profile, bool keepActive = false)
      {
         if (profile == null) throw new ArgumentNullException("profile");

         bool taggingActive = profile.IsTaskTaggingActive();
         bool accountingActive = profile.IsTaskAccountingActive();
         bool formalCheckActive = profile.IsTaskFormalCheckActive();
         bool factualCheckActive = profile.IsTaskFactualCheckActive();
         bool approvalWorkFlowActive = profile.IsTaskDistributionActive();

         // Tagging
         if (!taggingActive)
         {
            // The three tagging tables are only ever switched off here: when tagging is active
            // this block is skipped, so it never turns them on.
            SetIsActiveForLookupTable("Sender", taggingActive, keepActive);
            SetIsActiveForLookupTable("Receiver", taggingActive, keepActive);
            // keepActive is passed on, so with keepActive true these tables stay active even when
            // tagging is off.
            SetIsActiveForLookupTable("TableAndLineCategories", taggingActive, keepActive);
         }

         // FormalCheck
         SetIsActiveForLookupTable("FormalCheck", formalCheckActive, keepActive);

         // FactualCheck
         SetIsActiveForLookupTable("FactualCheck", factualCheckActive, keepActive);

         // Accounting
         SetIsActiveForLookupTable("Accounting", accountingActive, keepActive);

         // ApprovalWorkFlow
         SetIsActiveForLookupTable("ApprovalWorkflow", approvalWorkFlowActive, keepActive);

         // Export
         SetIsActiveForLookupTable("Export", accountingActive, keepActive);
      }

      /// <summary>
      ///   GetCustomSettingType
      /// </summary>
      [Obsolete("Obsolete cascade: siehe CIService.GetCustomSettingTypesForLookupTable()")]
      public List<CustomConditionType> GetCustomSettingTypes(int tableIdId)
      {
         // The indexer looks up the table by id directly in the cache without calling InitCache,
         // and ToList returns a copy of its condition types.
         var customSettings = EntityCache.LookupTables[tableIdId].CustomConditionTypes.ToList();
         
         return customSettings;
      }
   }
}

namespace valreza.Learning.Core.Services.Lookups.Checks
{
   using System;
   using System.Linq;
   using System.Collections.Generic;

   using valreza.AF.Common.Converter;
   using valreza.AF.Common.Logging;
   
   using valreza.Learning.Core.IServices.CaptureIntelligence;
   using valreza.Learning.Domain.Entities.Lookup;
   using valreza.Learning.Domain.Entities.Profiles;
   using valreza.Workflow.Core;

   /// <summary>
   /// Summary description for CustomCheck
   /// </summary>
   public class CustomCheck : CheckTypeAlgorithm<bool>, ICheckTypeAlgorithmBase
   {
      /// <summary>
      /// Holds the type name that each Check call resolves and instantiates.
      /// </summary>
      private readonly string _typeName;
      private static readonly ILog _log = LogManager.GetLogger(typeof(CustomCheck));

      public CustomCheck(string typeName)
      {
         // A blank type name is rejected here, so Check always has a name to resolve.
         if (string.IsNullOrWhiteSpace(typeName)) throw new ArgumentNullException("typeName");
         _typeName = typeName;

         // prüfe ob das bedingungs prüfungsobjekt zu true auswertet (die überprüften werte sind irrelevant)
         Convert = (expectedValueStr, ignoredVariable) =>
                   {
                      // Each expected value string is turned into a bool through BooleanConverter;
                      // the second delegate argument is ignored.
                      var expectedValue = BooleanConverter.ToBoolean(expectedValueStr, true);
                      return expectedValue;
                   };
      }

      /// <summary>
      ///   check function ist für den LookupProzess
      /// </summary>
      public List<LookupConditionResult> Check(object documentContainer, Dictionary<ICustomSettingCondition, bool> results, Profile profile,
                                               LookupTable lookupTable)
      {
         // Any container that is not a DocumentContainer, including null, yields an empty result
         // list.
         var document = documentContainer as DocumentContainer;
         if (document == null)
         {
            return new List<LookupConditionResult>();
         }

         // der _typeName Parameter ist der voll qualifizierte namespace
         var type = Type.GetType(_typeName);
         if (null == type)
         {
            // Type.GetType without an assembly-qualified name searches only the calling assembly
            // and the core library, so the name usually has to carry its assembly.
            throw new TypeLoadException(string.Format("Typ '{0}' konnte nicht erstellt werden.", _typeName));
         }

         // wir gehen davon aus, dass das zu erstellende Objekt von ICustomSettingCondition abgeleitet ist
         var checkObject = (ICustomSettingCondition)Activator.CreateInstance(type);
         // A new condition object is created on every call and told the lookup table and lookup
         // mode before it runs.
         checkObject.LookupTable = lookupTable;
         checkObject.LookupMode = true;
         // The profile's custom setting decides whether the document issue class is hidden in the
         // log, with true passed as the fallback argument.
         checkObject.HideDocumentIssueClassInLog = profile.GetCustomSettingValue("HideDocumentIssueClassInLogForLookups", true);
         var checkResult = checkObject.CheckCondition(document);
         // The condition object and its result are recorded in the caller's dictionary;
         // Dictionary.Add throws if that key is already present.
         results.Add(checkObject, checkResult);

         // Without expected values the result is treated as if true were expected: true returns
         // the condition results, false an empty list.
         if (!AllWords.Any())
         {
            _log.ErrorFormat("ExpectedResult ist nicht definiert!");
            return checkResult ? ConditionResults : new List<LookupConditionResult>();
         }

         // Only the first expected value counts. Example: AllWords holds false and the condition
         // evaluates to false, so the values match and ConditionResults is returned; had it
         // evaluated to true, an empty list would come back.
         var expectedValue = AllWords[0];
         if (checkResult == expectedValue)
         {
            return ConditionResults;
         }

         return new List<LookupConditionResult>();
      }

      /// <summary>
      ///   check function ist für den CaptureIntelligenceProcess
      /// </summary>
      public List<LookupConditionResult> Check(object documentContainer)
      {
         // Same matching as the lookup overload, but no lookup table, lookup mode or log setting
         // is set on the condition object and nothing is recorded.
         var document = documentContainer as DocumentContainer;
         if (document == null)
         {
            return new List<LookupConditionResult>();
         }

         // der _typeName Parameter ist der voll qualifizierte namespace
         var type = Type.GetType(_typeName);
         if (null == type)
         {
            throw new TypeLoadException("Typ '" + _typeName + "' konnte nicht erstellt werden");
         }

         // wir gehen davon aus, dass das zu erstellende Objekt von ICustomSettingCondition abgeleitet ist
         var checkObject = (ICustomSettingCondition)Activator.CreateInstance(type);

         // The condition object is created fresh here as well and sees only the document.
         var checkResult = checkObject.CheckCondition(document);

         if (!AllWords.Any())
         {
            _log.ErrorFormat("ExpectedResult ist nicht definiert!");
            // The same fallback applies: with no expected values a true result returns the
            // condition results.
            return checkResult ? ConditionResults : new List<LookupConditionResult>();
         }

         var expectedValue = AllWords[0];
         if (checkResult == expectedValue)
         {
            return ConditionResults;
         }

         return new List<LookupConditionResult>();
      }

      public List<string> GetMatchedValueFromCondition(object value)
      {
         // The incoming value is converted to bool first, so the base matching compares booleans,
         // not raw strings or objects.
         return base.GetMatchedValueFromCondition(BooleanConverter.ToBoolean(value, true));
      }
   }
}
