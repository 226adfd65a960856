/*
 * Makes sure an admin group exists, grants it a fixed set of permissions for each client, and adds
 * two fixed user names to it. Services come from the Ninject kernel. The same group object is
 * passed to every grant and later user add. Any exception in the main flow is logged as a warning
 * and swallowed.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Login;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;


namespace valreza.VersionUpdater.Helper
{
    public class CreateDefaultAdminGroupHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CreateDefaultAdminGroupHelper));

        public static void CreateDefaultAdminGroup()
        {
            try
            {
                var groupLoginService = Kernel.Instance.Get<IGroupLoginService>();
                List<UserGroup> groups = groupLoginService.GetAllGroups();

                // Reuses the first group, in list order, whose lowercased name contains "admin",
                // so "SysAdmins" or "Administratoren" both match. If several groups match, only
                // that first one gets the permissions. A null Name throws here and ends the method
                // through the catch.
                UserGroup admins = groups.FirstOrDefault(x => x.Name.ToLower().Contains("admin"));

                if (admins == null)
                {
                    admins = new UserGroup();
                    admins.Name = "Administratoren";

                    groupLoginService.Insert(admins);
                }

                var clientService = Kernel.Instance.Get<IClientService>();
                var clients = clientService.GetClients();
                // Grants are made for every client returned right now. A client added later gets
                // nothing until this runs again. With no clients, users are still added.
                foreach(var client in clients)
                {
                    groupLoginService.GrantGroupClientPermission(Permissions.APPMODULE, admins, client.Id);
                    groupLoginService.GrantGroupClientPermission(Permissions.CHANGE_ALL_FOLDERS, admins, client.Id);
                    groupLoginService.GrantGroupClientPermission(Permissions.BOOK_ALL, admins, client.Id);
                    groupLoginService.GrantGroupClientPermission(Permissions.DELETE_ALL_FOLDERS, admins, client.Id);
                    groupLoginService.GrantGroupClientPermission(Permissions.ARCHIVE_COLLECT, admins, client.Id);
                }

                var refreshedGroup = groupLoginService.GetGroupFromDB(admins.Id);

                var userLoginService = Kernel.Instance.Get<IUserLoginService>();
                // The calls are independent: a missing user is skipped and a failed add is only
                // logged, so the second name is still tried.
                AddUserToAdmins(admins, "valreza", groupLoginService, userLoginService);
                AddUserToAdmins(admins, "admin", groupLoginService, userLoginService);

            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }

        }

        private static void AddUserToAdmins(UserGroup adminUserGroup, string userName, IGroupLoginService groupLoginService, IUserLoginService userLoginService) 
        {
        
            var user = userLoginService.GetUserByName(userName);
            
            if (user != null)
            {
                try
                {
                    groupLoginService.AddUserToGroup(user, adminUserGroup);
                }
                catch(Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

    }
}
