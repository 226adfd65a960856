/*
 * Sets up the default user groups and their menu permissions, adds known users to them, and
 * removes an obsolete group. Each public Create method resolves the group service from the Ninject
 * kernel and finds or inserts the group by name. It fills in a description only when the stored
 * one is blank, then grants permissions per client and adds named users. Client selection limits
 * the grants to a single-client installation unless all clients are requested. Every step looks up
 * existing state first, so running the methods again does not create duplicate groups. Failures
 * are logged and never rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using Ninject;

namespace valreza.Learning.Core.Services.Authentication
{
    public class DefaultGroupFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DefaultGroupFactory));

        /// <summary>
        /// Sets up the expert group: find or create it, set its default description if blank, then
        /// grant its menu permissions on every selected client.
        /// </summary>
        public void CreateDefaultUserGroupExperts(bool forAllClients)
        {
            try
            {
                var groupLoginService = Kernel.Instance.Get<IGroupLoginService>();
                UserGroup structuringUserGroup = GetOrCreateUserGroup(groupLoginService, "Experten");
                // Only a blank description is replaced, so text already stored for the group is
                // kept when this runs again.
                if (string.IsNullOrWhiteSpace(structuringUserGroup.Description))
                {
                    structuringUserGroup.Description =
                        "Ein Experte bringt dem Assistenten bei, Dokumente automatisch zu verarbeiten. Ein Experte sollte idealerweise Software-affin sein und überdurchschnittliche Fähigkeiten im Bereich \"Logisches Denken\" mitbringen. \r\n\r\nWir empfehlen mindestens einen Experten für einen Valreza Assistenten. Durch das Training eines Valreza Assistenten wird die Menge an automatisch bearbeiteten und exportierten Dokumenten maximiert, was eine Maximierung der Arbeitsentlastung bewirkt.";
                    groupLoginService.Update(structuringUserGroup);
                }

                // With several clients and forAllClients false this list is empty, so the group
                // still exists but gets no permissions.
                var clients = SelectClients(forAllClients);
                if (clients.Any())
                {
                    AddPermissionsToClients(clients, groupLoginService, structuringUserGroup,
                        Learning.Domain.Entities.Login.Permissions.MenuItemValrezaAssistant,
                        Learning.Domain.Entities.Login.Permissions.MenuItemUploadNewDocuments,
                        Learning.Domain.Entities.Login.Permissions.MenuItemDocumentInformation,
                        Learning.Domain.Entities.Login.Permissions.MenuItemLookup,
                        Learning.Domain.Entities.Login.Permissions.MenuItemLookup
                    );
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one after the group was inserted, is only logged as a
                // warning; steps already done are not rolled back.
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Same flow as the expert group with a single permission, plus adding the user with the
        /// same name as the group, if that user exists.
        /// </summary>
        public void CreateDefaultUserGroupForCompletion(bool forAllClients)
        {
            try
            {
                var groupLoginService = Kernel.Instance.Get<IGroupLoginService>();
                UserGroup completionGroup = GetOrCreateUserGroup(groupLoginService,
                    "Erfasser");
                if (string.IsNullOrWhiteSpace(completionGroup.Description))
                {
                    completionGroup.Description =
                        "Ein Erfasser vervollständigt Dokumente, die nicht automatisch exportiert wurden, manuell in der Erfassung. \r\n\r\nDie Arbeit des Erfassers hat keinen Einfluss auf die Automatisierung. Idealerweise sollten nur Dokumente erfasst werden müssen bei denen sich ein Training des Assistenten entweder nicht lohnt (wegen einem zu geringen Dokumentenaufkommen) oder das Training nicht gelingt (z.B. weil ein Dokument nicht ideal lesbar ist).";
                    groupLoginService.Update(completionGroup);
                }

                var clients = SelectClients(forAllClients);
                if (clients.Any())
                {
                    AddPermissionsToClients(clients, groupLoginService, completionGroup,
                        Learning.Domain.Entities.Login.Permissions.MenuItemValrezaAssistant);
                }

                var userLoginService = Kernel.Instance.Get<IUserLoginService>();
                AddUserToGroup(completionGroup, "Erfasser", groupLoginService, userLoginService);
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// The admin group gets no description, and two fixed user names are added to it after the
        /// permissions are granted.
        /// </summary>
        public void CreateDefaultAdminGroup(bool forAllClients)
        {
            try
            {
                var groupLoginService = Kernel.Instance.Get<IGroupLoginService>();
                UserGroup adminGroup = GetOrCreateUserGroup(groupLoginService, "Administratoren");

                var clients = SelectClients(forAllClients);
                if (clients.Any())
                {
                    AddPermissionsToClients(clients, groupLoginService, adminGroup,
                        Learning.Domain.Entities.Login.Permissions.MenuItemModeration,
                        Learning.Domain.Entities.Login.Permissions.MenuItemDocumentInformation,
                        Learning.Domain.Entities.Login.Permissions.MenuItemDocumentBoxes,
                        Learning.Domain.Entities.Login.Permissions.MenuItemLookup,
                        Learning.Domain.Entities.Login.Permissions.MenuItemLookup
                    );
                }

                var userLoginService = Kernel.Instance.Get<IUserLoginService>();
                // Each call catches its own error, so a failure adding the first user does not
                // stop the second.
                AddUserToGroup(adminGroup, "valreza", groupLoginService, userLoginService);
                AddUserToGroup(adminGroup, "admin", groupLoginService, userLoginService);
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        /// <summary>
        /// Grants every permission for every client, one service call per pair; for example, 2
        /// clients and 3 permissions make 6 grant calls.
        /// </summary>
        private static void AddPermissionsToClients(List<Client> clients, IGroupLoginService groupLoginService,
            UserGroup userGroup,
            params Learning.Domain.Entities.Login.Permissions[] permissions)
        {
            foreach (Client client in clients)
            {
                foreach (var permission in permissions)
                {
                    groupLoginService.GrantGroupClientPermission(permission, userGroup, client.Id);
                }
            }
        }

        private void AddUserToGroup(UserGroup userGroup, string userName,
            IGroupLoginService groupLoginService, IUserLoginService userLoginService)
        {
            Learning.Domain.Entities.Login.User user = userLoginService.GetUserByName(userName);
            // A user that does not exist is skipped silently; only errors from the add itself are
            // logged.
            if (user != null)
            {
                try
                {
                    groupLoginService.AddUserToGroup(user, userGroup);
                }
                catch (Exception e)
                {
                    _log.Error(e);
                }
            }
        }

        /// <summary>
        /// Loads all clients and returns them when there is at most one client or forAllClients is
        /// true. For example, 3 clients with forAllClients false returns an empty list, while 1
        /// client returns that client either way.
        /// </summary>
        private static List<Client> SelectClients(bool forAllClients)
        {
            var clientService = Kernel.Instance.Get<IClientService>();
            List<Client> clients = clientService.GetClients();
            if (clients.Count > 1 && !forAllClients)
            {
                return new List<Client>();
            }

            return clients;
        }

        /// <summary>
        /// Looks up the group by name, ignoring case, among all groups and inserts it if it is
        /// missing. A non-blank description is applied to a new group, or to an existing group only
        /// when its own description is blank.
        /// </summary>
        private static UserGroup GetOrCreateUserGroup(IGroupLoginService groupLoginService, string groupName,
            string description = null)
        {
            var allGroups = groupLoginService.GetAllGroups();
            var userGroup = allGroups.FirstOrDefault(x => string.Equals(x.Name, groupName, StringComparison.InvariantCultureIgnoreCase));
            if (userGroup == null)
            {
                userGroup = new UserGroup { Name = groupName };
                _log.InfoFormatOrConsole("CreateDefaultUserGroup: " + groupName);
                if (!string.IsNullOrWhiteSpace(description))
                {
                    userGroup.Description = description;
                }

                // The group is inserted here, so the object returned to callers is the one handed
                // to Insert and later passed to Update and the grant calls.
                groupLoginService.Insert(userGroup);
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(description) &&
                    string.IsNullOrWhiteSpace(userGroup.Description))
                {
                    userGroup.Description = description;
                    groupLoginService.Update(userGroup);
                }
            }

            return userGroup;
        }

        /// <summary>
        /// Removes the obsolete group by name; with forceDelete false, the group is kept while any
        /// user is still assigned to it.
        /// </summary>
        public static void DeleteOldUserGroups(bool forceDelete)
        {
            DeleteUserGroup(forceDelete, "Buchhaltung");
        }

        private static void DeleteUserGroup(bool forceDelete, string groupName)
        {
            try
            {
                var groupLoginService = Kernel.Instance.Get<IGroupLoginService>();
                List<UserGroup> allGroups = groupLoginService.GetAllGroups();
                // Matches by name ignoring case, like GetOrCreateUserGroup; a missing group is not
                // an error.
                UserGroup toDelete = allGroups.FirstOrDefault(x =>
                    string.Equals(x.Name, groupName, StringComparison.InvariantCultureIgnoreCase));
                if (toDelete != null)
                {
                    if (forceDelete)
                    {
                        groupLoginService.Delete(toDelete);
                    }
                    else
                    {
                        // Without force, a group is deleted only when its list of assigned user
                        // ids is empty.
                        if (!toDelete.GetAssignedUserIds().Any())
                        {
                            groupLoginService.Delete(toDelete);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors from lookup or delete are logged and not rethrown.
                _log.Error(e);
            }
        }
    }
}
