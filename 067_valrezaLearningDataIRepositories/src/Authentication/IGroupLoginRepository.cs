/*
 * Declares the group side of the login store. It covers reading one group, all groups or their
 * names, and reading permission ids per group, per group list or per group and client. It fills a
 * group's permissions and users, inserts, updates and deletes groups and changes memberships.
 * Permissions are granted or prohibited by id or by Permissions value, optionally for one client.
 * Implementations are also IRepository and IDisposable, so the caller disposes an instance after
 * use.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Login;
using Data = valreza.Data;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Authentication
{
    /// <summary>
    /// Contract of GroupLoginRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IGroupLoginRepository : IRepository, IDisposable
    {
        UserGroup GetGroup(int groupId);
        List<UserGroup> GetAllGroups();
        List<string> GetAllGroupNames();
        List<int> GetGroupClientPermissions(int userGroupId, int clientId);
        List<int> GetPermissionsForGroups(List<int> userGroupIds);
        /// <summary>
        /// Being void, it can return its result only through the passed UserGroup; the full
        /// permission list comes from the caller instead of being loaded here.
        /// </summary>
        void GetPermissionsForGroup(UserGroup userGroup, List<Permission> allPermissions);
        void GetUsersForGroup(UserGroup userGroup);
        void InsertGroup(UserGroup userGroup);
        void AddUserToGroup(User user, UserGroup userGroup);
        void GrantGroupPermission(int permissionId, UserGroup userGroup);
        void GrantGroupPermission(int permissionId, UserGroup userGroup, int clientId);
        void GrantGroupPermission(Permissions permission, UserGroup userGroup);
        void GrantGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId);
        void DeleteGroup(UserGroup userGroup);
        void DeleteUserFromGroup(User user, UserGroup userGroup);
        void DeleteUserFromGroup(int userId, int userGroupId);
        void ProhibitGroupPermission(int permissionId, UserGroup userGroup);
        void ProhibitGroupPermission(int permissionId, UserGroup userGroup, int clientId);
        void ProhibitGroupPermission(Permissions permission, UserGroup userGroup);
        void ProhibitGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId);
        void UpdateGroup(UserGroup userGroup);
    }
}
