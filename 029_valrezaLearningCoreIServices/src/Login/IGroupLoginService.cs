using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Login;

namespace valreza.Learning.Core.IServices.Login
{
    /// <summary>
    /// User group storage together with global and client-scoped permission management.
    /// </summary>
    public interface IGroupLoginService : IService
    {
        /// <summary>
        /// Update, Insert and Delete act on the whole group entity. Permissions and memberships
        /// have separate methods below.
        /// </summary>
        void Update(UserGroup userGroup);

        /// <summary>
        /// Insert the given userGroup in the database.
        /// </summary>
        /// <param name="userGroup">The usergroup that shall be inserted.</param>
        void Insert(UserGroup userGroup);

        void Delete(UserGroup userGroup);

        /// <summary>
        /// grants a given permission for the given usergroup.
        /// </summary>
        /// <param name="permission">the permission for the user</param>
        /// <param name="userGroup">the usergroup to which the permission has to be granted</param>
        /// <returns>true or false. true, if the permission is given to the user.</returns>
        bool GrantGroupPermission(Permissions permission, UserGroup userGroup);

        /// <summary>
        /// Client-scoped counterpart of GrantGroupPermission. Each global permission method has a
        /// ClientPermission twin that takes a client id.
        /// </summary>
        bool GrantGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId);

        /// <summary>
        /// prohibits a given permission for the given usergroup.
        /// </summary>
        /// <param name="permission">the permission for the user</param>
        /// <param name="userGroup">the usergroup to which the permission has to be prohibited</param>
        /// <returns>true or false. true, if the permission is prohibited to the user.</returns>
        bool ProhibitGroupPermission(Permissions permission, UserGroup userGroup);

        /// <summary>
        /// Client-scoped form of ProhibitGroupPermission.
        /// </summary>
        bool ProhibitGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId);

        /// <summary>
        /// check if the given group has the given permission.
        /// </summary>
        /// <param name="userGroup">the usergroup to validate with</param>
        /// <param name="permission">the permission that has to be validated</param>
        /// <returns>true if the permission is set otherwise false</returns>
        bool HasPermission(UserGroup userGroup, Permissions permission);

        /// <summary>
        /// Checks a permission for one client id. HasPermission checks it without a client.
        /// </summary>
        bool HasClientPermission(UserGroup userGroup, Permissions permission, int clientId);

        /// <summary>
        /// Return a list of all groups.
        /// </summary>
        /// <returns>A List with all usergroups. If no list results null is returned.</returns>
        List<UserGroup> GetAllGroups();

        /// <summary>
        /// returns the groups where the given user is subscribed to.
        /// </summary>
        /// <param name="user"></param>
        void GetGroupsForUser(User user);

        /// <summary>
        /// Returns group ids for a user id. The User overload returns nothing.
        /// </summary>
        List<int> GetGroupsForUser(int userId);

        /// <summary>
        /// Returns void, so the group's permissions are not returned to the caller.
        /// </summary>
        void GetPermissionsForGroup(UserGroup userGroup);

        /// <summary>
        /// Accepts several group ids at once and returns a flat list of permission ids.
        /// </summary>
        List<int> GetPermissionsForGroups(List<int> userGroupIds);

        void GetUsersForGroup(UserGroup usergroup);

        /// <summary>
        /// Compare with GetGroupFromDB, whose name states it reads from the database.
        /// </summary>
        UserGroup GetGroup(int groupId);

        UserGroup GetGroupFromDB(int groupId);

        void DeleteUserFromGroup(User user, UserGroup userGroup);

        void AddUserToGroup(User user, UserGroup userGroup);

        /// <summary>
        /// Removes the permissions for a given client in the given group
        /// </summary>
        /// <param name="userGroup">The group to remove the permissions from</param>
        /// <param name="clientId">The id of the client for which the permissions should be removed</param>
        void RemoveClientPermissions(UserGroup userGroup, int clientId);

        /// <summary>
        /// Add and Remove sit alongside Grant and Prohibit. Check which pair a caller needs before
        /// changing either.
        /// </summary>
        bool AddGroupPermission(Permissions permission, UserGroup userGroup);

        bool AddGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId);

        bool RemoveGroupPermission(Permissions permission, UserGroup userGroup);

        bool RemoveGroupClientPermission(Permissions permission, UserGroup userGroup, int clientId);

        /// <summary>
        /// Uses a group id and a client id rather than a UserGroup object.
        /// </summary>
        List<Permissions> GetGroupClientPermissions(int userGroupId, int clientId);
    }
}
