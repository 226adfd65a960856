/*
 * Lists the head-field setting containers of the completion field behaviour service by field name
 * and, for the selected container, shows one grid row per document type with a combo box of the
 * available behaviours. Save copies each row's chosen behaviour back into the setting object kept
 * in that row's Tag and then updates the whole container. Initialize must run first; it binds both
 * the combo column's choices and the field list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using Ninject;

namespace valreza.LearningTool.UI.Admin.Controls.FieldBehaviour
{
    /// <summary>
    /// The admin tab "Erfassungsverhalten": for each head field the completion behaviour per
    /// document type (<see cref="DoctypeDisplaySettingContainer"/> of
    /// <see cref="ICompletionFieldBehaviorService"/>); the chosen behaviours are saved per field.
    /// </summary>
    public class UcFieldBehaviourConfig : ControlBase
    {
        private readonly ListBox lstFields = new ListBox { Dock = DockStyle.Left, Width = 260 };
        private readonly DataGridView gridDoctypes = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
        private readonly DataGridViewTextBoxColumn colDoctype = new DataGridViewTextBoxColumn { HeaderText = "Dokumenttyp", ReadOnly = true };
        /// <summary>
        /// Cells hold the FieldDisplayBehaviour object itself (ValueMember Self), so a cell value
        /// can be written straight back into a setting.
        /// </summary>
        private readonly DataGridViewComboBoxColumn colBehaviour = new DataGridViewComboBoxColumn { HeaderText = "Erfassungsverhalten", DisplayMember = nameof(FieldDisplayBehaviour.DisplayName), ValueMember = nameof(FieldDisplayBehaviour.Self) };
        private readonly Button btnSave = new Button { Dock = DockStyle.Bottom, Text = "Speichern" };

        public UcFieldBehaviourConfig()
        {
            gridDoctypes.Columns.AddRange(colDoctype, colBehaviour);
            Controls.Add(gridDoctypes);
            Controls.Add(lstFields);
            Controls.Add(btnSave);
            // The list shows the field's name instead of the container's own text; the field
            // service is asked each time an item's text is formatted.
            lstFields.Format += (sender, e) => e.Value = FieldName(e.ListItem as DoctypeDisplaySettingContainer);
            lstFields.SelectedIndexChanged += (sender, e) => ShowContainer(lstFields.SelectedItem as DoctypeDisplaySettingContainer);
            btnSave.Click += BtnSave_Click;
            // A behaviour that the list does not offer stays as it is instead of raising an error dialog.
            gridDoctypes.DataError += (sender, e) => e.ThrowException = false;
        }

        private ICompletionFieldBehaviorService BehaviorService => Kernel.Instance.Get<ICompletionFieldBehaviorService>();

        public void Initialize()
        {
            try
            {
                // The choices are bound before the field list, because binding the list selects
                // its first container and fills the grid, whose combo cells need the choices.
                colBehaviour.DataSource = FieldDisplayBehaviour.GetFieldBehaviours();
                // Sorted by the same text that the list shows.
                lstFields.DataSource = BehaviorService.GetAllSettingContainersForHeadFields()
                    .OrderBy(FieldName).ToList();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private static string FieldName(DoctypeDisplaySettingContainer container)
        {
            if (container == null) return string.Empty;
            // Falls back to the FieldId as text when the field service returns no field.
            return Kernel.Instance.Get<IFieldService>().GetField(container.FieldId)?.ToString() ?? container.FieldId.ToString();
        }

        private void ShowContainer(DoctypeDisplaySettingContainer container)
        {
            // The grid is emptied first, so a null container leaves it empty.
            gridDoctypes.Rows.Clear();
            if (container == null) return;
            var doctypeService = Kernel.Instance.Get<IDoctypeService>();
            foreach (var setting in container.DoctypeSettings)
            {
                var index = gridDoctypes.Rows.Add(doctypeService.GetDoctype(setting.DoctypeId)?.ToString() ?? setting.DoctypeId.ToString(), setting.DisplayBehaviour);
                // The setting object is kept in the row's Tag; Save writes the choice back into it
                // without looking the setting up again.
                gridDoctypes.Rows[index].Tag = setting;
            }
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(lstFields.SelectedItem is DoctypeDisplaySettingContainer container)) return;
                // EndEdit commits a combo choice still being edited; without it the last change
                // would be lost on save.
                gridDoctypes.EndEdit();
                foreach (DataGridViewRow row in gridDoctypes.Rows)
                {
                    // Rows without a setting in the Tag, or whose cell value is not a
                    // FieldDisplayBehaviour, are skipped and keep their current behaviour.
                    if (row.Tag is DoctypeDisplaySetting setting && row.Cells[colBehaviour.Index].Value is FieldDisplayBehaviour behaviour)
                    {
                        setting.DisplayBehaviour = behaviour;
                    }
                }
                // The whole container is updated, also when no row changed.
                BehaviorService.Update(container);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
