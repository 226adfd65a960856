/*
 * Shows the per-folder QA results of a header-field recognition run in a grid and opens a detail
 * form for one field. An Initialize overload taking a manager or a HeaderConfig sets the shared
 * manager, container and profile fields. Those fields must be set before AddResult, LoadResults or
 * the grid code run, since all of them dereference the fields. AddResult sends each file through
 * the manager. LoadResults then lists the folders and binds the grid for the selected one.
 * Changing the folder selection rebuilds the grid, and the details button reads the folder result
 * cached alongside it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using valreza.CaptureThis.Common.Presentation;
using valreza.Data;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.ValueObjects.QA;

using DevExpress.XtraEditors;

namespace Stammdatentest.Analyse
{
    #region class FieldAnalyzeControl

    public class FieldAnalyzeControl :
         ControlBase
    {
        #region private members

        #endregion

        #region constructor / destructor

        public FieldAnalyzeControl()
        {
            InitializeComponent();

        }

        #endregion

        #region private structure

        /// <summary>
        /// After either manager-based Initialize, container is the same object as manager.QsResult
        /// and profile is the manager's HeaderConfig.
        /// </summary>
        private valreza.Learning.Domain.ValueObjects.QA.HeaderQsResult container;
        private valreza.Learning.Domain.ValueObjects.QA.HeaderQsManager manager;
        private valreza.Learning.Domain.ValueObjects.Profiles.HeaderConfig profile;
        private string mainTableName;

        public valreza.Learning.Domain.ValueObjects.QA.HeaderQsResult HeaderQsResult
        {
            get { return container; }
            set { container = value; }
        }

        public valreza.Learning.Domain.ValueObjects.QA.HeaderQsManager Manager
        {
            get { return manager; }
            set { manager = value; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// A new empty result replaces the manager's QsResult, so any result the manager held
        /// earlier is no longer reachable from here.
        /// </summary>
        public void Initialize(valreza.Learning.Domain.ValueObjects.QA.HeaderQsManager manager)
        {
            this.manager = manager;
            this.manager.QsResult = new valreza.Learning.Domain.ValueObjects.QA.HeaderQsResult();
            HeaderQsResult = this.manager.QsResult;
            HeaderQsResult.HeaderConfig = this.manager.HeaderConfig;
            profile = this.manager.HeaderConfig;

        }


        /// <summary>
        /// Builds its own manager around the given config. The config must not be null, because its
        /// Connection is read before anything else.
        /// </summary>
        public void Initialize(valreza.Learning.Domain.ValueObjects.Profiles.HeaderConfig headerConfig)
        {
            this.manager = new valreza.Learning.Domain.ValueObjects.QA.HeaderQsManager();
            manager.QsResult = new valreza.Learning.Domain.ValueObjects.QA.HeaderQsResult();
            manager.HeaderConfig = headerConfig;

            // The connection is opened only when the wrapper exists but holds no live connection,
            // so a connection that is already open is reused.
            if (headerConfig.Connection != null && headerConfig.Connection.Connection == null )
            {
                headerConfig.Connection.OpenConnection();
            }

            // A config without a Connection wrapper leaves manager.Connection unset.
            if (headerConfig.Connection != null)
                manager.Connection = headerConfig.Connection.Connection;
   
            HeaderQsResult = manager.QsResult;
            HeaderQsResult.HeaderConfig = headerConfig;
            profile = headerConfig;

        }

        public void AddResult(string id, string folder)
        {
            // Runs the QA check for one file. The results collect in manager.QsResult, which is
            // the same container this control displays.
            manager.RunQsForFile(id, folder);
        }

        public void AddResult(string id, string folder, valreza.CaptureThis.Common.Recognition.RecognitionResultSetBase currentResults)
        {
            if (profile.UpdateTable == true)
            {
   
            }
            // Passes the caller's current recognition results along with the file. Because
            // profile.UpdateTable is read first, an Initialize overload must have run, or this
            // throws.
            manager.RunQsForFile(id, folder, currentResults);
        }

        public void LoadResults()
        {
            this.cbLoadFields.Items.Clear();

            // The main result's folder is always the first entry, followed by one entry per key of
            // FolderResults in enumeration order.
            cbLoadFields.Items.Add(this.HeaderQsResult.MainResult.FolderName);
            foreach (KeyValuePair<string, valreza.Learning.Domain.ValueObjects.QA.FolderResult> fr in this.HeaderQsResult.FolderResults)
	        {
                cbLoadFields.Items.Add(fr.Key);
	        }

            // The combo box was just cleared, so no item is selected here and GetSelectedFolder
            // falls back to the box's Text.
            this.Initialize("Nacherfassung");
        }

        private string GetSelectedFolder()
        {
            // With no item selected, the text typed into the combo box is used as the folder name
            // instead.
            if (this.cbLoadFields.SelectedItem != null)
            {
                return this.cbLoadFields.SelectedItem.ToString();
            }
            else
            {
                return this.cbLoadFields.Text;
            }
        }

        /// <summary>
        /// Stores the table name, which is later handed on to the details form.
        /// </summary>
        public void Initialize(string mainTableName)
        {
            this.mainTableName = mainTableName;
            // Fails when no Initialize overload has created a result container yet.
            if (this.container == null)
            {
                throw new Exception("Bitte Erkennung starten");
            }

            this.lblNoCompletionCount.Text = this.manager.noCompletionCount.ToString();

            // Both the table and the cached folder result are looked up with the same selected
            // folder, so the grid rows and currentFolderResult stay in step.
            System.Data.DataTable dt = this.container.ToDataTable(this.profile, this.GetSelectedFolder());
            this.currentFolderResult = this.HeaderQsResult.GetFolderResult(this.GetSelectedFolder());

            this.gridView1.DataSource = dt;
        }

        public string MainTableName
        {
            get { return this.mainTableName; }
            set { this.mainTableName = value; }
        }
        #endregion

        #region protected methods

        #endregion

        #region event treatment

        private void btnExport_Click(object sender, EventArgs e)
        {
          
        }

        private void btnViewDetails_Click(object sender, EventArgs e)
        {
            // Does nothing when the grid has no current row.
            object o = gridView1.CurrentRow;

            if (o != null)
            {
                System.Windows.Forms.DataGridViewRow dr = o as System.Windows.Forms.DataGridViewRow;

                // The "Feld" column of the current row is the key into the cached folder result.
                // An empty or null cell opens no form.
                var value = Convert.ToString(dr.Cells["Feld"].Value);
                if (!string.IsNullOrEmpty(value))
                {
                    frmDetails f = new frmDetails();
                    f.Results = this.currentFolderResult.Results[value];
                    // The details form receives this control's table name, profile and whole
                    // container, as well as the selected field's results.
                    f.Initialize(this.mainTableName, this.profile, this.container, value);
                    f.Show();
                }
            }
        }

       
        private void cbLoadFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            string folder = this.GetSelectedFolder();
            // Initialize reads the new selection itself, so this rebuilds the grid and the cached
            // folder result for the chosen folder.
            this.Initialize("Nacherfassung");
        }

        #endregion

        /// <summary>
        /// Disposes the designer component container, if one was created, before the base control
        /// is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region private methods

        #endregion

        #region private structure

        #endregion

        #region protected structure

        #endregion

        #region Komponenten-Designer-generierter Code

        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnExport = new DevExpress.XtraEditors.SimpleButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.chkRecognized = new System.Windows.Forms.CheckBox();
            this.chkDark = new System.Windows.Forms.CheckBox();
            this.chkNotDark = new System.Windows.Forms.CheckBox();
            this.chkNotRecognized = new System.Windows.Forms.CheckBox();
            this.chkCorrect = new System.Windows.Forms.CheckBox();
            this.chkNotCorrect = new System.Windows.Forms.CheckBox();
            this.btnViewDetails = new DevExpress.XtraEditors.SimpleButton();
            this.label3 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.gridView1 = new System.Windows.Forms.DataGridView();
            this.cbLoadFields = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblNoCompletionCount = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(667, 577);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(165, 23);
            this.btnExport.TabIndex = 1;
            this.btnExport.Text = "Dokumente aus Archiv laden";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 417);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(141, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Folgende Felder exportieren:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(664, 417);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Eigenschaften";
            // 
            // chkRecognized
            // 
            this.chkRecognized.AutoSize = true;
            this.chkRecognized.Location = new System.Drawing.Point(667, 439);
            this.chkRecognized.Name = "chkRecognized";
            this.chkRecognized.Size = new System.Drawing.Size(114, 17);
            this.chkRecognized.TabIndex = 5;
            this.chkRecognized.Text = "Ist erkannt worden";
            this.chkRecognized.UseVisualStyleBackColor = true;
            // 
            // chkDark
            // 
            this.chkDark.AutoSize = true;
            this.chkDark.Location = new System.Drawing.Point(667, 531);
            this.chkDark.Name = "chkDark";
            this.chkDark.Size = new System.Drawing.Size(72, 17);
            this.chkDark.TabIndex = 6;
            this.chkDark.Text = "Ist dunkel";
            this.chkDark.UseVisualStyleBackColor = true;
            // 
            // chkNotDark
            // 
            this.chkNotDark.AutoSize = true;
            this.chkNotDark.Location = new System.Drawing.Point(667, 554);
            this.chkNotDark.Name = "chkNotDark";
            this.chkNotDark.Size = new System.Drawing.Size(98, 17);
            this.chkNotDark.TabIndex = 7;
            this.chkNotDark.Text = "Ist nicht dunkel";
            this.chkNotDark.UseVisualStyleBackColor = true;
            // 
            // chkNotRecognized
            // 
            this.chkNotRecognized.AutoSize = true;
            this.chkNotRecognized.Location = new System.Drawing.Point(667, 462);
            this.chkNotRecognized.Name = "chkNotRecognized";
            this.chkNotRecognized.Size = new System.Drawing.Size(140, 17);
            this.chkNotRecognized.TabIndex = 8;
            this.chkNotRecognized.Text = "Ist nicht erkannt worden";
            this.chkNotRecognized.UseVisualStyleBackColor = true;
            // 
            // chkCorrect
            // 
            this.chkCorrect.AutoSize = true;
            this.chkCorrect.Location = new System.Drawing.Point(667, 485);
            this.chkCorrect.Name = "chkCorrect";
            this.chkCorrect.Size = new System.Drawing.Size(74, 17);
            this.chkCorrect.TabIndex = 9;
            this.chkCorrect.Text = "Ist Korrekt";
            this.chkCorrect.UseVisualStyleBackColor = true;
            // 
            // chkNotCorrect
            // 
            this.chkNotCorrect.AutoSize = true;
            this.chkNotCorrect.Location = new System.Drawing.Point(667, 508);
            this.chkNotCorrect.Name = "chkNotCorrect";
            this.chkNotCorrect.Size = new System.Drawing.Size(99, 17);
            this.chkNotCorrect.TabIndex = 10;
            this.chkNotCorrect.Text = "Ist nicht korrekt";
            this.chkNotCorrect.UseVisualStyleBackColor = true;
            // 
            // btnViewDetails
            // 
            this.btnViewDetails.Location = new System.Drawing.Point(645, 391);
            this.btnViewDetails.Name = "btnViewDetails";
            this.btnViewDetails.Size = new System.Drawing.Size(195, 23);
            this.btnViewDetails.TabIndex = 12;
            this.btnViewDetails.Text = "Details für markiertes Feld anzeigen";
            this.btnViewDetails.Click += new System.EventHandler(this.btnViewDetails_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 36);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Erkannte Felder:";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Location = new System.Drawing.Point(15, 439);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(646, 161);
            this.flowLayoutPanel1.TabIndex = 16;
            // 
            // gridView1
            // 
            this.gridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridView1.Location = new System.Drawing.Point(15, 52);
            this.gridView1.Name = "gridView1";
            this.gridView1.Size = new System.Drawing.Size(825, 333);
            this.gridView1.TabIndex = 18;
            // 
            // cbLoadFields
            // 
            this.cbLoadFields.FormattingEnabled = true;
            this.cbLoadFields.Location = new System.Drawing.Point(79, 0);
            this.cbLoadFields.Name = "cbLoadFields";
            this.cbLoadFields.Size = new System.Drawing.Size(761, 21);
            this.cbLoadFields.TabIndex = 19;
            this.cbLoadFields.SelectedIndexChanged += new System.EventHandler(this.cbLoadFields_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 13);
            this.label4.TabIndex = 20;
            this.label4.Text = "Ordner:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 391);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(153, 13);
            this.label5.TabIndex = 21;
            this.label5.Text = "Keine Erfassung vorhanden für";
            // 
            // lblNoCompletionCount
            // 
            this.lblNoCompletionCount.AutoSize = true;
            this.lblNoCompletionCount.Location = new System.Drawing.Point(188, 391);
            this.lblNoCompletionCount.Name = "lblNoCompletionCount";
            this.lblNoCompletionCount.Size = new System.Drawing.Size(13, 13);
            this.lblNoCompletionCount.TabIndex = 22;
            this.lblNoCompletionCount.Text = "0";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(246, 391);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(40, 13);
            this.label7.TabIndex = 23;
            this.label7.Text = "Dokumente";
            // 
            // FieldAnalyzeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lblNoCompletionCount);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbLoadFields);
            this.Controls.Add(this.gridView1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnViewDetails);
            this.Controls.Add(this.chkNotCorrect);
            this.Controls.Add(this.chkCorrect);
            this.Controls.Add(this.chkNotRecognized);
            this.Controls.Add(this.chkNotDark);
            this.Controls.Add(this.chkDark);
            this.Controls.Add(this.chkRecognized);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnExport);
            this.Name = "FieldAnalyzeControl";
            this.Size = new System.Drawing.Size(866, 646);
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraEditors.SimpleButton btnExport;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkRecognized;
        private System.Windows.Forms.CheckBox chkDark;
        private System.Windows.Forms.CheckBox chkNotDark;
        private System.Windows.Forms.CheckBox chkNotRecognized;
        private System.Windows.Forms.CheckBox chkCorrect;
        private System.Windows.Forms.CheckBox chkNotCorrect;
        private DevExpress.XtraEditors.SimpleButton btnViewDetails;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.DataGridView gridView1;
        private System.Windows.Forms.ComboBox cbLoadFields;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblNoCompletionCount;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Set by Initialize(string) and read by the details button. It stays null until the grid
        /// has been bound at least once.
        /// </summary>
        FolderResult currentFolderResult = null;
        #endregion
    }
    #endregion
}
