/*
 * Lists the clients that the target user or group does not hold yet, lets the user tick clients
 * and the Trainieren/Erfassen rights, and reports both on OK through ClientListCreated. One of the
 * two Initialize overloads must run before the form is shown, or the list stays empty. Both
 * overloads pass the target's assigned client ids to Fill, which filters them out. BtnOk_Click
 * only builds and raises the event, so storing the new permissions is left to the subscriber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Login;

namespace valreza.LearningTool
{
    /// <summary>
    /// Adds clients (companies) to a user or a group: the clients of the profile that the target
    /// has no permission for yet are listed; OK hands the ticked ones on with the ticked rights
    /// (ClientListCreated).
    /// </summary>
    public class frmClientPermissions : FormBase
    {
        private readonly CheckedListBox lstClients = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly FlowLayoutPanel permissionPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
        private readonly CheckBox chkLearn = new CheckBox { Text = "Trainieren", AutoSize = true, Checked = true };
        private readonly CheckBox chkCompletion = new CheckBox { Text = "Erfassen", AutoSize = true, Checked = true };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
        /// <summary>
        /// Because of DialogResult.OK, a modal dialog closes after the Click handler that raises
        /// ClientListCreated has returned.
        /// </summary>
        private readonly Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK };

        public event EventHandler<ClientListEventArgs> ClientListCreated;

        public frmClientPermissions()
        {
            Text = "Firmen hinzufügen";
            Size = new System.Drawing.Size(360, 480);
            StartPosition = FormStartPosition.CenterParent;
            permissionPanel.Controls.Add(chkLearn);
            permissionPanel.Controls.Add(chkCompletion);
            buttonPanel.Controls.Add(btnCancel);
            buttonPanel.Controls.Add(btnOk);
            Controls.Add(lstClients);
            Controls.Add(permissionPanel);
            Controls.Add(buttonPanel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            btnOk.Click += BtnOk_Click;
        }

        public void Initialize(List<Client> clients, UserGroup userGroup)
        {
            Fill(clients, userGroup?.GetClientsList());
        }

        public void Initialize(List<Client> clients, User user)
        {
            Fill(clients, user?.GetClientsList());
        }

        /// <summary>
        /// The list is cleared first, so calling Initialize again does not duplicate entries. A
        /// null client list shows nothing, and a null id list shows every client. For example,
        /// clients 1, 2, 3 with assigned ids [2] list 1 and 3.
        /// </summary>
        private void Fill(List<Client> clients, List<int> assignedClientIds)
        {
            lstClients.Items.Clear();
            foreach (var client in clients ?? new List<Client>())
            {
                if (assignedClientIds != null && assignedClientIds.Contains(client.Id)) continue;
                lstClients.Items.Add(client);
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            var permissions = new List<Permissions>();
            // If neither box is ticked, an empty permission list is still passed on.
            if (chkLearn.Checked) permissions.Add(Permissions.Learn);
            if (chkCompletion.Checked) permissions.Add(Permissions.Completion);
            // The cast holds because Fill only adds Client objects. If nothing is ticked, the
            // event still fires with an empty id list.
            var clientIds = lstClients.CheckedItems.Cast<Client>().Select(x => x.Id).ToList();
            ClientListCreated?.Invoke(this, new ClientListEventArgs(clientIds, permissions));
        }
    }
}
