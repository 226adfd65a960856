/*
 * Static entry points for update steps that delegate to one shared DefaultGroupFactory. They
 * create the admin group, create the expert and completion user groups, and delete old user
 * groups.
 */
using valreza.Learning.Core.Services.Authentication;

namespace valreza.VersionUpdater.Helper
{
    public class CreateDefaultUserGroupHelper
    {
        private static readonly DefaultGroupFactory DefaultGroupFactory = new DefaultGroupFactory();

        public static void CreateDefaultAdminGroup()
        {
            DefaultGroupFactory.CreateDefaultAdminGroup(true);
        }

        /// <summary>
        /// forAllClients is passed unchanged to both factory calls, experts first.
        /// </summary>
        public static void CreateDefaultUserGroups(bool forAllClients = false)
        {
            DefaultGroupFactory.CreateDefaultUserGroupExperts(forAllClients);
            DefaultGroupFactory.CreateDefaultUserGroupForCompletion(forAllClients);
        }

        public static void DeleteOldUserGroups(bool forceDelete = false)
        {
            DefaultGroupFactory.DeleteOldUserGroups(forceDelete);
        }
    }
}
