/*
 * Gives access to permissions stored in the database and caches them in EntityCache. Lookups by id
 * or by value check EntityCache.Permissions first and fill it from IPermissionLoginRepository on a
 * miss. GetAllPermissions goes through InitCache, which reloads the whole
 * EntityCache.PermissionEntries table when a reload is forced or the cache reports it is due. Each
 * database step runs in its own unit of work and is committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Domain.Entities.Login;

namespace valreza.Learning.Core.Services.Authentication
{
    /// <summary>
    /// Permission Service
    /// Supports database initialisation and cache handling for permissions
    /// </summary>
    public class PermissionLoginService : ServiceBase.ServiceBase, IPermissionLoginService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UserLoginService));

        #region IPermissionService Members

        /// <summary>
        /// Inserts a new permission
        /// </summary>
        /// <param name="permission">Permission to insert</param>
        public void InsertPermission(Permissions permission)
        {
            try
            {
                using (var uow = CreateUnitOfWork(UnitOfWorkType.FreeQueries))
                {
                    var rep = RepositoryFactory.Get<IPermissionLoginRepository>(uow);
                    rep.InsertPermission(permission);
                    uow.Commit();
                }
            }
            catch (System.Exception error)
            {
                _log.Error(error);
                throw;
            }
        }

        /// <summary>
        /// Gets Permission Id for a given permission
        /// </summary>
        /// <param name="permission">Permission</param>
        /// <returns>Permission Id</returns>
        public int GetPermissionId(Permissions permission)
        {
            // Try the cache first
            var key = EntityCache.Permissions.GetKeyForValue(permission);

            // A key of 0 or less is treated as not cached.
            if (key <= 0)
            {
                //not in cache. need to retrieve from db
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IPermissionLoginRepository>(uow);
                        key = rep.GetPermissionId(permission);
                        // The key from the repository is cached before it is validated, so a
                        // non-positive key is stored under that value before the exception below
                        // is thrown.
                        EntityCache.Permissions.AddOrReplace(key, permission);
                        uow.Commit();
                    }
                }
                catch (System.Exception error)
                {
                    _log.Error(error);
                    throw;
                }
            }

            if (key <= 0)
                throw new System.MethodAccessException("Permission konnte in der Datenbank nicht gefunden werden. Datenbank ist nicht konsistent.");

            return key;
        }

        /// <summary>
        /// Gets a list of Permissions by database Ids.
        /// </summary>
        public List<Permissions> GetPermissions(List<int> permissionIds)
        {
            // Each id goes through GetPermission in order, so duplicates yield duplicate entries.
            // A null list makes Select throw ArgumentNullException.
            return permissionIds.Select(permissionId => GetPermission(permissionId)).ToList();
        }

		/// <summary>
        /// Gets a Permission by database Id
        /// </summary>
        public Permissions GetPermission(int permissionId)
        {
            Permissions permission;
            // On a cache miss the repository result is cached under the requested id, so later
            // calls with that id skip the database.
            if (!EntityCache.Permissions.ContainsKey(permissionId))
            {
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IPermissionLoginRepository>(uow);
                        permission = rep.GetPermission(permissionId);
                        EntityCache.Permissions.AddOrReplace(permissionId, permission);
                        uow.Commit();
                    }
                }
                catch (System.Exception error)
                {
                    _log.Error(error);
                    throw;
                }
            }
            else
            {
                permission = EntityCache.Permissions[permissionId];
            }
            return permission;
        }

        /// <summary>
        /// Gets a list of all permissions
        /// </summary>
        /// <returns>List of permissions</returns>
        public List<Permission> GetAllPermissions()
        {
            InitCache();
            // ValuesWithLock is copied into a new list, so callers get a snapshot rather than the
            // cache's own collection.
            return EntityCache.PermissionEntries.ValuesWithLock.ToList();
        }

        #endregion

        /// <summary>
        /// Initiates cache from database, if cache must be loaded
        /// </summary>
        /// <param name="forceRefresh">Initiates reload despite of cache</param>
        private void InitCache(bool forceRefresh = false)
        {
            // Three cases are possible. With no forced refresh, when IsUpdater is set and entries
            // exist, nothing happens. When a refresh is forced or ShouldReloadCache is true, the
            // whole table is reloaded. Otherwise the cache is used as it is.
            if (!forceRefresh && IsUpdater && EntityCache.PermissionEntries.Count > 0)
            {
                // do nothing
            }
            else if (forceRefresh || EntityCache.PermissionEntries.ShouldReloadCache())
            {
                // Load all Permission entries from database
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IPermissionLoginRepository>(uow);
                        // The cache time is taken before the query runs.
                        var cacheTime = System.DateTime.Now;

                        var result = rep.GetAllPermissions();

                        // ToDictionary throws ArgumentException if two entries share an Id, so the
                        // cache is not filled in that case.
                        var dict = result.ToDictionary(v => v.Id);
                        EntityCache.PermissionEntries.Fill(dict, cacheTime);

                        uow.Commit();
                    }
                }
                catch (System.Exception error)
                {
                    _log.Error(error);
                    throw;
                }
            }
        }
    }
}
