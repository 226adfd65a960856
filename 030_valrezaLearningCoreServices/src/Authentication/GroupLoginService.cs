/*
 * Manages user groups: creating, updating and deleting them, adding and removing members, and
 * granting or withdrawing group-wide and per-client permissions. Each operation opens a unit of
 * work with CreateUnitOfWork, reaches the database through IGroupLoginRepository or
 * IUserLoginRepository taken from RepositoryFactory, and commits. It then brings the UserGroup
 * object into line with the change. Inserts, updates, deletes and loads also write
 * EntityCache.Groups, which GetGroup reads before it touches the database. Permission changes
 * write to the database only for groups with a positive Id. Loading methods clear a group's or
 * user's collections before the repository refills them.
 */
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
    /// Service Class for all GroupLogin actions
    /// </summary>
    public class GroupLoginService : ServiceBase.ServiceBase, IGroupLoginService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (UserLoginService));

        /// <summary>
        /// Inserts a new group
        /// </summary>
        /// <param name="userGroup">group to insert</param>
        public void Insert(UserGroup userGroup)
        {
            // Null is rejected before any database call. In the name check below, && means
            // KeepsOwnName queries the stored group only when the name is already taken. Example:
            // saved group 7 renamed to a name another group uses throws InvalidOperationException,
            // while group 7 saved under its unchanged stored name passes. Both comparisons are
            // ordinal and case-sensitive string equality.
            if (userGroup == null)
                throw new System.ArgumentNullException("userGroup");

            // Check if group name already exists.
            if (GetAllGroupNames().Contains(userGroup.Name) && !KeepsOwnName(userGroup))
                throw new System.InvalidOperationException("Gruppe existiert bereits");

            // The name check above runs for both branches, but an update that keeps the group's own
            // name passes it; Update called directly skips that check.
            try
            {
                // Update if group's ID is set
                if (userGroup.Id > 0)
                {
                    // A positive Id is treated as an existing row, so the write goes through
                    // Update, which stamps LastChangeOn and refreshes the cache itself.
                    Update(userGroup);
                }
                else
                {
                    // Insert
                    using (var uow = CreateUnitOfWork())
                    {
                        // LastChangeOn is set before InsertGroup so the stored row carries the
                        // same timestamp as the object.
                        userGroup.LastChangeOn = System.DateTime.Now;
                        var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                        rep.InsertGroup(userGroup);
                        // The cache entry is written inside the unit of work, ahead of Commit.
                        EntityCache.Groups.AddOrReplace(userGroup);
                        uow.Commit();
                    }
                }
            }
            catch (System.Exception error)
            {
                // The failure is logged and rethrown with a bare throw, which keeps the original
                // stack trace; most methods in this class follow the same pattern.
                _log.Error(error);
                throw;
            }
        }

        /// <summary>
        /// Updates a group
        /// </summary>
        /// <param name="userGroup">group to update</param>
        public void Update(UserGroup userGroup)
        {
            // Unlike Insert, there is no duplicate-name check and no Id test: the repository
            // update runs for whatever Id the group carries.
            if (userGroup == null)
                throw new System.ArgumentNullException("userGroup");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    // The timestamp, the repository update and the cache replacement all happen
                    // inside one unit of work before Commit.
                    userGroup.LastChangeOn = System.DateTime.Now;
                    rep.UpdateGroup(userGroup);
                    EntityCache.Groups.AddOrReplace(userGroup);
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
        /// Deletes a group
        /// </summary>
        /// <param name="userGroup">group to delete</param>
        public void Delete(UserGroup userGroup)
        {
            if (userGroup == null)
                throw new System.ArgumentNullException("userGroup");

            try
            {
                // The steps run in a fixed order: every assigned user is detached, then every
                // group-wide permission is prohibited, and only then is the group row deleted.
                using (var uow = CreateUnitOfWork())
                {
                    IGroupLoginRepository rep;
                    // The user service is taken from ServiceFactory with this unit of work, and
                    // each assigned user id is resolved to a User before it is detached.
                    var userLoginService = ServiceFactory.Get<IUserLoginService>(uow);

                    foreach (var userId in userGroup.GetAssignedUserIds())
                    {
                        var user = userLoginService.GetUser(userId);
                        // DeleteUserFromGroup, like ProhibitGroupPermission below, calls
                        // CreateUnitOfWork itself for its own write.
                        DeleteUserFromGroup(user, userGroup);
                    }

                    // prohibit all permissions. Necessary for deleting from database.
                    foreach (var p in userGroup.GetPermissionsList())
                    {
                        ProhibitGroupPermission(p, userGroup);
                    }

                    // The cache entry is dropped before DeleteGroup runs, using the Id while it is
                    // still set.
                    EntityCache.Groups.Remove(userGroup.Id);

                    rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    rep.DeleteGroup(userGroup);
                    // Resetting Id to 0 makes later calls treat the object as unsaved: Insert
                    // would insert it as a new row, and the Grant and Prohibit methods skip the
                    // database because they require Id > 0.
                    userGroup.Id = 0;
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
        /// deletes a user from a group
        /// </summary>
        /// <param name="user">user</param>
        /// <param name="userGroup">group</param>
        public void DeleteUserFromGroup(User user, UserGroup userGroup)
        {
            // The in-memory group is changed first; if it reports that the user could not be
            // removed, an InvalidOperationException is thrown and no database call is made.
            if (!userGroup.DeleteUserFromGroup(user))
                throw new System.InvalidOperationException("User konnte nicht entfernt werden.");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var groupLoginRepository = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    groupLoginRepository.DeleteUserFromGroup(user, userGroup);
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
        /// Adds a user to a group
        /// </summary>
        /// <param name="user">user</param>
        /// <param name="userGroup">group</param>
        public void AddUserToGroup(User user, UserGroup userGroup)
        {
            // The in-memory add runs first, and membership is read afterwards, so hasUser reflects
            // the state after the attempt.
            var added = userGroup.AddUserToGroup(user);
            var hasUser = userGroup.HasUser(user.Id);

            // The else pairs with the inner if (hasUser). So there are three outcomes: added leads
            // to the database write below, not added but already a member returns without writing,
            // and not added and not a member throws InvalidOperationException.
            if (!added)
                if (hasUser) return;
                    // user has been added. Cache is in sync with database anyway
                else
                    throw new System.InvalidOperationException("User konnte nicht hinzugefügt werden.");

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var groupLoginRepository = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    groupLoginRepository.AddUserToGroup(user, userGroup);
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
        /// Removes all individual ClientPermissions for a specific Client from the UserGroup
        /// </summary>
        /// <param name="userGroup">UserGroup the permissions should be removed from</param>
        /// <param name="clientId">Client the permissions should be removed from</param>
        public void RemoveClientPermissions(UserGroup userGroup, int clientId)
        {
            // Only permissions recorded for clientId are touched; entries for other clients are
            // skipped. Each permission of the matching entry is prohibited through its own
            // repository call. This method runs whatever the group's Id is.
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);

                    foreach (var cr in userGroup.ClientPermissions)
                    {
                        if (clientId == cr.ClientId)
                        {
                            foreach (var p in cr.Permissions)
                            {
                                rep.ProhibitGroupClientPermission(p, userGroup, clientId);
                            }
                        }
                    }
                    uow.Commit();
                    // The in-memory entries for the client are removed only after Commit returns,
                    // so an exception from the repository leaves them in place.
                    userGroup.RemoveClientPermissions(clientId);
                }
            }
            catch (System.Exception error)
            {
                _log.Error(error);
                throw;
            }
        }

        /// <summary>
        /// may throw a data exception
        /// </summary>
        public bool GrantGroupPermission(Permissions permission, UserGroup userGroup)
        {
            // Only add if not already granted
            if (userGroup.GetPermissionsList().Contains(permission))
            {
                // False means the group already held the permission and nothing was written.
                return false;
            }

            // For a group with Id 0 or less, only the object in memory is changed.
            if (userGroup.Id > 0) // no data assignment for new Groups
            {
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                        rep.GrantGroupPermission(permission, userGroup);
                        uow.Commit();
                    }
                }
                catch (System.Exception error)
                {
                    _log.Error(error);
                    throw;
                }
            }

            // This line is reached only after any database write has committed. If the write
            // throws, the exception leaves the method before the in-memory grant.
            userGroup.GrantGroupPermission(permission, true);

            return true;
        }

        [System.Obsolete("Use GrantGroupPermission()")]
        /// <summary>
        /// may throw a data exception
        /// </summary>
        public bool AddGroupPermission(Permissions permission, UserGroup userGroup)
        {
            // Forwards unchanged to GrantGroupPermission, so the return value and exceptions are
            // the same.
            return GrantGroupPermission(permission, userGroup);
        }

        /// <summary>
        /// may throw a data exception
        /// </summary>
        public bool GrantGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId)
        {
            // Only add if not already granted
            var permissionsList = userGroup.GetClientPermissionsList();
            // A permission counts as granted only when an entry for this same client lists it.
            // Example: with client 3 holding [A], granting A for client 3 returns false, while
            // granting B for client 3, or A for client 4, continues.
            if (permissionsList.Any(clientPermission => clientPermission.ClientId == clientId && clientPermission.Permissions.Contains(permission)))
            {
                return false;           
            }

            if (userGroup.Id > 0) // no data assignment for new Groups
            {
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                        rep.GrantGroupClientPermission(permission, userGroup, clientId);
                        uow.Commit();
                    }
                }
                catch (System.Exception error)
                {
                    _log.Error(error);
                    throw;
                }
            }

            // As in GrantGroupPermission, the in-memory grant runs after the database write, so a
            // repeat grant is refused above and a group without a row keeps the grant.
            var clientPermission = permissionsList.FirstOrDefault(p => p.ClientId == clientId);
            // If the client already has an entry, the permission is appended to its list. Example:
            // client 3 with [A] becomes [A, B]. Otherwise a new entry for the client is created
            // holding only this permission.
            if (clientPermission != null)
            {
                clientPermission.Permissions.Add(permission);
            }
            else
            {
                userGroup.GrantGroupClientPermission(new ClientPermission { ClientId = clientId, Permissions = new List<Permissions> { permission } }, true);
            }
            return true;
        }

        [System.Obsolete("Use GrantGroupClientPermission()")]
        /// <summary>
        /// may throw a data exception
        /// </summary>
        public bool AddGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId)
        {
            // Forwards unchanged to GrantGroupClientPermission.
            return GrantGroupClientPermission(permission, userGroup, clientId);
        }

        /// <summary>
        /// may throw a data exception
        /// </summary>
        public bool ProhibitGroupPermission(Permissions permission, UserGroup userGroup)
        {
            // False means the group did not hold the permission, so there is nothing to withdraw.
            if (!userGroup.GetPermissionsList().Contains(permission))
            {
                return false;
            }

            // As with granting, groups with Id 0 or less change only in memory.
            if (userGroup.Id > 0) // no data assignment for new Groups
            {
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                        rep.ProhibitGroupPermission(permission, userGroup);
                        uow.Commit();
                    }
                }
                catch (System.Exception error)
                {
                    _log.Error(error);
                    throw;
                }
            }

            // The in-memory withdrawal follows a successful commit; a failing write throws before
            // it.
            userGroup.ProhibitGroupPermission(permission, true);

            return true;
        }

        [System.Obsolete("Use ProhibitGroupPermission()")]
        /// <summary>
        /// may throw a data exception
        /// </summary>
        public bool RemoveGroupPermission(Permissions permission, UserGroup userGroup)
        {
            // Forwards unchanged to ProhibitGroupPermission.
            return ProhibitGroupPermission(permission, userGroup);
        }

        /// <summary>
        /// may throw a data exception
        /// </summary>
        public bool ProhibitGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId)
        {
            var permissionsList = userGroup.GetClientPermissionsList();
            // The same per-client test as in GrantGroupClientPermission decides whether there is
            // anything to withdraw.
            if (permissionsList.Any(clientPermission => clientPermission.ClientId == clientId && clientPermission.Permissions.Contains(permission)))
            {
                if (userGroup.Id > 0) // no data assignment for new Groups
                {
                    try
                    {
                        using (var uow = CreateUnitOfWork())
                        {
                            var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                            rep.ProhibitGroupClientPermission(permission, userGroup, clientId);
                            uow.Commit();
                        }
                    }
                    catch (System.Exception error)
                    {
                        _log.Error(error);
                        throw;
                    }
                }

                // True is returned whenever the group held the permission for that client, whether
                // or not a database write happened. The write is skipped for groups without a
                // positive Id. Only the repository is called here.
                return true;
            }
            return false;
        }

        [System.Obsolete("Use ProhibitGroupClientPermission()")]
        /// <summary>
        /// may throw a data exception
        /// </summary>
        public bool RemoveGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId)
        {
            // Forwards unchanged to ProhibitGroupClientPermission.
            return ProhibitGroupClientPermission(permission, userGroup, clientId);
        }

        /// <summary>
        /// Gets user group permissions
        /// </summary>
        /// <param name="userGroupId">user group id</param>
        /// <param name="clientId">client id</param>
        /// <returns>permissions list</returns>
        public List<Permissions> GetGroupClientPermissions(int userGroupId, int clientId)
        {
            List<int> permissionIds;
            var permissionList = new List<Permissions>();
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    // The repository returns permission ids only. Commit runs before they are
                    // resolved, and the resolving below reuses the same unit of work.
                    permissionIds = rep.GetGroupClientPermissions(userGroupId, clientId);
                    uow.Commit();

                    // Each id is turned into a Permissions value through
                    // IPermissionLoginService.GetPermission, which answers from
                    // EntityCache.Permissions when it can. The result keeps the order of the ids.
                    var permissionService = ServiceFactory.Get<IPermissionLoginService>(uow);
                    foreach (var permissionId in permissionIds)
                    {
                        var permission = permissionService.GetPermission(permissionId);
                        permissionList.Add(permission);
                    }
                    return permissionList;
                }
            }
            catch (System.Exception error)
            {
                _log.Error(error);
                throw error;
            }
        }

        /// <summary>
        /// determines if a user group has a specific permission
        /// </summary>
        /// <param name="userGroup">user group</param>
        /// <param name="permission">permission</param>
        /// <returns></returns>
        public bool HasPermission(UserGroup userGroup, Permissions permission)
        {
            // Answers from the group object alone, with no database call, so it reflects only what
            // has been loaded or changed in memory.
            return userGroup.HasPermission(permission);
        }

        /// <summary>
        /// determines if a user group has a specific client permission
        /// </summary>
        /// <param name="userGroup">user group</param>
        /// <param name="permission">permission</param>
        /// <param name="clientId">client id</param>
        /// <returns></returns>
        public bool HasClientPermission(UserGroup userGroup, Permissions permission, int clientId)
        {
            return userGroup.HasClientPermission(clientId, permission);
        }

        /// <summary>
        /// Gets all groups
        /// </summary>
        /// <returns>List of user groups</returns>
        public List<UserGroup> GetAllGroups()
        {
            List<UserGroup> usergroups;
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    // One timestamp is taken before loading and used for every cache entry, so all
                    // groups from this call share the same cache time.
                    var cacheTime = System.DateTime.Now;

                    var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    usergroups = rep.GetAllGroups();

                    foreach (var userGroup in usergroups)
                    {
                        // Members and permissions are reloaded for each group before it is cached,
                        // and each of these calls opens its own unit of work.
                        GetUsersForGroup(userGroup);
                        GetPermissionsForGroup(userGroup);

                        EntityCache.Groups.AddOrReplace(userGroup, cacheTime);
                    }
                    uow.Commit();
                }
            }
            catch (System.Exception error)
            {
                _log.Error(error);
                throw;
            }


            return usergroups;
        }

        /// <summary>
        /// fills User with groups list
        /// </summary>
        /// <param name="user">User</param>
        public void GetGroupsForUser(User user)
        {
            // The user's current groups are cleared before the repository fills them again, so the
            // result replaces what the object held rather than adding to it.
            user.UnsaveDeleteGroups();

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IUserLoginRepository>(uow);
                    rep.GetGroupsForUser(user);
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
        /// get group ids for a user
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>list of group ids</returns>
        public List<int> GetGroupsForUser(int userId)
        {
            var groups = new List<int>();

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    // Returns only the ids from the repository. The User object and the cache are
                    // not touched.
                    groups = RepositoryFactory.Get<IUserLoginRepository>(uow).GetGroupsForUser(userId);
                    uow.Commit();
                }

                return groups;
            }
            catch (System.Exception error)
            {
                _log.Error(error);
                throw;
            }
        }

        /// <summary>
        /// Fills the UserGroup with a list of permissions
        /// </summary>
        /// <param name="userGroup">usergroup to fill</param>
        public void GetPermissionsForGroup(UserGroup userGroup)
        {
            // Existing permissions are cleared first, so the repository fill replaces them.
            userGroup.UnsaveDeletePermissions();

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var permissionService = ServiceFactory.Get<IPermissionLoginService>(uow);
                    // The full permission list is passed to the repository, and GetAllPermissions
                    // may reload the permission cache before returning it.
                    var permissionList = permissionService.GetAllPermissions();
                    var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    rep.GetPermissionsForGroup(userGroup, permissionList);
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
        /// gets all permissions for given groups
        /// </summary>
        /// <param name="userGroupIds">user group ids</param>
        /// <returns>all permissions</returns>
        public List<int> GetPermissionsForGroups(List<int> userGroupIds)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    // All group ids go to the repository in one call. The ids come back without
                    // being resolved to Permissions values.
                    List<int> permissionIds = rep.GetPermissionsForGroups(userGroupIds);
                    uow.Commit();

                    return permissionIds;
                }
            }
            catch (System.Exception error)
            {
                _log.Error(error);
                throw;
            }
        }

        /// <summary>
        /// fills the UserGroup with registered users and anonymous users
        /// </summary>
        /// <param name="usergroup">user group</param>
        public void GetUsersForGroup(UserGroup usergroup)
        {
            if (usergroup == null)
                throw new System.ArgumentNullException("usergroup");

            // Registered users are cleared first so the repository fill replaces them.
            usergroup.UnsaveDeleteRegisteredUsers();

            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    rep.GetUsersForGroup(usergroup);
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
        /// Gets a group
        /// </summary>
        /// <param name="groupId">group id</param>
        /// <returns>user group</returns>
        public UserGroup GetGroup(int groupId)
        {
            UserGroup userGroup;
            // On a cache hit the cached object is returned with no database access. On a miss the
            // group is loaded, cached under groupId, and then filled with members and permissions.
            if (!EntityCache.Groups.ContainsKey(groupId))
            {
                try
                {
                    using (var uow = CreateUnitOfWork())
                    {
                        var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                        userGroup = rep.GetGroup(groupId);
                        EntityCache.Groups.AddOrReplace(groupId, userGroup);
                        // If the repository found no group, userGroup is null here and
                        // GetUsersForGroup throws ArgumentNullException, which is logged and
                        // rethrown below.
                        GetUsersForGroup(userGroup);
                        GetPermissionsForGroup(userGroup);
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
                userGroup = EntityCache.Groups[groupId];

            return userGroup;
        }

        /// <summary>
        /// Gets a group from database with information about users and permissions, but ignores cache data.
        /// </summary>
        /// <param name="groupId">group id</param>
        /// <returns>user group</returns>
        public UserGroup GetGroupFromDB(int groupId)
        {
            UserGroup group;
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var rep = RepositoryFactory.Get<IGroupLoginRepository>(uow);
                    group = rep.GetGroup(groupId);
                    // A missing group is returned as null instead of throwing, and
                    // EntityCache.Groups is neither read nor written.
                    if (group != null)
                    {
                        GetUsersForGroup(group);
                        GetPermissionsForGroup(group);
                    }
                    uow.Commit();
                }
            }
            catch (System.Exception error)
            {
                _log.Error(error);
                throw;
            }

            return group;
        }

        /// <summary>
        /// determines if a saved group still carries its stored name
        /// </summary>
        private bool KeepsOwnName(UserGroup userGroup)
        {
            // An unsaved group (Id 0 or less) has no stored name to keep, so a taken name is
            // always a conflict for it.
            if (userGroup.Id <= 0)
                return false;

            using (var uow = CreateUnitOfWork())
            {
                var stored = RepositoryFactory.Get<IGroupLoginRepository>(uow).GetGroup(userGroup.Id);
                uow.Commit();
                // True only when a stored row exists and its name equals the object's name
                // exactly. Example: stored "Team" and object "team" gives false.
                return stored != null && stored.Name == userGroup.Name;
            }
        }

        /// <summary>
        /// gets all group names
        /// </summary>
        /// <returns></returns>
        private List<string> GetAllGroupNames()
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    // The names come straight from the repository, not from EntityCache.Groups.
                    var groupNames = RepositoryFactory.Get<IGroupLoginRepository>(uow).GetAllGroupNames();
                    uow.Commit();
                    return groupNames;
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
