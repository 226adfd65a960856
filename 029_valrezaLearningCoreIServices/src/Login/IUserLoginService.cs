/*
 * Declares the user and login contract. LoginUser and AuthenticateUser take a name and password;
 * GetUser, GetUserFromDB and GetUserByName fetch users; Insert, Update and Delete change them.
 * Permissions come in two scopes: per user, and per user and client id. Each scope has paired
 * grant/prohibit and add/remove calls and matching HasPermission or HasClientPermission checks.
 * FilterClients and FilterClientIds narrow a set of clients or ids for a user id by a params list
 * of permissions.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Login;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Login
{
    public interface IUserLoginService : IService
    {
        /// <summary>
        /// The return type is fully qualified because, inside this namespace, the bare name Login
        /// resolves to the enclosing Login namespace rather than to the entity.
        /// </summary>
        Domain.Entities.Login.Login LoginUser(string user, string password);
        void Update(User user);
        void Insert(User user);
        void Delete(User user);
        bool ProhibitUserPermission(Permissions permission, User user);
        bool GrantUserPermission(Permissions permission, User user);
        bool ProhibitUserClientPermission(Permissions permission, User user, int clientId);
        bool GrantUserClientPermission(Permissions permission, User user, int clientId);
        bool HasPermission(User user, Permissions permission);
        /// <summary>
        /// Because the permissions are a params array, callers may list them inline or pass none at
        /// all, which gives an empty array.
        /// </summary>
        List<Domain.Entities.Addresses.Clients.Client> FilterClients(int userId, IEnumerable<Domain.Entities.Addresses.Clients.Client> availableClients, params Permissions[] anyPermissionsToCheck);
        List<int> FilterClientIds(int userId, IEnumerable<int> clientIdsToCheck, params Permissions[] anyPermissionsToCheck);
        List<User> GetAllUsers();
        List<string> GetAllUserNames(bool onlyActiveAndNotDeleted = true);

        /// <summary>
        /// This void overload returns nothing, unlike the int overload below, which returns the
        /// permission list for a user id.
        /// </summary>
        void GetPermissionsForUser(User user);
        List<Permissions> GetPermissionsForUser(int userId);

        List<Permissions> GetClientPermissions(int userId, int clientId);

        User GetUser(int userId);
        User GetUserFromDB(int userId);
        User GetUser(string userName, string password, bool silent);
        User GetUserByName(string userName);
        /// <summary>
        /// This overload returns a second result through the out flag inPerson, alongside the bool.
        /// </summary>
        bool HasPermission(User user, Permissions permission, out bool inPerson);
        bool HasClientPermission(User user, int clientId, Permissions permission);
        void InitDefaultData();
        bool IsLastAdmin(User user);
        bool RemoveUserPermission(Permissions permission, User user);
        bool AddUserPermission(Permissions permission, User user);
        bool RemoveUserClientPermission(Permissions permission, User user, int clientId);
        bool AddUserClientPermission(Permissions permission, User user, int clientId);

        bool AuthenticateUser(string userName, string password);

        /// <summary>
        /// FOR DEVELOPER USE ONLY: Allows to perform some functions without having a costumer with database connection.
        /// YOU MUSTN'T USE THIS METHOD IN PRODUCTIVE CODE!!!
        /// </summary>
        [Obsolete("FOR DEVELOPER USE ONLY: Allows to perform some functions without having a costumer with database connection. YOU MUSTN'T USE THIS METHOD IN PRODUCTIVE CODE!!!")]
        User LoginUserSingleSignOn();
    }
}
