/*
 * User is a cloneable entity holding a login name, a Windows account, password strings, active and
 * deleted flags, and three lists of permission values, client permissions and group ids. Role
 * checks such as IsRoot and IsAdminAccount come from the lowercased Name, combined with the Admin
 * permission. The grant and prohibit methods edit the permission lists in place and, unless their
 * flag is true, refuse once the user has an Id above zero. WriteDataTo and Clone copy the state
 * into another User with newly built lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Login
{
    [Serializable]
    public class User : EntityBase, ICloneable
    {
        private string name;
        private string _windowsAccount;
        /// <summary>
        /// Starts empty rather than null, but the setter or WriteDataTo can make it null, which
        /// HasAdminPermissions checks for.
        /// </summary>
        private List<Permissions> _permissions = new List<Permissions>();
        private List<ClientPermission> clientPermissions = new List<ClientPermission>();
        private List<int> groups = new List<int>();
        private string clearPassword;
        private string password;
        private string _passwordInDatabase;
        private bool isActive;
        private bool isDeleted;

        #region public properties

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string WindowsAccount
        {
            get { return _windowsAccount; }
            set { _windowsAccount = value; }
        }

        public List<Permissions> Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        public List<int> UserGroups
        {
            get { return groups; }
            set { groups = value; }
        }

        /// <summary>
        /// Builds a new list with one ClientId per client permission, in list order; duplicate
        /// client ids are not removed.
        /// </summary>
        public List<int> GetClientsList()
        {
            List<int> clients = new List<int>();
            foreach (ClientPermission permission in clientPermissions)
            {
                clients.Add(permission.ClientId);
            }
            return clients;
        }

        public void UnsaveDeleteGroups()
        {
            groups.Clear();
        }
        public void UnsaveDeleteGroup(int id)
        {
            // UnsaveAddGroup never adds an id twice, but a list assigned through UserGroups may
            // hold repeats, and Remove drops only the first one.
            if (groups.Contains(id)) groups.Remove(id);
        }
        public void UnsaveDeletePermissions()
        {
            _permissions.Clear();
        }
        public void UnsaveAddGroup(int groupId)
        {
            if (!groups.Contains(groupId))
                groups.Add(groupId);
        }

        public string ClearPassword
        {
            get { return clearPassword; }
            set { clearPassword = value; }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
            }
        }

        public string PasswordInDatabase
        {
            get { return _passwordInDatabase; }
            set { _passwordInDatabase = value; }
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                isActive = value;
            }
        }

        public bool IsDeleted
        {
            get { return isDeleted; }
            set { isDeleted = value; }
        }

        public bool IsValreza
        {
            get
            {
                // Name must be set, because a null Name throws here and in IsRoot and
                // IsAdminAccount, which all lowercase it; the match ignores case, so "Valreza"
                // counts too.
                string name = Name.ToLower();
                bool isValreza = name == "valreza";
                return isValreza;
            }
        }

        public bool IsRoot
        {
            get
            {
                string name = Name.ToLower();
                // Example: the Name "SuperAdmin" lowercases to "superadmin" and counts as root
                // without any permission entry.
                bool isRoot = name == "root" || name == "superadmin";
                // An account named "valreza" is always root, whatever its permissions.
                return IsValreza || isRoot;
            }
        }

        public bool IsAdminAccount
        {
            get
            {
                string name = Name.ToLower();
                bool isAdmin = name == "admin";
                // The name "admin" alone is not enough, because the list must also contain Admin,
                // while any root account passes whatever its list holds.
                return IsRoot || (isAdmin && HasAdminPermissions);
            }
        }

        public bool HasAdminPermissions
        {
            get
            {
                return Permissions != null && this.Permissions.Any(x => x == Entities.Login.Permissions.Admin);
            }
        }
        #endregion

        #region public methods

        public override string ToString()
        {
            return Name;
        }

        public void ProhibitUserPermission(Permissions permission)
        {
            // This overload only edits users whose Id is not yet positive; the overloads with a
            // flag can skip the check.
            if (Id > 0)
                throw new InvalidOperationException("Der User ist bereits in der Datenbank. Nur der LoginMainManager hat Schreibrechte auf seine Permisssions");
            if (_permissions.Contains(permission))
                _permissions.Remove(permission);
        }
        /// <summary>
        /// With the flag true the Id check is skipped and the permission is removed directly; with
        /// false this behaves like the single-argument overload.
        /// </summary>
        public void ProhibitUserPermission(Permissions permission, bool umgeheDatabaseSecurity)
        {
            if (!umgeheDatabaseSecurity)
                ProhibitUserPermission(permission);
            else
            {
                if (_permissions.Contains(permission))
                    _permissions.Remove(permission);
            }
        }
        public void ProhibitClientUserPermission(ClientPermission permission)
        {
            if (Id > 0)
                throw new InvalidOperationException("Der User ist bereits in der Datenbank. Nur der LoginMainManager hat Schreibrechte auf seine Permisssions");
            if (clientPermissions.Contains(permission))
                clientPermissions.Remove(permission);
        }
        /// <summary>
        /// Shares its name with the Permissions overload but takes a ClientPermission; with the
        /// flag false it defers to ProhibitClientUserPermission and its Id check.
        /// </summary>
        public void ProhibitUserPermission(ClientPermission permission, bool umgeheDatabaseSecurity)
        {
            if (!umgeheDatabaseSecurity)
                ProhibitClientUserPermission(permission);
            else
            {
                if (clientPermissions.Contains(permission))
                    clientPermissions.Remove(permission);
            }
        }
        /// <summary>
        /// The flag defaults to true, so a call without it never throws, and passing false blocks
        /// users with a positive Id; adding a value already present does nothing, which keeps the
        /// list free of duplicates.
        /// </summary>
        public void GrantUserPermission(Permissions permission, bool umgeheDatabaseSecurity = true)
        {
            if (!umgeheDatabaseSecurity && Id > 0)
            {
                throw new InvalidOperationException("Der User ist bereits in der Datenbank. Nur der LoginMainManager hat Schreibrechte auf seine Permisssions");
            }
            if (!_permissions.Contains(permission))
                _permissions.Add(permission);
        }

        public void GrantUserPermission(ClientPermission permission, bool umgeheDatabaseSecurity = true)
        {
            if (!umgeheDatabaseSecurity && Id > 0)
            {
                throw new InvalidOperationException("Der User ist bereits in der Datenbank. Nur der LoginMainManager hat Schreibrechte auf seine Permisssions");
            }
            if (!clientPermissions.Contains(permission))
                clientPermissions.Add(permission);
        }

        public List<Permissions> GetPermissionsList()
        {
            // Returns a copy, so changes to the result leave the user unchanged.
            return _permissions.ToList();
        }

        public List<ClientPermission> GetClientPermissionsList()
        {
            // Unlike the other getters this returns the live list, so edits to it change the user
            // directly.
            return clientPermissions;
        }

        public List<int> GetGroupsList()
        {
            List<int> result = new List<int>();
            foreach (int s in groups) { result.Add(s); }
            return result;
        }

        /// <summary>
        /// Copies Id, name, password, the flags and the Windows account; ClearPassword and
        /// PasswordInDatabase are not copied, so the target keeps whatever values it already had.
        /// </summary>
        public void WriteDataTo(User target)
        {
            // Lists are copied into new lists and each ClientPermission is cloned, so target and
            // source can change independently.
            target.Id = Id;
            if (groups != null)
            {
                target.groups = new List<int>();
                foreach (int s in groups) { target.groups.Add(s); }
            }
            else
                target.groups = null;
            target.name = name;
            target.password = password;
            target.IsActive = IsActive;
            target.IsDeleted = IsDeleted;
            target.WindowsAccount = WindowsAccount;
            if (_permissions != null)
            {
                target._permissions = new List<Permissions>();
                foreach (Permissions s in _permissions) { target._permissions.Add(s); }
            }
            else
                target._permissions = null;

            if (clientPermissions != null)
            {
                target.clientPermissions = new List<ClientPermission>();
                foreach (ClientPermission s in clientPermissions) { target.clientPermissions.Add((ClientPermission)s.Clone()); }
            }
            else
                target.clientPermissions = null;
        }

        public object Clone()
        {
            // The clone is a new User filled through WriteDataTo, so it follows the same copy
            // rules and leaves both password fields unset.
            User result = new User();
            this.WriteDataTo(result);
            return result;
        }
        #endregion
    }
}
