/*
 * Shows every user with the group's current members ticked and, on OK, raises UserListCreated with
 * the group and the complete ticked id list. Initialize stores the group and must run before OK,
 * since the event hands that stored group back. Because the full list is sent rather than a
 * difference, unticking a user drops them from the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Domain.Entities.Login;

namespace valreza.LearningTool
{
    /// <summary>
    /// Chooses the members of a user group: every user is listed, the group's members are ticked;
    /// OK hands the ticked user ids on as the group's new member list (UserListCreated).
    /// </summary>
    public partial class frmGroupMembership : FormBase
    {
        private readonly CheckedListBox lstUsers = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
        private readonly Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
        /// <summary>
        /// Set only by Initialize and passed back unchanged in the event args. It is null if
        /// Initialize received null.
        /// </summary>
        private UserGroup _userGroup;

        public event EventHandler<UserListEventArgs> UserListCreated;

        public frmGroupMembership()
        {
            Text = "Gruppenmitglieder";
            Size = new System.Drawing.Size(360, 480);
            StartPosition = FormStartPosition.CenterParent;
            buttonPanel.Controls.Add(btnCancel);
            buttonPanel.Controls.Add(btnOk);
            Controls.Add(lstUsers);
            Controls.Add(buttonPanel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            btnOk.Click += BtnOk_Click;
        }

        public void Initialize(List<User> users, UserGroup userGroup)
        {
            _userGroup = userGroup;
            // Falls back to the existing title "Gruppenmitglieder" when no group is given.
            Text = userGroup?.ToString() ?? Text;
            // A missing group gives an empty member list, so no user starts ticked.
            var memberIds = userGroup?.GetAssignedUserIds() ?? new List<int>();
            lstUsers.Items.Clear();
            foreach (var user in users)
            {
                // A user starts ticked when their id is among the members. For example, members
                // [5] and users 4 and 5 tick only user 5.
                lstUsers.Items.Add(user, memberIds.Contains(user.Id));
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Holds all ticked users, both kept and newly added, and is empty if none are ticked.
            var userIds = lstUsers.CheckedItems.Cast<User>().Select(x => x.Id).ToList();
            UserListCreated?.Invoke(this, new UserListEventArgs(_userGroup, userIds));
        }

        public class UserListEventArgs : EventArgs
        {
            public UserListEventArgs(UserGroup userGroup, List<int> users)
            {
                UserGroup = userGroup;
                Users = users;
            }

            public UserGroup UserGroup { get; }

            /// <summary>The ids of all users that are to belong to the group.</summary>
            public List<int> Users { get; }
        }
    }
}
