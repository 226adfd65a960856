/*
 * Lists the clients of the chosen profile in a list box and edits the selected one in a property
 * grid. New puts an unsaved client into the grid, Save inserts or updates whatever client the grid
 * holds, and Delete asks before removing the list selection. Initialize must be called to fill the
 * list, and every successful save or delete calls it again, which rebinds the list and empties the
 * grid. Every failure is passed to HandleException.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls.AddressConfigControls
{
    /// <summary>
    /// The admin tab "Firmen": the clients (companies) of the chosen profile, created, edited,
    /// saved and deleted through <see cref="IClientService"/>.
    /// </summary>
    public class ClientAdminControl : ControlBase
    {
        private readonly ListBox lstClients = new ListBox { Dock = DockStyle.Left, Width = 260 };
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button btnNew = new Button { Text = "Neu", AutoSize = true };
        private readonly Button btnSave = new Button { Text = "Speichern", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Löschen", AutoSize = true };

        public ClientAdminControl()
        {
            buttonPanel.Controls.AddRange(new Control[] { btnNew, btnSave, btnDelete });
            // The control added last is docked first: the button panel takes the top edge, the
            // list box the left edge below it, and the grid fills the rest.
            Controls.Add(propertyGrid);
            Controls.Add(lstClients);
            Controls.Add(buttonPanel);
            // The grid shows the list's own item, so edits in the grid change that object in
            // memory before Save is pressed.
            lstClients.SelectedIndexChanged += (sender, e) => propertyGrid.SelectedObject = lstClients.SelectedItem;
            btnNew.Click += (sender, e) =>
            {
                lstClients.ClearSelected();
                // The new client belongs to the chosen profile and starts active; because the list
                // selection is cleared, Delete ignores it.
                propertyGrid.SelectedObject = new Client { ProfileId = WorkingObject.Instance.ChosenProfileId, IsActive = true };
            };
            btnSave.Click += BtnSave_Click;
            btnDelete.Click += BtnDelete_Click;
        }

        /// <summary>
        /// Resolved from the kernel on every access rather than kept.
        /// </summary>
        private IClientService ClientService => Kernel.Instance.Get<IClientService>();

        public void Initialize()
        {
            try
            {
                lstClients.DataSource = ClientService.GetClientsByProfile(WorkingObject.Instance.ChosenProfileId);
                propertyGrid.SelectedObject = null;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(propertyGrid.SelectedObject is Client client)) return;
                // An Id of 0 or below marks a client not yet stored, such as one created by New; a
                // positive Id is updated.
                if (client.Id <= 0) ClientService.Insert(client);
                else ClientService.Update(client);
                Initialize();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(lstClients.SelectedItem is Client client)) return;
                // The prompt text comes from the client's ToString; any answer but Yes cancels.
                if (MessageBox.Show(this, client + " löschen?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                ClientService.Delete(client);
                // Reloading rebinds the list to the service's current clients and clears the grid.
                Initialize();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
