namespace valreza.LearningTool.UI.Admin.Controls
{
    using valreza.AF.Common.IoC_Kernel;
    using valreza.Learning.Core.IServices.Login;
    using valreza.Learning.Domain;
    using valreza.Learning.Domain.Entities.Login;
    using System.Collections.Generic;
    using System.Linq;
    using Ninject;

    /// <summary>
    /// Die in der Benutzerverwaltung bearbeiteten Berechtigungen eines Benutzers oder einer Gruppe
    /// (allgemein und je Mandant), bis sie gespeichert und mit den gespeicherten verglichen werden.
    /// </summary>
    public class PermissionSettings
    {
        public PermissionSettings(IEntityBase permissionTarget, List<Permissions> grantedPermissions, List<ClientPermission> grantedClientPermissions)
        {
            PermissionTarget = permissionTarget;
            // Copies, so later edits do not change the lists of the entity they came from.
            GrantedPermissions = new List<Permissions>(grantedPermissions ?? new List<Permissions>());
            GrantedClientPermissions = (grantedClientPermissions ?? new List<ClientPermission>()).Select(c => (ClientPermission)c.Clone()).ToList();
        }

        public IEntityBase PermissionTarget { get; }

        public List<Permissions> GrantedPermissions { get; }

        public List<ClientPermission> GrantedClientPermissions { get; }

        /// <summary>
        /// Vergleicht die bearbeiteten mit den gespeicherten Berechtigungen: toGrant fehlt den
        /// gespeicherten, toProhibit ist dort zu viel.
        /// </summary>
        public bool PermissionsCorrect(List<Permissions> grantedPermissions, out List<Permissions> toGrant, out List<Permissions> toProhibit)
        {
            var stored = grantedPermissions ?? new List<Permissions>();
            toGrant = GrantedPermissions.Where(p => !stored.Contains(p)).Distinct().ToList();
            toProhibit = stored.Where(p => !GrantedPermissions.Contains(p)).Distinct().ToList();
            return toGrant.Count == 0 && toProhibit.Count == 0;
        }

        /// <summary>
        /// Wie PermissionsCorrect, je Mandant: jede Liste enthält je Mandant einen Eintrag mit den
        /// zu setzenden bzw. zu widerrufenden Berechtigungen.
        /// </summary>
        public bool ClientPermissionsCorrect(List<ClientPermission> grantedPermissions, out List<ClientPermission> toGrantClient, out List<ClientPermission> toProhibitClient)
        {
            var stored = grantedPermissions ?? new List<ClientPermission>();
            toGrantClient = Difference(GrantedClientPermissions, stored);
            toProhibitClient = Difference(stored, GrantedClientPermissions);
            return toGrantClient.Count == 0 && toProhibitClient.Count == 0;
        }

        public void GrantPermission(Permissions permission)
        {
            if (!GrantedPermissions.Contains(permission))
                GrantedPermissions.Add(permission);
        }

        public void ProhibitPermission(Permissions permission)
        {
            GrantedPermissions.RemoveAll(p => p == permission);
        }

        public void GrantClientPermission(Permissions permission, int clientId)
        {
            var clientPermission = GrantedClientPermissions.FirstOrDefault(c => c.ClientId == clientId);
            if (clientPermission == null)
            {
                clientPermission = new ClientPermission { ClientId = clientId };
                GrantedClientPermissions.Add(clientPermission);
            }
            if (!clientPermission.Permissions.Contains(permission))
                clientPermission.Permissions.Add(permission);
        }

        public void ProhibitClientPermission(Permissions permission, int clientId)
        {
            foreach (var clientPermission in GrantedClientPermissions.Where(c => c.ClientId == clientId))
                clientPermission.Permissions.RemoveAll(p => p == permission);
        }

        /// <summary>
        /// Ob der Benutzer die Berechtigung über eine seiner Gruppen hat.
        /// </summary>
        public bool HasPermissionByGroup(Permissions permission, WorkingObject workingObject)
        {
            return GetGroupsOfTarget().Any(group => group.HasPermission(permission));
        }

        /// <summary>
        /// Ob der Benutzer die Berechtigung für den Mandanten über eine seiner Gruppen hat.
        /// </summary>
        public bool HasClientPermissionByGroup(Permissions permission, int clientId, WorkingObject workingObject)
        {
            return GetGroupsOfTarget().Any(group => group.HasClientPermission(clientId, permission));
        }

        private IEnumerable<UserGroup> GetGroupsOfTarget()
        {
            var user = PermissionTarget as User;
            if (user == null)
                return Enumerable.Empty<UserGroup>();
            var groupService = Kernel.Instance.Get<IGroupLoginService>();
            return user.GetGroupsList().Select(groupService.GetGroup).Where(group => group != null).ToList();
        }

        private static List<ClientPermission> Difference(List<ClientPermission> from, List<ClientPermission> without)
        {
            var result = new List<ClientPermission>();
            foreach (var clientId in from.Select(c => c.ClientId).Distinct())
            {
                var other = without.Where(c => c.ClientId == clientId).SelectMany(c => c.Permissions).ToList();
                var missing = from.Where(c => c.ClientId == clientId).SelectMany(c => c.Permissions).Where(p => !other.Contains(p)).Distinct().ToList();
                if (missing.Count > 0)
                    result.Add(new ClientPermission { ClientId = clientId, Permissions = missing });
            }
            return result;
        }
    }
}
