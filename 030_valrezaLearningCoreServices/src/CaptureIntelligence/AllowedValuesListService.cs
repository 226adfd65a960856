/*
 * Keeps an in-memory cache of allowed-values lists in step with the database and serves reads from
 * it. Writes go to the repository inside a read-committed unit of work and then patch the shared
 * EntityCache.AllowedValueList entry by id. Reads fill the whole cache on first use or on a miss.
 * Before returning a cached list, the id and name lookups ask the repository whether that list has
 * changed, and reload if it has. Each method logs a failure and rethrows it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Data.Cache;


namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    public class AllowedValuesListService : valreza.Learning.Core.ServiceBase.ServiceBase, IAllowedValueListService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AllowedValuesListService));

        /// <summary>
        /// Replaces the whole cache with every list from the repository, keyed by Id. ToDictionary
        /// throws if two lists share an Id, and in that case Fill is never reached.
        /// </summary>
        private void LoadAllowedValuesListIntoCache()
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadCommitted))
            {
                try
                {

                    IAllowedValuesListRepository allowedValuesListRepository =
                    RepositoryFactory.Get<IAllowedValuesListRepository>(unitOfWork);

                    // Taken before the query, so the stamp is no later than the moment the data
                    // was read.
                    DateTime cacheTimestamp = DateTime.Now;
                    List<AllowedValuesList> allowedValuesLists = allowedValuesListRepository.GetAllowedValuesLists();
                    EntityCache.AllowedValueList.Fill(allowedValuesLists.ToDictionary(v => v.Id), cacheTimestamp);

                    unitOfWork.Commit();
                }
                catch (Exception exc)
                {
                    Log.Error(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Passes the cached copy's LastChangeOn and Id to the repository and returns its answer,
        /// which callers take as "the cached copy is stale". This costs one database round trip per
        /// call, even on a cache hit.
        /// </summary>
        private bool MustLoadAllowedValuesList(AllowedValuesList list)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadCommitted))
            {
                try
                {

                    IAllowedValuesListRepository allowedValuesListRepository =
                    RepositoryFactory.Get<IAllowedValuesListRepository>(unitOfWork);

                    bool result = allowedValuesListRepository.LastChangeOnChangedForAllowedValueList(list.LastChangeOn, list.Id);

                    unitOfWork.Commit();

                    return result;
                }
                catch (Exception exc)
                {
                    Log.Error(exc);
                    throw;
                }
            }

        }

        /// <summary>
        /// Writes the list row and then its values. The cache is patched only when it already
        /// exists; a null cache is left for the next read to fill.
        /// </summary>
        public void InsertAllowedValuesList(AllowedValuesList list)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadCommitted))
            {
                try
                {

                    IAllowedValuesListRepository allowedValuesListRepository =
                    RepositoryFactory.Get<IAllowedValuesListRepository>(unitOfWork);

                    allowedValuesListRepository.InsertAllowedValuesList(list);
                    allowedValuesListRepository.InsertAllAllowedValuesForList(list);
                    if (EntityCache.AllowedValueList != null)
                        EntityCache.AllowedValueList.AddOrReplace(list.Id, list);

                    unitOfWork.Commit();
                }
                catch (Exception exc)
                {
                    Log.Error(exc);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the list's values before the list row itself, then drops the id from the cache
        /// if the cache exists.
        /// </summary>
        public void DeleteAllowedValuesList(AllowedValuesList list)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadCommitted))
            {
                try
                {

                    IAllowedValuesListRepository allowedValuesListRepository =
                    RepositoryFactory.Get<IAllowedValuesListRepository>(unitOfWork);

                    allowedValuesListRepository.DeleteAllAllowedValuesForList(list);
                    allowedValuesListRepository.DeleteAllowedValuesList(list);
                    if (EntityCache.AllowedValueList != null)
                        EntityCache.AllowedValueList.Remove(list.Id);

                    unitOfWork.Commit();
                }
                catch (Exception exc)
                {
                    Log.Error(exc);
                    throw;
                }
            }
        }


        /// <summary>
        /// Here the try wraps the using block, so an exception thrown while disposing the unit of
        /// work is logged too.
        /// </summary>
        public void UpdateAllowedValuesList(AllowedValuesList list)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadCommitted))
                {
                    IAllowedValuesListRepository allowedValuesListRepository =

                    RepositoryFactory.Get<IAllowedValuesListRepository>(unitOfWork);

                    allowedValuesListRepository.UpdateAllowedValuesList(list);

                    // Values are replaced wholesale: every stored value of the list is deleted and
                    // the list's current values are inserted again.
                    allowedValuesListRepository.DeleteAllAllowedValuesForList(list);
                    allowedValuesListRepository.InsertAllAllowedValuesForList(list);
                    if (EntityCache.AllowedValueList != null)
                        EntityCache.AllowedValueList.AddOrReplace(list.Id, list);

                    unitOfWork.Commit();
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc);
                throw;
            }
        }

        public AllowedValuesList GetAllowedValuesList(int listId)
        {
            // Ids of zero or below are rejected with ArgumentNullException before any cache or
            // database access.
            if (listId <= 0)
                throw new ArgumentNullException("listId");

            
            // A missing id triggers a full reload, not a single fetch. For example, asking for id
            // 7 with only ids 1 to 5 cached reads every list; if 7 is still absent afterwards,
            // null is returned.
            if ((EntityCache.AllowedValueList == null) || (EntityCache.AllowedValueList.Count == 0) || (!EntityCache.AllowedValueList.ContainsKey(listId)))
            {
                LoadAllowedValuesListIntoCache();
            }

            if ((EntityCache.AllowedValueList != null) && EntityCache.AllowedValueList.ContainsKey(listId))
            {

                // If the repository reports the cached copy as changed, the whole cache is
                // reloaded and the fresh entry is read from it.
                if (MustLoadAllowedValuesList(EntityCache.AllowedValueList[listId]))
                {                    
                   LoadAllowedValuesListIntoCache();
                }
                return EntityCache.AllowedValueList[listId];
            }
            else
                return null;
        }


        public AllowedValuesList GetAllowedValuesListByInternalName(string internalName)
        {
            // Unlike the id lookup, a name that is not cached does not cause a reload; only a null
            // or empty cache does.
            if ((EntityCache.AllowedValueList == null) || (EntityCache.AllowedValueList.Count == 0))
            {
                LoadAllowedValuesListIntoCache();
            }


            if (EntityCache.AllowedValueList != null)
            {
                // Finds the first list whose InternalName equals the argument under ordinal,
                // case-sensitive comparison, so "Tax" does not match "tax". The result is null if
                // there is no match.
                var cacheValue = EntityCache.AllowedValueList.Values.FirstOrDefault(v => v.InternalName.Equals(internalName, StringComparison.Ordinal));
                if ((cacheValue != null) && (MustLoadAllowedValuesList(cacheValue)))
                {
                    using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ReadCommitted))
                    {
                        try
                        {
                            IAllowedValuesListRepository allowedValuesListRepository =
                                RepositoryFactory.Get<IAllowedValuesListRepository>(unitOfWork);

                            // A stale entry is fetched on its own and returned, but the cache
                            // keeps the old copy, so later calls repeat the check and the fetch.
                            cacheValue = allowedValuesListRepository.GetAllowedValuesList(cacheValue.Id);
                        }
                        catch (Exception exc)
                        {
                            Log.Error(exc);
                            throw;
                        }
                        unitOfWork.Commit();
                    }
                }
                return cacheValue;
            }
            else
                return null;
        }


        /// <summary>
        /// Returns the InternalName of every cached list in dictionary enumeration order, with no
        /// staleness check. If the cache is still null after loading, an empty list is returned.
        /// </summary>
        public List<string> GetInternalNames()
        {
            if (EntityCache.AllowedValueList == null || EntityCache.AllowedValueList.Count == 0)
                LoadAllowedValuesListIntoCache();

            if (EntityCache.AllowedValueList != null)
                return EntityCache.AllowedValueList.Values.Select(v => v.InternalName).ToList()
                    ;
            return new List<string>();
        }
    }
}
