/*
 * Models a user group with global permissions, per-client permissions, member user ids and a
 * translatable display name. AddUserToGroup and DeleteUserFromGroup update this group's id list
 * and call the User's matching Unsave method, while the Unsave methods here change only this side.
 * The Grant and Prohibit methods refuse changes once the group has an Id above zero, unless the
 * bypass flag is passed. HasPermission checks global permissions first, then the client
 * permissions of any client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Translation.Domain;

namespace valreza.Learning.Domain.Entities.Login
{
    [Serializable]
    public class ClientPermission : ICloneable
    {
        /// <summary>
        /// Created by the getter when missing, so reading Permissions never returns null, even
        /// after it was set to null.
        /// </summary>
        private List<Permissions> _permissions;

        public List<Permissions> Permissions
        {
            get
            {
                return _permissions ?? (_permissions = new List<Permissions>());
            }
            set
            {
                _permissions = value;
            }
        }

        private int _clientId;

        public int ClientId
        {
            get
            {
                return _clientId;
            }
            set
            {
                _clientId = value;
            }
        }

        /// <summary>
        /// The clone gets a fresh list holding the same elements, so adding or removing permissions
        /// on either side does not affect the other.
        /// </summary>
        public object Clone()
        {
            var clone = new ClientPermission();
            clone.Permissions = new List<Permissions>();
            WriteDataTo(clone);
            return clone;
        }

        /// <summary>
        /// Appends to the target's current list instead of replacing it, so permissions already in
        /// the target stay and repeats are possible; ClientId is overwritten.
        /// </summary>
        public void WriteDataTo(ClientPermission target)
        {
            target.ClientId = _clientId;
            foreach (var permission in Permissions)
            {
                target.Permissions.Add(permission);
            }
        }        
    }

    [Serializable]
    public class UserGroup : EntityBase, ICloneable
    {
        /// <summary>
        /// Contains and Remove compare entries by reference, since ClientPermission does not
        /// override Equals; two distinct objects with the same ClientId and permissions count as
        /// different entries.
        /// </summary>
        private List<ClientPermission> _clientPermissions = new List<ClientPermission>();

        private List<Permissions> permissions = new List<Permissions>();

        /// <summary>
        /// Holds member ids only; entries arriving through UnsaveAddRegisteredUser or
        /// AddUserToGroup never repeat an id.
        /// </summary>
        private List<int> registeredUsers = new List<int>();
        
        private string name;

        /// <summary>
        /// Das ist der "Key" der Gruppe, z.B. Administratoren ... was auch im CaptureThis so steht.
        /// Das ist keine duch den Key (ist in der Datenbank wohl auch ein key ....), sondern der Name, wiedererkennt wird!
        /// So kann der Key=Administratoren, aber der Name=irgendetwas bisher sein, aber als Administrative Gruppe zählen ==> gefährlich!
        /// 
        /// Name must be unique because the LoginManager.DeleteGroup will fail
        /// if at least one user exists with this group name. This unique group name is used as
        /// Key in the database!
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public List<ClientPermission> ClientPermissions
        {
            get
            {
                return _clientPermissions;
            }
            set
            {
                _clientPermissions = value;
            }
        }

        #region Methods

        /// <summary>
        /// Changes only this group and leaves the User's own group list as it is, so the caller
        /// must keep both sides consistent.
        /// </summary>
        public void UnsaveDeleteRegisteredUser(int id)
        {
            if (this.registeredUsers.Contains(id))
                this.registeredUsers.Remove(id);
        }

        public void UnsaveDeleteRegisteredUsers()
        {
            this.registeredUsers.Clear();
        }

        public void UnsaveDeletePermissions()
        {
            this.permissions.Clear();
        }

        public void UnsaveDeleteClientPermissions()
        {
            _clientPermissions.Clear();
        }

        /// <summary>
        /// Skips an id already present, keeping the member list free of repeats.
        /// </summary>
        public void UnsaveAddRegisteredUser(int user)
        {
            if (!this.registeredUsers.Contains(user))
                this.registeredUsers.Add(user);
        }

        public string DisplayNameTranslationCSV
        {
            get
            {
                // Serialises the container, created from Name on demand, to CSV. The setter
                // replaces the container with one parsed from CSV, which is how Clone carries the
                // display names over.
                return new DisplayNameTranslationContainerCSVConverter().ToCSV(DisplayNameTranslationContainer);
            }

            set
            {
                DisplayNameTranslationContainer = new DisplayNameTranslationContainerCSVConverter().FromCSV(value);
            }
        }

        private DisplayNameTranslationContainer _displayNameTranslationContainer;

        public DisplayNameTranslationContainer DisplayNameTranslationContainer
        {
            get
            {
                // Built from Name on first read and then kept, so renaming the group later does
                // not change an existing container.
                if (_displayNameTranslationContainer == null)
                {
                    _displayNameTranslationContainer = new DisplayNameTranslationContainer().Init(Name, false);
                }
                return _displayNameTranslationContainer;
            }

            set
            {
                _displayNameTranslationContainer = value;
            }
        }

        public string DisplayName
        {                       
            get
            {
                var displayName = DisplayNameTranslationContainer.TextForCurrentCulture;
                // Falls back to Name when the translation for the current culture is missing or
                // blank.
                if (string.IsNullOrWhiteSpace(displayName))
                    displayName = Name;
                return displayName;
            }
        }

        public string Description { get; set; }

        public override string ToString()
        {
            // DisplayName already falls back to Name, so the else branch runs only when both are
            // blank and returns Name unchanged (possibly null or whitespace).
            if (!string.IsNullOrWhiteSpace(DisplayName))
            {
                return DisplayName;
            }
            else
                return Name;
        }

        #region User verwaltung

        /// <summary>
        /// Checks if this user is in the group
        /// </summary>
        /// <param name="userid">user id</param>
        /// <returns>true if the user is in the group</returns>
        public bool HasUser(int userid)
        {
            return this.registeredUsers.Contains(userid);
        }

        /// <summary>
        /// Löscht die Userzuordnung
        /// </summary>
        /// <param name="user">der User</param>
        /// <returns>true, wenn erfolgreich</returns>
        public bool DeleteUserFromGroup(User user)
        {
            if (user == null)
                throw new ArgumentNullException("user");

            // An Id of zero or below means the user was never stored; membership is kept by id, so
            // such a user is refused.
            if (user.Id <= 0)
                throw new ArgumentException("User hat noch keine Id und kann deshalb nicht entfernt werden.");

            if (this.registeredUsers.Contains(user.Id))
            {
                this.registeredUsers.Remove(user.Id);
                // Keeps the user's side in step. When the user was not a member, it returns false
                // and changes neither side.
                user.UnsaveDeleteGroup(this.Id);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Fügt eine Zuordnung hinzu
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public bool AddUserToGroup(User user)
        {
            // Same id rule as removal; the user's group list is updated only when the id was newly
            // added here.
            if (user.Id <= 0)
                throw new ArgumentException("User hat noch keine Id und kann deshalb nicht hinzugefügt werden.");

            if (!this.registeredUsers.Contains(user.Id))
            {
                this.registeredUsers.Add(user.Id);
                user.UnsaveAddGroup(this.Id);
                return true;
            }
            else
                return false;
        }



        public void ProhibitGroupPermission(Permissions permission, bool umgeheDatabaseSecurity = false)
        {
            // An Id above zero marks a stored group, whose permissions may change here only with
            // umgeheDatabaseSecurity set to true. Removing a permission that is absent changes
            // nothing.
            if (!umgeheDatabaseSecurity && this.Id > 0)
                throw new InvalidOperationException("Die Gruppe ist bereits in der Datenbank. Nur der LoginMainManager hat Schreibrechte auf ihre Permissions");

            if (this.permissions.Contains(permission))
                this.permissions.Remove(permission);
        }

        public void GrantGroupPermission(Permissions permission, bool umgeheDatabaseSecurity = false)
        {
            if (!umgeheDatabaseSecurity && this.Id > 0)
                throw new InvalidOperationException("Die Gruppe ist bereits in der Datenbank. Nur der LoginMainManager hat Schreibrechte auf ihre Permissions");

            if (!this.permissions.Contains(permission))
                this.permissions.Add(permission);
        }

        public void RemoveClientPermissions(int clientId)
        {
            // Iterates over a copy, because removing from _clientPermissions while enumerating it
            // directly would throw InvalidOperationException. Every entry for that client is
            // removed, not just the first.
            var clientPermissions = _clientPermissions.ToList();

            foreach (var permission in clientPermissions)
            {
                if (permission.ClientId == clientId)
                {
                    _clientPermissions.Remove(permission);
                }
            }
        }

        public void ProhibitGroupClientPermission(ClientPermission permission, bool umgeheDatabaseSecurity = false)
        {
            if (!umgeheDatabaseSecurity && this.Id > 0)
                throw new InvalidOperationException("Die Gruppe ist bereits in der Datenbank. Nur der LoginMainManager hat Schreibrechte auf ihre Permissions");

            if (_clientPermissions.Contains(permission))
                _clientPermissions.Remove(permission);
        }

        public void GrantGroupClientPermission(ClientPermission permission, bool umgeheDatabaseSecurity = false)
        {
            if (!umgeheDatabaseSecurity && this.Id > 0)
                throw new InvalidOperationException("Die Gruppe ist bereits in der Datenbank. Nur der LoginMainManager hat Schreibrechte auf ihre Permissions");

            // Contains uses reference equality, so a second ClientPermission object for a client
            // already listed is still added.
            if (!_clientPermissions.Contains(permission))
                _clientPermissions.Add(permission);
        }

        public List<int> GetClientsList()
        {
            // One id per entry in list order; a client with several entries appears several times.
            var result = new List<int> {};
            foreach (var permission in _clientPermissions)
            {
                result.Add(permission.ClientId);
            }
            return result;
        }

        /// <summary>
        /// A Root entry among the group's global permissions grants any requested permission.
        /// Otherwise the check falls through to the client permissions with Client.NonClientId,
        /// which matches entries of every client, so holding the permission for any one client is
        /// enough.
        /// </summary>
        public bool HasPermission(Permissions permission)
        {
            // Root has all permissions ;)
            foreach (var perm in this.permissions)
            {
                if (perm == Permissions.Root)
                    return true;

                if (perm == permission)
                    return true;
            }

            return HasClientPermission(permission);
        }

        public bool HasClientPermission(Permissions permission)
        {            
            return HasClientPermission(Client.NonClientId, permission);
        }

        public bool HasClientPermission(int clientId, Permissions permission)
        {
            foreach (var perm in _clientPermissions)
            {
                // Client.NonClientId matches every entry whatever its ClientId. With clientId 5,
                // only entries for client 5 count, and Root in such an entry grants every
                // permission for that client.
                if (perm.Permissions != null && (perm.ClientId == clientId || clientId == Client.NonClientId))
                {
                    if (perm.Permissions.Contains(Permissions.Root) || perm.Permissions.Contains(permission))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gibt die Rechte dieser Gruppe in einer Liste als Skalar aus
        /// </summary>
        /// <returns>Die Permissions aufgelistet</returns>
        public List<Permissions> GetPermissionsList()
        {
            // Returns a new list, so callers may change it without affecting the group.
            var result = new List<Permissions>();
            foreach (var perm in this.permissions)
            {
                result.Add(perm);
            }
            return result;
        }

        public List<ClientPermission> GetClientPermissionsList()
        {
            // Returns the group's own list, not a copy. Changes made through it alter the group
            // directly and skip the Id check in the Grant and Prohibit methods.
            return _clientPermissions;
        }

        public List<int> GetAssignedUserIds()
        {
            // ToList returns a copy of the member ids.
            return this.registeredUsers.ToList();
        }

        #endregion

        /// <summary>
        /// The lists are copied, and each ClientPermission is cloned. The
        /// target's DisplayNameTranslationContainer is left as it was.
        /// </summary>
        public void WriteDataTo(UserGroup target)
        {
            // Copying Id means a target given a stored group's data (Id above zero) then refuses
            // Grant and Prohibit calls without the bypass flag. Private fields are written
            // directly, so no Id checks run here.
            target.Id = this.Id;
            target.name = this.name;
            target.Description = this.Description;

            // A null source list yields a null target list rather than an empty one.
            if (this.permissions != null)
            {
                target.permissions = new List<Permissions>();
                foreach (var permission in this.permissions)
                {
                    target.permissions.Add(permission);
                }
            }
            else
                target.permissions = null;

            if (this._clientPermissions != null)
            {
                target.ClientPermissions = new List<ClientPermission>();
                foreach (var permission in this._clientPermissions)
                {
                    target.ClientPermissions.Add((ClientPermission)permission.Clone());
                }
            }
            else
                target.ClientPermissions = null;

            if (this.registeredUsers != null)
            {
                target.registeredUsers = new List<int>();
                foreach (var user in this.registeredUsers)
                {
                    target.registeredUsers.Add(user);
                }
            }
            else
                target.registeredUsers = null;
        }

        /// <summary>
        /// Erstellt einen sauberen Clone von sich selbst
        /// </summary>
        /// <returns>der Klon</returns>
        public object Clone()
        {
            var clone = new UserGroup();
            this.WriteDataTo(clone);
            // Carries over the display-name translations, which WriteDataTo leaves out.
            clone.DisplayNameTranslationCSV = this.DisplayNameTranslationCSV;
            return clone;
        }
        #endregion
    }
}
