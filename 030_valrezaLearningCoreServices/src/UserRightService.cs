using System;
using System.Collections.Generic;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Core.Services.Authentication;

namespace valreza.Learning.Core.Services
{
    public class UserRightService
    {
        /// <summary>
        /// Permissions.Unknown counts as a missing argument and throws ArgumentNullException, just
        /// like a null user.
        /// </summary>
        public bool UserHasPermission(Permissions permission, User user)
        {
            if (permission == Permissions.Unknown)
                throw new ArgumentNullException("permission");
            if (user == null)
                throw new ArgumentNullException("user");

            // User has all rights => return true;
            List<Permissions> userPermissionsList = user.GetPermissionsList();
            // Administrator grants every permission, so no group lookup is made.
            if (userPermissionsList.Contains(Permissions.Admin))
                return true;

            //Check if the user has the permission for himself (not for his group)
            if (HasPermission(permission, userPermissionsList))
                return true;

            //else check the members of other groups and the principal group
            GroupLoginService service = Kernel.Instance.Get<GroupLoginService>();
            // Reached only when the user's own list does not grant the permission; groups are
            // checked one by one in list order.
            List<Int32> userGroupList = user.GetGroupsList();

            //loop through all Groups to check the permissions
            //One Permissoin-Match is all we need.
            foreach (Int32 groupId in userGroupList)
            {
                var group = service.GetGroup(groupId);
                var permissionList = group.GetPermissionsList();

                // A group's own permission list is checked first, with the same Editor rule as for
                // the user.
                if (HasPermission(permission, permissionList))
                    return true;

                // Only if that fails is the group service asked, so either check alone is enough
                // to grant.
                if (service.HasPermission(group, permission))
                {
                    return true;
                }
            }

            // No user right and no group right matched, including when the user belongs to no
            // group.
            return false;
        }

        /// <summary>
        /// Editor also grants the view and edit rights on batch classes and fields, and value list
        /// editing; every other permission needs an exact entry.
        /// </summary>
        public bool HasPermission(Permissions permission, List<Permissions> permissionsList)
        {
            switch (permission)
            {
                case Permissions.BatchClassView:
                case Permissions.BatchClassEdit:
                case Permissions.FieldView:
                case Permissions.FieldEdit:
                case Permissions.ValueListEdit:
                    if (permissionsList.Contains(permission) || permissionsList.Contains(Permissions.Editor))
                    {
                        return true;
                    }
                    break;
                default:
                    if (permissionsList.Contains(permission))
                        return true;
                    break;
            }
            return false;
        }
    }
}
