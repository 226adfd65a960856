/*
 * Keeps regex lists in the shared EntityCache.RegexLists dictionary, keyed by list id, and writes
 * them to the database through repositories inside units of work. The insert, update and delete
 * methods run their repository calls first, then adjust the cache, skipping it when it is null,
 * and commit last. Reads call InitCache first, which reloads the whole dictionary when forced,
 * when empty, or, if the caller allows it, when ShouldReloadCache decides so from the table's
 * last-change time. A single list found in the cache is then compared with its own database
 * timestamp by RefreshRegexList and replaced by a fresh copy if needed. Every database step logs
 * its exception and rethrows it.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    public class RegexListService : valreza.Learning.Core.ServiceBase.ServiceBase, IRegexListService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(RegexListService));

        #region Cache-Stuff


        /// <summary>
        /// Refreshes the Cache Dictionary "EntityCache.RegexLists" with all information from DB.
        /// </summary>
        private void LoadRegexListsIntoCache()
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWriteExplicitEscalatableTransaction))
            {
                try
                {
                    var repository = RepositoryFactory.Get<IRegexListRepository>(uow);
                    // The time is taken before the lists are read and is passed to Fill together
                    // with them.
                    var currentDateTime = DateTime.Now;

                    List<RegexList> regexlists = repository.GetRegexLists();                 
                    // ToDictionary keys the entries by Id, so two rows with the same Id would
                    // throw ArgumentException before Fill is reached, and the cache would stay as
                    // it was.
                    EntityCache.RegexLists.Fill(regexlists.ToDictionary(v => v.Id), currentDateTime);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// True if a regexlist was changed in the database after the given list was changed.
        /// </summary>
        /// <param name="list">The regexlist.</param>
        /// <returns>True if list has to be refreshed, false if not.</returns>
        private bool MustReloadRegexList(RegexList list)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
            {
                try
                {
                    //Compare the LastChangeOnFromDB to the LastChangeOn of the regexlist.
                    var repository = RepositoryFactory.Get<IRegexListRepository>(uow);
                    // The repository receives the cached copy's LastChangeOn and its id, and its
                    // answer alone decides whether RefreshRegexList reloads the list.
                    bool isChangedInDb = repository.LastChangeOnChangedForRegexList(list.LastChangeOn, list.Id);
                    uow.Commit();

                    return isChangedInDb;

                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Loads a completly new instance of this list if the LastChangeOn (from DB) 
        /// is greater than the LastChangeOn (from Cache).
        /// It updates the cache object if it was changed.
        /// </summary>
        /// <param name="list">The regexlist</param>
        /// <returns>
        /// Returns the passed regexlist if there was no change in the database.
        /// Returns a new instance if the regexlist was changed on the database since
        /// the regexlist was cached.</returns>
        private RegexList RefreshRegexList(RegexList list)
        {
            // The null check short-circuits, so a list that was not found (for example, no
            // internal-name match) comes back as null without any database call.
            // MustReloadRegexList uses its own read-only unit of work before this one opens.
            if (list != null && MustReloadRegexList(list))
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    try
                    {
                        var repository = RepositoryFactory.Get<IRegexListRepository>(uow);
                        // The freshly read list replaces both the local variable and the cache
                        // entry under the same id, so later reads start from the reloaded object.
                        list = repository.GetRegexList(list.Id);

                        // The cache is not null-checked here; both callers reach this method only
                        // after confirming that EntityCache.RegexLists is not null.
                        EntityCache.RegexLists.AddOrReplace(list.Id, list);
                    }
                    catch (Exception e)
                    {
                        Log.Error(e);
                        throw;
                    }

                    // The commit sits outside the try block, so an exception from it is not logged
                    // by this method.
                    uow.Commit();
                }
            }

            return list;
        }

        #endregion


        #region IRegexListService

        public void InsertRegexList(RegexList regexList)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWriteExplicitEscalatableTransaction))
            {
                try
                {
                    var repository = RepositoryFactory.Get<IRegexListRepository>(uow);

                    // The list row is stored before its elements, and the cache entry below is
                    // keyed by regexList.Id as it stands after both calls.
                    repository.InsertRegexList(regexList);
                    repository.InsertRegexListElements(regexList);


                    // The cache is skipped when it is not set up, as in updates and deletes below.
                    if (EntityCache.RegexLists != null)
                        EntityCache.RegexLists.AddOrReplace(regexList.Id, regexList);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        public void DeleteRegexList(RegexList regexList)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWriteExplicitEscalatableTransaction))
            {
                try
                {
                    var repository = RepositoryFactory.Get<IRegexListRepository>(uow);

                    // The elements are deleted before the list itself, the reverse of the insert
                    // order.
                    repository.DeleteRegexListElements(regexList);
                    repository.DeleteRegexList(regexList);

                    if (EntityCache.RegexLists != null)
                        EntityCache.RegexLists.Remove(regexList.Id);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        public void UpdateRegexList(RegexList regexList)
        {
            using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadWriteExplicitEscalatableTransaction))
            {
                try
                {
                    var repository = RepositoryFactory.Get<IRegexListRepository>(uow);

                    // After the list row is updated, its elements go through delete, update and
                    // insert in that order within the same unit of work.
                    repository.UpdateRegexList(regexList);
                    repository.DeleteRegexListElements(regexList);
                    repository.UpdateRegexListElements(regexList);
                    repository.InsertRegexListElements(regexList);

                    if (EntityCache.RegexLists != null)
                        EntityCache.RegexLists.AddOrReplace(regexList.Id, regexList);

                    uow.Commit();
                }
                catch (Exception e)
                {
                    Log.Error(e);
                    throw;
                }
            }
        }

        public RegexList GetRegexList(int listId)
        {
            // Ids of zero or less are rejected before the cache is touched; for example,
            // GetRegexList(0) throws ArgumentOutOfRangeException.
            if (listId <= 0)
            {
                throw new ArgumentOutOfRangeException("listId");
            }

            // A cache miss forces a full reload, and the cooldown check is switched off. If the id
            // is already cached, nothing reloads unless the dictionary is empty. Example: asking
            // for id 7 while only ids 3 and 5 are cached reloads every list from the database.
            InitCache(EntityCache.RegexLists != null && !EntityCache.RegexLists.ContainsKey(listId), false);

            if (EntityCache.RegexLists != null && EntityCache.RegexLists.ContainsKey(listId))
            {
                // If the id is still absent after the reload, the method falls through and returns
                // null. A hit is checked against the database timestamp before it is returned.
                return RefreshRegexList(EntityCache.RegexLists[listId]);
            }

            return null;
        }

        public RegexList GetRegexListByInternalName(string internalName)
        {
            if (string.IsNullOrWhiteSpace(internalName))
            {
                throw new ArgumentException("'internalName' must not be null or empty.", "internalName");
            }

            // There is neither a forced reload nor a cooldown check, so only an empty dictionary
            // triggers a load. A name missing from a non-empty cache yields
            // RefreshRegexList(null), which is null.
            InitCache(false, false);

            if (EntityCache.RegexLists != null)
            {
                // The Ordinal comparison is case-sensitive, so "Iban" does not match "IBAN". If
                // several lists share a name, the first one in dictionary enumeration order is
                // used.
                var regexListData = EntityCache.RegexLists.Values.FirstOrDefault(v => v.InternalName.Equals(internalName, StringComparison.Ordinal));

                return RefreshRegexList(regexListData);
            }

            return null;
        }

        public List<string> GetInternalNames()
        {
            // This is the only read here that lets ShouldReloadCache run. The names are taken
            // straight from the cache, without the per-list timestamp refresh.
            InitCache(false, true);

            if (EntityCache.RegexLists != null)
            {
                return EntityCache.RegexLists.Values.Select(v => v.InternalName).ToList();
            }

            // When no cache object exists, the result is an empty list rather than null.
            return new List<string>();
        }

        #endregion


        #region Private Methods
        
        public RegexListService()
        {
            
        }

        /// <summary>
        /// Initializes the cache if it has no entries or if the cache is
        /// outdated.
        /// </summary>
        /// <param name="forceRefresh">set true to forece refreshing the cache</param>
        private void InitCache(bool forceRefresh = false, bool reloadIfCoolDownExpired = true)
        {
            // Without a cache object, nothing is loaded, and every reader falls through to its
            // null or empty result.
            if (EntityCache.RegexLists == null)
            {
                return;
            }

            // The conditions are evaluated left to right. GetMaxLastChangeOnInDB is handed to
            // ShouldReloadCache only when the reload is not forced, the cache is not empty, and
            // the caller passed reloadIfCoolDownExpired as true.
            if (forceRefresh || EntityCache.RegexLists.Count == 0 || (reloadIfCoolDownExpired && EntityCache.RegexLists.ShouldReloadCache(GetMaxLastChangeOnInDB)))
            {
                LoadRegexListsIntoCache();// Refresh Cache data.
            }
        }

        /// <summary>
        /// Returns when the table was last changed.
        /// </summary>
        /// <returns></returns>
        private DateTime GetMaxLastChangeOnInDB()
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    var repository = RepositoryFactory.Get<ILastChangeOnRepository>(uow);

                    // The table name passed here selects which last-change time the repository
                    // returns.
                    DateTime result = repository.GetLastChangeOn("RegexLists");

                    uow.Commit();
                    return result;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                throw;
            }
        }
        #endregion
    }
}
