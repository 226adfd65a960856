/*
 * Sets up a default group only when the default profile's name equals the BUCHHALTUNG constant,
 * ignoring case. It continues only for at most one client or when forAllClients is set. It then
 * reuses or inserts the group and grants it own-folder change and own-only booking permissions for
 * each client. Any exception is logged as a warning and swallowed, so grants made before a failure
 * stay in place.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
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
    public class CreateDefaultBookingGroupHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CreateDefaultAdminGroupHelper));

        public static void CreateDefaultGroup(bool forAllClients=false)
        {
            try
            {
                var profileService = Kernel.Instance.Get<IProfileService>();
                var profile = profileService.GetDefaultProfile();

                if(string.Equals(profile.Name, ProfileNameConstants.BUCHHALTUNG, StringComparison.InvariantCultureIgnoreCase))
                {
                    var clientService = Kernel.Instance.Get<IClientService>();
                    var clients = clientService.GetClients();

                    // A Count() of 0 or 1 proceeds without the flag, while 3 clients proceed only
                    // when forAllClients is true. Both operands of the non-short-circuit | are
                    // evaluated.
                    if(clients.Count()<=1 | forAllClients)
                    {
                        var groupLoginService = Kernel.Instance.Get<IGroupLoginService>();
                        List<UserGroup> groups = groupLoginService.GetAllGroups();

                        // The first group whose lowercased name contains "buchhaltung" is reused,
                        // so "Buchhaltung Nord" counts and no new group is inserted.
                        UserGroup defaultGroup = groups.FirstOrDefault(x => x.Name.ToLower().Contains("buchhaltung"));

                        if (defaultGroup == null)
                        {
                            defaultGroup = new UserGroup();
                            defaultGroup.Name = "Buchhaltung";
                            groupLoginService.Insert(defaultGroup);
                        }

                        foreach (var client in clients)
                        {
                            groupLoginService.GrantGroupClientPermission(Permissions.CHANGE_OWN_FOLDERS, defaultGroup, client.Id);
                            groupLoginService.GrantGroupClientPermission(Permissions.BOOK_ONLY_OWN, defaultGroup, client.Id);
                        }
                        var refreshedGroup = groupLoginService.GetGroupFromDB(defaultGroup.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }


        }

      

    }
}
