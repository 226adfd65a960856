/*
 * Keeps an in-memory list of permission settings, one entry per target entity, and routes every
 * query or change about a target to that target's PermissionSettings entry. Entries are found by
 * reference equality on the IEntityBase instance, so a target must be the same object that was
 * passed to AddOrUpdate. AddOrUpdate must run first for a target: the check methods and the group
 * lookups return false or null without an entry, while the grant and prohibit methods dereference
 * the missing entry and throw a NullReferenceException.
 */
namespace valreza.LearningTool.UI.Admin.Controls
{
    using valreza.Learning.Domain;
    using valreza.Learning.Domain.Entities.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Login;
    using System.Collections.Generic;

    /// <summary>
    /// Holds permissions for admin UI targets only in memory; nothing here writes them anywhere,
    /// and callers read results through the check and lookup methods.
    /// </summary>
    public class GuiPermissions
    {

        #region Konstruktoren und Member
        /// <summary>
        /// Berechtigungseinstellungen
        /// </summary>
        private List<PermissionSettings> settings = new List<PermissionSettings>();
        #endregion

        #region Methoden
        /// <summary>
        /// Null lists are replaced by empty ones, so a stored entry never holds a null permission
        /// list.
        /// </summary>
        public void AddOrUpdate(IEntityBase permissionTarget, List<Permissions> grantedPermissions, List<ClientPermission> grantedClientPermissions)
        {
            var existiertBereits = GetTargetSettings(permissionTarget);
            if (grantedPermissions == null)
                grantedPermissions = new List<Permissions>();
            if (grantedClientPermissions == null)
                grantedClientPermissions = new List<ClientPermission>();
            if (existiertBereits == null)
                this.settings.Add(new PermissionSettings(permissionTarget, grantedPermissions, grantedClientPermissions));
            else
            {
                // The old entry is removed and a new one is appended, so the target keeps a single
                // entry but moves to the end of the list.
                this.settings.Remove(existiertBereits);
                this.settings.Add(new PermissionSettings(permissionTarget, grantedPermissions, grantedClientPermissions));
            }
        }

        /// <summary>
        /// Removes every entry whose target is the same instance; a target with no entry leaves the
        /// list unchanged.
        /// </summary>
        public void Remove(IEntityBase permissionTarget)
        {
            // Matches are gathered first because removing from the list inside the foreach over it
            // would throw an InvalidOperationException.
            List<PermissionSettings> remove = new List<PermissionSettings>();
            foreach (var s in this.settings)
                if (s.PermissionTarget == permissionTarget)
                    remove.Add(s);
            foreach (var r in remove)
                this.settings.Remove(r);
            remove.Clear();
            remove = null;
        }

        /// <summary>
        /// Prüft, ob die Berechtigung des angegebenen Wertes korrekt ist.
        /// </summary>
        /// <param name="permissionTarget">Entität auf welcher die Berechtigung angefragt wird (z.B. Client)</param>
        /// <param name="grantedPermissions">Bereits gesetzte Berechtigungen</param>
        /// <param name="toGrantClient">Liste zurückgegebener zu setzender Berechtigungen</param>
        /// <param name="toProhibitClient">Liste zurückgegebener zu widerrufender Berechtigungen</param>
        /// <returns>True/False ob Berechtigungen korrekt gesetzt sind</returns>
        public bool ClientPermissionsCorrect(IEntityBase permissionTarget, List<ClientPermission> grantedPermissions, out List<ClientPermission> toGrantClient, out List<ClientPermission> toProhibitClient)
        {
            // Without an entry both out lists are null and the result is false, so a false result
            // alone does not show whether lists were returned.
            var existiertBereits = GetTargetSettings(permissionTarget);
            if (existiertBereits == null)
            {
                toProhibitClient = null;
                toGrantClient = null;
                return false;
            }
            return existiertBereits.ClientPermissionsCorrect(grantedPermissions, out toGrantClient, out toProhibitClient);
        }
        /// <summary>
        /// Prüft, ob die Berechtigung des angegebenen Wertes korrekt ist.
        /// </summary>
        /// <param name="permissionTarget">Entität auf welcher die Berechtigung angefragt wird (z.B. Client)</param>
        /// <param name="grantedPermissions">Bereits gesetzte Berechtigungen</param>
        /// <param name="toGrant">Liste zurückgegebener zu setzender Berechtigungen</param>
        /// <param name="toProhibit">Liste zurückgegebener zu widerrufender Berechtigungen</param>
        /// <returns>True/False ob Berechtigungen korrekt gesetzt sind</returns>
        public bool PermissionsCorrect(IEntityBase permissionTarget, List<Permissions> grantedPermissions, out List<Permissions> toGrant, out List<Permissions> toProhibit)
        {
            // Same pattern as the client check: with no entry, toGrant and toProhibit are null and
            // the result is false.
            var existiertBereits = GetTargetSettings(permissionTarget);
            if (existiertBereits == null)
            {
                toProhibit = null;
                toGrant = null;
                return false;
            }
            return existiertBereits.PermissionsCorrect(grantedPermissions, out toGrant, out toProhibit);
        }

