/*
 * Copies fields and tables from a source document type to the ticked target types of the chosen
 * profile. Both the source and the targets come from one list loaded in the constructor. On
 * "Abgleichen" the source's fields and table ids are read once. Each target is then compared with
 * them, and only the missing ones are added, as the two check boxes allow. The dialog closes
 * itself and sets OK only if at least one addition happened.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Presentation.Forms;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using Ninject;

namespace valreza.LearningTool
{
    /// <summary>
    /// Aligns document types with a source document type: each ticked target gets the fields (with
    /// their order) and the tables of the source that it lacks (<see cref="IDoctypeService"/>).
    /// Returns OK when something was changed, else Cancel.
    /// </summary>
    public class frmSyncDoctypes : FormBase
    {
        /// <summary>
        /// DropDownList allows only a listed document type as the source.
        /// </summary>
        private readonly ComboBox cbSource = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = nameof(Doctype.DisplayName) };
        private readonly Label lblTargets = new Label { Dock = DockStyle.Top, Text = "Abzugleichende Dokumenttypen:", Height = 20 };
        private readonly CheckedListBox lstTargets = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, DisplayMember = nameof(Doctype.DisplayName) };
        private readonly FlowLayoutPanel optionPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
        private readonly CheckBox chkFields = new CheckBox { Text = "Felder", Checked = true, AutoSize = true };
        private readonly CheckBox chkTables = new CheckBox { Text = "Tabellen", Checked = true, AutoSize = true };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button btnCancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
        /// <summary>
        /// Carries no DialogResult, unlike Cancel; BtnOk_Click sets the result itself, depending on
        /// whether anything changed.
        /// </summary>
        private readonly Button btnOk = new Button { Text = "Abgleichen" };

        public frmSyncDoctypes()
        {
            Text = "Dokumenttypen abgleichen";
            Size = new System.Drawing.Size(400, 520);
            StartPosition = FormStartPosition.CenterParent;
            optionPanel.Controls.Add(chkFields);
            optionPanel.Controls.Add(chkTables);
            buttonPanel.Controls.Add(btnCancel);
            buttonPanel.Controls.Add(btnOk);
            Controls.Add(lstTargets);
            Controls.Add(lblTargets);
            Controls.Add(cbSource);
            Controls.Add(optionPanel);
            Controls.Add(buttonPanel);
            CancelButton = btnCancel;
            btnOk.Click += BtnOk_Click;

            // Loaded once, for the profile chosen in WorkingObject when the form is created,
            // sorted by DisplayName; the combo and the list hold the same objects.
            var doctypes = Kernel.Instance.Get<IDoctypeService>().GetDoctypesForProfile(WorkingObject.Instance.ChosenProfileId).OrderBy(x => x.DisplayName).ToList();
            cbSource.DataSource = doctypes;
            foreach (var doctype in doctypes) lstTargets.Items.Add(doctype);
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Nothing happens and the form stays open when no source is selected.
            if (!(cbSource.SelectedItem is Doctype source)) return;
            var doctypeService = Kernel.Instance.Get<IDoctypeService>();
            var changed = false;
            Cursor = Cursors.WaitCursor;
            try
            {
                // Read once before the loop; every target is compared against this same snapshot
                // of the source.
                var sourceFields = doctypeService.GetDoctypeFields(source.Id);
                var sourceTableIds = doctypeService.GetTableIdsForDoctype(source);
                // The source is skipped by Id even if it is also ticked as a target.
                foreach (var target in lstTargets.CheckedItems.Cast<Doctype>().Where(x => x.Id != source.Id))
                {
                    if (chkFields.Checked)
                    {
                        var targetFieldIds = doctypeService.GetFieldIdsForDoctype(target.Id);
                        // e.g. source fields A, B, C and target field B: A and C are added.
                        foreach (var doctypeField in sourceFields.Where(x => !targetFieldIds.Contains(x.FieldId)))
                        {
                            // Each field keeps the source's Priority, so the target gets the same
                            // order; changed stays true once any call returns true.
                            changed |= doctypeService.AddFieldToDoctype(doctypeField.FieldId, target.Id, doctypeField.Priority);
                        }
                    }
                    if (chkTables.Checked)
                    {
                        var targetTableIds = doctypeService.GetTableIdsForDoctype(target);
                        foreach (var tableId in sourceTableIds.Where(x => !targetTableIds.Contains(x)))
                        {
                            // Every table added counts as a change, since no result is taken from
                            // the call.
                            doctypeService.AddTableToDoctype(tableId, target.Id);
                            changed = true;
                        }
                    }
                }
            }
            finally
            {
                // Only the cursor is reset here; exceptions from the service are not caught in
                // this method.
                Cursor = Cursors.Default;
            }
            // Cancel when nothing was added, e.g. no target ticked or all targets already
            // complete.
            DialogResult = changed ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }
    }
}
