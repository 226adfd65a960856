namespace valreza.LearningTool.LoginAndProfile
{
    partial class frmLoginSplash
    {
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.LabelControl lblAssistentName;
        private DevExpress.XtraEditors.LabelControl lblAssistentType;
        private DevExpress.XtraEditors.SimpleButton btnErweitert;
        private DevExpress.XtraEditors.ComboBoxEdit languageComboBox;
        private DevExpress.XtraEditors.SimpleButton btnLogin;
        private DevExpress.XtraEditors.ComboBoxEdit cbProfiles;
        private DevExpress.XtraEditors.ButtonEdit txtPassword;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageDbConnection;
        private valreza.Data.Controls.DBConnectionControl dbConnectionControl1;
        private DevExpress.XtraEditors.LabelControl currentDatabaseLabel;
        private DevExpress.XtraEditors.LabelControl databaseHistoryLabel;
        private DevExpress.XtraEditors.ComboBoxEdit cbConnectionHistory;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageWorkflow;
        private DevExpress.XtraEditors.LabelControl serverNameLabel;
        private DevExpress.XtraEditors.LabelControl wfHistoryCaptionLabel;
        private DevExpress.XtraEditors.ComboBoxEdit workflowHistoryComboBox;
        private DevExpress.XtraEditors.TextEdit tbxWFPort;
        private DevExpress.XtraEditors.LabelControl wfPortLabel;
        private DevExpress.XtraEditors.TextEdit tbxWFHost;
        private DevExpress.XtraEditors.SimpleButton btnSaveWFConnectionSettings;
        private DevExpress.XtraEditors.CheckEdit cbxUseWF;
        private DevExpress.XtraEditors.LabelControl versionLabel;
        private DevExpress.XtraEditors.LabelControl documentCounterLabel;
        private DevExpress.XtraEditors.LabelControl lblEscape;
        private DevExpress.XtraEditors.SimpleButton refreshButton;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.ComponentModel.BackgroundWorker backgroundWorker4EntityCache;
        private DevExpress.XtraEditors.LabelControl activateWorkflowLabelControl;
        private DevExpress.XtraEditors.SimpleButton btnCheckConnection;
        private DevExpress.XtraEditors.ButtonEdit txtPasswordAlternative;
        private DevExpress.XtraEditors.CheckEdit chxWFHttps;
        private System.Windows.Forms.Label wfHttpsLabel;
        private DevExpress.XtraEditors.LabelControl lblCaption;
        private System.Windows.Forms.Panel mainPanel;
        private System.Windows.Forms.Panel backgroundBorderPanel;
        private DevExpress.XtraEditors.ButtonEdit txtUsername;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            valreza.LearningTool.Properties.Settings settings1 = new valreza.LearningTool.Properties.Settings();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLoginSplash));
            this.btnErweitert = new DevExpress.XtraEditors.SimpleButton();
            this.btnLogin = new DevExpress.XtraEditors.SimpleButton();
            this.cbProfiles = new DevExpress.XtraEditors.ComboBoxEdit();
            this.txtPassword = new DevExpress.XtraEditors.ButtonEdit();
            this.txtPasswordAlternative = new DevExpress.XtraEditors.ButtonEdit();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPageDbConnection = new DevExpress.XtraTab.XtraTabPage();
            this.currentDatabaseLabel = new DevExpress.XtraEditors.LabelControl();
            this.databaseHistoryLabel = new DevExpress.XtraEditors.LabelControl();
            this.cbConnectionHistory = new DevExpress.XtraEditors.ComboBoxEdit();
            this.dbConnectionControl1 = new valreza.Data.Controls.DBConnectionControl();
            this.xtraTabPageWorkflow = new DevExpress.XtraTab.XtraTabPage();
            this.chxWFHttps = new DevExpress.XtraEditors.CheckEdit();
            this.wfHttpsLabel = new System.Windows.Forms.Label();
            this.btnCheckConnection = new DevExpress.XtraEditors.SimpleButton();
            this.activateWorkflowLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.cbxUseWF = new DevExpress.XtraEditors.CheckEdit();
            this.btnSaveWFConnectionSettings = new DevExpress.XtraEditors.SimpleButton();
            this.tbxWFPort = new DevExpress.XtraEditors.TextEdit();
            this.wfPortLabel = new DevExpress.XtraEditors.LabelControl();
            this.tbxWFHost = new DevExpress.XtraEditors.TextEdit();
            this.serverNameLabel = new DevExpress.XtraEditors.LabelControl();
            this.wfHistoryCaptionLabel = new DevExpress.XtraEditors.LabelControl();
            this.workflowHistoryComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.versionLabel = new DevExpress.XtraEditors.LabelControl();
            this.documentCounterLabel = new DevExpress.XtraEditors.LabelControl();
            this.lblEscape = new DevExpress.XtraEditors.LabelControl();
            this.languageComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.refreshButton = new DevExpress.XtraEditors.SimpleButton();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.backgroundWorker4EntityCache = new System.ComponentModel.BackgroundWorker();
            this.lblAssistentType = new DevExpress.XtraEditors.LabelControl();
            this.lblAssistentName = new DevExpress.XtraEditors.LabelControl();
            this.lblCaption = new DevExpress.XtraEditors.LabelControl();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.txtUsername = new DevExpress.XtraEditors.ButtonEdit();
            this.backgroundBorderPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.cbProfiles.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPasswordAlternative.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPageDbConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbConnectionHistory.Properties)).BeginInit();
            this.xtraTabPageWorkflow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chxWFHttps.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxUseWF.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbxWFPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbxWFHost.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.workflowHistoryComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.languageComboBox.Properties)).BeginInit();
            this.mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtUsername.Properties)).BeginInit();
            this.backgroundBorderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnErweitert
            // 
            this.btnErweitert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnErweitert.Appearance.BackColor = System.Drawing.Color.DarkGray;
            this.btnErweitert.Appearance.BorderColor = System.Drawing.Color.White;
            this.btnErweitert.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnErweitert.Appearance.ForeColor = System.Drawing.Color.White;
            this.btnErweitert.Appearance.Options.UseBackColor = true;
            this.btnErweitert.Appearance.Options.UseBorderColor = true;
            this.btnErweitert.Appearance.Options.UseFont = true;
            this.btnErweitert.Appearance.Options.UseForeColor = true;
            this.btnErweitert.AppearanceDisabled.BackColor = System.Drawing.Color.LightGray;
            this.btnErweitert.AppearanceDisabled.BorderColor = System.Drawing.Color.Black;
            this.btnErweitert.AppearanceDisabled.Options.UseBackColor = true;
            this.btnErweitert.AppearanceDisabled.Options.UseBorderColor = true;
            this.btnErweitert.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnErweitert.Location = new System.Drawing.Point(22, 348);
            this.btnErweitert.Name = "btnErweitert";
            this.btnErweitert.Size = new System.Drawing.Size(346, 34);
            this.btnErweitert.TabIndex = 3;
            this.btnErweitert.Text = "Erweitert";
            this.btnErweitert.Click += new System.EventHandler(this.btnErweitert_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLogin.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(98)))), ((int)(((byte)(0)))));
            this.btnLogin.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(98)))), ((int)(((byte)(0)))));
            this.btnLogin.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(98)))), ((int)(((byte)(0)))));
            this.btnLogin.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnLogin.Appearance.ForeColor = System.Drawing.Color.White;
            this.btnLogin.Appearance.Options.UseBackColor = true;
            this.btnLogin.Appearance.Options.UseBorderColor = true;
            this.btnLogin.Appearance.Options.UseFont = true;
            this.btnLogin.Appearance.Options.UseForeColor = true;
            this.btnLogin.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnLogin.Location = new System.Drawing.Point(22, 308);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(346, 34);
            this.btnLogin.TabIndex = 4;
            this.btnLogin.Text = "Anmelden";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // cbProfiles
            // 
            this.cbProfiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbProfiles.Location = new System.Drawing.Point(50, 411);
            this.cbProfiles.Name = "cbProfiles";
            this.cbProfiles.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbProfiles.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbProfiles.Size = new System.Drawing.Size(93, 20);
            this.cbProfiles.TabIndex = 3;
            this.cbProfiles.Visible = false;
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword.Location = new System.Drawing.Point(22, 216);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Properties.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.txtPassword.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtPassword.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.txtPassword.Properties.Appearance.Options.UseBorderColor = true;
            this.txtPassword.Properties.Appearance.Options.UseFont = true;
            this.txtPassword.Properties.Appearance.Options.UseForeColor = true;
            this.txtPassword.Properties.Appearance.Options.UseImage = true;
            this.txtPassword.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.txtPassword.Properties.ContextImageOptions.Image = global::valreza.LearningTool.Properties.Resources.password;
            this.txtPassword.Properties.MaxLength = 15;
            this.txtPassword.Properties.PasswordChar = '*';
            this.txtPassword.Properties.UseSystemPasswordChar = true;
            this.txtPassword.Size = new System.Drawing.Size(346, 30);
            this.txtPassword.TabIndex = 1;
            this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
            this.txtPassword.Enter += new System.EventHandler(this.txtPassword_Enter);
            // 
            // txtPasswordAlternative
            // 
            this.txtPasswordAlternative.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPasswordAlternative.Location = new System.Drawing.Point(22, 216);
            this.txtPasswordAlternative.Name = "txtPasswordAlternative";
            this.txtPasswordAlternative.Properties.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.txtPasswordAlternative.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtPasswordAlternative.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.txtPasswordAlternative.Properties.Appearance.Options.UseBorderColor = true;
            this.txtPasswordAlternative.Properties.Appearance.Options.UseFont = true;
            this.txtPasswordAlternative.Properties.Appearance.Options.UseForeColor = true;
            this.txtPasswordAlternative.Properties.Appearance.Options.UseImage = true;
            this.txtPasswordAlternative.Properties.AutoHeight = false;
            this.txtPasswordAlternative.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.txtPasswordAlternative.Properties.ContextImageOptions.Image = global::valreza.LearningTool.Properties.Resources.password;
            this.txtPasswordAlternative.Properties.PasswordChar = '*';
            this.txtPasswordAlternative.Properties.UseSystemPasswordChar = true;
            this.txtPasswordAlternative.Size = new System.Drawing.Size(346, 30);
            this.txtPasswordAlternative.TabIndex = 1;
            this.txtPasswordAlternative.Visible = false;
            this.txtPasswordAlternative.TextChanged += new System.EventHandler(this.txtPasswordAlternative_TextChanged);
            this.txtPasswordAlternative.Enter += new System.EventHandler(this.txtPasswordAlternative_Enter);
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Appearance.BackColor = System.Drawing.SystemColors.ControlLight;
            this.xtraTabControl1.Appearance.Options.UseBackColor = true;
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 528);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPageDbConnection;
            this.xtraTabControl1.Size = new System.Drawing.Size(549, 339);
            this.xtraTabControl1.TabIndex = 8;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageDbConnection,
            this.xtraTabPageWorkflow});
            // 
            // xtraTabPageDbConnection
            // 
            this.xtraTabPageDbConnection.Controls.Add(this.currentDatabaseLabel);
            this.xtraTabPageDbConnection.Controls.Add(this.databaseHistoryLabel);
            this.xtraTabPageDbConnection.Controls.Add(this.cbConnectionHistory);
            this.xtraTabPageDbConnection.Controls.Add(this.dbConnectionControl1);
            this.xtraTabPageDbConnection.Name = "xtraTabPageDbConnection";
            this.xtraTabPageDbConnection.Size = new System.Drawing.Size(543, 311);
            this.xtraTabPageDbConnection.Text = "Datenbankverbindung";
            // 
            // currentDatabaseLabel
            // 
            this.currentDatabaseLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.currentDatabaseLabel.Appearance.Options.UseBackColor = true;
            this.currentDatabaseLabel.Location = new System.Drawing.Point(9, 39);
            this.currentDatabaseLabel.Name = "currentDatabaseLabel";
            this.currentDatabaseLabel.Size = new System.Drawing.Size(97, 13);
            this.currentDatabaseLabel.TabIndex = 10;
            this.currentDatabaseLabel.Text = "Aktuelle Datenbank:";
            // 
            // databaseHistoryLabel
            // 
            this.databaseHistoryLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.databaseHistoryLabel.Appearance.Options.UseBackColor = true;
            this.databaseHistoryLabel.Location = new System.Drawing.Point(8, 9);
            this.databaseHistoryLabel.Name = "databaseHistoryLabel";
            this.databaseHistoryLabel.Size = new System.Drawing.Size(163, 13);
            this.databaseHistoryLabel.TabIndex = 9;
            this.databaseHistoryLabel.Text = "Zuvor ausgewählte Datenbanken:";
            // 
            // cbConnectionHistory
            // 
            this.cbConnectionHistory.Location = new System.Drawing.Point(183, 6);
            this.cbConnectionHistory.Name = "cbConnectionHistory";
            this.cbConnectionHistory.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbConnectionHistory.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbConnectionHistory.Size = new System.Drawing.Size(350, 20);
            this.cbConnectionHistory.TabIndex = 10;
            this.cbConnectionHistory.SelectedIndexChanged += new System.EventHandler(this.cbOldConnections_SelectedIndexChanged);
            // 
            // dbConnectionControl1
            // 
            this.dbConnectionControl1.Catalog = "";
            this.dbConnectionControl1.DbConnection = null;
            this.dbConnectionControl1.Enabled = false;
            this.dbConnectionControl1.IntegratedSecurity = false;
            this.dbConnectionControl1.Location = new System.Drawing.Point(174, 31);
            this.dbConnectionControl1.Margin = new System.Windows.Forms.Padding(4);
            this.dbConnectionControl1.Name = "dbConnectionControl1";
            this.dbConnectionControl1.OracleEnabled = false;
            this.dbConnectionControl1.Password = "";
            this.dbConnectionControl1.Provider = valreza.Data.DatabaseProvider.SqlServer;
            this.dbConnectionControl1.Server = "";
            this.dbConnectionControl1.Size = new System.Drawing.Size(359, 271);
            this.dbConnectionControl1.SubControlsEnabled = false;
            this.dbConnectionControl1.TabIndex = 11;
            this.dbConnectionControl1.User = "";
            this.dbConnectionControl1.VistaDBEnabled = false;
            this.dbConnectionControl1.ChangedDataConnection += new valreza.Data.Controls.DataConnectionChangedEventHandler(this.dbConnectionControl1_ChangedDataConnection);
            // 
            // xtraTabPageWorkflow
            // 
            this.xtraTabPageWorkflow.Controls.Add(this.chxWFHttps);
            this.xtraTabPageWorkflow.Controls.Add(this.wfHttpsLabel);
            this.xtraTabPageWorkflow.Controls.Add(this.btnCheckConnection);
            this.xtraTabPageWorkflow.Controls.Add(this.activateWorkflowLabelControl);
            this.xtraTabPageWorkflow.Controls.Add(this.cbxUseWF);
            this.xtraTabPageWorkflow.Controls.Add(this.btnSaveWFConnectionSettings);
            this.xtraTabPageWorkflow.Controls.Add(this.tbxWFPort);
            this.xtraTabPageWorkflow.Controls.Add(this.wfPortLabel);
            this.xtraTabPageWorkflow.Controls.Add(this.tbxWFHost);
            this.xtraTabPageWorkflow.Controls.Add(this.serverNameLabel);
            this.xtraTabPageWorkflow.Controls.Add(this.wfHistoryCaptionLabel);
            this.xtraTabPageWorkflow.Controls.Add(this.workflowHistoryComboBox);
            this.xtraTabPageWorkflow.Name = "xtraTabPageWorkflow";
            this.xtraTabPageWorkflow.Size = new System.Drawing.Size(543, 311);
            this.xtraTabPageWorkflow.Text = "Workflow";
            // 
            // chxWFHttps
            // 
            this.chxWFHttps.Location = new System.Drawing.Point(182, 106);
            this.chxWFHttps.Name = "chxWFHttps";
            this.chxWFHttps.Properties.Caption = "";
            this.chxWFHttps.Size = new System.Drawing.Size(29, 19);
            this.chxWFHttps.TabIndex = 36;
            // 
            // wfHttpsLabel
            // 
            this.wfHttpsLabel.AutoSize = true;
            this.wfHttpsLabel.Location = new System.Drawing.Point(4, 109);
            this.wfHttpsLabel.Name = "wfHttpsLabel";
            this.wfHttpsLabel.Size = new System.Drawing.Size(42, 13);
            this.wfHttpsLabel.TabIndex = 35;
            this.wfHttpsLabel.Text = "HTTPS:";
            // 
            // btnCheckConnection
            // 
            this.btnCheckConnection.Location = new System.Drawing.Point(358, 201);
            this.btnCheckConnection.Name = "btnCheckConnection";
            this.btnCheckConnection.Size = new System.Drawing.Size(126, 23);
            this.btnCheckConnection.TabIndex = 34;
            this.btnCheckConnection.Text = "Verbindung testen";
            this.btnCheckConnection.Click += new System.EventHandler(this.btnCheckConnection_Click);
            // 
            // activateWorkflowLabelControl
            // 
            this.activateWorkflowLabelControl.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.activateWorkflowLabelControl.Appearance.Options.UseBackColor = true;
            this.activateWorkflowLabelControl.Location = new System.Drawing.Point(7, 36);
            this.activateWorkflowLabelControl.Name = "activateWorkflowLabelControl";
            this.activateWorkflowLabelControl.Size = new System.Drawing.Size(99, 13);
            this.activateWorkflowLabelControl.TabIndex = 25;
            this.activateWorkflowLabelControl.Text = "Workflow aktivieren:";
            // 
            // cbxUseWF
            // 
            this.cbxUseWF.EditValue = true;
            this.cbxUseWF.Location = new System.Drawing.Point(182, 33);
            this.cbxUseWF.Name = "cbxUseWF";
            this.cbxUseWF.Properties.Caption = "";
            this.cbxUseWF.Size = new System.Drawing.Size(29, 19);
            this.cbxUseWF.TabIndex = 21;
            this.cbxUseWF.CheckedChanged += new System.EventHandler(this.cbxUseWF_CheckedChanged);
            // 
            // btnSaveWFConnectionSettings
            // 
            this.btnSaveWFConnectionSettings.Location = new System.Drawing.Point(358, 230);
            this.btnSaveWFConnectionSettings.Name = "btnSaveWFConnectionSettings";
            this.btnSaveWFConnectionSettings.Size = new System.Drawing.Size(126, 23);
            this.btnSaveWFConnectionSettings.TabIndex = 24;
            this.btnSaveWFConnectionSettings.Text = "Speichern";
            this.btnSaveWFConnectionSettings.Click += new System.EventHandler(this.btnSaveWFConnectionSettings_Click);
            // 
            // tbxWFPort
            // 
            settings1.LastLCID = 0;
            settings1.LastUser = "";
            settings1.OldAdminControl = false;
            settings1.SettingsKey = "";
            settings1.UseAddressWebConnection = false;
            settings1.UseWebConnection = false;
            settings1.UseWorkflow = true;
            settings1.WorkflowPort = "8732";
            settings1.WorkflowServer = "localhost";
            settings1.WorkflowUseHttps = false;
            this.tbxWFPort.DataBindings.Add(new System.Windows.Forms.Binding("Text", settings1, "WorkflowPort", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.tbxWFPort.EditValue = "8732";
            this.tbxWFPort.Location = new System.Drawing.Point(182, 80);
            this.tbxWFPort.Name = "tbxWFPort";
            this.tbxWFPort.Properties.MaxLength = 4;
            this.tbxWFPort.Size = new System.Drawing.Size(36, 20);
            this.tbxWFPort.TabIndex = 23;
            // 
            // wfPortLabel
            // 
            this.wfPortLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.wfPortLabel.Appearance.Options.UseBackColor = true;
            this.wfPortLabel.Location = new System.Drawing.Point(7, 83);
            this.wfPortLabel.Name = "wfPortLabel";
            this.wfPortLabel.Size = new System.Drawing.Size(24, 13);
            this.wfPortLabel.TabIndex = 17;
            this.wfPortLabel.Text = "Port:";
            // 
            // tbxWFHost
            // 
            this.tbxWFHost.EditValue = "localhost";
            this.tbxWFHost.Location = new System.Drawing.Point(182, 56);
            this.tbxWFHost.Name = "tbxWFHost";
            this.tbxWFHost.Size = new System.Drawing.Size(188, 20);
            this.tbxWFHost.TabIndex = 22;
            // 
            // serverNameLabel
            // 
            this.serverNameLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.serverNameLabel.Appearance.Options.UseBackColor = true;
            this.serverNameLabel.Location = new System.Drawing.Point(7, 59);
            this.serverNameLabel.Name = "serverNameLabel";
            this.serverNameLabel.Size = new System.Drawing.Size(36, 13);
            this.serverNameLabel.TabIndex = 15;
            this.serverNameLabel.Text = "Server:";
            // 
            // wfHistoryCaptionLabel
            // 
            this.wfHistoryCaptionLabel.Location = new System.Drawing.Point(7, 8);
            this.wfHistoryCaptionLabel.Name = "wfHistoryCaptionLabel";
            this.wfHistoryCaptionLabel.Size = new System.Drawing.Size(149, 13);
            this.wfHistoryCaptionLabel.TabIndex = 14;
            this.wfHistoryCaptionLabel.Text = "Zuvor ausgewählte Workflows:";
            this.wfHistoryCaptionLabel.Visible = false;
            // 
            // workflowHistoryComboBox
            // 
            this.workflowHistoryComboBox.Location = new System.Drawing.Point(182, 5);
            this.workflowHistoryComboBox.Name = "workflowHistoryComboBox";
            this.workflowHistoryComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.workflowHistoryComboBox.Size = new System.Drawing.Size(350, 20);
            this.workflowHistoryComboBox.TabIndex = 20;
            this.workflowHistoryComboBox.Visible = false;
            // 
            // versionLabel
            // 
            this.versionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.versionLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.versionLabel.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.versionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.versionLabel.Appearance.Options.UseBackColor = true;
            this.versionLabel.Appearance.Options.UseFont = true;
            this.versionLabel.Appearance.Options.UseForeColor = true;
            this.versionLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.versionLabel.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.versionLabel.Location = new System.Drawing.Point(22, 463);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(346, 20);
            this.versionLabel.TabIndex = 9;
            this.versionLabel.Text = "<Version>";
            this.versionLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.form_MouseDown);
            this.versionLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.form_MouseMove);
            this.versionLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.form_MouseUp);
            // 
            // documentCounterLabel
            // 
            this.documentCounterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.documentCounterLabel.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.documentCounterLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.documentCounterLabel.Appearance.Options.UseFont = true;
            this.documentCounterLabel.Appearance.Options.UseForeColor = true;
            this.documentCounterLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.documentCounterLabel.LineLocation = DevExpress.XtraEditors.LineLocation.Bottom;
            this.documentCounterLabel.Location = new System.Drawing.Point(22, 437);
            this.documentCounterLabel.Name = "documentCounterLabel";
            this.documentCounterLabel.Size = new System.Drawing.Size(346, 20);
            this.documentCounterLabel.TabIndex = 10;
            this.documentCounterLabel.Text = "<DocumentsLeft>";
            this.documentCounterLabel.Visible = false;
            this.documentCounterLabel.DoubleClick += new System.EventHandler(this.documentCounterLabel_DoubleClick);
            this.documentCounterLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.form_MouseDown);
            this.documentCounterLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.form_MouseMove);
            this.documentCounterLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.form_MouseUp);
            // 
            // lblEscape
            // 
            this.lblEscape.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblEscape.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lblEscape.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.lblEscape.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.lblEscape.Appearance.Options.UseBackColor = true;
            this.lblEscape.Appearance.Options.UseFont = true;
            this.lblEscape.Appearance.Options.UseForeColor = true;
            this.lblEscape.Appearance.Options.UseTextOptions = true;
            this.lblEscape.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblEscape.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lblEscape.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblEscape.Location = new System.Drawing.Point(22, 388);
            this.lblEscape.Name = "lblEscape";
            this.lblEscape.Size = new System.Drawing.Size(346, 22);
            this.lblEscape.TabIndex = 11;
            this.lblEscape.Text = "Esc zum Beenden";
            this.lblEscape.MouseDown += new System.Windows.Forms.MouseEventHandler(this.form_MouseDown);
            this.lblEscape.MouseMove += new System.Windows.Forms.MouseEventHandler(this.form_MouseMove);
            this.lblEscape.MouseUp += new System.Windows.Forms.MouseEventHandler(this.form_MouseUp);
            // 
            // languageComboBox
            // 
            this.languageComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.languageComboBox.Location = new System.Drawing.Point(22, 258);
            this.languageComboBox.Name = "languageComboBox";
            this.languageComboBox.Properties.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.languageComboBox.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.languageComboBox.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.languageComboBox.Properties.Appearance.Options.UseBorderColor = true;
            this.languageComboBox.Properties.Appearance.Options.UseFont = true;
            this.languageComboBox.Properties.Appearance.Options.UseForeColor = true;
            this.languageComboBox.Properties.AutoHeight = false;
            this.languageComboBox.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.languageComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.languageComboBox.Properties.ContextImageOptions.Image = global::valreza.LearningTool.Properties.Resources.@global;
            this.languageComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.languageComboBox.Size = new System.Drawing.Size(346, 30);
            this.languageComboBox.TabIndex = 2;
            this.languageComboBox.SelectedIndexChanged += new System.EventHandler(this.languageComboBox_SelectedIndexChanged);
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.refreshButton.Location = new System.Drawing.Point(22, 409);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(22, 23);
            this.refreshButton.TabIndex = 12;
            this.refreshButton.Text = "!";
            this.refreshButton.Visible = false;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // backgroundWorker4EntityCache
            // 
            this.backgroundWorker4EntityCache.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker4EntityCache_DoWork);
            // 
            // lblAssistentType
            // 
            this.lblAssistentType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAssistentType.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lblAssistentType.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.lblAssistentType.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.lblAssistentType.Appearance.Options.UseBackColor = true;
            this.lblAssistentType.Appearance.Options.UseFont = true;
            this.lblAssistentType.Appearance.Options.UseForeColor = true;
            this.lblAssistentType.Appearance.Options.UseTextOptions = true;
            this.lblAssistentType.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.lblAssistentType.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblAssistentType.LineLocation = DevExpress.XtraEditors.LineLocation.Left;
            this.lblAssistentType.Location = new System.Drawing.Point(22, 53);
            this.lblAssistentType.Name = "lblAssistentType";
            this.lblAssistentType.Size = new System.Drawing.Size(316, 23);
            this.lblAssistentType.TabIndex = 13;
            this.lblAssistentType.Text = "Buchhalter / Postverteiler";
            this.lblAssistentType.MouseDown += new System.Windows.Forms.MouseEventHandler(this.form_MouseDown);
            this.lblAssistentType.MouseMove += new System.Windows.Forms.MouseEventHandler(this.form_MouseMove);
            this.lblAssistentType.MouseUp += new System.Windows.Forms.MouseEventHandler(this.form_MouseUp);
            // 
            // lblAssistentName
            // 
            this.lblAssistentName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAssistentName.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lblAssistentName.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
            this.lblAssistentName.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.lblAssistentName.Appearance.Options.UseBackColor = true;
            this.lblAssistentName.Appearance.Options.UseFont = true;
            this.lblAssistentName.Appearance.Options.UseForeColor = true;
            this.lblAssistentName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblAssistentName.LineLocation = DevExpress.XtraEditors.LineLocation.Left;
            this.lblAssistentName.Location = new System.Drawing.Point(22, 123);
            this.lblAssistentName.Name = "lblAssistentName";
            this.lblAssistentName.Size = new System.Drawing.Size(346, 45);
            this.lblAssistentName.TabIndex = 14;
            this.lblAssistentName.Text = "Name des Assistenten";
            this.lblAssistentName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.form_MouseDown);
            this.lblAssistentName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.form_MouseMove);
            this.lblAssistentName.MouseUp += new System.Windows.Forms.MouseEventHandler(this.form_MouseUp);
            // 
            // lblCaption
            // 
            this.lblCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCaption.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lblCaption.Appearance.Font = new System.Drawing.Font("Microsoft Sans Serif", 25F, System.Drawing.FontStyle.Bold);
            this.lblCaption.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.lblCaption.Appearance.Options.UseBackColor = true;
            this.lblCaption.Appearance.Options.UseFont = true;
            this.lblCaption.Appearance.Options.UseForeColor = true;
            this.lblCaption.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lblCaption.Location = new System.Drawing.Point(22, 11);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(294, 36);
            this.lblCaption.TabIndex = 15;
            this.lblCaption.Text = "VALREZA";
            this.lblCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.form_MouseDown);
            this.lblCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.form_MouseMove);
            this.lblCaption.MouseUp += new System.Windows.Forms.MouseEventHandler(this.form_MouseUp);
            // 
            // mainPanel
            // 
            this.mainPanel.BackColor = System.Drawing.Color.White;
            this.mainPanel.Controls.Add(this.cbProfiles);
            this.mainPanel.Controls.Add(this.refreshButton);
            this.mainPanel.Controls.Add(this.lblAssistentName);
            this.mainPanel.Controls.Add(this.lblCaption);
            this.mainPanel.Controls.Add(this.lblAssistentType);
            this.mainPanel.Controls.Add(this.txtPasswordAlternative);
            this.mainPanel.Controls.Add(this.lblEscape);
            this.mainPanel.Controls.Add(this.versionLabel);
            this.mainPanel.Controls.Add(this.documentCounterLabel);
            this.mainPanel.Controls.Add(this.txtPassword);
            this.mainPanel.Controls.Add(this.btnLogin);
            this.mainPanel.Controls.Add(this.languageComboBox);
            this.mainPanel.Controls.Add(this.btnErweitert);
            this.mainPanel.Controls.Add(this.txtUsername);
            this.mainPanel.Location = new System.Drawing.Point(6, 6);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(387, 503);
            this.mainPanel.TabIndex = 16;
            this.mainPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.form_MouseDown);
            this.mainPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.form_MouseMove);
            this.mainPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.form_MouseUp);
            // 
            // txtUsername
            // 
            this.txtUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUsername.Location = new System.Drawing.Point(22, 174);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Properties.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.txtUsername.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
            this.txtUsername.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(36)))), ((int)(((byte)(89)))));
            this.txtUsername.Properties.Appearance.Options.UseBorderColor = true;
            this.txtUsername.Properties.Appearance.Options.UseFont = true;
            this.txtUsername.Properties.Appearance.Options.UseForeColor = true;
            this.txtUsername.Properties.AutoHeight = false;
            this.txtUsername.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.txtUsername.Properties.ContextImageOptions.Image = global::valreza.LearningTool.Properties.Resources.user;
            this.txtUsername.Properties.MaxLength = 100;
            this.txtUsername.Size = new System.Drawing.Size(346, 30);
            this.txtUsername.TabIndex = 0;
            this.txtUsername.TextChanged += new System.EventHandler(this.txtUsername_TextChanged);
            this.txtUsername.Enter += new System.EventHandler(this.txtUsername_Enter);
            // 
            // backgroundBorderPanel
            // 
            this.backgroundBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(98)))), ((int)(((byte)(0)))));
            this.backgroundBorderPanel.Controls.Add(this.mainPanel);
            this.backgroundBorderPanel.Location = new System.Drawing.Point(0, 0);
            this.backgroundBorderPanel.Name = "backgroundBorderPanel";
            this.backgroundBorderPanel.Size = new System.Drawing.Size(399, 516);
            this.backgroundBorderPanel.TabIndex = 17;
            // 
            // frmLoginSplash
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(549, 868);
            this.Controls.Add(this.backgroundBorderPanel);
            this.Controls.Add(this.xtraTabControl1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "frmLoginSplash";
            this.Text = "CaptureThis Login";
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(102)))), ((int)(((byte)(204)))));
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmLoginSplash_FormClosing);
            this.Load += new System.EventHandler(this.frmLogin_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLoginSplash_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.cbProfiles.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtPasswordAlternative.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPageDbConnection.ResumeLayout(false);
            this.xtraTabPageDbConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbConnectionHistory.Properties)).EndInit();
            this.xtraTabPageWorkflow.ResumeLayout(false);
            this.xtraTabPageWorkflow.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chxWFHttps.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxUseWF.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbxWFPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbxWFHost.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.workflowHistoryComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.languageComboBox.Properties)).EndInit();
            this.mainPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtUsername.Properties)).EndInit();
            this.backgroundBorderPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
