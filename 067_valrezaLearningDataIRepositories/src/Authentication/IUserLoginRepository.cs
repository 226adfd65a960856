/*
 * Declares the user side of the login store. It covers inserting, updating and deleting users,
 * reading users by id, by name or by name and password, and reading user names. It grants or
 * prohibits permissions by id or by Permissions value, optionally for one client, and reads a
 * user's permissions and groups. Implementations are also IRepository and IDisposable, so the
 * caller disposes an instance after use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using valreza.Learning.Domain.Entities.Login;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Authentication
{
    /// <summary>
    /// Contract of UserLoginRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IUserLoginRepository : IRepository, IDisposable
    {
        void InsertUser(User user);
        /// <summary>
        /// Called without an argument, the flag is true.
        /// </summary>
        List<string> GetAllUserNames(bool onlyActiveAndNotDeleted = true);
        void GrantUserPermission(int permissionId, User user);
        void GrantUserPermission(int permissionId, User user, int clientId);
        void GrantUserPermission(Permissions permission, User user);
        void GrantUserClientPermission(Permissions permission, User user, int clientId);
        void DeleteUser(User user);
        void ProhibitUserPermission(int permissionId, User user);
        void ProhibitUserPermission(int permissionId, User user, int clientId);
        void ProhibitUserPermission(Permissions permission, User user);
        void ProhibitUserClientPermission(Permissions permission, User user, int clientId);
        void UpdateUser(User user);
        List<int> GetClientPermissions(int userId, int clientId);
        string GetStoredPassword(string userName);
        User GetUser(int userId);
        User GetUser(string userName, string password, bool silent);
        List<User> GetAllUsers();
        List<Permissions> GetPermissionsForUser(User user);
        List<Permissions> GetPermissionsForUser(int userId);
        List<int> GetGroupsForUser(int userId);
        /// <summary>
        /// These void overloads can return their result only through the passed User; the second
        /// takes its rows from an IDataReader supplied by the caller.
        /// </summary>
        void GetGroupsForUser(User user);
        void GetGroupsForUser(IDataReader reader, User user);
        void SetUserNull_FieldTableFiles(User user);
        User GetUser(string userName);
    }
}
