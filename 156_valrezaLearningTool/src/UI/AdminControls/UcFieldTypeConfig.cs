/*
 * Lists field types by display name and edits the selected one in a property grid; for a read-only
 * type the grid and Delete are disabled, and Save and Delete refuse such types on their own as
 * well. New puts a fresh FieldType into an enabled grid, Save inserts or updates it in one service
 * call, and both Save and Delete reload the list through Initialize, which must run first.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls.Fieldtype
{
    /// <summary>
    /// The admin tab "Feldtypen": the field types of <see cref="IFieldTypeService"/>, created,
    /// edited, saved and deleted (read-only types are shown but not changed).
    /// </summary>
    public class UcFieldTypeConfig : ControlBase
    {
        private readonly ListBox lstFieldTypes = new ListBox { Dock = DockStyle.Left, Width = 260, DisplayMember = nameof(FieldType.DisplayName) };
        private readonly PropertyGrid propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private readonly Button btnNew = new Button { Text = "Neu", AutoSize = true };
        private readonly Button btnSave = new Button { Text = "Speichern", AutoSize = true };
        private readonly Button btnDelete = new Button { Text = "Löschen", AutoSize = true };

        public UcFieldTypeConfig()
        {
            buttonPanel.Controls.AddRange(new Control[] { btnNew, btnSave, btnDelete });
            Controls.Add(propertyGrid);
            Controls.Add(lstFieldTypes);
            Controls.Add(buttonPanel);
            lstFieldTypes.SelectedIndexChanged += (sender, e) =>
            {
                var fieldType = lstFieldTypes.SelectedItem as FieldType;
                propertyGrid.SelectedObject = fieldType;
                // A null selection leaves the grid enabled; only a read-only type disables it, and
                // Delete follows the same state.
                propertyGrid.Enabled = fieldType == null || !fieldType.IsReadOnly;
                btnDelete.Enabled = propertyGrid.Enabled;
            };
            btnNew.Click += (sender, e) =>
            {
                // Clearing the selection runs the selection handler, which empties the grid and
                // enables Delete; the new type is put into the grid afterwards.
                lstFieldTypes.ClearSelected();
                propertyGrid.SelectedObject = new FieldType();
                propertyGrid.Enabled = true;
            };
            btnSave.Click += BtnSave_Click;
            btnDelete.Click += BtnDelete_Click;
        }

        private IFieldTypeService FieldTypeService => Kernel.Instance.Get<IFieldTypeService>();

        public void Initialize()
        {
            try
            {
                lstFieldTypes.DataSource = FieldTypeService.GetFieldtypes().OrderBy(x => x.DisplayName).ToList();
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
                // Read-only types are rejected here too, since disabling the grid does not disable
                // the Save button.
                if (!(propertyGrid.SelectedObject is FieldType fieldType) || fieldType.IsReadOnly) return;
                FieldTypeService.InsertOrUpdateFieldtype(fieldType);
                // The reload rebinds the list and empties the grid, so the saved type must be
                // selected again to edit it further.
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
                // Read-only types are never deleted, even if the button is enabled.
                if (!(lstFieldTypes.SelectedItem is FieldType fieldType) || fieldType.IsReadOnly) return;
                if (MessageBox.Show(this, fieldType.DisplayName + " löschen?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                FieldTypeService.DeleteFieldtype(fieldType);
                Initialize();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
