/*
 * A fixed dialog creates a new mapping file by copying an existing one picked in the combo box. On
 * Create, it checks the name and the base selection, builds a file name in the base file's folder
 * and refuses a path that already exists. It then loads the base model, stamps its name, dates,
 * user and assembly version, maps it to CaptureThisToEdiMapping and writes it as indented JSON.
 * The new path and model go to the owning edit form before the dialog closes with OK, while Abort
 * closes with Abort.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using AutoMapper;

using valreza.CaptureThis.Common.Presentation;
using valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels;
using valreza.ElectronicDataInterchange.SchemaMapper;
using valreza.ElectronicDataInterchange.SchemaMapper.Model;

using Newtonsoft.Json;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool
{
    public class FrmCreateNewMapping : Form
    {
        public FrmCreateNewMapping(MappingFileSelectionModel preSelectedMappingFile)
        {
            InitializeComponent();

            BackColor = LayoutContainer.CurrentLayoutContainer.DefaultControlBackground;
            btnAbort.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorOrange;
            btnAbort.ForeColor = Color.White;
            btnCreate.BackColor = LayoutContainer.CurrentLayoutContainer.BrandColorOrange;
            btnCreate.ForeColor = Color.White;

            // The combo box is filled before SelectedItem is set, since an item can only be
            // selected among entries already in the list.
            MappingFileHelper.FillComboBox(cbMappingFiles);

            cbMappingFiles.SelectedItem = preSelectedMappingFile;
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            string newMappingName = tbNewMappingFileName.Text;
            if (string.IsNullOrWhiteSpace(newMappingName))
            {
                MessageBox.Show("Namen des neuen Mappings angeben", "Achtung");
                return;
            }

            string fileName = ConvertNameToFileName(newMappingName);

            var selectedItem = cbMappingFiles.SelectedItem as MappingFileSelectionModel;
            if (selectedItem == null)
            {
                MessageBox.Show("Schemamapping als Grundlage auswählen", "Achtung");
                return;
            }

            // The new file goes into the same folder as the base mapping, so the existence check
            // compares against siblings of the base file.
            var directory = Path.GetDirectoryName(selectedItem.FilePath);
            var newFilePath = Path.Combine(directory, fileName);

            if (File.Exists(newFilePath))
            {
                MessageBox.Show("Es existiert bereits ein Mapping mit diesem Namen!", "Achtung");
                return;
            }

            // The loaded base model becomes the new model, so all mapping content is copied and
            // only the metadata below changes.
            var newMapping = MappingFileHelper.LoadSelectedMappingModel(selectedItem.FilePath);
            newMapping.Name = newMappingName;
            newMapping.CreateDate = DateTime.Now;
            newMapping.UpdateDate = DateTime.Now;
            newMapping.UpdateUserName = Environment.UserName;
            newMapping.CaptureThisVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The view model is converted to the schema model first, so the file holds the
            // CaptureThisToEdiMapping shape rather than the view model.
            var captureThisToEdiMapping = ModelMapper.Mapper.Map<CaptureThisToEdiMapping>(newMapping);

            string json = JsonConvert.SerializeObject(captureThisToEdiMapping, Formatting.Indented);
            File.WriteAllText(newFilePath, json);

            // The owner gets the file path together with the view model, not the serialized schema
            // model.
            var frmEdit = Owner as FrmEditCaptureThisToEdiMapping;
            frmEdit.SetCaptureThisToEdiMappingModel(newFilePath, newMapping);

            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnAbort_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Abort;
            Close();
        }

        /// <summary>
        /// Each character that is invalid in a file name is replaced by an underscore, so "Kunde
        /// A/B" becomes "Kunde A_B.json".
        /// </summary>
        private static string ConvertNameToFileName(string newMappingName)
        {
            string result = newMappingName;
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                result = result.Replace(invalidChar.ToString(), "_");
            }

            return result + ".json";
        }

        #region Designer generated Code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblSelectBaseMapping;
        private System.Windows.Forms.ComboBox cbMappingFiles;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbNewMappingFileName;
        private Button btnCreate;
        private Button btnAbort;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The Click handlers for both buttons are wired here, so the constructor must call this
        /// before touching any control.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSelectBaseMapping = new System.Windows.Forms.Label();
            this.cbMappingFiles = new System.Windows.Forms.ComboBox();
            this.lblName = new System.Windows.Forms.Label();
            this.tbNewMappingFileName = new System.Windows.Forms.TextBox();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnAbort = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSelectBaseMapping
            // 
            this.lblSelectBaseMapping.AutoSize = true;
            this.lblSelectBaseMapping.Location = new System.Drawing.Point(12, 9);
            this.lblSelectBaseMapping.Name = "lblSelectBaseMapping";
            this.lblSelectBaseMapping.Size = new System.Drawing.Size(316, 13);
            this.lblSelectBaseMapping.TabIndex = 0;
            this.lblSelectBaseMapping.Text = "Schemamapping als Grundlage für ein neues Mapping auswählen";
            // 
            // cbMappingFiles
            // 
            this.cbMappingFiles.BackColor = System.Drawing.Color.White;
            this.cbMappingFiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMappingFiles.FormattingEnabled = true;
            this.cbMappingFiles.Location = new System.Drawing.Point(15, 25);
            this.cbMappingFiles.Name = "cbMappingFiles";
            this.cbMappingFiles.Size = new System.Drawing.Size(316, 21);
            this.cbMappingFiles.TabIndex = 1;
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 62);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(137, 13);
            this.lblName.TabIndex = 2;
            this.lblName.Text = "Name des neuen Mappings";
            // 
            // tbNewMappingFileName
            // 
            this.tbNewMappingFileName.Location = new System.Drawing.Point(15, 78);
            this.tbNewMappingFileName.Name = "tbNewMappingFileName";
            this.tbNewMappingFileName.Size = new System.Drawing.Size(316, 20);
            this.tbNewMappingFileName.TabIndex = 3;
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(15, 104);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(194, 23);
            this.btnCreate.TabIndex = 4;
            this.btnCreate.Text = "Erstellen und zur Bearbeitung öffnen";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // btnAbort
            // 
            this.btnAbort.Location = new System.Drawing.Point(256, 104);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(75, 23);
            this.btnAbort.TabIndex = 5;
            this.btnAbort.Text = "Abbrechen";
            this.btnAbort.UseVisualStyleBackColor = true;
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // FrmCreateNewMapping
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(346, 141);
            this.Controls.Add(this.btnAbort);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.tbNewMappingFileName);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.cbMappingFiles);
            this.Controls.Add(this.lblSelectBaseMapping);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmCreateNewMapping";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VALREZA Mapping Tool";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Designer generated Code
    }
}
