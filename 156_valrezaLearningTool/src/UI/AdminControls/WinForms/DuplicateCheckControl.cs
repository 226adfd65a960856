/*
 * Shows the duplicate-check rules in a list box and edits either the selected rule or a new one in
 * a property grid. Every change is stored through the duplicate record service. Selecting an item
 * puts that same object into the grid, so edits change it directly, while "Neu" clears the
 * selection and shows a fresh rule. Saving inserts when Id is 0 and updates otherwise. Every save
 * or delete reloads the whole list and empties the grid. The service is fetched from the kernel on
 * each use, and all errors go to HandleException.
 */
using System;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using Ninject;

namespace valreza.Learning.WinForms.DuplicateCheck
{
    /// <summary>
    /// The admin tab "Doublettenprüfung": the rules of the duplicate check
    /// (<see cref="DuplicateSelectStyle"/>: which values must be equal, and what then happens),
    /// created, edited, saved and deleted through <see cref="IDuplicateRecordService"/>.
    /// </summary>
    public class DuplicateCheckControl : ControlBase
    {
        /// <summary>
        /// The list sets no display member, because the Format handler in the constructor supplies
        /// each item's text through Describe.
        /// </summary>
        private readonly ListBox lstStyles = new ListBox { Dock = DockStyle.Left, Width = 260 };
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button btnNew = new Button { Text = "Neu", AutoSize = true };
        private readonly Button btnSave = new Button { Text = "Speichern", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Löschen", AutoSize = true };

        public DuplicateCheckControl()
        {
            buttonPanel.Controls.AddRange(new Control[] { btnNew, btnSave, btnDelete });
            // WinForms docks the last-added control first, so the button panel takes the top, the
            // list takes the left below it, and the grid fills the rest.
            Controls.Add(propertyGrid);
            Controls.Add(lstStyles);
            Controls.Add(buttonPanel);
            lstStyles.Format += (sender, e) => e.Value = Describe(e.ListItem as DuplicateSelectStyle);
            // SelectedItem is the bound rule itself, so grid edits change that object in memory
            // until LoadData replaces the data source; with no selection the grid shows nothing.
            lstStyles.SelectedIndexChanged += (sender, e) => propertyGrid.SelectedObject = lstStyles.SelectedItem;
            btnNew.Click += (sender, e) =>
            {
                // Clearing the selection fires SelectedIndexChanged, which sets the grid to null,
                // so the new rule must be assigned after this call.
                lstStyles.ClearSelected();
                propertyGrid.SelectedObject = new DuplicateSelectStyle();
            };
            btnSave.Click += BtnSave_Click;
            btnDelete.Click += BtnDelete_Click;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // No data is loaded in the designer or when DebugTools.IsVisualStudio is true.
            if (DesignMode || DebugTools.IsVisualStudio) return;
            LoadData();
        }

        /// <summary>
        /// Resolved anew on every access; the control keeps no instance.
        /// </summary>
        private IDuplicateRecordService DuplicateRecordService => Kernel.Instance.Get<IDuplicateRecordService>();

        /// <summary>
        /// Joins the names of the equality flags that are set, then adds the action, e.g.
        /// AmountEqual and SupplierEqual with Action X give "Betrag, Lieferant =&gt; X"; with no
        /// flag set the text starts with " =&gt; ", and null gives an empty string.
        /// </summary>
        private static string Describe(DuplicateSelectStyle style)
        {
            if (style == null) return string.Empty;
            var parts = new System.Collections.Generic.List<string>();
            if (style.AmountEqual) parts.Add("Betrag");
            if (style.DocumentDateEqual) parts.Add("Belegdatum");
            if (style.DocumentNumberEqual) parts.Add("Belegnummer");
            if (style.SupplierEqual) parts.Add("Lieferant");
            if (style.BarcodeEqual) parts.Add("Barcode");
            if (style.ClientEqual) parts.Add("Firma");
            return string.Join(", ", parts) + " => " + style.Action;
        }

        private void LoadData()
        {
            try
            {
                lstStyles.DataSource = DuplicateRecordService.ServiceGetDuplicateSelectStyles();
                // Replacing the data source can change the selection and refill the grid, so the
                // grid is cleared explicitly afterwards.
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
                if (!(propertyGrid.SelectedObject is DuplicateSelectStyle style)) return;
                // Id 0 marks a rule that has never been stored, which is the kind "Neu" creates.
                if (style.Id == 0) DuplicateRecordService.ServiceInsertDuplicateSelectStyles(style);
                else DuplicateRecordService.ServiceUpdateDuplicateSelectStyles(style);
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
                // Delete uses the list selection, not the grid, so a new unsaved rule, which has
                // no list selection, leaves this as a no-op.
                if (!(lstStyles.SelectedItem is DuplicateSelectStyle style)) return;
                DuplicateRecordService.ServiceDeleteDuplicateSelectStyles(style);
                LoadData();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
