/*
 * Lists maintenance entries from the maintenance service and edits the selected or a new one in a
 * property grid. Selecting an entry puts that object into the grid, so edits change it in place;
 * "Neu" clears the selection and shows a fresh active entry. "Speichern" hands the grid's entry to
 * InsertOrUpdate, "Löschen" deletes the list's selected entry, and both reload the list, which
 * also empties the grid. Errors go to HandleException.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using Ninject;

namespace valreza.Learning.WinForms.Maintenance
{
    /// <summary>
    /// The admin tab "Wartungsmodus": the maintenance windows (<see cref="MaintenanceEntry"/>) of
    /// <see cref="IMaintenanceService"/>; an entry is created, edited and saved, or deleted.
    /// </summary>
    public class MaintenanceControl : ControlBase
    {
        private readonly ListBox lstEntries = new ListBox { Dock = DockStyle.Left, Width = 260 };
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false, HelpVisible = false };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button btnNew = new Button { Text = "Neu", AutoSize = true };
        private readonly Button btnSave = new Button { Text = "Speichern", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Löschen", AutoSize = true };

        public MaintenanceControl()
        {
            buttonPanel.Controls.AddRange(new Control[] { btnNew, btnSave, btnDelete });
            // Because the last-added control docks first, the buttons take the top, the list the
            // left and the grid the rest.
            Controls.Add(propertyGrid);
            Controls.Add(lstEntries);
            Controls.Add(buttonPanel);
            // The as-cast leaves the grid empty when the selection is not a MaintenanceEntry or
            // there is none.
            lstEntries.SelectedIndexChanged += (sender, e) => propertyGrid.SelectedObject = lstEntries.SelectedItem as MaintenanceEntry;
            btnNew.Click += (sender, e) =>
            {
                // Must run before the new entry is assigned, since it fires SelectedIndexChanged,
                // which would reset the grid to null.
                lstEntries.ClearSelected();
                // A new entry starts active for one hour from the click, e.g. clicking at 14:00
                // gives 14:00 to 15:00.
                propertyGrid.SelectedObject = new MaintenanceEntry { ActiveFromTime = DateTime.Now, ExpireTime = DateTime.Now.AddHours(1), Active = true };
            };
            btnSave.Click += BtnSave_Click;
            btnDelete.Click += BtnDelete_Click;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode || DebugTools.IsVisualStudio) return;
            // No data is loaded in the designer or when DebugTools.IsVisualStudio is true.
            LoadData();
        }

        private IMaintenanceService MaintenanceService => Kernel.Instance.Get<IMaintenanceService>();

        private void LoadData()
        {
            try
            {
                lstEntries.DataSource = MaintenanceService.GetAll(true);
                // The grid is cleared after the rebind, so a stale or deleted entry is never left
                // in it.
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
                if (!(propertyGrid.SelectedObject is MaintenanceEntry entry)) return;
                // A single call serves new and existing entries alike.
                MaintenanceService.InsertOrUpdate(entry);
                LoadData();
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
                // Deletes the list's selection rather than the grid's object, so an unsaved new
                // entry cannot be deleted here.
                if (!(lstEntries.SelectedItem is MaintenanceEntry entry)) return;
                MaintenanceService.Delete(entry);
                LoadData();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
