/*
 * Edits users and user groups in two panels of one control. Each list holds clones of the entities
 * the login services return, and edits go only to those clones and to a GuiPermissions tracker
 * until a Save pushes them through the services. Checkbox, text and combo handlers write into the
 * selected clone or the tracker, then recompute the Save, Cancel and Copy buttons by comparing
 * against the stored entity. Membership and client-permission choices made in dialogs wait in the
 * Klon dictionaries, keyed by entity id, until save or cancel clears them. An event controller
 * brackets programmatic updates so that handlers which check it skip their work while fields are
 * being refilled.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Presentation;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Workflow;
using valreza.Learning.Core.IServices.Login;
using valreza.Learning.Data.Cache.Cache;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;
using valreza.LearningTool.SubForms;
using valreza.LearningTool.UI.Admin.Controls;
using valreza.Translation;
using Ninject;

#endregion

namespace valreza.LearningTool.UI.UserAdministration
{
    public partial class UserAdministrationControl : ControlBase
    {
        #region objects

        /// <summary>
        /// Created in the constructor and bound to this control. DisableEvents and EnableEvents
        /// bracket every programmatic refill of the fields. Most change handlers below return at
        /// once while AreEventsEnabled is false, so loading values into the checkboxes and text
        /// boxes does not write back into the selected entity.
        /// </summary>
        private readonly IEventController _eventController;

        /// <summary>
        /// Pending client permissions for groups, keyed by group id, that have not been saved yet.
        /// An entry exists only while something differs from the stored state. Helper code removes
        /// a key once its list becomes empty, and SaveGroup or CancelGroup drops the key for the
        /// selected group.
        /// </summary>
        private readonly Dictionary<int, List<ClientPermission>> _groupClientsKlon =
            new Dictionary<int, List<ClientPermission>>();

        /// <summary>
        /// The same pending store for users, keyed by user id. clientForm_ClientListCreated and
        /// UpdateUserKlonPermissions add entries to it, and SaveUser and CancelUser drop them.
        /// DataChangedUser treats any key for the selected user as an unsaved change, whatever the
        /// list holds.
        /// </summary>
        private readonly Dictionary<int, List<ClientPermission>> _userClientsKlon =
            new Dictionary<int, List<ClientPermission>>();

        /// <summary>
        /// Pending membership per group: group id maps to the full user id list chosen in the group
        /// membership dialog, not to a delta. SaveGroup compares it with the stored members to work
        /// out what to add and what to remove. DataChangedGroup drops the entry once it matches the
        /// stored members again.
        /// </summary>
        private readonly Dictionary<int, List<int>> _userListenKlon = new Dictionary<int, List<int>>();

        private List<ClientPermission> _userClientsPermissions = new List<ClientPermission>();

        /// <summary>
        /// Follows lstGroups.SelectedItem through lstGroups_SelectedIndexChanged. It is null when
        /// nothing is selected, and every group handler checks for that before writing into it.
        /// </summary>
        private UserGroup _selectedUserGroup;

        /// <summary>
        /// Follows the selected entry in lstClientsOfGroup. SetGroupValues reads it to fill the
        /// per-client checkboxes, and it enables them only when this is set.
        /// </summary>
        private Client selectedGroupClient;

        /// <summary>
        /// Follows lstUser.SelectedItem. This is the clone that the name, password and permission
        /// handlers edit in place before SaveUser writes it to the service.
        /// </summary>
        private User _selectedUser;

        /// <summary>
        /// Follows the selected entry in lstClientsOfUser. The user-side client checkboxes are
        /// filled from it and are disabled while it is null.
        /// </summary>
        private Client selectedUserClient;

        /// <summary>
        /// Tells clientForm_ClientListCreated whether the shared client dialog was opened for the
        /// selected user ("user") or the selected group ("group"). It is set just before ShowDialog
        /// and reset to an empty string when the handler finishes or bails out, so a stray event
        /// afterwards matches neither branch.
        /// </summary>
        private string addClientsTo = "";

        /// <summary>
        /// Tracks the edited permissions and client permissions of every listed user and group.
        /// LoadData, create and copy seed it with AddOrUpdate. The checkbox handlers change it
        /// through SetTargetPermission, and the save and cancel paths diff it against stored data.
        /// </summary>
        private GuiPermissions _permissionSettings = new GuiPermissions();

        /// <summary>
        /// Output fields of the last PermissionsCorrect call. toGrant holds permissions granted in
        /// the tracker but missing from the compared list, and toProhibit holds the reverse, which
        /// is why SaveUser and SaveGroup grant and prohibit them in the store. DataChangedUser and
        /// DataChangedGroup overwrite them as a side effect.
        /// </summary>
        private List<Permissions> toGrant;

        /// <summary>
        /// Client-level counterpart of toGrant, filled by ClientPermissionsCorrect and read by the
        /// SetClientPermissions overloads and by the cancel paths.
        /// </summary>
        private List<ClientPermission> toGrantClient;

        private List<Permissions> toProhibit;

        private List<ClientPermission> toProhibitClient;

        /// <summary>
        /// Because this is constant true, the Save button is always enabled. Only Cancel and Copy
        /// follow the changed state that DataChangedUser and DataChangedGroup compute.
        /// </summary>
        private const bool _canAllwaysSave = true;

        #endregion

        #region public stuff

        /// <summary>
        /// Builds the designer layout and the event controller. It then presets both member combos
        /// to the groups view and wires the two content-management toolbars while events are
        /// disabled. The finally block re-enables events even if a translation or setup call
        /// throws.
        /// </summary>
        public UserAdministrationControl()
        {
            InitializeComponent();
            // The controller must exist before the try block, because both the finally block and
            // every handler reach it.
            _eventController = new EventController(this, "");

            try
            {
                _eventController.DisableEvents();
                // Index 0 is the "Gruppen" entry and index 1 is "Mandanten", so both panels start
                // in the membership view. The user combo stays hidden as the designer set it up,
                // so the user panel never switches away from this view through the UI.
                cbGroupMembers.SelectedIndex = 0;
                cbUserMembers.SelectedIndex = 0;

                // The show-password checkbox appears only while a debugger is attached. Checked
                // stays true, which keeps the password masked through chkHidePW_CheckedChanged.
                chkHidePW.Visible = Debugger.IsAttached;
                chkHidePW.Checked = true;

                //contentManagementControl
                contentManagementControlUser.AllButNewEnabled = false;
                // Each toolbar starts with only New enabled. The buttons are turned on later when
                // SetUserValues or SetGroupValues finds a selection.
                contentManagementControlUser.Initialize(TranslationService.Translate(TranslationKeys.Benutzer,
                    "Benutzer"));
                contentManagementControlUser.MenuButtonClicked +=
                    contentManagementControlUser_MenuButtonClicked;

                //contentManagementControlUserGroup
                contentManagementControlUserGroups.AllButNewEnabled = false;
                contentManagementControlUserGroups.Initialize(TranslationService.Translate(
                    TranslationKeys.Gruppe, "Gruppe"));
                contentManagementControlUserGroups.MenuButtonClicked +=
                    contentManagementControlUserGroups_MenuButtonClicked;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        #endregion

        #region event handler

        /// <summary>
        /// Entry point after construction. It loads all users and groups with events suppressed,
        /// then hides the whole group panel when the demo setting on LearningSettings is on. Events
        /// are re-enabled only after LoadData returns, so the first selection it makes reaches only
        /// the handlers that ignore the event state.
        /// </summary>
        public void Initialize(WorkingObject workingObject)
        {
            _eventController.DisableEvents();
            LoadData();
            _eventController.EnableEvents();

            var settings = IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
            if (settings.IsNornetixDemo)
                usergroupcontrolPanel.Visible = false;
        }

        /// <summary>
        /// Rebuilds both lists from the login services. The shared entity cache's group and user
        /// collections are cleared first, and a fresh GuiPermissions replaces the old one, so that
        /// all pending tracker edits are discarded. Each item is cloned, and the clone is listed
        /// and seeded into the tracker with its permission and client-permission lists.
        /// </summary>
        internal void LoadData()
        {
            try
            {
                _eventController.DisableEvents();
                // BeginUpdate and EndUpdate stop the list boxes from repainting for every Add.
                // EndUpdate comes before the first selection is made, so the selection handlers
                // run against fully painted lists.
                lstGroups.BeginUpdate();
                lstUser.BeginUpdate();
                lstGroups.Items.Clear();
                lstUser.Items.Clear();
                _permissionSettings = new GuiPermissions();

                IEntityCache cache = IoC_Kernel.Kernel.Instance.Get<IEntityCache>();
                cache.Groups.Clear();
                cache.Users.Clear();

                // Results are ordered by Name here. Both list boxes are also Sorted, so display
                // order does not depend on the order the services return.
                foreach (var item in IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().GetAllGroups()
                    .OrderBy(x => x.Name))
                {
                    var usr = (UserGroup) item.Clone();
                    lstGroups.Items.Add(usr);

                    _permissionSettings.AddOrUpdate(usr, usr.GetPermissionsList(), usr.GetClientPermissionsList());
                }

                foreach (var item in IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().GetAllUsers()
                    .OrderBy(x => x.Name))
                {
                    var usr = (User) item.Clone();
                    lstUser.Items.Add(usr);

                    _permissionSettings.AddOrUpdate(usr, usr.GetPermissionsList(), usr.GetClientPermissionsList());
                }
                lstGroups.EndUpdate();
                lstUser.EndUpdate();

                // Selecting index 0 raises SelectedIndexChanged, which sets _selectedUserGroup or
                // _selectedUser and fills the detail panels. On an empty list nothing is selected,
                // and the panels keep whatever state they had.
                if (lstGroups.Items.Count > 0) lstGroups.SelectedIndex = 0;
                if (lstUser.Items.Count > 0) lstUser.SelectedIndex = 0;
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Refreshes the displayed text of the selected user, selected group and selected client
        /// entries after a rename or save, so the list boxes show the current Name. Refreshing the
        /// user or group entry can rebuild the client lists through the selection handlers. For
        /// that reason the client selection index is saved first and put back only when it still
        /// fits the new item count.
        /// </summary>
        private void ListBoxUpdateKomplett()
        {
            try
            {
                if (_selectedUser != null)
                {
                    var userClientsIndex = lstClientsOfUser.SelectedIndex;
                    UpdateListBoxItem(lstUser, _selectedUser);
                    // Example: lstClientsOfUser had index 2 selected and still has 3 items after
                    // the refresh, so index 2 is selected again. If it now has 2 items, the old
                    // index is dropped and the selection stays cleared.
                    if (userClientsIndex > -1 && lstClientsOfUser.Items.Count > 0 &&
                        userClientsIndex < lstClientsOfUser.Items.Count)
                        lstClientsOfUser.SelectedIndex = userClientsIndex;
                }

                if (_selectedUserGroup != null)
                {
                    var groupClientsIndex = lstClientsOfGroup.SelectedIndex;
                    UpdateListBoxItem(lstGroups, _selectedUserGroup);
                    if (groupClientsIndex > -1 && lstClientsOfGroup.Items.Count > 0 &&
                        groupClientsIndex < lstClientsOfGroup.Items.Count)
                        lstClientsOfGroup.SelectedIndex = groupClientsIndex;
                }

                if (selectedUserClient != null)
                {
                    UpdateListBoxItem(lstClientsOfUser, selectedUserClient);
                }
                if (selectedGroupClient != null)
                {
                    UpdateListBoxItem(lstClientsOfGroup, selectedGroupClient);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
        }

        /// <summary>
        /// Replaces an item with itself to make the list box show its current text. If target is
        /// not in the list, IndexOf gives -1 and nothing happens. The selection is cleared around
        /// the assignment and the previous index is restored afterwards.
        /// </summary>
        private void UpdateListBoxItem(ListBox lst, object target)
        {
            var itemIndex = lst.Items.IndexOf(target);
            if (itemIndex < 0) return;
            var previous = lst.SelectedIndex;
            lst.BeginUpdate();
            try
            {
                lst.ClearSelected();
                // Assigning Items[i] makes the ListBox re-read the object's display text. Without
                // this, a renamed user keeps its old caption in the list.
                lst.Items[itemIndex] = target;
                lst.SelectedIndex = previous;
            }
            finally
            {
                lst.EndUpdate();
            }
        }

        #endregion event handler

        #region user value handling

        /// <summary>
        /// Runs on every selection change, including programmatic ones, because it does not check
        /// the event controller. It makes the new selection current, fills the user detail panel
        /// and recomputes the toolbar buttons. The client button is enabled only while some user is
        /// selected.
        /// </summary>
        private void lstUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedUser = lstUser.SelectedItem as User;
            btnAddClientToUser.Enabled = lstUser.SelectedIndex != -1;
            SetUserValues();
            SetButtonStatusUserCMC();
        }

        /// <summary>
        /// Group-side counterpart. SetGroupValues also refreshes the membership lists and the
        /// toolbar state through SetButtonStatusGroupCMC.
        /// </summary>
        private void lstGroups_SelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedUserGroup = lstGroups.SelectedItem as UserGroup;
            btnAddUserToGroup.Enabled = lstGroups.SelectedIndex != -1;
            SetGroupValues();
        }

        /// <summary>
        /// The selected client is recorded even while events are disabled, so that
        /// UpdateMembershipLists can restore a selection without losing track of it. Only
        /// user-driven changes go on to refill the client checkboxes and the buttons.
        /// </summary>
        private void lstClientsOfUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnAddClientToUser.Enabled = lstUser.SelectedIndex != -1;
            selectedUserClient = lstClientsOfUser.SelectedItem as Client;

            if (!_eventController.AreEventsEnabled) return;

            SetUserValues();
            SetButtonStatusUserCMC();
        }
        private void lstClientsOfGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnAddUserToGroup.Enabled = lstGroups.SelectedIndex != -1;
            selectedGroupClient = lstClientsOfGroup.SelectedItem as Client;

            if (!_eventController.AreEventsEnabled) return;

            SetGroupValues();
            SetButtonStatusGroupCMC();
        }
        /// <summary>
        /// The button's caption decides the mode: cbGroupMembers_SelectedIndexChanged switches it
        /// between the user-membership text and the client text. Each branch disables this control
        /// while the modal dialog is open, then re-enables it and recomputes the group buttons. Any
        /// other caption, or no selected group, only shows an information box.
        /// </summary>
        private void btnAddUserToGroup_Click(object sender, EventArgs e)
        {
            //Benutzer
            if (btnAddUserToGroup.Text == "Benutzer hinzufügen/entfernen" && lstGroups.SelectedItem != null)
            {
                Enabled = false;
                // The dialog raises UserListCreated with the chosen user ids.
                // grpForm_UserListCreated stores them in _userListenKlon without touching the
                // store. The dialog gets every user currently in lstUser, including unsaved
                // clones.
                using (var grpForm = new frmGroupMembership())
                {
                    grpForm.UserListCreated += grpForm_UserListCreated;
                    var userlist = new List<User>();
                    foreach (User usr in lstUser.Items)
                    {
                        userlist.Add(usr);
                    }
                    grpForm.Initialize(userlist, (UserGroup)lstGroups.SelectedItem);
                    grpForm.ShowDialog();
                }

                Enabled = true;
                SetButtonStatusGroupCMC();
            }
            // Mandanten
            else if (btnAddUserToGroup.Text == "Mandanten hinzufügen/entfernen" && lstGroups.SelectedItem != null)
            {
                Enabled = false;
                using (var clientForm = new frmClientPermissions())
                {
                    clientForm.ClientListCreated += clientForm_ClientListCreated;
                    // The client candidates are those of the profile chosen in WorkingObject, the
                    // same source that UpdateMembershipLists filters.
                    var clientservice = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();
                    var clients = clientservice.GetClientsByProfile(WorkingObject.Instance.ChosenProfileId);
                    clientForm.Initialize(clients, ((UserGroup)lstGroups.SelectedItem));
                    // Set before ShowDialog, because the ClientListCreated event fires while the
                    // dialog is open and its handler reads this field to pick the group branch.
                    addClientsTo = "group";
                    clientForm.ShowDialog();
                }

                Enabled = true;
                SetButtonStatusGroupCMC();
            }
            else
            {
                MessageBoxAdapter.Show("Bitte wählen Sie eine Gruppe aus der Liste aus.", "Keine Gruppe ausgewählt",
                    MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Opens the client dialog for the selected user, with the same profile's clients.
        /// addClientsTo is set to "user" before ShowDialog so that clientForm_ClientListCreated
        /// updates _userClientsKlon. The button is visible only in the client view of the user
        /// panel.
        /// </summary>
        private void btnAddClientToUser_Click(object sender, EventArgs e)
        {
            Enabled = false;
            using (var clientForm = new frmClientPermissions())
            {
                clientForm.ClientListCreated += clientForm_ClientListCreated;
                var clientservice =
                    IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();
                var clients = clientservice.GetClientsByProfile(WorkingObject.Instance.ChosenProfileId);
                clientForm.Initialize(clients, _selectedUser);
                addClientsTo = "user";
                clientForm.ShowDialog();
            }

            Enabled = true;
        }

        /// <summary>
        /// Writes a group's pending membership straight to the store. Stored members missing from
        /// the pending list are removed, and pending ids not yet stored are added. Example: stored
        /// [1, 2] and pending [2, 3] remove user 1 and add user 3. With no pending entry the target
        /// list is empty, so every stored member is removed. The pending entry is dropped at the
        /// end.
        /// </summary>
        private void UpdateMemberListeInGroup(UserGroup toEdit)
        {
            var targetIds = new List<int>();
            if (_userListenKlon.ContainsKey(toEdit.Id))
            {
                foreach (var item in _userListenKlon[toEdit.Id])
                {
                    targetIds.Add(item);
                }
            }
            var alt = toEdit.GetAssignedUserIds();
            var groupService = IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>();
            var userservice = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
                
            foreach (var item in alt)
            {
                if (!targetIds.Contains(item))
                    groupService.DeleteUserFromGroup(userservice.GetUser(item), toEdit);
            }
            foreach (var item in targetIds)
            {
                if (!alt.Contains(item))
                    groupService.AddUserToGroup(userservice.GetUser(item),   toEdit);
            }
            if (_userListenKlon.ContainsKey(toEdit.Id))
                _userListenKlon.Remove(toEdit.Id);
        }


        #endregion

        #region user handling

        /// <summary>
        /// Toggles masking of the password box. With the debugger check in the constructor this is
        /// reachable only while debugging.
        /// </summary>
        private void chkHidePW_CheckedChanged(object sender, EventArgs e)
        {
            txtUserPassword.UseSystemPasswordChar = chkHidePW.Checked;
        }

        /// <summary>
        /// Reports whether the selected user differs from what the service returns. Any pending
        /// client-permission entry counts as a change. Otherwise name, password and the tracker's
        /// permissions are compared with the stored user. A null selection counts as unchanged.
        /// PermissionsCorrect overwrites toGrant and toProhibit here.
        /// </summary>
        private bool DataChangedUser()
        {
            if (_selectedUser == null) return false;
            if (_userClientsKlon.ContainsKey(_selectedUser.Id)) {
                return true;
            }
            var usr = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();

            var data = usr.GetUser(_selectedUser.Id);

            if (data.Name != _selectedUser.Name) return true;
            if (data.Password != _selectedUser.Password) return true;
            if (!_permissionSettings.PermissionsCorrect(_selectedUser, data.GetPermissionsList(), out toGrant,
                out toProhibit))
                return true;

            return false;
        }

        /// <summary>
        /// Save stays enabled through _canAllwaysSave. Cancel is offered only when something
        /// differs, and Copy only when nothing does, so a user is copied only in its saved state.
        /// </summary>
        private void SetButtonStatusUserCMC()
        {
            var isDifferent = DataChangedUser();
            contentManagementControlUser.SaveEnabled = _canAllwaysSave;
            contentManagementControlUser.CancelEnabled = isDifferent;
            contentManagementControlUser.CopyEnabled = !isDifferent;
        }

        #endregion user handling

        #region user group handling

        /*Prüft ob zu einer Gruppe, die zum speichern vorliegt, Benutzer hinzugefügt wurden. Returns true, wenn veränderung vorliegt.*/

        private bool DataChangedGroup()
        {
            // Same idea for the selected group, with the membership check first. A pending user
            // list with the same ids in any order counts as no change, and the stale entry is
            // removed. Example: stored [1, 2] and pending [2, 1] remove the entry and continue,
            // while pending [1, 2, 3] returns true at once.
            if (_selectedUserGroup == null) return false;
            if (_userListenKlon.ContainsKey(_selectedUserGroup.Id))
            {
                var UserIds = _selectedUserGroup.GetAssignedUserIds();
                var addedIds = _userListenKlon[_selectedUserGroup.Id].ToList();
                if (addedIds.Any(item => !UserIds.Contains(item)))
                {
                    return true;
                }
                if (UserIds.Any(item => !addedIds.Contains(item)))
                {
                    return true;
                }
                _userListenKlon.Remove(_selectedUserGroup.Id);
            }
            if (_groupClientsKlon.ContainsKey(_selectedUserGroup.Id))
            {
                return true;
            }
            var idataGroups = IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>();
            var data = idataGroups.GetGroup(_selectedUserGroup.Id);
            if (data.Name != _selectedUserGroup.Name) return true;
            if (!_permissionSettings.PermissionsCorrect(_selectedUserGroup, data.GetPermissionsList(), out toGrant,
                out toProhibit))
                return true;
            return false;
        }

        /// <summary>
        /// Mirrors SetButtonStatusUserCMC for the group toolbar.
        /// </summary>
        private void SetButtonStatusGroupCMC()
        {
            var isDifferent = DataChangedGroup();
            contentManagementControlUserGroups.SaveEnabled = _canAllwaysSave;
            contentManagementControlUserGroups.CancelEnabled = isDifferent;
            contentManagementControlUserGroups.CopyEnabled = !isDifferent;
        }

        /// <summary>
        /// Writes the typed password into the selected clone only. Nothing reaches the service
        /// until SaveUser. The button recheck compares against the stored password, so typing the
        /// old value back disables Cancel again.
        /// </summary>
        private void txtUserPassword_TextChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUser != null) _selectedUser.Password = txtUserPassword.Text;
            SetButtonStatusUserCMC();
        }

        /// <summary>
        /// Same for the user name. Trimming and the duplicate check happen only in SaveUser, so
        /// spaces typed here stay on the clone until then.
        /// </summary>
        private void txtUserName_TextChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUser != null) _selectedUser.Name = txtUserName.Text;
            SetButtonStatusUserCMC();
        }

        /// <summary>
        /// Every user permission checkbox follows this pattern: it changes the tracker entry for
        /// the selected user, not the user object, then rechecks the buttons. DataChangedUser then
        /// sees the difference through PermissionsCorrect.
        /// </summary>
        private void chkAdmin_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUser != null) SetTargetPermission(chkUserIsAdmin.Checked, Permissions.Admin, _selectedUser);
            SetButtonStatusUserCMC();
        }
        
        private void chkCompletion_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUser != null) SetTargetPermission(chkUserCompletion.Checked, Permissions.Completion, _selectedUser);
            SetButtonStatusUserCMC();
        }

        private void chkDeleteRule_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUser != null) SetTargetPermission(chkUserCanDeleteRule.Checked, Permissions.DeleteRule, _selectedUser);
            SetButtonStatusUserCMC();
        }

        private void chkUserCanChangeStateOfDocument_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUser != null) SetTargetPermission(chkUserCanChangeStateOfDocument.Checked, Permissions.CanChangeState, _selectedUser);
            SetButtonStatusUserCMC();
        }

        private void chkUserCanDeleteDocuments_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUser != null) SetTargetPermission(chkUserCanDeleteDocuments.Checked, Permissions.CanDelete, _selectedUser); 
            SetButtonStatusUserCMC();
        }

        private void chkUserCanMoveDocumentsToRec_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUser != null) SetTargetPermission(chkUserCanMoveDocumentsToRec.Checked, Permissions.CanMoveDocToRec, _selectedUser); 
            SetButtonStatusUserCMC();
        }

        private void chkUserCanMoveDocuments_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            // The "move documents" checkbox maps to Permissions.CanChangeStation. The group
            // counterpart uses the same mapping.
            if (_selectedUser != null) SetTargetPermission(chkUserCanMoveDocuments.Checked, Permissions.CanChangeStation, _selectedUser);
            SetButtonStatusUserCMC();
        }

        /// <summary>
        /// Switches the user panel between the group-membership view (index 0) and the client view
        /// (index 1) by swapping labels and toggling which list, button and checkboxes are visible.
        /// Any other index hides both sets, because both flags are false.
        /// </summary>
        private void cbUserMembers_SelectedIndexChanged(object sender, EventArgs e)
        {
            var isGroupSelected = cbUserMembers.SelectedIndex == 0;
            var isClientSelected = cbUserMembers.SelectedIndex == 1;
            if (isGroupSelected)
            {
                userGroupsLabel.Text = "gehört zu folgenden Gruppen:";
                benutzerrechteLabel.Text = "Benutzerrechte";
            }
            else if (isClientSelected)
            {
                userGroupsLabel.Text = "Zugeordnete Mandanten:";
                benutzerrechteLabel.Text = "Mandantenrechte";
            }
                
            lstClientsOfUser.Visible = isClientSelected;
            btnAddClientToUser.Visible = isClientSelected;
            chkUserCanTrainClient.Visible = isClientSelected;
            chkUserCanCompleteClient.Visible = isClientSelected;
            lstGroupsOfUser.Visible = isGroupSelected;
            chkUserIsAdmin.Visible = isGroupSelected;
            chkUserCompletion.Visible = isGroupSelected;
            chkUserCanDeleteRule.Visible = isGroupSelected;
            chkUserCanChangeStateOfDocument.Visible = isGroupSelected;
            chkUserCanDeleteDocuments.Visible = isGroupSelected;
            chkUserCanMoveDocumentsToRec.Visible = isGroupSelected;
            chkUserCanMoveDocuments.Visible = isGroupSelected;
            

        }
        #endregion

        #region user group handling

        /// <summary>
        /// Renames the selected group clone only. SaveGroup trims the name and checks it for
        /// duplicates among the listed groups.
        /// </summary>
        private void txtGroupName_TextChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUserGroup != null) _selectedUserGroup.Name = txtGroupName.Text;
            SetButtonStatusGroupCMC();
        }

        /// <summary>
        /// Group permission checkboxes mirror the user ones and write into the tracker under the
        /// selected group. chkGroupLearn here maps to Permissions.Learn, which the user panel has
        /// no checkbox for.
        /// </summary>
        private void chkGroupAdmin_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUserGroup != null)
                SetTargetPermission(chkGroupAdmin.Checked, Permissions.Admin, _selectedUserGroup);
            SetButtonStatusGroupCMC();
        }

        private void chkGroupCompletion_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUserGroup != null)SetTargetPermission(chkGroupCompletion.Checked, Permissions.Completion, _selectedUserGroup);
            SetButtonStatusGroupCMC();
        }
        
        private void chkGroupLearn_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUserGroup != null) SetTargetPermission(chkGroupLearn.Checked, Permissions.Learn, _selectedUserGroup);
            SetButtonStatusGroupCMC();
        }

        private void chkGroupDeleteRule_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUserGroup != null) SetTargetPermission(chkGroupDeleteRule.Checked, Permissions.DeleteRule, _selectedUserGroup);
            SetButtonStatusGroupCMC();
        }

        private void chkGroupCanChangeStateOfDocument_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUserGroup != null) SetTargetPermission(chkGroupCanChangeStateOfDocument.Checked, Permissions.CanChangeState, _selectedUserGroup);
            SetButtonStatusGroupCMC();
        }

        private void chkGroupCanDeleteDocuments_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUserGroup != null) SetTargetPermission(chkGroupCanDeleteDocuments.Checked, Permissions.CanDelete, _selectedUserGroup);
            SetButtonStatusGroupCMC();
        }

        private void chkGroupCanMoveDocumentsToRec_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUserGroup != null) SetTargetPermission(chkGroupCanMoveDocumentsToRec.Checked, Permissions.CanMoveDocToRec, _selectedUserGroup);
            SetButtonStatusGroupCMC();
        }

        private void chkGroupCanMoveDocuments_CheckedChanged(object sender, EventArgs e)
        {
            if (!_eventController.AreEventsEnabled) return;
            if (_selectedUserGroup != null) SetTargetPermission(chkGroupCanMoveDocuments.Checked, Permissions.CanChangeStation, _selectedUserGroup);
            SetButtonStatusGroupCMC();
        }

        /// <summary>
        /// Switches the group panel between user membership and clients. The button caption set
        /// here is what btnAddUserToGroup_Click compares to pick its mode, so these strings and the
        /// ones in that handler must stay identical.
        /// </summary>
        private void cbGroupMembers_SelectedIndexChanged(object sender, EventArgs e)
        {
            var isGroupSelected = cbGroupMembers.SelectedIndex == 0;
            var isClientSelected = cbGroupMembers.SelectedIndex == 1;
            if (isGroupSelected)
            {
                loggedInUsersLabel.Text = "Angemeldete Benutzer:";
                gruppenrechteLabel.Text = "Gruppenrechte";
                btnAddUserToGroup.Text = "Benutzer hinzufügen/entfernen";
            }
            else if (isClientSelected)
            {
                loggedInUsersLabel.Text = "Zugeordnete Mandanten:";
                gruppenrechteLabel.Text = "Mandantenrechte";
                btnAddUserToGroup.Text = "Mandanten hinzufügen/entfernen";
            }

            lstUsersOfGroup.Visible = isGroupSelected;
            lstClientsOfGroup.Visible = isClientSelected;
            chkGroupCanViewClient.Visible = isClientSelected;
            chkGroupCanTrainClient.Visible = isClientSelected;
            chkGroupCanCompleteClient.Visible = isClientSelected;

            chkGroupAdmin.Visible = isGroupSelected;
            chkGroupLearn.Visible = isGroupSelected;
            chkGroupCompletion.Visible = isGroupSelected;
            chkGroupDeleteRule.Visible = isGroupSelected;
            chkGroupCanChangeStateOfDocument.Visible = isGroupSelected;
            chkGroupCanDeleteDocuments.Visible = isGroupSelected;
            chkGroupCanMoveDocumentsToRec.Visible = isGroupSelected;
            chkGroupCanMoveDocuments.Visible = isGroupSelected;
        }

        #endregion

        #region client user group handling
        /// <summary>
        /// Compares two client permissions as sets: the same ClientId and each permission of one
        /// found in the other, in any order and regardless of repeats. Example: [Learn, Completion]
        /// against [Completion, Learn] gives true, and [Learn] against [Learn, Completion] gives
        /// false. A null on either side gives false.
        /// </summary>
        private bool ClientPermissionEqual(ClientPermission first, ClientPermission second)
        {
            if (first is null || second is null || first.ClientId != second.ClientId) return false;
            foreach (Permissions permissions in first.Permissions)
            {
                if (!second.Permissions.Contains(permissions)) return false;
            }
            foreach (Permissions permissions in second.Permissions)
            {
                if (!first.Permissions.Contains(permissions)) return false;
            }
            return true;
        }
        /// <summary>
        /// Linear search for the entry of one client. A null list or a missing id yields null,
        /// which callers use to tell "no permissions for this client" apart from an entry with an
        /// empty list.
        /// </summary>
        private ClientPermission GetClientPermissionById(List<ClientPermission> permissionList, int clientId)
        {
            if (permissionList == null) return null;
            foreach (ClientPermission permission in permissionList)
            {
                if (permission.ClientId == clientId) return permission;
            }
            return null;
        }
        /// <summary>
        /// Records a single grant or revoke of one client permission for a group in
        /// _groupClientsKlon, measured against the group as loaded from the store. With no pending
        /// entry yet, the stored state decides: if it already matches the request, the new key is
        /// dropped again; otherwise the stored entry is changed and kept as pending. With a pending
        /// entry, that entry is changed and removed once it equals the stored one again. Nothing is
        /// done unless both a group and a client are selected.
        /// </summary>
        private void UpdateGroupKlonPermissions(bool grant, Permissions permission, int groupId, int clientId)
        {
            if (_selectedUserGroup is null || selectedGroupClient is null) return;
            var groupService = IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>();
            // The stored group is loaded before any branch because every path compares against its
            // client permissions.
            var db = groupService.GetGroupFromDB(groupId);
            // eintrag exsitiert nicht
            if (!_groupClientsKlon.ContainsKey(groupId))
            {
                _groupClientsKlon.Add(groupId, new List<ClientPermission>());

                // DB stand
                var dbdatalist = db.GetClientPermissionsList();
                var dbdatapermissions = GetClientPermissionById(dbdatalist, clientId);

                // Example: client 7 has no stored entry and Learn is granted, so a new pending
                // entry {7: [Learn]} is created. The same path also runs for a revoke.
                if (dbdatapermissions is null)
                {
                    dbdatapermissions = new ClientPermission();
                    dbdatapermissions.ClientId = clientId;
                    dbdatapermissions.Permissions = new List<Permissions> { permission };
                    _groupClientsKlon[groupId].Add(dbdatapermissions);
                }
                else
                {
                    // The request matches the stored state, for example granting Learn where the
                    // store already has it. So there is nothing pending, and the key added just
                    // above is removed again.
                    if ((dbdatapermissions.Permissions.Contains(permission) && grant) || (!dbdatapermissions.Permissions.Contains(permission) && !grant))
                        _groupClientsKlon.Remove(groupId);
                    else
                    {
                        // The stored entry object itself is changed and then kept as the pending
                        // entry.
                        if (grant) dbdatapermissions.Permissions.Add(permission);
                        else dbdatapermissions.Permissions.Remove(permission);
                        _groupClientsKlon[groupId].Add(dbdatapermissions);
                    }
                }
            }
            else
            {
                // A pending list for this group exists, but it may not hold this client yet. In
                // that case the stored entry is changed in place, and a new one is added only for
                // a grant on a client with no stored permissions.
                var settings = GetClientPermissionById(_groupClientsKlon[groupId], clientId);
                if (settings is null)
                {
                    // DB stand
                    var dbdatalist = db.GetClientPermissionsList();
                    var dbdatapermissions = GetClientPermissionById(dbdatalist, clientId);

                    // ursprünglich nicht berechtigt, jetzt berechtigt
                    if (dbdatapermissions is null && grant)
                    {
                        dbdatapermissions = new ClientPermission();
                        dbdatapermissions.ClientId = clientId;
                        dbdatapermissions.Permissions = new List<Permissions> { permission };
                        _groupClientsKlon[groupId].Add(dbdatapermissions);
                    }
                    else if (dbdatapermissions is object)
                    {
                        if (dbdatapermissions.Permissions.Contains(permission) && !grant)
                            dbdatapermissions.Permissions.Remove(permission);

                        else if (!dbdatapermissions.Permissions.Contains(permission) && grant)
                            dbdatapermissions.Permissions.Add(permission);
                    }
                }
                else
                {
                    // The pending entry is changed first and then compared with the stored one. If
                    // they are equal again, the entry is removed, so toggling a box on and off
                    // leaves no pending change for that client.
                    if (settings.Permissions.Contains(permission) && !grant)
                        settings.Permissions.Remove(permission);

                    else if (!settings.Permissions.Contains(permission) && grant)
                        settings.Permissions.Add(permission);
                    var dbdatalist = db.GetClientPermissionsList();
                    var dbdatapermissions = GetClientPermissionById(dbdatalist, clientId);
                    if (dbdatapermissions is object && ClientPermissionEqual(dbdatapermissions, settings))
                        _groupClientsKlon[groupId].Remove(settings);
                }
            }
            // The key is removed once its list is empty, because DataChangedGroup counts any key
            // as a change.
            if (_groupClientsKlon.ContainsKey(groupId) && _groupClientsKlon[groupId].Count == 0) _groupClientsKlon.Remove(groupId);
        }
        /// <summary>
        /// User-side twin of UpdateGroupKlonPermissions, working on _userClientsKlon. The stored
        /// user is loaded by _selectedUser.Id and not by the userId argument, so both must refer to
        /// the same user.
        /// </summary>
        private void UpdateUserKlonPermissions(bool grant, Permissions permission, int userId, int clientId)
        {
            if (_selectedUser is null || selectedUserClient is null) return;
            var groupService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
            var db = groupService.GetUserFromDB(_selectedUser.Id);
            if (!_userClientsKlon.ContainsKey(userId))
            {
                _userClientsKlon.Add(userId, new List<ClientPermission>());

                // DB stand
                var dbdatalist = db.GetClientPermissionsList();
                var dbdatapermissions = GetClientPermissionById(dbdatalist, clientId);

                // ursprünglich nicht berechtigt, jetzt berechtigt
                if (dbdatapermissions is null)
                {
                    dbdatapermissions = new ClientPermission();
                    dbdatapermissions.ClientId = clientId;
                    dbdatapermissions.Permissions = new List<Permissions> { permission };
                    _userClientsKlon[userId].Add(dbdatapermissions);
                }
                else
                {
                    // Same early exit as on the group side: the requested state already matches
                    // the store, so the fresh key is removed.
                    if ((dbdatapermissions.Permissions.Contains(permission) && grant) || (!dbdatapermissions.Permissions.Contains(permission) && !grant))
                        _userClientsKlon.Remove(userId);
                    else
                    {
                        if (grant) dbdatapermissions.Permissions.Add(permission);
                        else dbdatapermissions.Permissions.Remove(permission);
                        _userClientsKlon[userId].Add(dbdatapermissions);
                    }
                }
            }
            else
            {
                var settings = GetClientPermissionById(_userClientsKlon[userId], clientId);
                if(settings is null)
                {
                    // DB stand
                    var dbdatalist = db.GetClientPermissionsList();
                    var dbdatapermissions = GetClientPermissionById(dbdatalist, clientId);

                    if (dbdatapermissions is null && grant)
                    {
                        dbdatapermissions = new ClientPermission();
                        dbdatapermissions.ClientId = clientId;
                        dbdatapermissions.Permissions = new List<Permissions> { permission };
                        _userClientsKlon[userId].Add(dbdatapermissions);
                    }
                    else if (dbdatapermissions is object)
                    {
                        if (dbdatapermissions.Permissions.Contains(permission) && !grant)
                            dbdatapermissions.Permissions.Remove(permission);

                        else if (!dbdatapermissions.Permissions.Contains(permission) && grant)
                            dbdatapermissions.Permissions.Add(permission);
                    }
                }
                else
                {
                    if (settings.Permissions.Contains(permission) && !grant)
                        settings.Permissions.Remove(permission);

                    else if (!settings.Permissions.Contains(permission) && grant)
                        settings.Permissions.Add(permission);

                    // existiert der eintrag bereits
                    var dbdatalist = db.GetClientPermissionsList();

                    var dbdatapermissions = GetClientPermissionById(dbdatalist, clientId);

                    // The pending entry is removed when it matches the stored entry again, which
                    // lets the empty-list check below clear the key.
                    if (dbdatapermissions is object && ClientPermissionEqual(dbdatapermissions, settings))
                        _userClientsKlon[userId].Remove(settings);
                }
            }
            if (_userClientsKlon.ContainsKey(userId) && _userClientsKlon[userId].Count == 0) _userClientsKlon.Remove(userId);
        }

        /// <summary>
        /// Receives the user ids picked in the membership dialog and keeps them as the full pending
        /// list for that group, replacing any earlier pending list. A null group or null list is
        /// ignored. The panel is refilled either way, so lstUsersOfGroup shows the pending members.
        /// </summary>
        private void grpForm_UserListCreated(object sender, frmGroupMembership.UserListEventArgs e)
        {
            if (!(e.UserGroup is null) && !(e.Users is null))
            {

                if (_userListenKlon.ContainsKey(e.UserGroup.Id))
                    _userListenKlon[e.UserGroup.Id] = e.Users;
                else
                    _userListenKlon.Add(e.UserGroup.Id, e.Users);
            }
            SetGroupValues();
        }

        /// <summary>
        /// Applies the clients picked in the client dialog to the pending store of the target named
        /// by addClientsTo. Only clients with no stored and no pending entry are added, each with
        /// the dialog's permission list, and each permission is also granted in the tracker.
        /// Example: the user already has client 3, and the dialog returns clients 3 and 5, so only
        /// 5 is added.
        /// </summary>
        private void clientForm_ClientListCreated(object sender, ClientListEventArgs e)
        {
            if(addClientsTo == "user")
            {
                // If the target or the event data is missing, the mode is reset and nothing
                // changes.
                if (_selectedUser is null || e.ClientIds is null || e.Permissions is null)
                {
                    addClientsTo = "";
                    return;
                }
                if (!_userClientsKlon.ContainsKey(_selectedUser.Id))
                    _userClientsKlon.Add(_selectedUser.Id, new List<ClientPermission>());
                foreach (var cid in e.ClientIds)
                {
                    if (!(GetClientPermissionById(_selectedUser.GetClientPermissionsList(), cid) is null) || !(GetClientPermissionById(_userClientsKlon[_selectedUser.Id], cid) is null))
                    {

                    }
                    else
                    {
                        var toAdd = new ClientPermission();
                        toAdd.ClientId = cid;
                        // All entries added in one call reference the same e.Permissions list
                        // object.
                        toAdd.Permissions = e.Permissions;
                        _userClientsKlon[_selectedUser.Id].Add(toAdd);
                        foreach (var item in e.Permissions)
                        {
                            SetTargetClientPermission(true, item, _selectedUser, cid);
                        }
                    }
                }
                // If every chosen client was already present, the empty pending list created above
                // is removed so DataChangedUser does not report a change. Otherwise the membership
                // lists are rebuilt so the new clients appear.
                if (_userClientsKlon[_selectedUser.Id].Count == 0) _userClientsKlon.Remove(_selectedUser.Id);
                else
                {
                    UpdateMembershipLists();
                }
            }
            else if(addClientsTo == "group")
            {
                if (_selectedUserGroup is null || e.ClientIds is null || e.Permissions is null)
                {
                    addClientsTo = "";
                    return;
                }

                if (!_groupClientsKlon.ContainsKey(_selectedUserGroup.Id))
                    _groupClientsKlon.Add(_selectedUserGroup.Id, new List<ClientPermission>());
                foreach (var cid in e.ClientIds)
                {
                    // The group branch runs the same filter against the group's stored client
                    // permissions and its pending list.
                    if (!(GetClientPermissionById(_selectedUserGroup.GetClientPermissionsList(), cid) is null) || !(GetClientPermissionById(_groupClientsKlon[_selectedUserGroup.Id], cid) is null))
                    {

                    }
                    else
                    {
                        var toAdd = new ClientPermission();
                        toAdd.ClientId = cid;
                        toAdd.Permissions = e.Permissions;
                        _groupClientsKlon[_selectedUserGroup.Id].Add(toAdd);
                        foreach (var item in e.Permissions)
                        {
                            SetTargetClientPermission(true, item, _selectedUserGroup, cid);
                             
                        }
                    }
                }
                // An empty pending list is removed for the same reason as on the user side.
                if (_groupClientsKlon[_selectedUserGroup.Id].Count == 0) _groupClientsKlon.Remove(_selectedUserGroup.Id);
                else
                {
                    UpdateMembershipLists();
                }
            }
            // Reset after both branches, so the next dialog must set the mode again.
            addClientsTo = "";
        }
        #endregion


        #region permission set

        /// <summary>
        /// The single route by which the checkboxes change the tracker. target is the selected User
        /// or UserGroup clone, which GuiPermissions uses to find the entry seeded by AddOrUpdate.
        /// </summary>
        private void SetTargetPermission(bool grant, Permissions permission, IEntityBase target)
        {
            if (grant) _permissionSettings.GrantPermission(target, permission);
            else _permissionSettings.ProhibitPermission(target, permission);
        }
        /// <summary>
        /// Client-level variant. It records one permission for one client id against the target in
        /// the tracker.
        /// </summary>
        private void SetTargetClientPermission(bool grant, Permissions permission, IEntityBase target, int clientId)
        {
            if (grant) _permissionSettings.GrantClientPermission(target, permission, clientId);
            else _permissionSettings.ProhibitClientPermission(target, permission, clientId);
              
        }
        /// <summary>
        /// Pushes client-permission differences for a group to the store, one service call per
        /// permission per client. The grant and prohibit arguments decide whether each pass runs.
        /// Callers pass toGrantClient and toProhibitClient, so the loops over those fields walk the
        /// same lists as the arguments.
        /// </summary>
        private void SetClientPermissions(UserGroup cloned, List<ClientPermission> grant,
            List<ClientPermission> prohibit)
        {
            if (grant != null)
            {
                foreach (var item in toGrantClient)
                {
                    foreach (var item2 in item.Permissions)
                    {
                        IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>()
                            .GrantGroupClientPermission(item2, cloned, item.ClientId);
                    }
                }
            }
            if (prohibit != null)
            {
                foreach (var item in toProhibitClient)
                {
                    foreach (var item2 in item.Permissions)
                    {
                        IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>()
                            .ProhibitGroupClientPermission(item2, cloned, item.ClientId);
                    }
                }
            }
        }
        /// <summary>
        /// User counterpart. Both save paths call it right after ClientPermissionsCorrect has
        /// filled the two fields.
        /// </summary>
        private void SetClientPermissions(User cloned, List<ClientPermission> grant,
            List<ClientPermission> prohibit)
        {
            if (grant != null)
            {
                foreach (var item in toGrantClient)
                {
                    foreach (var item2 in item.Permissions)
                    {
                        IoC_Kernel.Kernel.Instance.Get<IUserLoginService>()
                            .GrantUserClientPermission(item2, cloned, item.ClientId);
                    }
                }
            }
            if (prohibit != null)
            {
                foreach (var item in toProhibitClient)
                {
                    foreach (var item2 in item.Permissions)
                    {
                        IoC_Kernel.Kernel.Instance.Get<IUserLoginService>()
                            .ProhibitUserClientPermission(item2, cloned, item.ClientId);
                    }
                }
            }
        }

        /// <summary>
        /// Grants and then prohibits each listed permission for a user through the service. A null
        /// list skips its pass, which lets callers hand over whatever PermissionsCorrect produced.
        /// </summary>
        private void SetPermissions(User cloned, List<Permissions> toGrant, List<Permissions> toProhibit)
        {
            if (toGrant != null)
            {
                foreach (var permission in toGrant)
                {
                    IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().GrantUserPermission(permission, cloned);
                }
            }
            if (toProhibit != null)
            {
                foreach (var permission in toProhibit)
                {
                    IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().ProhibitUserPermission(permission, cloned);
                }
            }
        }

        /// <summary>
        /// Group counterpart, used by SaveGroup with the diff from PermissionsCorrect.
        /// </summary>
        private void SetPermissions(UserGroup cloned, List<Permissions> toGrant, List<Permissions> toProhibit)
        {
            if (toGrant != null)
            {
                foreach (var permission in toGrant)
                {
                    IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().GrantGroupPermission(permission, cloned);
                }
            }
            if (toProhibit != null)
            {
                foreach (var permission in toProhibit)
                {
                    IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().ProhibitGroupPermission(permission, cloned);
                }
            }
        }

        #endregion

        #region button handling

        /// <summary>
        /// Looks only at the groups in lstGroups, which include unsaved new groups and edited
        /// names. Used to find a free name when creating or copying a group.
        /// </summary>
        private bool GroupExists(string gruppenname)
        {
            foreach (var item in lstGroups.Items)
            {
                var grp = item as UserGroup;
                if (grp.Name == gruppenname) return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the listed users and then asks the service by name as well, so a name that is in
        /// the store but not in the list still counts as taken.
        /// </summary>
        private bool UserExists(string benutzername)
        {
            foreach (var item in lstUser.Items)
            {
                var usr = item as User;
                if (usr.Name == benutzername) return true;
            }
            var usrFromDB = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().GetUserByName(benutzername);
            if (usrFromDB != null) return true;
            return false;
        }

        /// <summary>
        /// Dispatches the user toolbar's buttons. Any action without a case throws
        /// NotImplementedException, so a new toolbar action needs a case here.
        /// </summary>
        private void contentManagementControlUser_MenuButtonClicked(object sender,
            ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            switch ((valreza.AF.Presentation.ContentManagementControl.Action) e.clickedButton)
            {
                case valreza.AF.Presentation.ContentManagementControl.Action.createNew:
                    CreateNewUser();
                    break;

                case valreza.AF.Presentation.ContentManagementControl.Action.copy:
                    CopyUser();
                    break;

                case valreza.AF.Presentation.ContentManagementControl.Action.save:
                    SaveUser();
                    break;

                case valreza.AF.Presentation.ContentManagementControl.Action.cancel:
                    CancelUser();
                    break;

                case valreza.AF.Presentation.ContentManagementControl.Action.delete:
                    DeleteUser();
                    break;
                default:
                    throw new NotImplementedException("Dieser Button wurde noch nicht implementiert");
            }
        }

        /// <summary>
        /// Creates and inserts a user at once with a free default name and the password "user",
        /// then lists a clone, seeds it into the tracker and selects it. Naming example: if "Neuer
        /// User" and "Neuer User (2)" exist, the loop tries "Neuer User (2)" and then "Neuer User
        /// (3)", which is used.
        /// </summary>
        private void CreateNewUser()
        {
            try
            {
                _eventController.DisableEvents();

                var benutzer = new User();
                // Id -1 marks an entity that has no stored id. Cancel and delete treat ids of zero
                // or below as not stored.
                benutzer.Id = -1;
                var newString = "Neuer User";
                var usernamePattern = newString;
                var namepattern = 2;
                while (UserExists(usernamePattern))
                {
                    usernamePattern = newString + " (" + namepattern + ")";
                    namepattern++;
                }
                benutzer.Name = usernamePattern;
                benutzer.Password = "user";

                IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().Insert(benutzer);
                var clone = (User) benutzer.Clone();
                lstUser.Items.Add(clone);

                _permissionSettings.AddOrUpdate(clone, clone.GetPermissionsList(), clone.GetClientPermissionsList());

                // Selecting the clone runs lstUser_SelectedIndexChanged despite the disabled
                // events, so the panel shows the new user.
                lstUser.SelectedItem = clone;
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show("Erstellen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:\n" + ex.Message,
                    "Fehler beim Erstellen", MessageBoxButtons.OK, MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            finally
            {
                _eventController.EnableEvents();
            }

            // Runs after events are re-enabled, so the refreshed captions show the final names.
            ListBoxUpdateKomplett();
        }

        /// <summary>
        /// Inserts a copy of the selected user under a "- Kopie" name, gives it the original's
        /// permissions through the service and adds it to each of the original's groups. Each
        /// affected group clone in lstGroups is updated too, so the group panel shows the new
        /// member without a reload.
        /// </summary>
        private void CopyUser()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUser == null)
                {
                    MessageBoxAdapter.Show("Bitte wählen Sie zuerst einen Benutzer aus, dass Sie kopieren wollen.",
                        "Kein Benutzer ausgewählt", MessageBoxButtons.OK,
                        MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
                var original = _selectedUser;
                var clone = (User) _selectedUser.Clone();
                string template, cloneName;
                // An existing copy suffix is removed first, so copying a copy does not stack
                // suffixes. Example: "Lager - Kopie" has base "Lager". If "Lager - Kopie" is
                // taken, the loop moves to "Lager - Kopie (2)".
                if (!clone.Name.Contains(" - Kopie"))
                {
                    cloneName = clone.Name;
                }
                else
                {
                    cloneName = clone.Name.Substring(0,clone.Name.IndexOf(" - Kopie"));
                }
                var depth = 1;
                template = cloneName + " - Kopie";
                clone.Id = -1;
                while (UserExists(template))
                {
                    depth++;
                    template = cloneName + " - Kopie (" + depth + ")";
                }
                clone.Name = template;
                IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().Insert(clone);

                // The clone's permission list is cleared after the insert and then rebuilt by the
                // service grants for each of the original's permissions.
                clone.UnsaveDeletePermissions();
                foreach (var item in original.GetPermissionsList())
                {
                    IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().GrantUserPermission(item, clone);
                }
                // The group ids are read from the original before the clone's group list is
                // cleared, because the clone took its list from the original.
                var groups = original.GetGroupsList();
                clone.UnsaveDeleteGroups();
                foreach (var gid in groups)
                {
                    IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().AddUserToGroup(clone,
                        IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().GetGroup(gid));
                    foreach (UserGroup group in lstGroups.Items)
                    {
                        if (group.Id == gid) group.UnsaveAddRegisteredUser(clone.Id);
                    }
                }

                // A second clone is listed, so the list entry is a separate object from the
                // instance handed to the service calls.
                var _clone = (User) clone.Clone();
                
                lstUser.Items.Add(_clone);

                _permissionSettings.AddOrUpdate(_clone, _clone.GetPermissionsList(), _clone.GetClientPermissionsList());

                lstUser.SelectedItem = _clone;
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show(
                    "Kopieren ist fehlgeschlagen. Folgender Fehler ist aufgetreten:\n" + ex.Message,
                    "Fehler beim Kopieren", MessageBoxButtons.OK, MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
            finally
            {
                _eventController.EnableEvents();
            }

            ListBoxUpdateKomplett();
        }

        /// <summary>
        /// Validates and writes the selected user. The name must be non-empty and must not clash
        /// with another listed user after trimming. A user the service does not know is inserted; a
        /// known one is updated. Afterwards permission and client-permission differences from the
        /// tracker go to the store, and the local clone is brought back in line with it.
        /// </summary>
        private void SaveUser()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUser != null && !string.IsNullOrEmpty(_selectedUser.Name))
                {
                    var namelist = new List<string>();
                    foreach (User item in lstUser.Items)
                    {
                        namelist.Add(item.Name);
                    }
                    // Only one occurrence of the selected user's own name is removed, so it does
                    // not clash with itself. Example: the list holds "Büro" and "Lager", and the
                    // selected user is renamed to " Lager ". Removing " Lager " leaves both, and
                    // the trimmed "Lager" is found, so a duplicate message is shown.
                    namelist.Remove(_selectedUser.Name);
                    if (namelist.Contains(_selectedUser.Name.Trim()))
                        MessageBoxAdapter.Show(
                            "Der Benutzername, den Sie speichern möchten, existiert bereits. \nBitte ändern Sie den Benutzernamen, \noder editieren Sie den vorhandenen Benutzer.",
                            "Der Benutzer existiert bereits", MessageBoxButtons.OK, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    else
                    {
                        _selectedUser.Name = _selectedUser.Name.Trim();
                        txtUserName.Text = _selectedUser.Name;

                        var usr = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();

                        var data = usr.GetUser(_selectedUser.Id);

                        // No stored user with this id. A clone is inserted, the tracker diff is
                        // applied to it, and the clone's id is copied back to the listed object.
                        if (data == null)
                        {
                            var val = (User) _selectedUser.Clone();
                            usr.Insert(val);
                            var newPermissions = val.GetPermissionsList();
                            if (!_permissionSettings.PermissionsCorrect(val, newPermissions,
                                out toGrant, out toProhibit))
                            {
                                SetPermissions(val, toGrant, toProhibit);
                            }
                            if (!_permissionSettings.ClientPermissionsCorrect(val, val.GetClientPermissionsList(),
                                    out toGrantClient, out toProhibitClient))
                            {
                                SetClientPermissions(val, toGrantClient, toProhibitClient);
                            }
                            var newId = val.Id;
                            _selectedUser.Id = newId;
                            val.WriteDataTo(_selectedUser);
                        }
                        else
                        {
                          
                            // The edited fields are copied onto the stored instance before Update.
                            // compareData is then read fresh from the store and serves as the
                            // baseline for the client-permission diff.
                            _selectedUser.WriteDataTo(data);
                            usr.Update(data);
                            var compareData = usr.GetUserFromDB(_selectedUser.Id);
                            if (!_permissionSettings.PermissionsCorrect(_selectedUser,
                                data.GetPermissionsList(), out toGrant, out toProhibit))
                            {
                                // If the diff would remove Admin from the last administrator, a
                                // warning is shown and none of the permission changes in this diff
                                // are written.
                                if (toProhibit.Contains(Permissions.Admin) && usr.IsLastAdmin(data))
                                {
                                    MessageBoxAdapter.Show(
                                        "Der Benutzer " + data.Name + " ist der letzte Benutzer, der Administratorrechte besitzt. Daher können Sie diesem Benutzer die Administratorrechte nicht entziehen.",
                                        "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                                }
                                else
                                {
                                    SetPermissions(data, toGrant, toProhibit);
                                }
                            }
                            if (!_permissionSettings.ClientPermissionsCorrect(_selectedUser,
                                compareData.GetClientPermissionsList(), out toGrantClient, out toProhibitClient)) SetClientPermissions(compareData, toGrantClient, toProhibitClient);
                            // Pending client changes for this user have now been written, so the
                            // entry is dropped and the buttons compare against the store again.
                            _userClientsKlon.Remove(_selectedUser.Id);

                            // The clone's local permission flags are reset and rebuilt from data's
                            // list, so that the listed object carries the saved permissions.
                            _selectedUser.ProhibitUserPermission(Permissions.Admin, true);
                            _selectedUser.ProhibitUserPermission(Permissions.Completion, true);
                            _selectedUser.ProhibitUserPermission(Permissions.DeleteRule, true);
                            _selectedUser.ProhibitUserPermission(Permissions.Learn, true);
                            foreach (var item in data.GetPermissionsList())
                            {
                                _selectedUser.GrantUserPermission(item, true);
                            }

                            SetButtonStatusUserCMC();
                        }
                    }
                }
                else
                {
                    // Builds the error text for the rejected case. The password line is added only
                    // on this path, when the name is also missing, because the outer check does
                    // not test the password.
                    var exString = "";
                    if (_selectedUser == null)
                        exString += "Es wurde kein Benutzer ausgewählt.";
                    else
                    {
                        if (string.IsNullOrEmpty(_selectedUser.Name))
                            exString += "Es wurde kein Benutzername angegeben.\n";
                        if (string.IsNullOrEmpty(_selectedUser.Password))
                            exString += "Es wurde kein Passwort angegeben.\n";
                    }
                    MessageBoxAdapter.Show(
                        "Es sind nicht alle Eingaben korrekt gemacht worden:\n\n" +
                        exString + "\nBitte korrigieren Sie die entsprechenden Felder.",
                        "Fehlerhafte Eingaben", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

                // Refreshes captions after both outcomes, so a trimmed or renamed entry shows its
                // saved name.
                ListBoxUpdateKomplett();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Discards unsaved edits of the selected user. A user with an id of zero or below is
        /// removed from the list and the first remaining one is selected. A stored user gets its
        /// fields back from the store, and the tracker entry is driven back to the stored
        /// permissions by inverting the diff. Pending client changes for the user are dropped.
        /// </summary>
        private void CancelUser()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUser != null)
                {
                    if (_selectedUser.Id <= 0)
                    {
                        lstUser.Items.Remove(_selectedUser);

                        if (lstUser.Items.Count > 0) lstUser.SelectedIndex = 0;
                        else contentManagementControlUser.AllButNewEnabled = false;
                    }
                    else
                    {
                        var usr = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();

                        var data = usr.GetUserFromDB(_selectedUser.Id);

                        data.WriteDataTo(_selectedUser);

                        // Inverting the diff: permissions the tracker grants beyond the store are
                        // prohibited, and stored permissions the tracker had dropped are granted
                        // again, so the next PermissionsCorrect finds no difference.
                        if (!_permissionSettings.PermissionsCorrect(_selectedUser, data.GetPermissionsList(),
                            out toGrant, out toProhibit))
                        {
                            foreach (var permission in toGrant)
                            {
                                _permissionSettings.ProhibitPermission(_selectedUser, permission);
                            }
                            foreach (var permission in toProhibit)
                            {
                                _permissionSettings.GrantPermission(_selectedUser, permission);
                            }
                        }

                        // The same inversion per client and per permission restores the stored
                        // client permissions in the tracker.
                        if (!_permissionSettings.ClientPermissionsCorrect(_selectedUser, data.GetClientPermissionsList(),
    out toGrantClient, out toProhibitClient))
                        {
                            foreach (var permission in toGrantClient)
                            {
                                foreach (var item in permission.Permissions)
                                {
                                    _permissionSettings.ProhibitClientPermission(_selectedUser, item, permission.ClientId);
                                }
                            }
                            foreach (var permission in toProhibitClient)
                            {
                                foreach (var item in permission.Permissions)
                                {
                                    _permissionSettings.GrantClientPermission(_selectedUser, item, permission.ClientId);
                                }
                            }
                        }
                        if (_userClientsKlon.ContainsKey(data.Id)) _userClientsKlon.Remove(data.Id);
                        SetUserValues();
                        // DataChangedUser also recomputes toGrant and toProhibit from the restored
                        // state.
                        DataChangedUser();

                    }
                }
                ListBoxUpdateKomplett();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Deletes the selected user after confirmation; No is the default button. The last
        /// remaining user cannot be deleted. Only users with a positive id are deleted from the
        /// store, but the listed entry, its tracker entry, its id in each listed group and its id
        /// in every pending membership list are removed in all cases.
        /// </summary>
        private void DeleteUser()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUser != null)
                {
                    if (lstUser.Items.Count <= 1)
                    {
                        MessageBoxAdapter.Show(
                            "Es ist nur noch ein Benutzer vorhanden. Daher können Sie diesen Benutzer nicht löschen.",
                            "Hinweis", MessageBoxButtons.OK, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }
                    if (MessageBoxAdapter.Show("Sind Sie sicher, dass Sie den Benutzer " + _selectedUser.Name + " löschen möchten?",
                        "Benutzer löschen?", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                    {
                        var userId = _selectedUser.Id;
                        if (userId > 0)
                        {
                            var usr = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
                            var userFromDB = usr.GetUser(_selectedUser.Id);
                            usr.Delete(userFromDB);
                        }

                        // The index is taken before removal, so the neighbour that moves into this
                        // slot is selected next. Example: deleting index 2 of 4 selects the new
                        // index 2, and deleting the last entry selects the new last one.
                        var index = lstUser.SelectedIndex;

                        _permissionSettings.Remove(_selectedUser);

                        lstUser.Items.Remove(_selectedUser);

                        foreach (UserGroup item in lstGroups.Items)
                        {
                            if (item.GetAssignedUserIds().Contains(userId)) item.UnsaveDeleteRegisteredUser(userId);


                            if (_userListenKlon.ContainsKey(item.Id))
                                if (_userListenKlon[item.Id].Contains(userId)) _userListenKlon[item.Id].Remove(userId);

                        }
                        if (lstUser.Items.Count >= 0)
                        {
                            if (lstUser.Items.Count > index)
                                lstUser.SelectedIndex = index;
                            else
                                lstUser.SelectedIndex = lstUser.Items.Count - 1;
                        }
                        else contentManagementControlUser.AllButNewEnabled = false;
                    }
                }
                ListBoxUpdateKomplett();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }


        /// <summary>
        /// Dispatches the group toolbar's buttons in the same way as the user toolbar. An unhandled
        /// action throws.
        /// </summary>
        private void contentManagementControlUserGroups_MenuButtonClicked(object sender,
            ContentManagementControl.MenuButtonClickedEventArgs e)
        {
            switch ((valreza.AF.Presentation.ContentManagementControl.Action) e.clickedButton)
            {
                case valreza.AF.Presentation.ContentManagementControl.Action.createNew:
                    CreateNewGroup();
                    break;
                case valreza.AF.Presentation.ContentManagementControl.Action.copy:
                    CopyGroup();
                    break;
                case valreza.AF.Presentation.ContentManagementControl.Action.save:
                    SaveGroup();
                    break;
                case valreza.AF.Presentation.ContentManagementControl.Action.cancel:
                    CancelGroup();
                    break;
                case valreza.AF.Presentation.ContentManagementControl.Action.delete:
                    DeleteGroup();
                    break;
                default:
                    throw new NotImplementedException("Dieser Button wurde noch nicht implementiert");
            }
        }

        /// <summary>
        /// Inserts a new group at once under a free default name, for example "Neue Gruppe (2)"
        /// when "Neue Gruppe" is taken, then lists, seeds and selects a clone.
        /// </summary>
        private void CreateNewGroup()
        {
            try
            {
                _eventController.DisableEvents();

                var gruppe = new UserGroup();
                gruppe.Id = -1;
                var newString = "Neue Gruppe";
                var namePattern = newString;
                var depth = 2;
                while (GroupExists(namePattern))
                {
                    namePattern = newString + " (" + depth + ")";
                    depth++;
                }
                gruppe.Name = namePattern;

                IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().Insert(gruppe);
                var clone = (UserGroup) gruppe.Clone();

                _permissionSettings.AddOrUpdate(clone, clone.GetPermissionsList(), clone.GetClientPermissionsList());

                lstGroups.Items.Add(clone);
                lstGroups.SelectedItem = clone;

                ListBoxUpdateKomplett();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Copies the selected group under a "- Kopie" name. The clone's permissions are cleared
        /// before Insert and granted again from the original through the service, and each member
        /// of the original is added to the copy. Listed users get the new group id locally, so
        /// their panels show the membership at once.
        /// </summary>
        private void CopyGroup()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUserGroup == null)
                {
                    MessageBoxAdapter.Show("Bitte wählen Sie zuerst eine Benutzergruppe aus, dass Sie kopieren wollen.",
                        "Keine Benutzergruppe ausgewählt",
                        MessageBoxButtons.OK, MessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }
                var clone = (UserGroup) _selectedUserGroup.Clone();
                var original = _selectedUserGroup;
                string template, cloneName;
                if (!clone.Name.Contains(" - Kopie"))
                {
                    cloneName = clone.Name;
                }
                else
                {
                    // The same suffix handling as CopyUser. Example: "Team - Kopie (2)" has base
                    // "Team", so the first candidate is "Team - Kopie".
                    cloneName = clone.Name.Substring(0, clone.Name.IndexOf(" - Kopie"));
                }
                var depth = 1;
                template = cloneName + " - Kopie";
                clone.Id = -1;
                while (GroupExists(template))
                {
                    depth++;
                    template = cloneName + " - Kopie (" + depth + ")";
                }
                clone.Name = template;
                clone.UnsaveDeletePermissions();
                IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().Insert(clone);

                // Berechtigungen
                foreach (var item in original.GetPermissionsList())
                {
                    IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().GrantGroupPermission(item, clone);
                }

                // Benutzer
                var userIds = original.GetAssignedUserIds();
                clone.UnsaveDeleteRegisteredUsers();
                foreach (var userid in userIds)
                {
                    IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>()
                        .AddUserToGroup(IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().GetUser(userid), clone);
                    foreach (User user in lstUser.Items)
                    {
                        if (user.Id == userid) user.UnsaveAddGroup(clone.Id);
                    }
                }

                // As in CopyUser, a separate clone is listed and seeded into the tracker.
                var _clone = (UserGroup) clone.Clone();
                _permissionSettings.AddOrUpdate(_clone, _clone.GetPermissionsList(), _clone.GetClientPermissionsList());
                lstGroups.Items.Add(_clone);
                lstGroups.SelectedItem = _clone;

                ListBoxUpdateKomplett();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Validates and writes the selected group the same way SaveUser does. An unknown group is
        /// inserted together with its pending members. A known group is updated, its permission and
        /// client-permission diffs are applied, and its pending membership is reconciled with the
        /// stored members. The membership lists are rebuilt after a valid save.
        /// </summary>
        private void SaveGroup()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUserGroup != null && !string.IsNullOrEmpty(_selectedUserGroup.Name))
                {
                    var namelist = new List<string>();
                    foreach (UserGroup item in lstGroups.Items)
                    {
                        namelist.Add(item.Name);
                    }
                    // The duplicate check mirrors SaveUser: one occurrence of the group's own name
                    // is removed before the trimmed name is looked up.
                    namelist.Remove(_selectedUserGroup.Name);
                    if (namelist.Contains(_selectedUserGroup.Name.Trim()))
                        MessageBoxAdapter.Show(
                            "Der Gruppenname, den Sie speichern möchten, existiert bereits. \nBitte ändern Sie den Gruppennamen, \noder editieren Sie die vorhandene Gruppe.",
                            "Die Gruppe existiert bereits",
                            MessageBoxButtons.OK, MessageBoxIcon.Information,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    else
                    {
                        _selectedUserGroup.Name = _selectedUserGroup.Name.Trim();
                        txtGroupName.Text = _selectedUserGroup.Name;

                        var data = IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().GetGroup(_selectedUserGroup.Id);

                        if (data == null)
                        {
                            var val = (UserGroup) _selectedUserGroup.Clone();

                            List<int> users = null;
                            // The pending members are read and removed before Insert, and then
                            // added to the inserted group one by one.
                            if (_userListenKlon.ContainsKey(val.Id))
                            {
                                users = _userListenKlon[val.Id];
                                _userListenKlon.Remove(val.Id);
                            }

                            IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().Insert(val);


                            if (users != null)
                            {
                                foreach (var uId in users)
                                {
                                    IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>()
                                        .AddUserToGroup(IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().GetUser(uId), val);
                                    foreach (User user in lstUser.Items)
                                    {
                                        if (users.Contains(user.Id)) user.UnsaveAddGroup(val.Id);
                                    }
                                }
                            }


                            var newId = val.Id;
                            _selectedUserGroup.Id = newId;
                        }
                        else
                        {
                            _selectedUserGroup.WriteDataTo(data);
                            IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().Update(data);
                            // prevstate is the stored group read after the update. It is the
                            // baseline for the client-permission diff and the target of those
                            // writes.
                            var prevstate = IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().GetGroupFromDB(_selectedUserGroup.Id);

                            if (!_permissionSettings.PermissionsCorrect(_selectedUserGroup,
                                data.GetPermissionsList(), out toGrant, out toProhibit))
                            {
                                SetPermissions(data, toGrant, toProhibit);
                            }
                            if (!_permissionSettings.ClientPermissionsCorrect(_selectedUserGroup, prevstate.GetClientPermissionsList(), out toGrantClient, out toProhibitClient)) SetClientPermissions(prevstate, toGrantClient, toProhibitClient);


                            // Benutzerliste
                            IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().GetUsersForGroup(data);

                            // benutzer wurden aktualisiert
                            if (_userListenKlon.ContainsKey(data.Id))
                            {
                                // Ids in the pending list but not among the stored members are
                                // added to the group; stored ids missing from the pending list are
                                // removed. Example: stored [1, 2] and pending [2, 3] add 3 and
                                // remove 1. Listed users get the matching local group change.
                                var start = data.GetAssignedUserIds();
                                var tostart = new List<int>();
                                var todelete = new List<int>();
                                foreach (var item in start)
                                {
                                    if(!_userListenKlon[data.Id].Contains(item)) tostart.Add(item);
                                }
                                foreach (var item in _userListenKlon[data.Id])
                                {
                                    if (!start.Contains(item)) todelete.Add(item);
                                }

                                foreach (var uId in todelete)
                                {
                                    IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>()
                                        .AddUserToGroup(IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().GetUser(uId), data);
                                    foreach (User user in lstUser.Items)
                                    {
                                        if (user.Id == uId) user.UnsaveAddGroup(data.Id);
                                    }
                                }

                                foreach (var uId in tostart)
                                {
                                    IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>()
                                        .DeleteUserFromGroup(IoC_Kernel.Kernel.Instance.Get<IUserLoginService>().GetUser(uId), data);
                                    foreach (User user in lstUser.Items)
                                    {
                                        if (user.Id == uId) user.UnsaveDeleteGroup(data.Id);
                                    }
                                }
                                


                                _userListenKlon.Remove(data.Id);
                            }

                            // The group is reread from the store and copied onto the listed clone,
                            // so the clone matches what was saved before the pending client
                            // changes are dropped.
                            data = IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>().GetGroupFromDB(_selectedUserGroup.Id);
                            data.WriteDataTo(_selectedUserGroup);

                            _groupClientsKlon.Remove(_selectedUserGroup.Id);

                            SetButtonStatusGroupCMC();
                        }
                    }
                    UpdateMembershipLists();
                }
                else
                {
                    var exString = "";
                    if (_selectedUserGroup == null)
                        exString += "Es wurde keine Gruppe ausgewählt.";
                    else
                    {
                        if (string.IsNullOrEmpty(_selectedUserGroup.Name))
                            exString += "Es wurde kein Gruppenname angegeben.\n";
                    }
                    MessageBoxAdapter.Show(
                        "Es sind nicht alle Eingaben korrekt gemacht worden:\n\n" +
                        exString + "\nBitte korrigieren Sie die entsprechenden Felder.", "Fehlerhafte Eingaben",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

                ListBoxUpdateKomplett();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Discards unsaved group edits. An unsaved group is removed together with its pending
        /// membership. A stored group is restored from the store, its tracker entry is driven back
        /// by inverting the permission and client-permission diffs, and its pending client changes
        /// are dropped. Failures in this part show their own message rather than HandleException.
        /// </summary>
        private void CancelGroup()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUserGroup != null)
                {
                    try
                    {
                        if (_selectedUserGroup.Id <= 0)
                        {
                            if (_userListenKlon.ContainsKey(_selectedUserGroup.Id))
                                _userListenKlon.Remove(_selectedUserGroup.Id);

                            lstGroups.Items.Remove(_selectedUserGroup);

                            if (lstGroups.Items.Count > 0)
                            {
                                lstGroups.SelectedIndex = 0;
                            }
                            else contentManagementControlUser.AllButNewEnabled = false;
                        }
                        else
                        {
                            var usr = IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>();

                            var data = usr.GetGroupFromDB(_selectedUserGroup.Id);

                            data.WriteDataTo(_selectedUserGroup);

                            // The same inversion as in CancelUser, so the next DataChangedGroup
                            // finds the tracker equal to the store.
                            if (!_permissionSettings.PermissionsCorrect(_selectedUserGroup, data.GetPermissionsList(),
                                out toGrant, out toProhibit))
                            {
                                foreach (var permission in toGrant)
                                {
                                    _permissionSettings.ProhibitPermission(_selectedUserGroup, permission);
                                }
                                foreach (var permission in toProhibit)
                                {
                                    _permissionSettings.GrantPermission(_selectedUserGroup, permission);
                                }
                            }

                            if (!_permissionSettings.ClientPermissionsCorrect(_selectedUserGroup, data.GetClientPermissionsList(),
                    out toGrantClient, out toProhibitClient))
                            {
                                foreach (var permission in toGrantClient)
                                {
                                    foreach (var item in permission.Permissions)
                                    {
                                        _permissionSettings.ProhibitClientPermission(_selectedUserGroup, item, permission.ClientId);
                                    }
                                }
                                foreach (var permission in toProhibitClient)
                                {
                                    foreach (var item in permission.Permissions)
                                    {
                                        _permissionSettings.GrantClientPermission(_selectedUserGroup, item, permission.ClientId);
                                    }
                                }
                            }
                            if (_groupClientsKlon.ContainsKey(data.Id)) _groupClientsKlon.Remove(data.Id);
                            SetGroupValues();
                            DataChangedGroup();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBoxAdapter.Show(
                            "Rückgängigmachen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:\n" + ex.Message,
                            "Fehler beim Rückgängigmachen", MessageBoxButtons.OK, MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
                ListBoxUpdateKomplett();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }


        /// <summary>
        /// Deletes the selected group after confirmation; No is the default button. Only a group
        /// with a positive id is deleted from the store. Every listed user loses the group id
        /// locally, and the tracker and list entries go. Unlike users, the last group can be
        /// deleted.
        /// </summary>
        private void DeleteGroup()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUserGroup != null)
                {
                    try
                    {
                        if (
                            MessageBoxAdapter.Show("Sind Sie sicher, dass Sie die Gruppe " + _selectedUserGroup.Name + " löschen möchten?",
                                "Gruppe löschen?",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
                                MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                        {
                            if (_selectedUserGroup.Id > 0)
                            {
                                var usr = IoC_Kernel.Kernel.Instance.Get<IGroupLoginService>();
                                var groupFromDB = usr.GetGroup(_selectedUserGroup.Id);
                                usr.Delete(groupFromDB);
                            }
                            foreach (var user in lstUser.Items)
                            {
                                if (((User)user).GetGroupsList().Contains(_selectedUserGroup.Id)) ((User)user).UnsaveDeleteGroup(_selectedUserGroup.Id);
                            }

                            // The index is taken before removal so the entry that moves into the
                            // slot is selected. After deleting the only group, Count - 1 gives -1,
                            // which clears the selection.
                            var index = lstGroups.SelectedIndex;
                            _permissionSettings.Remove(_selectedUserGroup);

                            lstGroups.Items.Remove(_selectedUserGroup);
                            if (lstGroups.Items.Count >= 0)
                            {
                                if (lstGroups.Items.Count > index)
                                    lstGroups.SelectedIndex = index;
                                else
                                    lstGroups.SelectedIndex = lstGroups.Items.Count - 1;
                            }
                            else contentManagementControlUserGroups.AllButNewEnabled = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBoxAdapter.Show(
                            "Löschen ist fehlgeschlagen. Folgender Fehler ist aufgetreten:\n" + ex.Message,
                            "Fehler beim Löschen", MessageBoxButtons.OK, MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
                ListBoxUpdateKomplett();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        #endregion

        #region set values

        /// <summary>
        /// Rebuilds the four membership lists from the current selection. Pending data takes part:
        /// user-group membership comes from the listed groups, group membership from the pending id
        /// list if there is one, and the client lists show clients of the chosen profile that have
        /// a pending or a stored entry. The previous client selections are restored when still in
        /// range.
        /// </summary>
        public void UpdateMembershipLists()
        {
            var clientIndex = lstClientsOfUser.SelectedIndex;
            var groupIndex = lstClientsOfGroup.SelectedIndex;

            lstGroupsOfUser.Items.Clear();
            lstUsersOfGroup.Items.Clear();
            lstClientsOfUser.Items.Clear();
            lstClientsOfGroup.Items.Clear();
            if (_selectedUser != null)
            {
                var groups = _selectedUser.GetGroupsList();
                foreach (UserGroup item in lstGroups.Items)
                {
                    if (groups.Contains(item.Id)) lstGroupsOfUser.Items.Add(item);
                } 
                List<ClientPermission> values = null;
                List<ClientPermission> Klon = null;
                if (_userClientsKlon.ContainsKey(_selectedUser.Id))
                {
                    values = _userClientsKlon[_selectedUser.Id];
                    Klon = _userClientsKlon[_selectedUser.Id];
                }
                else values = _selectedUser.GetClientPermissionsList();
                var db = _selectedUser.GetClientPermissionsList();

                var service = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();
                foreach (var item in service.GetClientsByProfile(WorkingObject.Instance.ChosenProfileId))
                {
                    // A client is shown if it has a pending entry or a stored one, so clients just
                    // added in the dialog appear before saving.
                    if ((GetClientPermissionById(Klon, item.Id) != null) || (GetClientPermissionById(db, item.Id)!= null)) 
                        lstClientsOfUser.Items.Add(item);
                }
            }

            if (_selectedUserGroup != null)
            {
                List<int> values;

                // Pending members from the membership dialog take priority over the stored member
                // ids.
                if (_userListenKlon.ContainsKey(_selectedUserGroup.Id))
                {
                    values = (_userListenKlon[_selectedUserGroup.Id]);
                }
                else
                {
                    values = _selectedUserGroup.GetAssignedUserIds();
                }
                foreach (User item in lstUser.Items)
                {
                    if (values.Contains(item.Id)) lstUsersOfGroup.Items.Add(item);
                }

                List<ClientPermission> Klon = null;
                List<ClientPermission> values2;
                if (_groupClientsKlon.ContainsKey(_selectedUserGroup.Id))
                {
                    values2 = (_groupClientsKlon[_selectedUserGroup.Id]);
                    Klon = _groupClientsKlon[_selectedUserGroup.Id];
                }
                else values2 = _selectedUserGroup.GetClientPermissionsList();
                var db = _selectedUserGroup.GetClientPermissionsList();

                var service = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.Addresses.Clients.IClientService>();
                foreach (var item in service.GetClientsByProfile(WorkingObject.Instance.ChosenProfileId))
                {
                    if ((GetClientPermissionById(Klon, item.Id) != null) || (GetClientPermissionById(db, item.Id) != null))
                        lstClientsOfGroup.Items.Add(item);
                }
            }


            // An index of -1 always passes this check, and assigning it leaves the list
            // unselected. A larger index is restored only if enough items remain.
            if (lstClientsOfUser.Items.Count > clientIndex) lstClientsOfUser.SelectedIndex = clientIndex;
            if (lstClientsOfGroup.Items.Count > groupIndex) lstClientsOfGroup.SelectedIndex = groupIndex; 
        }

        /// <summary>
        /// Loads the selected user into the panel with events suppressed, so that setting the boxes
        /// does not write back into the tracker. Permission boxes come from the tracker, and client
        /// boxes come from the pending entry for the selected client, else from the tracker. A null
        /// selection clears and disables everything. The membership lists are rebuilt on both
        /// paths.
        /// </summary>
        private void SetUserValues()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUser != null)
                {
                    panelUserEdit.Enabled = true;
                    chkUserCanTrainClient.Enabled = true;
                    chkUserCanCompleteClient.Enabled = true;
                    panel4UserRights.Enabled = true;
                    panel4UserConfig.Enabled = true;
                    contentManagementControlUser.CopyEnabled = true;
                    contentManagementControlUser.DeleteEnabled = true;

                    txtUserName.Text = _selectedUser.Name;
                    txtUserPassword.Text = _selectedUser.Password;

                    // These boxes are cleared first so the tracker values below start from a known
                    // state.
                    chkUserIsAdmin.Checked = false;
                    chkUserCanDeleteRule.Checked = false;
                    chkUserCompletion.Checked = false;
                    chkUserCanTrainClient.Checked = false;
                    chkUserCanCompleteClient.Checked = false;

                    // All labels start in the layout's red. Below, a label turns green when the
                    // user holds the permission directly or through a group, so the colour shows
                    // the effective permission while the check shows only the user's own.
                    var normalColor = LayoutContainer.CurrentLayoutContainer.Training_Red;
                    chkUserIsAdmin.ForeColor = normalColor;
                    chkUserCanDeleteRule.ForeColor = normalColor;
                    chkUserCompletion.ForeColor = normalColor;
                    chkUserCanTrainClient.ForeColor = normalColor;
                    chkUserCanCompleteClient.ForeColor = normalColor;

                    var values = _permissionSettings.GetPermissions(_selectedUser);
                    chkUserIsAdmin.Checked = values.Contains(Permissions.Admin);
                    chkUserCompletion.Checked = values.Contains(Permissions.Completion);
                    chkUserCanDeleteRule.Checked = values.Contains(Permissions.DeleteRule);
                    chkUserCanChangeStateOfDocument.Checked = values.Contains(Permissions.CanChangeState);
                    chkUserCanDeleteDocuments.Checked = values.Contains(Permissions.CanDelete);
                    chkUserCanMoveDocumentsToRec.Checked = values.Contains(Permissions.CanMoveDocToRec);
                    chkUserCanMoveDocuments.Checked = values.Contains(Permissions.CanChangeStation);

                    var userService = IoC_Kernel.Kernel.Instance.Get<IUserLoginService>();
                    if (selectedUserClient != null)
                    {
                        List<ClientPermission> vliste = null;
                        ClientPermission cpKlon = null;
                        if (_userClientsKlon.ContainsKey(_selectedUser.Id))
                            vliste = _userClientsKlon[_selectedUser.Id];
                        if(vliste != null) cpKlon = GetClientPermissionById(vliste, selectedUserClient.Id);
                        // A pending entry for the selected client wins. Otherwise the tracker's
                        // client permission is used, and a null result leaves both boxes
                        // unchecked.
                        if(cpKlon is null) cpKlon = _permissionSettings.GetPermissions(_selectedUser, selectedUserClient);
                        chkUserCanTrainClient.Checked = cpKlon != null && cpKlon.Permissions.Contains(Permissions.Learn);
                        chkUserCanCompleteClient.Checked = cpKlon != null && cpKlon.Permissions.Contains(Permissions.Completion);
                    }
                    else
                    {
                        chkUserCanTrainClient.Enabled = false;
                        chkUserCanCompleteClient.Enabled = false;
                    }
                    var workingobject = WorkingObject.Instance;

                    // Only Admin, Completion and DeleteRule get this colour check. Both the
                    // service and the tracker's group view are asked.
                    if (userService.HasPermission(_selectedUser, Permissions.Admin) ||
                        _permissionSettings.HasPermissionByGroup(_selectedUser, Permissions.Admin,
                        workingobject))
                        chkUserIsAdmin.ForeColor = Color.ForestGreen;
                    if (userService.HasPermission(_selectedUser, Permissions.Completion) ||
                        _permissionSettings.HasPermissionByGroup(_selectedUser, Permissions.Completion,
                        workingobject)) chkUserCompletion.ForeColor = Color.ForestGreen;
                    if (userService.HasPermission(_selectedUser, Permissions.DeleteRule) ||
                        _permissionSettings.HasPermissionByGroup(_selectedUser, Permissions.DeleteRule,
                        workingobject)) chkUserCanDeleteRule.ForeColor = Color.ForestGreen;
                    SetButtonStatusUserCMC();
                }
                else
                {
                    panelUserEdit.Enabled = false;
                    panel4UserRights.Enabled = false;
                    panel4UserConfig.Enabled = false;
                    contentManagementControlUser.AllButNewEnabled = false;

                    txtUserName.Text = string.Empty;
                    txtUserPassword.Text = string.Empty;
                    chkUserIsAdmin.Checked = false;
                    chkUserCanDeleteRule.Checked = false;
                    chkUserCompletion.Checked = false;
                    chkUserCanChangeStateOfDocument.Checked = false;
                    chkUserCanDeleteDocuments.Checked = false;
                    chkUserCanMoveDocumentsToRec.Checked = false;
                    chkUserCanMoveDocuments.Checked = false;

                    chkUserCanTrainClient.Checked = false;
                    chkUserCanCompleteClient.Checked = false;
                    chkUserCanTrainClient.Enabled = false;
                    chkUserCanCompleteClient.Enabled = false;
                }
                UpdateMembershipLists();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        /// <summary>
        /// Loads the selected group the same way: permission boxes from the tracker's granted set,
        /// and client boxes from the pending entry for the selected client, else from the tracker.
        /// With no selected client the client boxes are disabled. The membership lists are rebuilt
        /// at the end, inside the same suppressed-events bracket.
        /// </summary>
        private void SetGroupValues()
        {
            try
            {
                _eventController.DisableEvents();

                if (_selectedUserGroup != null)
                {
                    panel4GroupRights.Enabled = true;
                    panel4GroupName.Enabled = true;
                    panel4GroupConfig.Enabled = true;
                    chkGroupCanViewClient.Enabled = true;
                    chkGroupCanTrainClient.Enabled = true;
                    chkGroupCanCompleteClient.Enabled = true;

                    txtGroupName.Text = _selectedUserGroup.Name;

                    contentManagementControlUserGroups.CopyEnabled = true;
                    contentManagementControlUserGroups.DeleteEnabled = true;

                    // GetTargetSettings gives the tracker entry seeded by AddOrUpdate.
                    // GrantedPermissions reflects every checkbox edit made since the last load or
                    // save.
                    var values = _permissionSettings.GetTargetSettings(_selectedUserGroup).GrantedPermissions;
                    chkGroupAdmin.Checked = values.Contains(Permissions.Admin);
                    chkGroupDeleteRule.Checked = values.Contains(Permissions.DeleteRule);
                    chkGroupLearn.Checked = values.Contains(Permissions.Learn);
                    chkGroupCompletion.Checked = values.Contains(Permissions.Completion);
                    chkGroupCanChangeStateOfDocument.Checked = values.Contains(Permissions.CanChangeState);
                    chkGroupCanDeleteDocuments.Checked = values.Contains(Permissions.CanDelete);
                    chkGroupCanMoveDocumentsToRec.Checked = values.Contains(Permissions.CanMoveDocToRec);
                    chkGroupCanMoveDocuments.Checked = values.Contains(Permissions.CanChangeStation);
                    if(!(selectedGroupClient is null))
                    {
                        List<ClientPermission> vliste = null;
                        ClientPermission cpKlon = null;
                        if (_groupClientsKlon.ContainsKey(_selectedUserGroup.Id))
                            vliste = _groupClientsKlon[_selectedUserGroup.Id];
                        if (vliste != null) cpKlon = GetClientPermissionById(vliste, selectedGroupClient.Id);
                        if (cpKlon is null) cpKlon = _permissionSettings.GetPermissions(_selectedUserGroup, selectedGroupClient);
                        chkGroupCanTrainClient.Checked = cpKlon != null && cpKlon.Permissions.Contains(Permissions.Learn);
                        chkGroupCanCompleteClient.Checked = cpKlon != null && cpKlon.Permissions.Contains(Permissions.Completion);
                    }
                    else
                    {
                        chkGroupCanViewClient.Enabled = false;
                        chkGroupCanTrainClient.Enabled = false;
                        chkGroupCanCompleteClient.Enabled = false;
                    }

                    SetButtonStatusGroupCMC();
                }
                else
                {
                    panel4GroupRights.Enabled = false;
                    panel4GroupName.Enabled = false;
                    panel4GroupConfig.Enabled = false;

                    txtGroupName.Text = string.Empty;
                    chkGroupAdmin.Checked = false;
                    chkGroupDeleteRule.Checked = false;
                    chkGroupLearn.Checked = false;
                    chkGroupCompletion.Checked = false;
                    chkGroupCanChangeStateOfDocument.Checked = false;
                    chkGroupCanDeleteDocuments.Checked = false;
                    chkGroupCanMoveDocumentsToRec.Checked = false;
                    chkGroupCanMoveDocuments.Checked = false;
                    chkGroupCanViewClient.Enabled = false;
                    chkGroupCanTrainClient.Enabled = false;
                    chkGroupCanCompleteClient.Enabled = false;
                    // With no group selected, only New stays enabled on the group toolbar.
                    contentManagementControlUserGroups.AllButNewEnabled = false;
                }
                UpdateMembershipLists();
            }
            catch (Exception ex)
            {
                HandleException(ex, false);
            }
            finally
            {
                _eventController.EnableEvents();
            }
        }

        #endregion
    }
}
