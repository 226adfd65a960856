/*
 * Handles user accounts for login, persistence and permission checks, with a shared user cache
 * (EntityCache.Users) in front of the login repository. Password login checks the stored password,
 * loads the user with group-derived permissions, and requires at least one group. Windows single
 * sign-on maps Active Directory groups onto configured groups, creates the user if needed and
 * syncs memberships. Writes open a unit of work from the service base, call the repository, keep
 * the cache in step and commit; errors are logged and rethrown. Permission changes hit the
 * database only for saved users (Id > 0) and always update the in-memory User.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Security;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Core.Services.Authentication
{
    /// <summary>
    /// The logger is static and shared by every instance; all other state lives in the inherited
    /// factories and in EntityCache.
    /// </summary>
    public class UserLoginService : ServiceBase.ServiceBase, IUserLoginService
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UserLoginService));

        /// <summary>
        /// Trims both inputs (nulls stay null) and authenticates. Bad credentials throw
        /// SecurityException; a user with no groups throws UnauthorizedAccessException. On success
        /// the Windows account name is stored on the user, which is wrapped in a new Login.
        /// </summary>
        public Login LoginUser(string user, string password)
        {
            if (user != null)
                user = user.Trim();
            if (password != null)
                password = password.Trim();

            ITranslationService trl = Kernel.Instance.Get<ITranslationService>();
            // The first rejection uses a fixed German message; only the later failures go through
            // the translation service.
            if (!AuthenticateUser(user, password))
                throw new SecurityException("Passwort oder Nutzername nicht korrekt");

            // Login Credentials OK
            User usr = GetUser(user, password, true);
            // GetUser repeats the password check itself, so null here also covers a password that
            // stopped matching between the two calls.
            if (usr == null)
            {
                throw new SecurityException(trl.Translate(TranslationKeys.Benutzername_Passwort_falsch, "Falscher Benutzername oder falsches Passwort."));
            }

            // check if the user has his groups, otherwise no login is allowed
            if (user != "valreza" && (usr.UserGroups == null || usr.UserGroups.Count == 0))
            {
                // Only the account named exactly "valreza" (case-sensitive, after trimming) may
                // sign in without any group.
                throw new UnauthorizedAccessException(trl.Translate(TranslationKeys.Benutzer_hat_keine_Rechte, "Dem Benutzer " + usr.Name + " sind keine Benutzungsrechte zugewiesen. Bitte wenden Sie sich an einen Administrator!"));
            }

            // Records the Windows identity of the process running the login, not anything derived
            // from the entered credentials.
            usr.WindowsAccount = EnvironmentTools.FullUserName;

            Login login = new Login(usr);
            return login;
        }

        /// <summary>
        /// CryptPassword runs before the repository update so the stored Password is either the
        /// newly encrypted clear text or the unchanged database value.
        /// </summary>
        public void Update(User user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    CryptPassword(user);

                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                    repository.UpdateUser(user);

                    // Update the cache
                    EntityCache.Users.AddOrReplace(user);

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
        /// The duplicate-name check comes first and uses the translation service for its message. A
        /// user whose Id is unknown is written with its permissions in one unit of work. A known Id
        /// is only put into the cache.
        /// </summary>
        public void Insert(User user)
        {
            ITranslationService trl = Kernel.Instance.Get<ITranslationService>();
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Passing false means names are not limited to active, non-deleted accounts.
            // List.Contains compares ordinally, so "Admin" and "admin" count as different names.
            if (GetAllUserNames(false).Contains(user.Name))
                throw new InvalidOperationException(trl.Translate(TranslationKeys.Benutzer_existiert_bereits));

            try
            {
                // Goes through the cache-first lookup, so a user already cached under this Id
                // takes the else branch without a database read.
                User existing = GetUser(user.Id);
                if (existing == null)
                {
                    // User does not exist in DB

                    // Encrypt password
                    CryptPassword(user);

                    // Insert User in DB
                    using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        // The unit of work is ReadUncommitted, and the user row and every
                        // permission grant share it and commit together.
                        IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                        repository.InsertUser(user);

                        // Enter all permissions for the User in DB
                        foreach (Permissions permission in user.GetPermissionsList())
                        {
                            repository.GrantUserPermission(permission, user);
                        }
                        // Update the cache
                        EntityCache.Users.AddOrReplace(user.Id, user);

                        uow.Commit();
                    }
                }
                else
                {
                    // Copies the stored Id onto the incoming object before the cache check and
                    // before caching it under that Id.
                    user.Id = existing.Id;

                    // Ensure that User is not in Cache
                    if (EntityCache.Users.ContainsKey(existing.Id))
                    {
                        // Formats the translated message with the user's name as {0} and its Id as
                        // {1}.
                        string message = string.Format(trl.Translate(TranslationKeys.Benutzer_p0p1_im_Cache), existing.Name, existing.Id);
                        throw new ArgumentException(message);
                    }

                    // Add the exicting user to the cache
                    EntityCache.Users.AddOrReplace(existing.Id, user);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// ClearPassword takes precedence; if it is blank, PasswordInDatabase is reused; if both
        /// are blank or whitespace, Password keeps whatever value it already had.
        /// </summary>
        private static void CryptPassword(User user)
        {
            if (!string.IsNullOrWhiteSpace(user.ClearPassword))
            {
                // The user entered a clear text password, so we have to encrypt this
                Encryption enc = new Encryption();
                user.Password = enc.Encrypt(user.ClearPassword);
            }
            else if (!string.IsNullOrWhiteSpace(user.PasswordInDatabase))
            {
                // The user entered no new password. So we have to use the password taken from the database.
                user.Password = user.PasswordInDatabase;
            }
        }

        /// <summary>
        /// Removes group memberships and permissions, then tries a hard delete. If SQL Server
        /// refuses the delete, the user is soft-deleted (IsDeleted) instead. All other exceptions
        /// are logged and rethrown.
        /// </summary>
        public void Delete(User user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IGroupLoginService groupService = ServiceFactory.Get<IGroupLoginService>(uow);
                    // Each membership is removed through the group service, which is bound to this
                    // unit of work; the group object is fetched by Id for every call.
                    foreach (int id in user.GetGroupsList())
                    {
                        groupService.DeleteUserFromGroup(user, (groupService.GetGroup(id)));
                    }

                    // Remove all assigned permissions from this user
                    foreach (Permissions permission in user.GetPermissionsList())
                    {
                        // ProhibitUserPermission opens its own unit of work per permission,
                        // separate from the one wrapping this method.
                        ProhibitUserPermission(permission, user);
                    }

                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                    try
                    {
                        // References from field table files are set to null first so the delete is
                        // not blocked by them.
                        repository.SetUserNull_FieldTableFiles(user);
                        repository.DeleteUser(user);

                        // Update Cache
                        EntityCache.Users.Remove(user.Id);
                        // Resetting Id to 0 makes later Grant/Prohibit calls on this object change
                        // only memory, because they touch the database only when Id > 0.
                        user.Id = 0;
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        // Any SqlException from either repository call lands here, and the user
                        // row is kept and flagged IsDeleted instead.
                        _log.WarnFormat("Delete User: {0} not possible. Is in Usage of Tables", user.ToString());
                        user.IsDeleted = true;
                        repository.UpdateUser(user);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns false and does nothing if the user does not hold the permission. For a saved
        /// user, the permission is resolved to its database id and removed in its own committed
        /// unit of work before the in-memory object is changed.
        /// </summary>
        public bool ProhibitUserPermission(Permissions permission, User user)
        {
            if (!user.GetPermissionsList().Contains(permission))
                return false;

            // If the user is already saved in DB
            if (user.Id > 0)
            {
                // An exception from the database step is rethrown before the in-memory revoke
                // runs, so the object is not changed when the database write fails.
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        IPermissionLoginService permissionService = ServiceFactory.Get<IPermissionLoginService>(uow);
                        int permissionId = permissionService.GetPermissionId(permission);

                        IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                        repository.ProhibitUserPermission(permissionId, user);

                        uow.Commit();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
            // Unsaved users (Id <= 0) reach this line directly, so for them the change is only in
            // memory until Insert persists GetPermissionsList.
            user.ProhibitUserPermission(permission, true);
            return true;
        }

        /// <summary>
        /// Mirrors ProhibitUserPermission: it returns false when the permission is already held,
        /// otherwise it writes to the database for saved users, then grants in memory.
        /// </summary>
        public bool GrantUserPermission(Permissions permission, User user)
        {
            if (user.GetPermissionsList().Contains(permission))
                return false;

            // If the user is already saved in DB
            if (user.Id > 0)
            {
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                        repository.GrantUserPermission(permission, user);
                        uow.Commit();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
            // Runs after the database write. For unsaved users it is the only effect, and Insert
            // later grants every permission in the list.
            user.GrantUserPermission(permission, true);
            return true;
        }

        /// <summary>
        /// Uses the same pattern as ProhibitUserPermission but checks the user's per-client list.
        /// Returns false unless some ClientPermission entry for clientId contains the permission.
        /// </summary>
        public bool ProhibitUserClientPermission(Permissions permission, User user, int clientId)
        {
            List<ClientPermission> permissionsList = user.GetClientPermissionsList();
            // Only the entry whose ClientId matches counts; holding the permission for another
            // client is not enough.
            if (!permissionsList.Any(clientPermission => clientPermission.ClientId == clientId && clientPermission.Permissions.Contains(permission)))
                return false;

            // If the user is already saved in DB
            if (user.Id > 0)
            {
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                        repository.ProhibitUserClientPermission(permission, user, clientId);
                        uow.Commit();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
            user.ProhibitUserPermission(permission, true);
            return true;
        }

        /// <summary>
        /// Returns false if the client entry already contains the permission. Otherwise it writes
        /// the grant for saved users and returns true.
        /// </summary>
        public bool GrantUserClientPermission(Permissions permission, User user, int clientId)
        {
            List<ClientPermission> permissionsList = user.GetClientPermissionsList();
            // Returns false when any entry for this clientId already lists the permission.
            if (permissionsList.Any(clientPermission => clientPermission.ClientId == clientId && clientPermission.Permissions.Contains(permission)))
            {
                return false;
            }

            // If the user is already saved in DB
            if (user.Id > 0)
            {
                try
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                        repository.GrantUserClientPermission(permission, user, clientId);
                        uow.Commit();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    throw;
                }
            }
            // This path changes no in-memory User data; the grant exists only in the database.
            return true;
        }

        /// <summary>
        /// Direct client permissions are checked first without a database call. Only if none match
        /// is each of the user's groups loaded and asked, and the first match returns true.
        /// </summary>
        public bool HasClientPermission(User user, int clientId, Permissions permission)
        {
            #region Find Permissions assigned to Client

            List<ClientPermission> permissionsList = user.GetClientPermissionsList();

            // Several entries may share a ClientId; the loop keeps scanning until one of them
            // contains the permission.
            foreach (ClientPermission listEntry in permissionsList)
            {
                if (listEntry.ClientId != clientId)
                    continue;

                // Is the requested permision configured for this client?
                if (listEntry.Permissions.Contains(permission))
                    return true;
            }

            #endregion

            // Group ids come from the User object, so groups must already be loaded on it (as
            // GetUser and GetAllUsers do) for this fallback to find anything.
            List<int> groups = user.GetGroupsList();
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                IGroupLoginService groupService = ServiceFactory.Get<IGroupLoginService>(uow);
                foreach (int groupId in groups)
                {
                    UserGroup group = groupService.GetGroup(groupId);

                    if (group.HasClientPermission(clientId, permission))
                    {
                        // The unit of work is committed on every exit from the using block,
                        // including the early return on a match.
                        uow.Commit();
                        return true;
                    }
                }
                uow.Commit();
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that discards whether the permission was held directly or through a
        /// group.
        /// </summary>
        public bool HasPermission(User user, Permissions permission)
        {
            bool inPerson;
            return HasPermission(user, permission, out inPerson);
        }

        /// <summary>
        /// Checks in order: IsRoot, then the user's own permission list, then each group. inPerson
        /// is true only when the match came from the user's own list.
        /// </summary>
        public bool HasPermission(User user, Permissions permission, out bool inPerson)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            List<Permissions> permissionsList = user.GetPermissionsList();

            // Root users pass every check without looking at lists, and inPerson is false for
            // them.
            if (user.IsRoot)
            {
                inPerson = false;
                return true;
            }

            #region User Permissions

            // Personal permissions are scanned before any group is loaded, so a direct grant
            // avoids opening a unit of work.
            foreach (Permissions per in permissionsList)
            {
                // A personal Root entry grants every requested permission and counts as held in
                // person.
                if (per == Permissions.Root)
                {
                    inPerson = true;
                    return true;
                }

                if (per == permission)
                {
                    inPerson = true;
                    return true;
                }
            }

            #endregion

            #region Group Permissions

            // Reached only when no personal entry matched; each group is fetched through the group
            // service in this unit of work.
            List<int> groups = user.GetGroupsList();
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                IGroupLoginService groupService = ServiceFactory.Get<IGroupLoginService>(uow);
                foreach (int groupId in groups)
                {
                    UserGroup group = groupService.GetGroup(groupId);

                    if (group.HasPermission(permission))
                    {
                        inPerson = false;
                        uow.Commit();
                        return true;
                    }
                }
                uow.Commit();
            }

            #endregion

            // No source matched, so the caller gets false and inPerson false.
            inPerson = false;
            return false;
        }

        /// <summary>
        /// Creates two accounts and grants each of them every Permissions value. Insert throws if
        /// either name is already taken.
        /// </summary>
        private void CreateDefaultUser()
        {
            // Because ClearPassword is set, CryptPassword inside Insert replaces Password with a
            // fresh encryption of it before storage.
            User defaultUser = new User
            {
                Name = "valreza",
                Password = "XO+EDdqtq6iFL7zvnSciBC==",
                ClearPassword = "admin",
                PasswordInDatabase = "XO+EDdqtq6iFL7zvnSciBC=="
            };

            // The user is inserted first. Because Insert's new-user path writes the permission
            // list, the grants below add each permission that is not already in it.
            Insert(defaultUser);

            // Enum.GetNames plus Parse visits each named member, so every defined permission,
            // including Root, is granted.
            foreach (string name in Enum.GetNames(typeof(Permissions)))
            {
                Permissions permission = (Permissions)Enum.Parse(typeof(Permissions), name);
                GrantUserPermission(permission, defaultUser);
            }

            User adminUser = new User
            {
                Name = "admin",
                Password = "XO+EDdqtq6iFL7zvnSciBC==",
                ClearPassword = "admin",
                PasswordInDatabase = "XO+EDdqtq6iFL7zvnSciBC=="
            };
            Insert(adminUser);

            foreach (string name in Enum.GetNames(typeof(Permissions)))
            {
                Permissions permission = (Permissions)Enum.Parse(typeof(Permissions), name);
                GrantUserPermission(permission, adminUser);
            }
        }

        /// <summary>
        /// Inserts a permission row for every named Permissions value, then seeds the default
        /// accounts if no user is returned.
        /// </summary>
        public void InitDefaultData()
        {
            using (IUnitOfWork uow = CreateUnitOfWork())
            {
                IPermissionLoginService service = ServiceFactory.Get<IPermissionLoginService>(uow);
                // InsertPermission is called for every value on every run, so a repeated call
                // depends on how the service treats existing rows.
                foreach (string name in Enum.GetNames(typeof(Permissions)))
                {
                    Permissions permission = (Permissions)Enum.Parse(typeof(Permissions), name);
                    service.InsertPermission(permission);
                }
                // GetAllUsers drops soft-deleted users, so a database whose users are all
                // IsDeleted also triggers creation of the default accounts.
                List<User> users = GetAllUsers();
                if (users.Count == 0)
                {
                    CreateDefaultUser();
                }
            }
        }

        /// <summary>
        /// Returns false at once if the given user lacks Anmelden. Otherwise it returns true when
        /// at least one other user also holds Anmelden in their personal list. For example, A and B
        /// both holding it makes the call for A count 1 and return true.
        /// </summary>
        public bool IsLastAdmin(User user)
        {
            try
            {
                List<Permissions> permissionsList = user.GetPermissionsList();

                int countAdministratorsStillInList = 0;
                // Without Anmelden on this user the count stays 0 and the result is false.
                if (permissionsList.Contains(Permissions.Anmelden))
                {
                    using (IUnitOfWork uow = CreateUnitOfWork())
                    {
                        List<User> users = GetAllUsers();
                        // GetAllUsers reloads every non-deleted user with personal permissions;
                        // group permissions are not counted here.
                        foreach (User u in users)
                        {
                            // skip the user for which this permissions will be removed one
                            if (u.Id == user.Id)
                                continue;

                            List<Permissions> admin = u.GetPermissionsList();
                            if (admin.Contains(Permissions.Anmelden))
                                countAdministratorsStillInList += 1;
                        }

                        uow.Commit();
                    }
                }

                // The count is only compared with zero, so one other holder is enough for true.
                return (countAdministratorsStillInList > 0);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Alias for ProhibitUserPermission with the same return meaning.
        /// </summary>
        public bool RemoveUserPermission(Permissions permission, User user)
        {
            return ProhibitUserPermission(permission, user);
        }

        public bool AddUserPermission(Permissions permission, User user)
        {
            return GrantUserPermission(permission, user);
        }

        public bool RemoveUserClientPermission(Permissions permission, User user, int clientId)
        {
            return ProhibitUserClientPermission(permission, user, clientId);
        }

        public bool AddUserClientPermission(Permissions permission, User user, int clientId)
        {
            return GrantUserClientPermission(permission, user, clientId);
        }

        /// <summary>
        /// Checks the given clear text password against the stored password of the user.
        /// </summary>
        public bool AuthenticateUser(string userName, string clearTextInput)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                    // Reads only the stored password for the name. The comparison is done by
                    // Encryption.Authenticate, not by the repository.
                    string storedPassword = repository.GetStoredPassword(userName);
                    uow.Commit();

                    // If the password is not filled, the user schould not be authenticated
                    if (String.IsNullOrWhiteSpace(storedPassword))
                    {
                        return false;
                    }

                    // Takes the clear input and the stored value; a null input is passed on
                    // unchanged.
                    Encryption encryption = new Encryption();
                    bool success = encryption.Authenticate(clearTextInput, storedPassword);

                    return success;
                }
            }
            catch (SecurityException secEx)
            {
                // A SecurityException from any step counts as a failed login and is not rethrown;
                // any other exception propagates.
                _log.Error(secEx);
                return false;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #region ClientPermissions

        /// <summary>
        /// Returns a subset of availableClients, which the user is allowed to access in any of the given permissions.
        /// </summary>
        public List<Client> FilterClients(int userId, IEnumerable<Client> availableClients, params Permissions[] anyPermissionsToCheck)
        {
            // Unlike FilterClientIds, which returns an empty list, this overload throws for a
            // non-positive id.
            if (userId <= 0)
                throw new ArgumentException(nameof(userId));

            // Works on Ids only. A client object appears in the result if its Id was allowed, so
            // duplicates in availableClients are kept.
            List<int> allowedClientIds = FilterClientIds(userId, availableClients.Select(x => x.Id).ToList(), anyPermissionsToCheck);

            return availableClients.Where(client => allowedClientIds.Contains(client.Id)).ToList();
        }

        /// <summary>
        /// Returns a subset of clientIdsToCheck, which the user is allowed to access in any of the given permissions.
        /// </summary>
        public List<int> FilterClientIds(int userId, IEnumerable<int> clientIdsToCheck, params Permissions[] anyPermissionsToCheck)
        {
            // Returns clientIdsToCheck entries for which the user has at least one of the given
            // permissions. With no permissions given, no client passes.
            List<int> allowedClientIds = new List<int>();
            // A non-positive id yields an empty list without any lookup.
            if (userId <= 0)
                return allowedClientIds;

            User user = GetUser(userId);
            foreach (int clientId in clientIdsToCheck)
            {
                bool allowedForClient = false;
                // Stops at the first permission that matches for this client, so each client is
                // tested only until one permission grants it.
                foreach (Permissions anyPermission in anyPermissionsToCheck)
                {
                    if (HasClientPermission(user, clientId, anyPermission))
                    {
                        allowedForClient = true;
                        break;
                    }
                }

                if (allowedForClient)
                    allowedClientIds.Add(clientId);
            }

            // Distinct removes repeats from the input. For example, ids [3, 3, 5] with access only
            // to 3 give [3, 3] and then [3].
            return allowedClientIds.Distinct().ToList();
        }

        #endregion

        /// <summary>
        /// Loads every user, fills in groups and personal permissions, and caches each one. Only
        /// users not flagged IsDeleted are returned.
        /// </summary>
        public List<User> GetAllUsers()
        {
            List<User> users;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                    users = repository.GetAllUsers();
                    IGroupLoginService groupService = ServiceFactory.Get<IGroupLoginService>(uow);
                    // Soft-deleted users are cached here too, even though the returned list
                    // filters them out.
                    foreach (User user in users)
                    {
                        groupService.GetGroupsForUser(user);
                        GetPermissionsForUser(user);
                        EntityCache.Users.AddOrReplace(user);
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            // Filtering happens after the unit of work is closed and after caching, so it affects
            // only the returned list.
            List<User> remainingNotDeleted = users.Where(x => !x.IsDeleted).ToList();
            return remainingNotDeleted;
        }

        /// <summary>
        /// The flag is passed straight to the repository; Insert calls this with false for its
        /// duplicate-name check.
        /// </summary>
        public List<string> GetAllUserNames(bool onlyActiveAndNotDeleted = true)
        {
            List<string> result;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
                {
                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                    // Uses a ReadOnly unit of work, unlike the other reads in this service.
                    result = repository.GetAllUserNames(onlyActiveAndNotDeleted);
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Replaces the user's personal permission list with the repository's current set. It
        /// changes the object and returns nothing.
        /// </summary>
        public void GetPermissionsForUser(User user)
        {
            // Clears first so permissions revoked in the database do not stay on the object; on
            // failure the list may be left empty.
            user.UnsaveDeletePermissions();
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);

                    // Each loaded permission is granted on the object with the same call
                    // Grant/Prohibit use for in-memory changes.
                    List<Permissions> permissions = repository.GetPermissionsForUser(user);
                    foreach (Permissions permission in permissions)
                    {
                        user.GrantUserPermission(permission, true);
                    }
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
        /// Returns the permissions stored for one user and client, turning database ids into
        /// Permissions values one by one.
        /// </summary>
        public List<Permissions> GetClientPermissions(int userId, int clientId)
        {
            List<Permissions> result = new List<Permissions>();
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                    List<int> permissionIds = repository.GetClientPermissions(userId, clientId);

                    // add translatedPermissions to the result list
                    IPermissionLoginService permissionService = Kernel.Instance.Get<IPermissionLoginService>();
                    // The permission service is resolved from the kernel, not from the factory
                    // tied to this unit of work.
                    result.AddRange(permissionIds.Select(permissionId => permissionService.GetPermission(permissionId)));
                    uow.Commit();
                    return result;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the personal permissions for an id without loading or changing any User object
        /// or the cache.
        /// </summary>
        public List<Permissions> GetPermissionsForUser(int userId)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                    List<Permissions> permissions = repository.GetPermissionsForUser(userId);
                    uow.Commit();
                    return permissions;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Always reads from the database, skipping the cache and leaving it unchanged. It loads
        /// personal permissions and groups only when a row exists.
        /// </summary>
        public User GetUserFromDB(int userId)
        {
            User result;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    // A missing id gives null, and the commit and return still run.
                    result = RepositoryFactory.Get<IUserLoginRepository>(uow).GetUser(userId);
                    if (result != null)
                    {
                        GetPermissionsForUser(result);
                        IGroupLoginService groupService = ServiceFactory.Get<IGroupLoginService>(uow);
                        groupService.GetGroupsForUser(result);
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }


        /// <summary>
        /// Returns the cached user when the Id is present. Otherwise it loads the user with
        /// permissions and groups and caches it; a missing user gives null and nothing is cached.
        /// </summary>
        public User GetUser(int userId)
        {
            User user;
            // try loading from cache
            if (!EntityCache.Users.ContainsKey(userId))
            {
                // The inner catch logs and rethrows; the outer finally is empty and adds no
                // behaviour.
                try
                {
                    try
                    {
                        // neues Objekt auf der richtigen Datenbank-Instanz
                        using (IUnitOfWork uow = CreateUnitOfWork())
                        {
                            // objekt von der richtigen intsanz laden
                            user = RepositoryFactory.Get<IUserLoginRepository>(uow).GetUser(userId);
                            if (user != null)
                            {
                                // Update the cache
                                EntityCache.Users.AddOrReplace(userId, user);
                                // The user is put in the cache before permissions and groups are
                                // loaded on it.
                                GetPermissionsForUser(user);
                                IGroupLoginService groupService = ServiceFactory.Get<IGroupLoginService>(uow);
                                groupService.GetGroupsForUser(user);
                            }

                            uow.Commit();
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                        throw;
                    }
                }
                finally
                {
                }
            }
            else
                user = EntityCache.Users[userId];
            return user;
        }

        /// <summary>
        /// Re-authenticates before loading. On success it sets the user's group ids and grants
        /// every group permission on the user object itself. Wrong credentials give null, and
        /// exceptions are logged as warnings with the message only.
        /// </summary>
        public User GetUser(string userName, string passwordInput, bool silent)
        {
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);

                    // Repeats the stored-password check, so calling this directly without
                    // LoginUser still needs valid credentials.
                    if (AuthenticateUser(userName, passwordInput))
                    {
                        User u = repository.GetUser(userName, passwordInput, silent);
                        if (u != null)
                        {
                            IGroupLoginService groupService = ServiceFactory.Get<IGroupLoginService>(uow);
                            // UserGroups is replaced with the ids returned by the group service.
                            u.UserGroups = groupService.GetGroupsForUser(u.Id);

                            // Alle Gruppen werden durchsucht:
                            if (u.UserGroups != null && u.UserGroups.Count > 0)
                            {
                                // Group permissions are fetched as ids for all groups at once,
                                // then mapped to Permissions values.
                                List<int> permissionsOfUser = groupService.GetPermissionsForGroups(u.UserGroups);
                                IPermissionLoginService permissionLoginService = Kernel.Instance.Get<IPermissionLoginService>();

                                List<Permissions> permissions = permissionLoginService.GetPermissions(permissionsOfUser);
                                foreach (Permissions p in permissions)
                                {
                                    u.GrantUserPermission(p, true);
                                }
                            }
                        }
                        uow.Commit();
                        return u;
                    }

                    uow.Commit();
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, at warning level, unlike other methods that log the
                // full exception as an error.
                _log.Warn(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Looks up a user by name and loads personal permissions only; groups are not loaded here.
        /// Returns null when no row matches.
        /// </summary>
        public User GetUserByName(string userName)
        {
            User user = null;
            try
            {
                using (IUnitOfWork uow = CreateUnitOfWork())
                {
                    IUserLoginRepository repository = RepositoryFactory.Get<IUserLoginRepository>(uow);
                    User u = repository.GetUser(userName);
                    // The returned name must equal the requested one ignoring case under the
                    // invariant culture; otherwise null is returned even if the repository found a
                    // row.
                    if (u != null && String.Equals(u.Name, userName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        GetPermissionsForUser(u);
                        user = u;
                    }

                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            finally
            {
            }

            return user;
        }

        /// <summary>
        /// Loggt den aktuellen Windows-Benutzer im TC ein, ohne dass
        /// Username und Passwort (wie in Reguläre Login-Schiene) gefragt wird.
        /// Hierfür wird der TC-Name abgeglichen mit den AD-Login-Daten.
        /// Die AD-Daten haben die Prio!
        /// </summary>
        public User LoginUserSingleSignOn()
        {
            UserLoginService loginService = this;

            // the current Windows user has to be a domain account
            UserPrincipal adUser = UserPrincipal.Current;
            // Non-domain sessions, such as local machine accounts, return null and no user is
            // created.
            if (adUser == null || adUser.ContextType != ContextType.Domain)
            {
                return null;
            }

            // test if current user exists in learning control..
            User user = GetUserByName(adUser.SamAccountName);

            string adUserName;
            // A known user is returned with groups loaded and skips the group sync below.
            if (user != null)
            {
                IGroupLoginService groupService = Kernel.Instance.Get<IGroupLoginService>();
                groupService.GetGroupsForUser(user);
                return user;
            }

            // get current login id from AD for current user...

            adUserName = adUser.SamAccountName;
            // GetGroups returns direct memberships; their SamAccountNames are matched against
            // configured group names.
            PrincipalSearchResult<Principal> adGroups = adUser.GetGroups();
            IEnumerable<string> adGroupNames = adGroups.Select(x => x.SamAccountName);

            // get all Groups from DB..
            IGroupLoginService groupLoginService = Kernel.Instance.Get<IGroupLoginService>();
            // All configured groups are loaded once and reused by both matching passes.
            List<UserGroup> allowedGroupsInConfig = groupLoginService.GetAllGroups();

            // DB-Admin-Groups
            List<UserGroup> ctGroupsForCurrentUser = new List<UserGroup>();

            // get all groups where ad user and tc groups are the same       
            foreach (string groupName in adGroupNames)
            {
                // Name comparison uses string ==, so it is exact and case-sensitive; the first
                // configured group with that name wins.
                UserGroup currentGroup = allowedGroupsInConfig.FirstOrDefault(c => c.Name == groupName);

                if (currentGroup != null)
                {
                    ctGroupsForCurrentUser.Add(currentGroup);
                }
            }

            // The second pass runs only if no direct group matched. It searches the machine's DNS
            // domain and uses authorization groups, which can include nested memberships.
            if (ctGroupsForCurrentUser.Count == 0)
            {
                // The domain comes from the machine's network settings, not from the logged-on
                // principal.
                string adDomainNameForSearch = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                PrincipalContext ctx = new PrincipalContext(ContextType.Domain, adDomainNameForSearch);
                UserPrincipal u = UserPrincipal.FindByIdentity(ctx, adUser.UserPrincipalName);
                if (u != null)
                {
                    // SearchInAdGroups appends matches to ctGroupsForCurrentUser.
                    SearchInAdGroups(allowedGroupsInConfig, ref ctGroupsForCurrentUser, ctx, u);
                }
            }

            // Benutzer existiert nicht im TC, ist aber in einer TC-bekannten Gruppe im AD
            // Der Benutzer wird im Hintergrund angelegt:
            if (user == null && ctGroupsForCurrentUser.Any())
            {
                // Creation happens only when at least one configured group matched; otherwise the
                // method returns null below.
                user = new User();
                user.Name = adUserName;

                // #7049:
                // Bei der Benutzersuche in CT bitte das Feld "Benutzer inaktiv" aktivieren, damit
                // der benutzer zur Anmeldung zugelassen wird
                user.IsActive = true;
                // The account gets a new GUID string as Password and no ClearPassword, so
                // CryptPassword in Insert leaves that value as it is.
                user.Password = Guid.NewGuid().ToString();

                // Goes through Insert, so the duplicate-name check and cache update apply.
                loginService.Insert(user);
            }

            // No matched group and no existing account means single sign-on is refused.
            if (user == null)
            {
                return null;
            }

            #region Benutzergruppenadministration: Benutzer in TC neuen Gruppen hinzufügen

            // Loads current memberships so they can be compared with the matched groups.
            groupLoginService.GetGroupsForUser(user);
            List<int> groupsToRemoveFromUser = new List<int>();
            // Remove obsolete user groups:
            foreach (int userGroup in user.UserGroups)
            {
                // A group is removed when no matched group has its Id, so membership follows the
                // AD result on each sign-on.
                if (ctGroupsForCurrentUser.All(c => c.Id != userGroup))
                {
                    groupsToRemoveFromUser.Add(userGroup);
                }
            }

            // Removals run after the scan, so user.UserGroups is not changed while it is being
            // looped over.
            foreach (int g in groupsToRemoveFromUser)
            {
                groupLoginService.DeleteUserFromGroup(user, groupLoginService.GetGroup(g));
            }

            // Missing user groups:
            foreach (UserGroup g in ctGroupsForCurrentUser)
            {
                // Called for every matched group, including ones the user already belongs to.
                groupLoginService.AddUserToGroup(user, g);
            }

            #endregion

            return user;
        }

        /// <summary>
        /// Adds each configured group that exists in the domain, is not named "Administratoren",
        /// and appears among the user's authorization groups by Name.
        /// </summary>
        private static void SearchInAdGroups(List<UserGroup> allowedGroupsInConfig, ref List<UserGroup> ctGroupsForCurrentUser, PrincipalContext ctx, UserPrincipal adUser)
        {
            // Fetched once before the loop and checked for every configured group; entries with a
            // null Name are skipped in the test.
            PrincipalSearchResult<Principal> accountLogonAuthorizationGroup = adUser.GetAuthorizationGroups();
            foreach (UserGroup c in allowedGroupsInConfig)
            {
                GroupPrincipal adGroup = GroupPrincipal.FindByIdentity(ctx, IdentityType.Name, c.Name);
                // The exclusion of "Administratoren" is an exact, case-sensitive name check,
                // applied even when the user is in that AD group.
                if (adGroup != null && c.Name != "Administratoren" && accountLogonAuthorizationGroup.Where(g => g.Name != null).Any(ug => ug.Name == adGroup.Name))
                {
                    ctGroupsForCurrentUser.Add(c);
                }
            }
        }
    }
}