        /// <summary>
        /// Gewährt die angegebene Berechtigung.
        /// </summary>
        /// <param name="permissionTarget">Entität bei der gesetze Permission geändert werden soll</param>
        /// <param name="permission">Gewährte Berechtigung</param>
        public void GrantPermission(IEntityBase permissionTarget, Permissions permission)
        {
            // The target must already have an entry from AddOrUpdate; otherwise this throws a
            // NullReferenceException.
            var existiertBereits = GetTargetSettings(permissionTarget);
            existiertBereits.GrantPermission(permission);
        }

        public void GrantClientPermission(IEntityBase permissionTarget, Permissions permission, int clientId)
        {
            // The permission is applied for the given clientId inside the target's entry and needs
            // that entry to exist.
            var existiertBereits = GetTargetSettings(permissionTarget);
            existiertBereits.GrantClientPermission(permission, clientId);

        }
        /// <summary>
        /// Widerruft die angegebene Berechtigung.
        /// </summary>
        /// <param name="permissionTarget">Entität bei der gesetze Permission geändert werden soll</param>
        /// <param name="permission">Widerrufene Berechtigung</param>
        public void ProhibitPermission(IEntityBase permissionTarget, Permissions permission)
        {
            var existiertBereits = GetTargetSettings(permissionTarget);
            existiertBereits.ProhibitPermission(permission);

        }

        public void ProhibitClientPermission(IEntityBase permissionTarget, Permissions permission, int clientId)
        {
            var existiertBereits = GetTargetSettings(permissionTarget);
            existiertBereits.ProhibitClientPermission(permission, clientId);

        }

        #endregion

        #region Methoden
        /// <summary>
        /// Gibt die zu einem Element gehörenden Einstellungen zurück
        /// </summary>
        /// <param name="target">Element</param>
        /// <returns>Berechtigungseinstellungen</returns>
        public PermissionSettings GetTargetSettings(IEntityBase target)
        {
            // The loop has no early exit and keeps the last match; AddOrUpdate allows only one
            // match per target, so the first and the last are the same.
            var perm = default(PermissionSettings);
            foreach (var s in this.settings)
                if (s.PermissionTarget == target)
                    perm = s;
            return perm;
        }

        internal List<Permissions> GetPermissions(IEntityBase target)
        {
            var perm = GetTargetSettings(target);
            // Returns null when the target has no entry, so callers can tell "unknown target"
            // apart from an empty list.
            return perm != null ? perm.GrantedPermissions : null;
        }

        internal ClientPermission GetPermissions(IEntityBase target, Client targetClient)
        {
            var perm = GetTargetSettings(target);
            if (perm == null)
                return null;
            else
            {
                ClientPermission cPermissions = new ClientPermission();
                // The client must be an EntityBase to read its Id; any other IEntityBase
                // implementation throws an InvalidCastException.
                cPermissions.ClientId = ((Learning.Domain.Entities.EntityBase)targetClient).Id;
                cPermissions.Permissions = new List<Permissions>();
                // Example: a client with Id 7 and stored entries for clients 3 and 7 return client
                // 7's permission list; with no entry for 7 the result keeps ClientId 7 and an
                // empty list.
                foreach (var client in perm.GrantedClientPermissions)
                {
                    if (client.ClientId == cPermissions.ClientId)
                        cPermissions.Permissions = client.Permissions;
                }
                return cPermissions;
            }
        }

        public bool HasClientPermissionByGroup(IEntityBase target, Permissions permission, int clientId, WorkingObject workingObject)
        {
            var perm = GetTargetSettings(target);
            // A target without an entry yields false instead of throwing, unlike the grant and
            // prohibit methods.
            return (perm != null) ? perm.HasClientPermissionByGroup(permission, clientId, workingObject): false;


        }

        public bool HasPermissionByGroup(IEntityBase target, Permissions permission, WorkingObject workingObject)
        {
            var perm = GetTargetSettings(target);
            // Delegates the group check to the target's entry; a target without an entry is
            // treated as lacking the permission.
            return (perm != null) ? perm.HasPermissionByGroup(permission, workingObject) : false;
        }


        #endregion
    }
}
