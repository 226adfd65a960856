/*
 * Grants group permissions per client, with the group and client lists both taken from services
 * resolved through the Ninject kernel. With exactly one client, every group receives all of its
 * own permissions for that client. Otherwise each group's permissions are merged with those of the
 * group named "Buchhaltung", if such a group exists. The merged set is then granted for every
 * client the group already has a client permission entry for. Each grant is one call to
 * GrantGroupClientPermission.
 */
using valreza.AF.Common;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Login;
using Ninject;
using System.Linq;

namespace valreza.VersionUpdater
{
    public class UserRightsMigration
    {
        public void Run()
        {
            IGroupLoginService groupService = IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>();

            var allGroups = groupService.GetAllGroups();
            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            var clients = clientService.GetClients();
            // The single-client case needs no existing client assignments: every group is granted
            // its permissions for the one client.
            if (clients.Count == 1)
            {
                foreach (var client in clients)
                {
                    foreach (var group in allGroups)
                    {
                        var permissions = group.GetPermissionsList();
                        foreach (var permission in permissions)
                        {
                            groupService.GrantGroupClientPermission(permission, group, client.Id);
                        }
                    }
                }
            }
            else
            {
                // This branch also handles zero clients. A group with no client permission entries
                // receives no grants here.
                var buchhaltungGroup = allGroups.FirstOrDefault(x => x.Name == "Buchhaltung");
                foreach (var group in allGroups)
                {
                    var permissions = group.GetPermissionsList();
                    if (buchhaltungGroup != null)
                    {
                        permissions.AddRange(buchhaltungGroup.GetPermissionsList());
                        // Example: a group with A, B and Buchhaltung with B, C ends up granting A,
                        // B, C. For the Buchhaltung group itself, Distinct folds its list back to
                        // the original set.
                        permissions = permissions.Distinct().ToList();
                    }

                    // The clients to grant for come from the group's existing client permission
                    // entries, one pass per entry.
                    var userGroupPermissions = group.GetClientPermissionsList();
                    foreach (var userGroupPermission in userGroupPermissions)
                    {
                        foreach (var permission in permissions)
                        {
                            groupService.GrantGroupClientPermission(permission, group, userGroupPermission.ClientId);
                        }
                    }
                }
            }
        }
    }
}
