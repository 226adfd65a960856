namespace valreza.FieldMigrator.UI
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.btnStartMigration = new DevExpress.XtraEditors.SimpleButton();
            this.txtConnectionString = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panButtons = new System.Windows.Forms.Panel();
            this.lblModuleCounter = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.panConnectionString = new System.Windows.Forms.Panel();
            this.grbSqlConnection = new System.Windows.Forms.GroupBox();
            this.btnConnect = new DevExpress.XtraEditors.SimpleButton();
            this.panFields = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkMigrateExportedDocuments = new DevExpress.XtraEditors.CheckEdit();
            this.panRules5 = new System.Windows.Forms.Panel();
            this.rdTrainingRulesKeep5 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesDelete5 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesMigrate5 = new System.Windows.Forms.RadioButton();
            this.panRules4 = new System.Windows.Forms.Panel();
            this.rdTrainingRulesKeep4 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesDelete4 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesMigrate4 = new System.Windows.Forms.RadioButton();
            this.panRules3 = new System.Windows.Forms.Panel();
            this.rdTrainingRulesKeep3 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesDelete3 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesMigrate3 = new System.Windows.Forms.RadioButton();
            this.panRules2 = new System.Windows.Forms.Panel();
            this.rdTrainingRulesKeep2 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesDelete2 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesMigrate2 = new System.Windows.Forms.RadioButton();
            this.panRules1 = new System.Windows.Forms.Panel();
            this.rdTrainingRulesKeep1 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesDelete1 = new System.Windows.Forms.RadioButton();
            this.rdTrainingRulesMigrate1 = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.chkMigrateCompletionBehaviour1 = new DevExpress.XtraEditors.CheckEdit();
            this.cmbSourceField3 = new System.Windows.Forms.ComboBox();
            this.chkMigrateCompletionBehaviour5 = new DevExpress.XtraEditors.CheckEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.chkMigrateCompletionBehaviour2 = new DevExpress.XtraEditors.CheckEdit();
            this.chbDeleteSourceField3 = new DevExpress.XtraEditors.CheckEdit();
            this.chkMigrateCompletionBehaviour4 = new DevExpress.XtraEditors.CheckEdit();
            this.cmbSourceField4 = new System.Windows.Forms.ComboBox();
            this.chkMigrateCompletionBehaviour3 = new DevExpress.XtraEditors.CheckEdit();
            this.cmbTargetField3 = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmbTargetField4 = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbSourceField2 = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.chbDeleteSourceField4 = new DevExpress.XtraEditors.CheckEdit();
            this.chkMigrateDocuments1 = new DevExpress.XtraEditors.CheckEdit();
            this.chbDeleteSourceField2 = new DevExpress.XtraEditors.CheckEdit();
            this.chkMigrateDocuments5 = new DevExpress.XtraEditors.CheckEdit();
            this.cmbSourceField5 = new System.Windows.Forms.ComboBox();
            this.chkMigrateDocuments2 = new DevExpress.XtraEditors.CheckEdit();
            this.cmbTargetField2 = new System.Windows.Forms.ComboBox();
            this.chkMigrateDocuments4 = new DevExpress.XtraEditors.CheckEdit();
            this.cmbTargetField5 = new System.Windows.Forms.ComboBox();
            this.chkMigrateDocuments3 = new DevExpress.XtraEditors.CheckEdit();
            this.cmbSourceField1 = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chbDeleteSourceField5 = new DevExpress.XtraEditors.CheckEdit();
            this.chkMigrateLookupRules1 = new DevExpress.XtraEditors.CheckEdit();
            this.chbDeleteSourceField1 = new DevExpress.XtraEditors.CheckEdit();
            this.chkMigrateLookupRules5 = new DevExpress.XtraEditors.CheckEdit();
            this.cmbTargetField1 = new System.Windows.Forms.ComboBox();
            this.chkMigrateLookupRules2 = new DevExpress.XtraEditors.CheckEdit();
            this.chkMigrateLookupRules4 = new DevExpress.XtraEditors.CheckEdit();
            this.chkMigrateLookupRules3 = new DevExpress.XtraEditors.CheckEdit();
            this.label4 = new System.Windows.Forms.Label();
            this.lstLog = new System.Windows.Forms.ListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panSuperVisorService = new System.Windows.Forms.Panel();
            this.grbSupervisorHost = new System.Windows.Forms.GroupBox();
            this.chkSupervisorHostUseHttps = new DevExpress.XtraEditors.CheckEdit();
            this.txtSupervisorHost = new System.Windows.Forms.TextBox();
            this.txtSupervisorPort = new System.Windows.Forms.TextBox();
            this.lblHostAddress = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.panButtons.SuspendLayout();
            this.panConnectionString.SuspendLayout();
            this.grbSqlConnection.SuspendLayout();
            this.panFields.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateExportedDocuments.Properties)).BeginInit();
            this.panRules5.SuspendLayout();
            this.panRules4.SuspendLayout();
            this.panRules3.SuspendLayout();
            this.panRules2.SuspendLayout();
            this.panRules1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments3.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules5.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules4.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules3.Properties)).BeginInit();
            this.panel1.SuspendLayout();
            this.panSuperVisorService.SuspendLayout();
            this.grbSupervisorHost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkSupervisorHostUseHttps.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // btnStartMigration
            // 
            this.btnStartMigration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartMigration.Location = new System.Drawing.Point(932, 12);
            this.btnStartMigration.Name = "btnStartMigration";
            this.btnStartMigration.Size = new System.Drawing.Size(140, 23);
            this.btnStartMigration.TabIndex = 0;
            this.btnStartMigration.Text = "Migration starten";
            this.btnStartMigration.Click += new System.EventHandler(this.btnStartMigration_Click);
            // 
            // txtConnectionString
            // 
            this.txtConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConnectionString.Location = new System.Drawing.Point(16, 38);
            this.txtConnectionString.Name = "txtConnectionString";
            this.txtConnectionString.Size = new System.Drawing.Size(1059, 21);
            this.txtConnectionString.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 13);
            this.label3.TabIndex = 19;
            this.label3.Text = "ConnectionString";
            // 
            // panButtons
            // 
            this.panButtons.Controls.Add(this.lblModuleCounter);
            this.panButtons.Controls.Add(this.lblProgress);
            this.panButtons.Controls.Add(this.progressBar);
            this.panButtons.Controls.Add(this.btnStartMigration);
            this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panButtons.Enabled = false;
            this.panButtons.Location = new System.Drawing.Point(0, 634);
            this.panButtons.Name = "panButtons";
            this.panButtons.Size = new System.Drawing.Size(1084, 45);
            this.panButtons.TabIndex = 0;
            // 
            // lblModuleCounter
            // 
            this.lblModuleCounter.AutoSize = true;
            this.lblModuleCounter.Location = new System.Drawing.Point(13, 17);
            this.lblModuleCounter.Name = "lblModuleCounter";
            this.lblModuleCounter.Size = new System.Drawing.Size(19, 13);
            this.lblModuleCounter.TabIndex = 54;
            this.lblModuleCounter.Text = "-/-";
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = true;
            this.lblProgress.Location = new System.Drawing.Point(401, 17);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(36, 13);
            this.lblProgress.TabIndex = 53;
            this.lblProgress.Text = "100%";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(47, 12);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(340, 21);
            this.progressBar.TabIndex = 0;
            // 
            // panConnectionString
            // 
            this.panConnectionString.Controls.Add(this.grbSqlConnection);
            this.panConnectionString.Dock = System.Windows.Forms.DockStyle.Top;
            this.panConnectionString.Location = new System.Drawing.Point(0, 0);
            this.panConnectionString.Margin = new System.Windows.Forms.Padding(0);
            this.panConnectionString.Name = "panConnectionString";
            this.panConnectionString.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.panConnectionString.Size = new System.Drawing.Size(1084, 103);
            this.panConnectionString.TabIndex = 0;
            // 
            // grbSqlConnection
            // 
            this.grbSqlConnection.Controls.Add(this.btnConnect);
            this.grbSqlConnection.Controls.Add(this.txtConnectionString);
            this.grbSqlConnection.Controls.Add(this.label3);
            this.grbSqlConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grbSqlConnection.Location = new System.Drawing.Point(0, 10);
            this.grbSqlConnection.Name = "grbSqlConnection";
            this.grbSqlConnection.Size = new System.Drawing.Size(1084, 93);
            this.grbSqlConnection.TabIndex = 0;
            this.grbSqlConnection.TabStop = false;
            this.grbSqlConnection.Text = "SQL-Server";
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConnect.Location = new System.Drawing.Point(1000, 64);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(75, 23);
            this.btnConnect.TabIndex = 1;
            this.btnConnect.Text = "Verbinden";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // panFields
            // 
            this.panFields.Controls.Add(this.groupBox1);
            this.panFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.panFields.Enabled = false;
            this.panFields.Location = new System.Drawing.Point(0, 200);
            this.panFields.Margin = new System.Windows.Forms.Padding(0);
            this.panFields.Name = "panFields";
            this.panFields.Size = new System.Drawing.Size(1084, 214);
            this.panFields.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkMigrateExportedDocuments);
            this.groupBox1.Controls.Add(this.panRules5);
            this.groupBox1.Controls.Add(this.panRules4);
            this.groupBox1.Controls.Add(this.panRules3);
            this.groupBox1.Controls.Add(this.panRules2);
            this.groupBox1.Controls.Add(this.panRules1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.chkMigrateCompletionBehaviour1);
            this.groupBox1.Controls.Add(this.cmbSourceField3);
            this.groupBox1.Controls.Add(this.chkMigrateCompletionBehaviour5);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.chkMigrateCompletionBehaviour2);
            this.groupBox1.Controls.Add(this.chbDeleteSourceField3);
            this.groupBox1.Controls.Add(this.chkMigrateCompletionBehaviour4);
            this.groupBox1.Controls.Add(this.cmbSourceField4);
            this.groupBox1.Controls.Add(this.chkMigrateCompletionBehaviour3);
            this.groupBox1.Controls.Add(this.cmbTargetField3);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.cmbTargetField4);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.cmbSourceField2);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.chbDeleteSourceField4);
            this.groupBox1.Controls.Add(this.chkMigrateDocuments1);
            this.groupBox1.Controls.Add(this.chbDeleteSourceField2);
            this.groupBox1.Controls.Add(this.chkMigrateDocuments5);
            this.groupBox1.Controls.Add(this.cmbSourceField5);
            this.groupBox1.Controls.Add(this.chkMigrateDocuments2);
            this.groupBox1.Controls.Add(this.cmbTargetField2);
            this.groupBox1.Controls.Add(this.chkMigrateDocuments4);
            this.groupBox1.Controls.Add(this.cmbTargetField5);
            this.groupBox1.Controls.Add(this.chkMigrateDocuments3);
            this.groupBox1.Controls.Add(this.cmbSourceField1);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.chbDeleteSourceField5);
            this.groupBox1.Controls.Add(this.chkMigrateLookupRules1);
            this.groupBox1.Controls.Add(this.chbDeleteSourceField1);
            this.groupBox1.Controls.Add(this.chkMigrateLookupRules5);
            this.groupBox1.Controls.Add(this.cmbTargetField1);
            this.groupBox1.Controls.Add(this.chkMigrateLookupRules2);
            this.groupBox1.Controls.Add(this.chkMigrateLookupRules4);
            this.groupBox1.Controls.Add(this.chkMigrateLookupRules3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1084, 214);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Migrationseinstellung";
            // 
            // chkMigrateExportedDocuments
            // 
            this.chkMigrateExportedDocuments.EditValue = true;
            this.chkMigrateExportedDocuments.Location = new System.Drawing.Point(16, 188);
            this.chkMigrateExportedDocuments.Name = "chkMigrateExportedDocuments";
            this.chkMigrateExportedDocuments.Properties.Caption = "Exportierte Dokumente migrieren (wenn aktiv dauert die Migration erheblich länger - wenn nicht aktiviert müssen Dokumente neu erkannt werden)";
            this.chkMigrateExportedDocuments.Size = new System.Drawing.Size(1068, 19);
            this.chkMigrateExportedDocuments.TabIndex = 55;
            // 
            // panRules5
            // 
            this.panRules5.Controls.Add(this.rdTrainingRulesKeep5);
            this.panRules5.Controls.Add(this.rdTrainingRulesDelete5);
            this.panRules5.Controls.Add(this.rdTrainingRulesMigrate5);
            this.panRules5.Location = new System.Drawing.Point(498, 164);
            this.panRules5.Margin = new System.Windows.Forms.Padding(0);
            this.panRules5.Name = "panRules5";
            this.panRules5.Size = new System.Drawing.Size(169, 18);
            this.panRules5.TabIndex = 31;
            this.panRules5.EnabledChanged += new System.EventHandler(this.panRules_EnabledChanged);
            // 
            // rdTrainingRulesKeep5
            // 
            this.rdTrainingRulesKeep5.AutoSize = true;
            this.rdTrainingRulesKeep5.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesKeep5.Location = new System.Drawing.Point(113, 0);
            this.rdTrainingRulesKeep5.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesKeep5.Name = "rdTrainingRulesKeep5";
            this.rdTrainingRulesKeep5.Size = new System.Drawing.Size(14, 18);
            this.rdTrainingRulesKeep5.TabIndex = 3;
            this.rdTrainingRulesKeep5.Tag = "chbDeleteSourceField5";
            this.rdTrainingRulesKeep5.UseVisualStyleBackColor = true;
            this.rdTrainingRulesKeep5.CheckedChanged += new System.EventHandler(this.rdTrainingRulesKeep_CheckedChanged);
            // 
            // rdTrainingRulesDelete5
            // 
            this.rdTrainingRulesDelete5.AutoSize = true;
            this.rdTrainingRulesDelete5.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesDelete5.Location = new System.Drawing.Point(60, 0);
            this.rdTrainingRulesDelete5.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesDelete5.Name = "rdTrainingRulesDelete5";
            this.rdTrainingRulesDelete5.Size = new System.Drawing.Size(53, 18);
            this.rdTrainingRulesDelete5.TabIndex = 1;
            this.rdTrainingRulesDelete5.Text = "        /";
            this.rdTrainingRulesDelete5.UseVisualStyleBackColor = true;
            // 
            // rdTrainingRulesMigrate5
            // 
            this.rdTrainingRulesMigrate5.Checked = true;
            this.rdTrainingRulesMigrate5.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesMigrate5.Location = new System.Drawing.Point(0, 0);
            this.rdTrainingRulesMigrate5.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesMigrate5.Name = "rdTrainingRulesMigrate5";
            this.rdTrainingRulesMigrate5.Size = new System.Drawing.Size(60, 18);
            this.rdTrainingRulesMigrate5.TabIndex = 0;
            this.rdTrainingRulesMigrate5.TabStop = true;
            this.rdTrainingRulesMigrate5.Text = " /";
            this.rdTrainingRulesMigrate5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rdTrainingRulesMigrate5.UseVisualStyleBackColor = true;
            // 
            // panRules4
            // 
            this.panRules4.Controls.Add(this.rdTrainingRulesKeep4);
            this.panRules4.Controls.Add(this.rdTrainingRulesDelete4);
            this.panRules4.Controls.Add(this.rdTrainingRulesMigrate4);
            this.panRules4.Location = new System.Drawing.Point(497, 137);
            this.panRules4.Margin = new System.Windows.Forms.Padding(0);
            this.panRules4.Name = "panRules4";
            this.panRules4.Size = new System.Drawing.Size(169, 18);
            this.panRules4.TabIndex = 24;
            this.panRules4.EnabledChanged += new System.EventHandler(this.panRules_EnabledChanged);
            // 
            // rdTrainingRulesKeep4
            // 
            this.rdTrainingRulesKeep4.AutoSize = true;
            this.rdTrainingRulesKeep4.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesKeep4.Location = new System.Drawing.Point(113, 0);
            this.rdTrainingRulesKeep4.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesKeep4.Name = "rdTrainingRulesKeep4";
            this.rdTrainingRulesKeep4.Size = new System.Drawing.Size(14, 18);
            this.rdTrainingRulesKeep4.TabIndex = 3;
            this.rdTrainingRulesKeep4.Tag = "chbDeleteSourceField4";
            this.rdTrainingRulesKeep4.UseVisualStyleBackColor = true;
            this.rdTrainingRulesKeep4.CheckedChanged += new System.EventHandler(this.rdTrainingRulesKeep_CheckedChanged);
            // 
            // rdTrainingRulesDelete4
            // 
            this.rdTrainingRulesDelete4.AutoSize = true;
            this.rdTrainingRulesDelete4.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesDelete4.Location = new System.Drawing.Point(60, 0);
            this.rdTrainingRulesDelete4.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesDelete4.Name = "rdTrainingRulesDelete4";
            this.rdTrainingRulesDelete4.Size = new System.Drawing.Size(53, 18);
            this.rdTrainingRulesDelete4.TabIndex = 1;
            this.rdTrainingRulesDelete4.Text = "        /";
            this.rdTrainingRulesDelete4.UseVisualStyleBackColor = true;
            // 
            // rdTrainingRulesMigrate4
            // 
            this.rdTrainingRulesMigrate4.Checked = true;
            this.rdTrainingRulesMigrate4.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesMigrate4.Location = new System.Drawing.Point(0, 0);
            this.rdTrainingRulesMigrate4.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesMigrate4.Name = "rdTrainingRulesMigrate4";
            this.rdTrainingRulesMigrate4.Size = new System.Drawing.Size(60, 18);
            this.rdTrainingRulesMigrate4.TabIndex = 0;
            this.rdTrainingRulesMigrate4.TabStop = true;
            this.rdTrainingRulesMigrate4.Text = " /";
            this.rdTrainingRulesMigrate4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rdTrainingRulesMigrate4.UseVisualStyleBackColor = true;
            // 
            // panRules3
            // 
            this.panRules3.Controls.Add(this.rdTrainingRulesKeep3);
            this.panRules3.Controls.Add(this.rdTrainingRulesDelete3);
            this.panRules3.Controls.Add(this.rdTrainingRulesMigrate3);
            this.panRules3.Location = new System.Drawing.Point(498, 110);
            this.panRules3.Margin = new System.Windows.Forms.Padding(0);
            this.panRules3.Name = "panRules3";
            this.panRules3.Size = new System.Drawing.Size(169, 18);
            this.panRules3.TabIndex = 17;
            this.panRules3.EnabledChanged += new System.EventHandler(this.panRules_EnabledChanged);
            // 
            // rdTrainingRulesKeep3
            // 
            this.rdTrainingRulesKeep3.AutoSize = true;
            this.rdTrainingRulesKeep3.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesKeep3.Location = new System.Drawing.Point(113, 0);
            this.rdTrainingRulesKeep3.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesKeep3.Name = "rdTrainingRulesKeep3";
            this.rdTrainingRulesKeep3.Size = new System.Drawing.Size(14, 18);
            this.rdTrainingRulesKeep3.TabIndex = 3;
            this.rdTrainingRulesKeep3.Tag = "chbDeleteSourceField3";
            this.rdTrainingRulesKeep3.UseVisualStyleBackColor = true;
            this.rdTrainingRulesKeep3.CheckedChanged += new System.EventHandler(this.rdTrainingRulesKeep_CheckedChanged);
            // 
            // rdTrainingRulesDelete3
            // 
            this.rdTrainingRulesDelete3.AutoSize = true;
            this.rdTrainingRulesDelete3.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesDelete3.Location = new System.Drawing.Point(60, 0);
            this.rdTrainingRulesDelete3.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesDelete3.Name = "rdTrainingRulesDelete3";
            this.rdTrainingRulesDelete3.Size = new System.Drawing.Size(53, 18);
            this.rdTrainingRulesDelete3.TabIndex = 1;
            this.rdTrainingRulesDelete3.Text = "        /";
            this.rdTrainingRulesDelete3.UseVisualStyleBackColor = true;
            // 
            // rdTrainingRulesMigrate3
            // 
            this.rdTrainingRulesMigrate3.Checked = true;
            this.rdTrainingRulesMigrate3.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesMigrate3.Location = new System.Drawing.Point(0, 0);
            this.rdTrainingRulesMigrate3.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesMigrate3.Name = "rdTrainingRulesMigrate3";
            this.rdTrainingRulesMigrate3.Size = new System.Drawing.Size(60, 18);
            this.rdTrainingRulesMigrate3.TabIndex = 0;
            this.rdTrainingRulesMigrate3.TabStop = true;
            this.rdTrainingRulesMigrate3.Text = " /";
            this.rdTrainingRulesMigrate3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rdTrainingRulesMigrate3.UseVisualStyleBackColor = true;
            // 
            // panRules2
            // 
            this.panRules2.Controls.Add(this.rdTrainingRulesKeep2);
            this.panRules2.Controls.Add(this.rdTrainingRulesDelete2);
            this.panRules2.Controls.Add(this.rdTrainingRulesMigrate2);
            this.panRules2.Location = new System.Drawing.Point(498, 83);
            this.panRules2.Margin = new System.Windows.Forms.Padding(0);
            this.panRules2.Name = "panRules2";
            this.panRules2.Size = new System.Drawing.Size(169, 18);
            this.panRules2.TabIndex = 10;
            this.panRules2.EnabledChanged += new System.EventHandler(this.panRules_EnabledChanged);
            // 
            // rdTrainingRulesKeep2
            // 
            this.rdTrainingRulesKeep2.AutoSize = true;
            this.rdTrainingRulesKeep2.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesKeep2.Location = new System.Drawing.Point(113, 0);
            this.rdTrainingRulesKeep2.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesKeep2.Name = "rdTrainingRulesKeep2";
            this.rdTrainingRulesKeep2.Size = new System.Drawing.Size(14, 18);
            this.rdTrainingRulesKeep2.TabIndex = 3;
            this.rdTrainingRulesKeep2.Tag = "chbDeleteSourceField2";
            this.rdTrainingRulesKeep2.UseVisualStyleBackColor = true;
            this.rdTrainingRulesKeep2.CheckedChanged += new System.EventHandler(this.rdTrainingRulesKeep_CheckedChanged);
            // 
            // rdTrainingRulesDelete2
            // 
            this.rdTrainingRulesDelete2.AutoSize = true;
            this.rdTrainingRulesDelete2.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesDelete2.Location = new System.Drawing.Point(60, 0);
            this.rdTrainingRulesDelete2.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesDelete2.Name = "rdTrainingRulesDelete2";
            this.rdTrainingRulesDelete2.Size = new System.Drawing.Size(53, 18);
            this.rdTrainingRulesDelete2.TabIndex = 1;
            this.rdTrainingRulesDelete2.Text = "        /";
            this.rdTrainingRulesDelete2.UseVisualStyleBackColor = true;
            // 
            // rdTrainingRulesMigrate2
            // 
            this.rdTrainingRulesMigrate2.Checked = true;
            this.rdTrainingRulesMigrate2.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesMigrate2.Location = new System.Drawing.Point(0, 0);
            this.rdTrainingRulesMigrate2.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesMigrate2.Name = "rdTrainingRulesMigrate2";
            this.rdTrainingRulesMigrate2.Size = new System.Drawing.Size(60, 18);
            this.rdTrainingRulesMigrate2.TabIndex = 0;
            this.rdTrainingRulesMigrate2.TabStop = true;
            this.rdTrainingRulesMigrate2.Text = " /";
            this.rdTrainingRulesMigrate2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rdTrainingRulesMigrate2.UseVisualStyleBackColor = true;
            // 
            // panRules1
            // 
            this.panRules1.Controls.Add(this.rdTrainingRulesKeep1);
            this.panRules1.Controls.Add(this.rdTrainingRulesDelete1);
            this.panRules1.Controls.Add(this.rdTrainingRulesMigrate1);
            this.panRules1.Location = new System.Drawing.Point(498, 56);
            this.panRules1.Margin = new System.Windows.Forms.Padding(0);
            this.panRules1.Name = "panRules1";
            this.panRules1.Size = new System.Drawing.Size(169, 18);
            this.panRules1.TabIndex = 3;
            this.panRules1.EnabledChanged += new System.EventHandler(this.panRules_EnabledChanged);
            // 
            // rdTrainingRulesKeep1
            // 
            this.rdTrainingRulesKeep1.AutoSize = true;
            this.rdTrainingRulesKeep1.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesKeep1.Location = new System.Drawing.Point(113, 0);
            this.rdTrainingRulesKeep1.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesKeep1.Name = "rdTrainingRulesKeep1";
            this.rdTrainingRulesKeep1.Size = new System.Drawing.Size(14, 18);
            this.rdTrainingRulesKeep1.TabIndex = 2;
            this.rdTrainingRulesKeep1.Tag = "chbDeleteSourceField1";
            this.rdTrainingRulesKeep1.UseVisualStyleBackColor = true;
            this.rdTrainingRulesKeep1.CheckedChanged += new System.EventHandler(this.rdTrainingRulesKeep_CheckedChanged);
            // 
            // rdTrainingRulesDelete1
            // 
            this.rdTrainingRulesDelete1.AutoSize = true;
            this.rdTrainingRulesDelete1.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesDelete1.Location = new System.Drawing.Point(60, 0);
            this.rdTrainingRulesDelete1.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesDelete1.Name = "rdTrainingRulesDelete1";
            this.rdTrainingRulesDelete1.Size = new System.Drawing.Size(53, 18);
            this.rdTrainingRulesDelete1.TabIndex = 1;
            this.rdTrainingRulesDelete1.Text = "        /";
            this.rdTrainingRulesDelete1.UseVisualStyleBackColor = true;
            // 
            // rdTrainingRulesMigrate1
            // 
            this.rdTrainingRulesMigrate1.Checked = true;
            this.rdTrainingRulesMigrate1.Dock = System.Windows.Forms.DockStyle.Left;
            this.rdTrainingRulesMigrate1.Location = new System.Drawing.Point(0, 0);
            this.rdTrainingRulesMigrate1.Margin = new System.Windows.Forms.Padding(0);
            this.rdTrainingRulesMigrate1.Name = "rdTrainingRulesMigrate1";
            this.rdTrainingRulesMigrate1.Size = new System.Drawing.Size(60, 18);
            this.rdTrainingRulesMigrate1.TabIndex = 0;
            this.rdTrainingRulesMigrate1.TabStop = true;
            this.rdTrainingRulesMigrate1.Text = " /";
            this.rdTrainingRulesMigrate1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.rdTrainingRulesMigrate1.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 13);
            this.label1.TabIndex = 27;
            this.label1.Text = "Quellfeld";
            // 
            // chkMigrateCompletionBehaviour1
            // 
            this.chkMigrateCompletionBehaviour1.EditValue = true;
            this.chkMigrateCompletionBehaviour1.Location = new System.Drawing.Point(924, 56);
            this.chkMigrateCompletionBehaviour1.Name = "chkMigrateCompletionBehaviour1";
            this.chkMigrateCompletionBehaviour1.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateCompletionBehaviour1.TabIndex = 6;
            // 
            // cmbSourceField3
            // 
            this.cmbSourceField3.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbSourceField3.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbSourceField3.DropDownWidth = 350;
            this.cmbSourceField3.Location = new System.Drawing.Point(16, 107);
            this.cmbSourceField3.Name = "cmbSourceField3";
            this.cmbSourceField3.Size = new System.Drawing.Size(179, 21);
            this.cmbSourceField3.Sorted = true;
            this.cmbSourceField3.TabIndex = 14;
            this.cmbSourceField3.SelectedIndexChanged += new System.EventHandler(this.cmbSourceField_SelectedIndexChanged);
            this.cmbSourceField3.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // chkMigrateCompletionBehaviour5
            // 
            this.chkMigrateCompletionBehaviour5.EditValue = true;
            this.chkMigrateCompletionBehaviour5.Location = new System.Drawing.Point(924, 164);
            this.chkMigrateCompletionBehaviour5.Name = "chkMigrateCompletionBehaviour5";
            this.chkMigrateCompletionBehaviour5.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateCompletionBehaviour5.TabIndex = 34;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(210, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 13);
            this.label2.TabIndex = 28;
            this.label2.Text = "Zielfeld";
            // 
            // chkMigrateCompletionBehaviour2
            // 
            this.chkMigrateCompletionBehaviour2.EditValue = true;
            this.chkMigrateCompletionBehaviour2.Location = new System.Drawing.Point(924, 83);
            this.chkMigrateCompletionBehaviour2.Name = "chkMigrateCompletionBehaviour2";
            this.chkMigrateCompletionBehaviour2.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateCompletionBehaviour2.TabIndex = 13;
            // 
            // chbDeleteSourceField3
            // 
            this.chbDeleteSourceField3.EditValue = true;
            this.chbDeleteSourceField3.Location = new System.Drawing.Point(404, 110);
            this.chbDeleteSourceField3.Name = "chbDeleteSourceField3";
            this.chbDeleteSourceField3.Properties.Caption = "\r\n";
            this.chbDeleteSourceField3.Size = new System.Drawing.Size(26, 19);
            this.chbDeleteSourceField3.TabIndex = 16;
            this.chbDeleteSourceField3.CheckedChanged += new System.EventHandler(this.chbDeleteSourceField_CheckedChanged);
            // 
            // chkMigrateCompletionBehaviour4
            // 
            this.chkMigrateCompletionBehaviour4.EditValue = true;
            this.chkMigrateCompletionBehaviour4.Location = new System.Drawing.Point(924, 137);
            this.chkMigrateCompletionBehaviour4.Name = "chkMigrateCompletionBehaviour4";
            this.chkMigrateCompletionBehaviour4.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateCompletionBehaviour4.TabIndex = 27;
            // 
            // cmbSourceField4
            // 
            this.cmbSourceField4.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbSourceField4.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbSourceField4.DropDownWidth = 350;
            this.cmbSourceField4.Location = new System.Drawing.Point(16, 134);
            this.cmbSourceField4.Name = "cmbSourceField4";
            this.cmbSourceField4.Size = new System.Drawing.Size(179, 21);
            this.cmbSourceField4.Sorted = true;
            this.cmbSourceField4.TabIndex = 21;
            this.cmbSourceField4.SelectedIndexChanged += new System.EventHandler(this.cmbSourceField_SelectedIndexChanged);
            this.cmbSourceField4.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // chkMigrateCompletionBehaviour3
            // 
            this.chkMigrateCompletionBehaviour3.EditValue = true;
            this.chkMigrateCompletionBehaviour3.Location = new System.Drawing.Point(924, 110);
            this.chkMigrateCompletionBehaviour3.Name = "chkMigrateCompletionBehaviour3";
            this.chkMigrateCompletionBehaviour3.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateCompletionBehaviour3.TabIndex = 20;
            // 
            // cmbTargetField3
            // 
            this.cmbTargetField3.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbTargetField3.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbTargetField3.DropDownWidth = 350;
            this.cmbTargetField3.Location = new System.Drawing.Point(208, 107);
            this.cmbTargetField3.Name = "cmbTargetField3";
            this.cmbTargetField3.Size = new System.Drawing.Size(179, 21);
            this.cmbTargetField3.Sorted = true;
            this.cmbTargetField3.TabIndex = 15;
            this.cmbTargetField3.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(921, 22);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(153, 13);
            this.label8.TabIndex = 54;
            this.label8.Text = "Erfassungsverhalten migrieren";
            // 
            // cmbTargetField4
            // 
            this.cmbTargetField4.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbTargetField4.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbTargetField4.DropDownWidth = 350;
            this.cmbTargetField4.Location = new System.Drawing.Point(208, 134);
            this.cmbTargetField4.Name = "cmbTargetField4";
            this.cmbTargetField4.Size = new System.Drawing.Size(179, 21);
            this.cmbTargetField4.Sorted = true;
            this.cmbTargetField4.TabIndex = 22;
            this.cmbTargetField4.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(401, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(88, 13);
            this.label7.TabIndex = 53;
            this.label7.Text = "Quellfeld löschen";
            // 
            // cmbSourceField2
            // 
            this.cmbSourceField2.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbSourceField2.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbSourceField2.DropDownWidth = 350;
            this.cmbSourceField2.Location = new System.Drawing.Point(16, 80);
            this.cmbSourceField2.Name = "cmbSourceField2";
            this.cmbSourceField2.Size = new System.Drawing.Size(179, 21);
            this.cmbSourceField2.Sorted = true;
            this.cmbSourceField2.TabIndex = 7;
            this.cmbSourceField2.SelectedIndexChanged += new System.EventHandler(this.cmbSourceField_SelectedIndexChanged);
            this.cmbSourceField2.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(808, 22);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(108, 13);
            this.label6.TabIndex = 52;
            this.label6.Text = "Dokumente migrieren";
            // 
            // chbDeleteSourceField4
            // 
            this.chbDeleteSourceField4.EditValue = true;
            this.chbDeleteSourceField4.Location = new System.Drawing.Point(404, 137);
            this.chbDeleteSourceField4.Name = "chbDeleteSourceField4";
            this.chbDeleteSourceField4.Size = new System.Drawing.Size(15, 19);
            this.chbDeleteSourceField4.TabIndex = 23;
            this.chbDeleteSourceField4.CheckedChanged += new System.EventHandler(this.chbDeleteSourceField_CheckedChanged);
            // 
            // chkMigrateDocuments1
            // 
            this.chkMigrateDocuments1.EditValue = true;
            this.chkMigrateDocuments1.Location = new System.Drawing.Point(811, 56);
            this.chkMigrateDocuments1.Name = "chkMigrateDocuments1";
            this.chkMigrateDocuments1.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateDocuments1.TabIndex = 5;
            // 
            // chbDeleteSourceField2
            // 
            this.chbDeleteSourceField2.EditValue = true;
            this.chbDeleteSourceField2.Location = new System.Drawing.Point(404, 83);
            this.chbDeleteSourceField2.Name = "chbDeleteSourceField2";
            this.chbDeleteSourceField2.Size = new System.Drawing.Size(15, 19);
            this.chbDeleteSourceField2.TabIndex = 9;
            this.chbDeleteSourceField2.CheckedChanged += new System.EventHandler(this.chbDeleteSourceField_CheckedChanged);
            // 
            // chkMigrateDocuments5
            // 
            this.chkMigrateDocuments5.EditValue = true;
            this.chkMigrateDocuments5.Location = new System.Drawing.Point(811, 164);
            this.chkMigrateDocuments5.Name = "chkMigrateDocuments5";
            this.chkMigrateDocuments5.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateDocuments5.TabIndex = 33;
            // 
            // cmbSourceField5
            // 
            this.cmbSourceField5.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbSourceField5.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbSourceField5.DropDownWidth = 350;
            this.cmbSourceField5.Location = new System.Drawing.Point(16, 161);
            this.cmbSourceField5.Name = "cmbSourceField5";
            this.cmbSourceField5.Size = new System.Drawing.Size(179, 21);
            this.cmbSourceField5.Sorted = true;
            this.cmbSourceField5.TabIndex = 28;
            this.cmbSourceField5.SelectedIndexChanged += new System.EventHandler(this.cmbSourceField_SelectedIndexChanged);
            this.cmbSourceField5.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // chkMigrateDocuments2
            // 
            this.chkMigrateDocuments2.EditValue = true;
            this.chkMigrateDocuments2.Location = new System.Drawing.Point(811, 83);
            this.chkMigrateDocuments2.Name = "chkMigrateDocuments2";
            this.chkMigrateDocuments2.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateDocuments2.TabIndex = 12;
            // 
            // cmbTargetField2
            // 
            this.cmbTargetField2.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbTargetField2.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbTargetField2.DropDownWidth = 350;
            this.cmbTargetField2.Location = new System.Drawing.Point(208, 80);
            this.cmbTargetField2.Name = "cmbTargetField2";
            this.cmbTargetField2.Size = new System.Drawing.Size(179, 21);
            this.cmbTargetField2.Sorted = true;
            this.cmbTargetField2.TabIndex = 8;
            this.cmbTargetField2.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // chkMigrateDocuments4
            // 
            this.chkMigrateDocuments4.EditValue = true;
            this.chkMigrateDocuments4.Location = new System.Drawing.Point(811, 137);
            this.chkMigrateDocuments4.Name = "chkMigrateDocuments4";
            this.chkMigrateDocuments4.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateDocuments4.TabIndex = 26;
            // 
            // cmbTargetField5
            // 
            this.cmbTargetField5.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbTargetField5.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbTargetField5.DropDownWidth = 350;
            this.cmbTargetField5.Location = new System.Drawing.Point(208, 161);
            this.cmbTargetField5.Name = "cmbTargetField5";
            this.cmbTargetField5.Size = new System.Drawing.Size(179, 21);
            this.cmbTargetField5.Sorted = true;
            this.cmbTargetField5.TabIndex = 29;
            this.cmbTargetField5.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // chkMigrateDocuments3
            // 
            this.chkMigrateDocuments3.EditValue = true;
            this.chkMigrateDocuments3.Location = new System.Drawing.Point(811, 110);
            this.chkMigrateDocuments3.Name = "chkMigrateDocuments3";
            this.chkMigrateDocuments3.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateDocuments3.TabIndex = 19;
            // 
            // cmbSourceField1
            // 
            this.cmbSourceField1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbSourceField1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbSourceField1.DropDownWidth = 350;
            this.cmbSourceField1.Location = new System.Drawing.Point(16, 53);
            this.cmbSourceField1.MaxDropDownItems = 15;
            this.cmbSourceField1.Name = "cmbSourceField1";
            this.cmbSourceField1.Size = new System.Drawing.Size(179, 21);
            this.cmbSourceField1.Sorted = true;
            this.cmbSourceField1.TabIndex = 0;
            this.cmbSourceField1.SelectedIndexChanged += new System.EventHandler(this.cmbSourceField_SelectedIndexChanged);
            this.cmbSourceField1.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(673, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(148, 13);
            this.label5.TabIndex = 46;
            this.label5.Text = "Wenn-Dann-Regeln migrieren";
            // 
            // chbDeleteSourceField5
            // 
            this.chbDeleteSourceField5.EditValue = true;
            this.chbDeleteSourceField5.Location = new System.Drawing.Point(404, 164);
            this.chbDeleteSourceField5.Name = "chbDeleteSourceField5";
            this.chbDeleteSourceField5.Size = new System.Drawing.Size(15, 19);
            this.chbDeleteSourceField5.TabIndex = 30;
            this.chbDeleteSourceField5.CheckedChanged += new System.EventHandler(this.chbDeleteSourceField_CheckedChanged);
            // 
            // chkMigrateLookupRules1
            // 
            this.chkMigrateLookupRules1.EditValue = true;
            this.chkMigrateLookupRules1.Location = new System.Drawing.Point(676, 56);
            this.chkMigrateLookupRules1.Name = "chkMigrateLookupRules1";
            this.chkMigrateLookupRules1.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateLookupRules1.TabIndex = 4;
            // 
            // chbDeleteSourceField1
            // 
            this.chbDeleteSourceField1.Location = new System.Drawing.Point(404, 56);
            this.chbDeleteSourceField1.Name = "chbDeleteSourceField1";
            this.chbDeleteSourceField1.Size = new System.Drawing.Size(15, 19);
            this.chbDeleteSourceField1.TabIndex = 2;
            this.chbDeleteSourceField1.CheckedChanged += new System.EventHandler(this.chbDeleteSourceField_CheckedChanged);
            // 
            // chkMigrateLookupRules5
            // 
            this.chkMigrateLookupRules5.EditValue = true;
            this.chkMigrateLookupRules5.Location = new System.Drawing.Point(676, 164);
            this.chkMigrateLookupRules5.Name = "chkMigrateLookupRules5";
            this.chkMigrateLookupRules5.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateLookupRules5.TabIndex = 32;
            // 
            // cmbTargetField1
            // 
            this.cmbTargetField1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cmbTargetField1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbTargetField1.DropDownWidth = 350;
            this.cmbTargetField1.Location = new System.Drawing.Point(208, 53);
            this.cmbTargetField1.Name = "cmbTargetField1";
            this.cmbTargetField1.Size = new System.Drawing.Size(179, 21);
            this.cmbTargetField1.Sorted = true;
            this.cmbTargetField1.TabIndex = 1;
            this.cmbTargetField1.Validating += new System.ComponentModel.CancelEventHandler(this.cmbSourceField_Validating);
            // 
            // chkMigrateLookupRules2
            // 
            this.chkMigrateLookupRules2.EditValue = true;
            this.chkMigrateLookupRules2.Location = new System.Drawing.Point(676, 83);
            this.chkMigrateLookupRules2.Name = "chkMigrateLookupRules2";
            this.chkMigrateLookupRules2.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateLookupRules2.TabIndex = 11;
            // 
            // chkMigrateLookupRules4
            // 
            this.chkMigrateLookupRules4.EditValue = true;
            this.chkMigrateLookupRules4.Location = new System.Drawing.Point(676, 137);
            this.chkMigrateLookupRules4.Name = "chkMigrateLookupRules4";
            this.chkMigrateLookupRules4.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateLookupRules4.TabIndex = 25;
            // 
            // chkMigrateLookupRules3
            // 
            this.chkMigrateLookupRules3.EditValue = true;
            this.chkMigrateLookupRules3.Location = new System.Drawing.Point(676, 110);
            this.chkMigrateLookupRules3.Name = "chkMigrateLookupRules3";
            this.chkMigrateLookupRules3.Size = new System.Drawing.Size(15, 19);
            this.chkMigrateLookupRules3.TabIndex = 18;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(495, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(172, 26);
            this.label4.TabIndex = 40;
            this.label4.Text = "Trainingsregeln \r\n migrieren /   löschen / beibehalten";
            // 
            // lstLog
            // 
            this.lstLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstLog.FormattingEnabled = true;
            this.lstLog.Location = new System.Drawing.Point(0, 0);
            this.lstLog.Name = "lstLog";
            this.lstLog.Size = new System.Drawing.Size(1084, 220);
            this.lstLog.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lstLog);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 414);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1084, 220);
            this.panel1.TabIndex = 25;
            // 
            // panSuperVisorService
            // 
            this.panSuperVisorService.Controls.Add(this.grbSupervisorHost);
            this.panSuperVisorService.Dock = System.Windows.Forms.DockStyle.Top;
            this.panSuperVisorService.Location = new System.Drawing.Point(0, 103);
            this.panSuperVisorService.Margin = new System.Windows.Forms.Padding(0);
            this.panSuperVisorService.Name = "panSuperVisorService";
            this.panSuperVisorService.Size = new System.Drawing.Size(1084, 97);
            this.panSuperVisorService.TabIndex = 26;
            // 
            // grbSupervisorHost
            // 
            this.grbSupervisorHost.Controls.Add(this.chkSupervisorHostUseHttps);
            this.grbSupervisorHost.Controls.Add(this.txtSupervisorHost);
            this.grbSupervisorHost.Controls.Add(this.txtSupervisorPort);
            this.grbSupervisorHost.Controls.Add(this.lblHostAddress);
            this.grbSupervisorHost.Controls.Add(this.lblPort);
            this.grbSupervisorHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grbSupervisorHost.Location = new System.Drawing.Point(0, 0);
            this.grbSupervisorHost.Margin = new System.Windows.Forms.Padding(0);
            this.grbSupervisorHost.Name = "grbSupervisorHost";
            this.grbSupervisorHost.Size = new System.Drawing.Size(1084, 97);
            this.grbSupervisorHost.TabIndex = 0;
            this.grbSupervisorHost.TabStop = false;
            this.grbSupervisorHost.Text = "Supervisor-Service";
            // 
            // chkSupervisorHostUseHttps
            // 
            this.chkSupervisorHostUseHttps.Location = new System.Drawing.Point(16, 64);
            this.chkSupervisorHostUseHttps.Name = "chkSupervisorHostUseHttps";
            this.chkSupervisorHostUseHttps.Properties.Caption = "HTTPS";
            this.chkSupervisorHostUseHttps.Size = new System.Drawing.Size(57, 19);
            this.chkSupervisorHostUseHttps.TabIndex = 2;
            // 
            // txtSupervisorHost
            // 
            this.txtSupervisorHost.Location = new System.Drawing.Point(16, 38);
            this.txtSupervisorHost.Name = "txtSupervisorHost";
            this.txtSupervisorHost.Size = new System.Drawing.Size(335, 21);
            this.txtSupervisorHost.TabIndex = 0;
            this.txtSupervisorHost.Text = "localhost";
            // 
            // txtSupervisorPort
            // 
            this.txtSupervisorPort.Location = new System.Drawing.Point(357, 38);
            this.txtSupervisorPort.Name = "txtSupervisorPort";
            this.txtSupervisorPort.Size = new System.Drawing.Size(100, 21);
            this.txtSupervisorPort.TabIndex = 1;
            this.txtSupervisorPort.Text = "8732";
            // 
            // lblHostAddress
            // 
            this.lblHostAddress.AutoSize = true;
            this.lblHostAddress.Location = new System.Drawing.Point(13, 22);
            this.lblHostAddress.Name = "lblHostAddress";
            this.lblHostAddress.Size = new System.Drawing.Size(72, 13);
            this.lblHostAddress.TabIndex = 0;
            this.lblHostAddress.Text = "Host-Adresse";
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(354, 22);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(27, 13);
            this.lblPort.TabIndex = 2;
            this.lblPort.Text = "Port";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1084, 679);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panFields);
            this.Controls.Add(this.panButtons);
            this.Controls.Add(this.panSuperVisorService);
            this.Controls.Add(this.panConnectionString);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1100, 540);
            this.Name = "MainForm";
            this.Text = "Felder Migration";
            this.panButtons.ResumeLayout(false);
            this.panButtons.PerformLayout();
            this.panConnectionString.ResumeLayout(false);
            this.grbSqlConnection.ResumeLayout(false);
            this.grbSqlConnection.PerformLayout();
            this.panFields.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateExportedDocuments.Properties)).EndInit();
            this.panRules5.ResumeLayout(false);
            this.panRules5.PerformLayout();
            this.panRules4.ResumeLayout(false);
            this.panRules4.PerformLayout();
            this.panRules3.ResumeLayout(false);
            this.panRules3.PerformLayout();
            this.panRules2.ResumeLayout(false);
            this.panRules2.PerformLayout();
            this.panRules1.ResumeLayout(false);
            this.panRules1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateCompletionBehaviour3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateDocuments3.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chbDeleteSourceField1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules5.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules4.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMigrateLookupRules3.Properties)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panSuperVisorService.ResumeLayout(false);
            this.grbSupervisorHost.ResumeLayout(false);
            this.grbSupervisorHost.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkSupervisorHostUseHttps.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.CheckEdit chkMigrateCompletionBehaviour5;
        private DevExpress.XtraEditors.CheckEdit chkMigrateCompletionBehaviour2;
        private DevExpress.XtraEditors.CheckEdit chkMigrateCompletionBehaviour4;
        private DevExpress.XtraEditors.CheckEdit chkMigrateCompletionBehaviour3;
        private DevExpress.XtraEditors.CheckEdit chkMigrateCompletionBehaviour1;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label label7;
        private DevExpress.XtraEditors.CheckEdit chkMigrateLookupRules1;
        private DevExpress.XtraEditors.CheckEdit chkMigrateDocuments3;
        private DevExpress.XtraEditors.CheckEdit chkMigrateLookupRules5;
        private DevExpress.XtraEditors.CheckEdit chkMigrateLookupRules2;
        private DevExpress.XtraEditors.CheckEdit chkMigrateLookupRules4;
        private DevExpress.XtraEditors.CheckEdit chkMigrateLookupRules3;
        private DevExpress.XtraEditors.CheckEdit chkMigrateDocuments1;
        private DevExpress.XtraEditors.CheckEdit chkMigrateDocuments5;
        private DevExpress.XtraEditors.CheckEdit chkMigrateDocuments2;
        private DevExpress.XtraEditors.CheckEdit chkMigrateDocuments4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListBox lstLog;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.SimpleButton btnConnect;
        private DevExpress.XtraEditors.CheckEdit chbDeleteSourceField1;
        private DevExpress.XtraEditors.CheckEdit chbDeleteSourceField2;
        private DevExpress.XtraEditors.CheckEdit chbDeleteSourceField3;
        private DevExpress.XtraEditors.CheckEdit chbDeleteSourceField4;
        private DevExpress.XtraEditors.CheckEdit chbDeleteSourceField5;
        private System.Windows.Forms.ComboBox cmbSourceField1;
        private System.Windows.Forms.ComboBox cmbSourceField2;
        private System.Windows.Forms.ComboBox cmbSourceField3;
        private System.Windows.Forms.ComboBox cmbSourceField4;
        private System.Windows.Forms.ComboBox cmbSourceField5;
        private System.Windows.Forms.ComboBox cmbTargetField1;
        private System.Windows.Forms.ComboBox cmbTargetField2;
        private System.Windows.Forms.ComboBox cmbTargetField3;
        private System.Windows.Forms.ComboBox cmbTargetField4;
        private System.Windows.Forms.ComboBox cmbTargetField5;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panFields;
        private System.Windows.Forms.Panel panConnectionString;
        private System.Windows.Forms.Panel panButtons;
        private DevExpress.XtraEditors.SimpleButton btnStartMigration;
        private System.Windows.Forms.TextBox txtConnectionString;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panSuperVisorService;
        private DevExpress.XtraEditors.CheckEdit chkSupervisorHostUseHttps;
        private System.Windows.Forms.TextBox txtSupervisorPort;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.TextBox txtSupervisorHost;
        private System.Windows.Forms.Label lblHostAddress;
        private System.Windows.Forms.GroupBox grbSupervisorHost;
        private System.Windows.Forms.GroupBox grbSqlConnection;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panRules5;
        private System.Windows.Forms.RadioButton rdTrainingRulesDelete5;
        private System.Windows.Forms.RadioButton rdTrainingRulesMigrate5;
        private System.Windows.Forms.Panel panRules4;
        private System.Windows.Forms.RadioButton rdTrainingRulesDelete4;
        private System.Windows.Forms.RadioButton rdTrainingRulesMigrate4;
        private System.Windows.Forms.Panel panRules3;
        private System.Windows.Forms.RadioButton rdTrainingRulesDelete3;
        private System.Windows.Forms.RadioButton rdTrainingRulesMigrate3;
        private System.Windows.Forms.Panel panRules2;
        private System.Windows.Forms.RadioButton rdTrainingRulesDelete2;
        private System.Windows.Forms.RadioButton rdTrainingRulesMigrate2;
        private System.Windows.Forms.Panel panRules1;
        private System.Windows.Forms.RadioButton rdTrainingRulesDelete1;
        private System.Windows.Forms.RadioButton rdTrainingRulesMigrate1;
        private System.Windows.Forms.RadioButton rdTrainingRulesKeep5;
        private System.Windows.Forms.RadioButton rdTrainingRulesKeep4;
        private System.Windows.Forms.RadioButton rdTrainingRulesKeep3;
        private System.Windows.Forms.RadioButton rdTrainingRulesKeep2;
        private System.Windows.Forms.RadioButton rdTrainingRulesKeep1;
        private System.Windows.Forms.Label lblModuleCounter;
        private DevExpress.XtraEditors.CheckEdit chkMigrateExportedDocuments;
    }
}
