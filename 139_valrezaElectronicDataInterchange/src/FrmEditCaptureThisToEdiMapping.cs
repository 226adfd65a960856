/*
 * The mapping tool's main window keeps one current mapping, its file path and its model, which the
 * schema-field editor and Save both use. Choosing a file in the combo box loads its model and
 * makes it current through SetCaptureThisToEdiMappingModel, and the first file is chosen at
 * startup. New mapping opens a separate dialog seeded with the selected file entry.
 */
using System;
using System.Windows.Forms;
using valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool
{
    /// <summary>
    /// Main window of the mapping tool: picks a mapping file, creates a new mapping from it, edits its
    /// schema fields and saves it.
    /// </summary>
    public class FrmEditCaptureThisToEdiMapping : Form
    {
        private readonly ComboBox cbMappingFiles = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private string _filePath;
        private CaptureThisToEdiMappingModel _captureThisToEdiMappingModel;

        public FrmEditCaptureThisToEdiMapping()
        {
            var panButtons = new FlowLayoutPanel { Dock = DockStyle.Fill };
            // The selected entry is read with as, so when there are no files the dialog gets null.
            panButtons.Controls.Add(CreateButton("Neues Mapping", (s, e) => new FrmCreateNewMapping(cbMappingFiles.SelectedItem as MappingFileSelectionModel).ShowDialog(this)));
            panButtons.Controls.Add(CreateButton("Schemafelder bearbeiten", (s, e) => { using (var frm = new FrmSchemaFieldsEdit(_captureThisToEdiMappingModel)) frm.ShowDialog(this); }));
            // Save writes the current model back to the path it was loaded from.
            panButtons.Controls.Add(CreateButton("Speichern", (s, e) => MappingFileHelper.SaveMappingModel(_filePath, _captureThisToEdiMappingModel)));
            Controls.Add(panButtons);
            // The combo box is added after the Fill panel, so it is docked first and holds the top
            // edge.
            Controls.Add(cbMappingFiles);
            ClientSize = new System.Drawing.Size(420, 70);
            Text = "VALREZA Mapping Tool";

            MappingFileHelper.FillComboBox(cbMappingFiles);
            // The handler is attached after the box is filled and before index 0 is chosen, so
            // that choice loads the first mapping.
            cbMappingFiles.SelectedIndexChanged += (s, e) =>
            {
                var selectedItem = (MappingFileSelectionModel)cbMappingFiles.SelectedItem;
                SetCaptureThisToEdiMappingModel(selectedItem.FilePath, MappingFileHelper.LoadSelectedMappingModel(selectedItem.FilePath));
            };
            // With no mapping files nothing is loaded, and the path and model stay null.
            if (cbMappingFiles.Items.Count > 0)
                cbMappingFiles.SelectedIndex = 0;
        }

        public string FilePath => _filePath;

        public CaptureThisToEdiMappingModel CaptureThisToEdiMappingModel => _captureThisToEdiMappingModel;

        /// <summary>
        /// Makes the given mapping the one that is edited and saved.
        /// </summary>
        public void SetCaptureThisToEdiMappingModel(string filePath, CaptureThisToEdiMappingModel captureThisToEdiMappingModel)
        {
            _filePath = filePath;
            _captureThisToEdiMappingModel = captureThisToEdiMappingModel;
            Text = "VALREZA Mapping Tool - " + captureThisToEdiMappingModel.Name;
        }

        private static Button CreateButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }
    }
}
