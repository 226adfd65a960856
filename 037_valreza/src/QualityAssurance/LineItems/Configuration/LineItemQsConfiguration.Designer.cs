namespace valreza.QualityAssurance.LineItems.Configuration
{
    partial class LineItemQsConfiguration
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnSaveQs = new DevExpress.XtraEditors.SimpleButton();
            this.btnLoadQs = new DevExpress.XtraEditors.SimpleButton();
            this.lblFolder = new System.Windows.Forms.Label();
            this.txtInputFiles = new System.Windows.Forms.TextBox();
            this.cbConfigs = new System.Windows.Forms.ComboBox();
            this.lbConfigs = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkUpdateTable = new System.Windows.Forms.CheckBox();
            this.cscAmountField = new valreza.Data.Controls.ColumnSelectControl();
            this.tlbTableCompletion = new valreza.Data.Controls.TableSelectControl();
            this.tlbTableRecognition = new valreza.Data.Controls.TableSelectControl();
            this.dbConnectionControlQsDb = new valreza.Data.Controls.DBConnectionControl();
            this.chkActive = new System.Windows.Forms.CheckBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.cscFilenameColumn = new valreza.Data.Controls.ColumnSelectControl();
            this.columnFieldReationControl1 = new valreza.LineItemQs.Configuration.ColumnFieldReationControl();
            this.groupBox1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSaveQs
            // 
            this.btnSaveQs.Location = new System.Drawing.Point(406, 70);
            this.btnSaveQs.Name = "btnSaveQs";
            this.btnSaveQs.Size = new System.Drawing.Size(256, 23);
            this.btnSaveQs.TabIndex = 27;
            this.btnSaveQs.Text = "Aktuelle Qs und Einstellungen für Ordner speichern";
            this.btnSaveQs.Click += new System.EventHandler(this.btnSaveQs_Click);
            // 
            // btnLoadQs
            // 
            this.btnLoadQs.Location = new System.Drawing.Point(406, 41);
            this.btnLoadQs.Name = "btnLoadQs";
            this.btnLoadQs.Size = new System.Drawing.Size(256, 23);
            this.btnLoadQs.TabIndex = 26;
            this.btnLoadQs.Text = "Letzte Qs und Einstellung für Ordner laden";
            this.btnLoadQs.Click += new System.EventHandler(this.btnLoadQs_Click);
            // 
            // lblFolder
            // 
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new System.Drawing.Point(22, 18);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(39, 13);
            this.lblFolder.TabIndex = 20;
            this.lblFolder.Text = "Ordner";
            // 
            // txtInputFiles
            // 
            this.txtInputFiles.Location = new System.Drawing.Point(92, 15);
            this.txtInputFiles.Name = "txtInputFiles";
            this.txtInputFiles.Size = new System.Drawing.Size(570, 20);
            this.txtInputFiles.TabIndex = 19;
            this.txtInputFiles.Text = "D:\\TEST";
            // 
            // cbConfigs
            // 
            this.cbConfigs.FormattingEnabled = true;
            this.cbConfigs.Location = new System.Drawing.Point(83, 8);
            this.cbConfigs.Name = "cbConfigs";
            this.cbConfigs.Size = new System.Drawing.Size(237, 21);
            this.cbConfigs.TabIndex = 32;
            this.cbConfigs.SelectedIndexChanged += new System.EventHandler(this.cbConfigs_SelectedIndexChanged);
            // 
            // lbConfigs
            // 
            this.lbConfigs.AutoSize = true;
            this.lbConfigs.Location = new System.Drawing.Point(9, 11);
            this.lbConfigs.Name = "lbConfigs";
            this.lbConfigs.Size = new System.Drawing.Size(42, 13);
            this.lbConfigs.TabIndex = 33;
            this.lbConfigs.Text = "Tabelle";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkUpdateTable);
            this.groupBox1.Controls.Add(this.cscAmountField);
            this.groupBox1.Controls.Add(this.tlbTableCompletion);
            this.groupBox1.Controls.Add(this.tlbTableRecognition);
            this.groupBox1.Controls.Add(this.btnLoadQs);
            this.groupBox1.Controls.Add(this.btnSaveQs);
            this.groupBox1.Controls.Add(this.lblFolder);
            this.groupBox1.Controls.Add(this.dbConnectionControlQsDb);
            this.groupBox1.Controls.Add(this.txtInputFiles);
            this.groupBox1.Location = new System.Drawing.Point(15, 34);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(671, 422);
            this.groupBox1.TabIndex = 34;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Einstellungen";
            // 
            // chkUpdateTable
            // 
            this.chkUpdateTable.AutoSize = true;
            this.chkUpdateTable.Location = new System.Drawing.Point(406, 121);
            this.chkUpdateTable.Name = "chkUpdateTable";
            this.chkUpdateTable.Size = new System.Drawing.Size(164, 17);
            this.chkUpdateTable.TabIndex = 37;
            this.chkUpdateTable.Text = "Daten in Datenbank updaten";
            this.chkUpdateTable.UseVisualStyleBackColor = true;
            this.chkUpdateTable.CheckedChanged += new System.EventHandler(this.chkUpdateTable_CheckedChanged);
            // 
            // cscAmountField
            // 
            this.cscAmountField.Connection = null;
            this.cscAmountField.LabelText = "Betragsfeld Spalte";
            this.cscAmountField.Location = new System.Drawing.Point(23, 373);
            this.cscAmountField.MaximumSize = new System.Drawing.Size(1000, 42);
            this.cscAmountField.MinimumSize = new System.Drawing.Size(50, 42);
            this.cscAmountField.Name = "cscAmountField";
            this.cscAmountField.Size = new System.Drawing.Size(334, 42);
            this.cscAmountField.TabIndex = 36;
            this.cscAmountField.TableName = null;
            this.cscAmountField.ColumnSelected += new System.EventHandler(this.cscAmountField_ColumnSelected);
            // 
            // tlbTableCompletion
            // 
            this.tlbTableCompletion.Connection = null;
            this.tlbTableCompletion.LabelText = "Tabelle Erfassung";
            this.tlbTableCompletion.Location = new System.Drawing.Point(24, 330);
            this.tlbTableCompletion.MaximumSize = new System.Drawing.Size(1000, 44);
            this.tlbTableCompletion.MinimumSize = new System.Drawing.Size(100, 44);
            this.tlbTableCompletion.Name = "tlbTableCompletion";
            this.tlbTableCompletion.Size = new System.Drawing.Size(333, 44);
            this.tlbTableCompletion.TabIndex = 33;
            this.tlbTableCompletion.TableSelected += new System.EventHandler(this.tlbTableCompletion_TableSelected);
            // 
            // tlbTableRecognition
            // 
            this.tlbTableRecognition.Connection = null;
            this.tlbTableRecognition.LabelText = "Tabelle Erkennung";
            this.tlbTableRecognition.Location = new System.Drawing.Point(24, 290);
            this.tlbTableRecognition.MaximumSize = new System.Drawing.Size(1000, 44);
            this.tlbTableRecognition.MinimumSize = new System.Drawing.Size(100, 44);
            this.tlbTableRecognition.Name = "tlbTableRecognition";
            this.tlbTableRecognition.Size = new System.Drawing.Size(333, 44);
            this.tlbTableRecognition.TabIndex = 32;
            this.tlbTableRecognition.TableSelected += new System.EventHandler(this.tlbTableRecognition_TableSelected);
            // 
            // dbConnectionControlQsDb
            // 
            this.dbConnectionControlQsDb.Catalog = "";
            this.dbConnectionControlQsDb.DbConnection = null;
            this.dbConnectionControlQsDb.IntegratedSecurity = false;
            this.dbConnectionControlQsDb.Location = new System.Drawing.Point(25, 38);
            this.dbConnectionControlQsDb.Name = "dbConnectionControlQsDb";
            this.dbConnectionControlQsDb.OracleEnabled = false;
            this.dbConnectionControlQsDb.Password = "";
            this.dbConnectionControlQsDb.Provider = valreza.Data.DatabaseProvider.SqlServer;
            this.dbConnectionControlQsDb.Server = "";
            this.dbConnectionControlQsDb.Size = new System.Drawing.Size(359, 256);
            this.dbConnectionControlQsDb.SubControlsEnabled = false;
            this.dbConnectionControlQsDb.TabIndex = 21;
            this.dbConnectionControlQsDb.User = "";
            this.dbConnectionControlQsDb.VistaDBEnabled = false;
            this.dbConnectionControlQsDb.ChangedDataConnection += new valreza.Data.Controls.DataConnectionChangedEventHandler(this.dbConnectionControlQsDb_ChangedDataConnection);
            // 
            // chkActive
            // 
            this.chkActive.AutoSize = true;
            this.chkActive.Location = new System.Drawing.Point(17, 14);
            this.chkActive.Name = "chkActive";
            this.chkActive.Size = new System.Drawing.Size(50, 17);
            this.chkActive.TabIndex = 35;
            this.chkActive.Text = "Aktiv";
            this.chkActive.UseVisualStyleBackColor = true;
            this.chkActive.CheckedChanged += new System.EventHandler(this.chkActive_CheckedChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(3, 35);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(749, 498);
            this.tabControl1.TabIndex = 36;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Controls.Add(this.chkActive);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(741, 472);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Verbindung & Allgemeines";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.cscFilenameColumn);
            this.tabPage2.Controls.Add(this.columnFieldReationControl1);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(741, 472);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Spalten";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // cscFilenameColumn
            // 
            this.cscFilenameColumn.Connection = null;
            this.cscFilenameColumn.LabelText = "Dateinamens Spalte";
            this.cscFilenameColumn.Location = new System.Drawing.Point(6, 393);
            this.cscFilenameColumn.MaximumSize = new System.Drawing.Size(1000, 42);
            this.cscFilenameColumn.MinimumSize = new System.Drawing.Size(50, 42);
            this.cscFilenameColumn.Name = "cscFilenameColumn";
            this.cscFilenameColumn.Size = new System.Drawing.Size(334, 42);
            this.cscFilenameColumn.TabIndex = 38;
            this.cscFilenameColumn.TableName = null;
            this.cscFilenameColumn.ColumnSelected += new System.EventHandler(this.cscFilenameColumn_ColumnSelected);
            // 
            // columnFieldReationControl1
            // 
            this.columnFieldReationControl1.Location = new System.Drawing.Point(3, 3);
            this.columnFieldReationControl1.Name = "columnFieldReationControl1";
            this.columnFieldReationControl1.Profile = null;
            this.columnFieldReationControl1.Size = new System.Drawing.Size(446, 373);
            this.columnFieldReationControl1.TabIndex = 0;
            // 
            // LineItemQsConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.lbConfigs);
            this.Controls.Add(this.cbConfigs);
            this.Name = "LineItemQsConfiguration";
            this.Size = new System.Drawing.Size(753, 536);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private valreza.Data.Controls.DBConnectionControl dbConnectionControlQsDb;
        private System.Windows.Forms.ComboBox cbConfigs;
        private System.Windows.Forms.Label lbConfigs;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkActive;
        public System.Windows.Forms.TextBox txtInputFiles;
        public System.Windows.Forms.Label lblFolder;
        private valreza.Data.Controls.TableSelectControl tlbTableRecognition;
        private valreza.Data.Controls.TableSelectControl tlbTableCompletion;
        private valreza.Data.Controls.ColumnSelectControl cscAmountField;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private valreza.LineItemQs.Configuration.ColumnFieldReationControl columnFieldReationControl1;
        private valreza.Data.Controls.ColumnSelectControl cscFilenameColumn;
        private System.Windows.Forms.CheckBox chkUpdateTable;
        private DevExpress.XtraEditors.SimpleButton btnSaveQs;
        private DevExpress.XtraEditors.SimpleButton btnLoadQs;
    }
}
