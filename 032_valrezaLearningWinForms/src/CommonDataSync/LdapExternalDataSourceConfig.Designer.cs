namespace valreza.Learning.WinForms.CommonDataSync
{
    using DevExpress.XtraEditors;
    using System.Drawing;
    using System.Windows.Forms;

    partial class LdapExternalDataSourceConfig
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions1 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions2 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject6 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject7 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject8 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions3 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject9 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject10 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject11 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject12 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions4 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject13 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject14 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject15 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject16 = new DevExpress.Utils.SerializableAppearanceObject();
            this.panMid = new System.Windows.Forms.Panel();
            this.panConfig = new System.Windows.Forms.Panel();
            this.cboAuthType = new System.Windows.Forms.ComboBox();
            this.numServerPort = new System.Windows.Forms.NumericUpDown();
            this.lblLdapBindPassword = new System.Windows.Forms.Label();
            this.cboProtocolVersion = new System.Windows.Forms.ComboBox();
            this.chkUseSsl = new DevExpress.XtraEditors.CheckEdit();
            this.lblLdapUseSsl = new System.Windows.Forms.Label();
            this.txtBindDn = new System.Windows.Forms.TextBox();
            this.lblLdapBindDn = new System.Windows.Forms.Label();
            this.txtBindPassword = new System.Windows.Forms.TextBox();
            this.lblLdapProtocolVersion = new System.Windows.Forms.Label();
            this.lblLdapAuthType = new System.Windows.Forms.Label();
            this.lblLdapPort = new System.Windows.Forms.Label();
            this.txtTitel = new System.Windows.Forms.TextBox();
            this.lblTitel = new System.Windows.Forms.Label();
            this.txtServerName = new System.Windows.Forms.TextBox();
            this.lblLdapServerName = new System.Windows.Forms.Label();
            this.chkTrustAllCertificates = new DevExpress.XtraEditors.CheckEdit();
            this.lblLdapTrustAllCertificates = new System.Windows.Forms.Label();
            this.testButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.xGridDataSourceRows = new DevExpress.XtraGrid.GridControl();
            this.gridViewDatasourceRows = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colImportTable = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCou3IsGlobal = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colMapping = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ButtonEditMapping = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colBaseDn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFilter = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colImport = new DevExpress.XtraGrid.Columns.GridColumn();
            this.editButttonImport = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.importProgress = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.colTestResult = new DevExpress.XtraGrid.Columns.GridColumn();
            this.panGrid = new System.Windows.Forms.Panel();
            this.btnTestImport = new DevExpress.XtraEditors.SimpleButton();
            this.btnStartImport = new DevExpress.XtraEditors.SimpleButton();
            this.panButtonsBottom = new System.Windows.Forms.Panel();
            this.panConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numServerPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.testButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xGridDataSourceRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDatasourceRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ButtonEditMapping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editButttonImport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.importProgress)).BeginInit();
            this.panGrid.SuspendLayout();
            this.panButtonsBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panMid
            // 
            this.panMid.Dock = System.Windows.Forms.DockStyle.Top;
            this.panMid.Location = new System.Drawing.Point(0, 222);
            this.panMid.Name = "panMid";
            this.panMid.Size = new System.Drawing.Size(911, 10);
            this.panMid.TabIndex = 12;
            // 
            // panConfig
            // 
            this.panConfig.Controls.Add(this.cboAuthType);
            this.panConfig.Controls.Add(this.numServerPort);
            this.panConfig.Controls.Add(this.lblLdapBindPassword);
            this.panConfig.Controls.Add(this.cboProtocolVersion);
            this.panConfig.Controls.Add(this.chkUseSsl);
            this.panConfig.Controls.Add(this.lblLdapUseSsl);
            this.panConfig.Controls.Add(this.txtBindDn);
            this.panConfig.Controls.Add(this.lblLdapBindDn);
            this.panConfig.Controls.Add(this.txtBindPassword);
            this.panConfig.Controls.Add(this.lblLdapProtocolVersion);
            this.panConfig.Controls.Add(this.lblLdapAuthType);
            this.panConfig.Controls.Add(this.lblLdapPort);
            this.panConfig.Controls.Add(this.txtTitel);
            this.panConfig.Controls.Add(this.lblTitel);
            this.panConfig.Controls.Add(this.txtServerName);
            this.panConfig.Controls.Add(this.lblLdapServerName);
            this.panConfig.Controls.Add(this.chkTrustAllCertificates);
            this.panConfig.Controls.Add(this.lblLdapTrustAllCertificates);
            this.panConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.panConfig.Location = new System.Drawing.Point(0, 30);
            this.panConfig.Name = "panConfig";
            this.panConfig.Size = new System.Drawing.Size(911, 192);
            this.panConfig.TabIndex = 11;
            // 
            // cboAuthType
            // 
            this.cboAuthType.Enabled = false;
            this.cboAuthType.FormattingEnabled = true;
            this.cboAuthType.Location = new System.Drawing.Point(199, 87);
            this.cboAuthType.Name = "cboAuthType";
            this.cboAuthType.Size = new System.Drawing.Size(121, 21);
            this.cboAuthType.TabIndex = 53;
            // 
            // numServerPort
            // 
            this.numServerPort.Location = new System.Drawing.Point(199, 61);
            this.numServerPort.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.numServerPort.Name = "numServerPort";
            this.numServerPort.Size = new System.Drawing.Size(56, 20);
            this.numServerPort.TabIndex = 52;
            // 
            // lblLdapBindPassword
            // 
            this.lblLdapBindPassword.AutoSize = true;
            this.lblLdapBindPassword.Location = new System.Drawing.Point(12, 168);
            this.lblLdapBindPassword.Name = "lblLdapBindPassword";
            this.lblLdapBindPassword.Size = new System.Drawing.Size(74, 13);
            this.lblLdapBindPassword.TabIndex = 51;
            this.lblLdapBindPassword.Text = "Bind Passwort";
            // 
            // cboProtocolVersion
            // 
            this.cboProtocolVersion.FormattingEnabled = true;
            this.cboProtocolVersion.Location = new System.Drawing.Point(199, 113);
            this.cboProtocolVersion.Name = "cboProtocolVersion";
            this.cboProtocolVersion.Size = new System.Drawing.Size(56, 21);
            this.cboProtocolVersion.TabIndex = 50;
            // 
            // chkUseSsl
            // 
            this.chkUseSsl.AutoSize = true;
            this.chkUseSsl.Location = new System.Drawing.Point(563, 63);
            this.chkUseSsl.Name = "chkUseSsl";
            this.chkUseSsl.Size = new System.Drawing.Size(15, 14);
            this.chkUseSsl.TabIndex = 49;
            // 
            // lblLdapUseSsl
            // 
            this.lblLdapUseSsl.AutoSize = true;
            this.lblLdapUseSsl.Location = new System.Drawing.Point(370, 64);
            this.lblLdapUseSsl.Name = "lblLdapUseSsl";
            this.lblLdapUseSsl.Size = new System.Drawing.Size(187, 13);
            this.lblLdapUseSsl.TabIndex = 48;
            this.lblLdapUseSsl.Text = "Verwende Secure Socket Layer (SSL)";
            // 
            // txtBindDn
            // 
            this.txtBindDn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBindDn.Location = new System.Drawing.Point(199, 139);
            this.txtBindDn.MaxLength = 256;
            this.txtBindDn.Name = "txtBindDn";
            this.txtBindDn.Size = new System.Drawing.Size(700, 20);
            this.txtBindDn.TabIndex = 46;
            // 
            // lblLdapBindDn
            // 
            this.lblLdapBindDn.AutoSize = true;
            this.lblLdapBindDn.Location = new System.Drawing.Point(12, 142);
            this.lblLdapBindDn.Name = "lblLdapBindDn";
            this.lblLdapBindDn.Size = new System.Drawing.Size(100, 13);
            this.lblLdapBindDn.TabIndex = 47;
            this.lblLdapBindDn.Text = "Bind DN / Benutzer";
            // 
            // txtBindPassword
            // 
            this.txtBindPassword.Location = new System.Drawing.Point(199, 165);
            this.txtBindPassword.MaxLength = 100;
            this.txtBindPassword.Name = "txtBindPassword";
            this.txtBindPassword.Size = new System.Drawing.Size(181, 20);
            this.txtBindPassword.TabIndex = 44;
            this.txtBindPassword.UseSystemPasswordChar = true;
            // 
            // lblLdapProtocolVersion
            // 
            this.lblLdapProtocolVersion.AutoSize = true;
            this.lblLdapProtocolVersion.Location = new System.Drawing.Point(12, 116);
            this.lblLdapProtocolVersion.Name = "lblLdapProtocolVersion";
            this.lblLdapProtocolVersion.Size = new System.Drawing.Size(84, 13);
            this.lblLdapProtocolVersion.TabIndex = 45;
            this.lblLdapProtocolVersion.Text = "Protokol Version";
            // 
            // lblLdapAuthType
            // 
            this.lblLdapAuthType.AutoSize = true;
            this.lblLdapAuthType.Location = new System.Drawing.Point(12, 90);
            this.lblLdapAuthType.Name = "lblLdapAuthType";
            this.lblLdapAuthType.Size = new System.Drawing.Size(102, 13);
            this.lblLdapAuthType.TabIndex = 43;
            this.lblLdapAuthType.Text = "Authentifizierungsart";
            // 
            // lblLdapPort
            // 
            this.lblLdapPort.AutoSize = true;
            this.lblLdapPort.Location = new System.Drawing.Point(12, 64);
            this.lblLdapPort.Name = "lblLdapPort";
            this.lblLdapPort.Size = new System.Drawing.Size(56, 13);
            this.lblLdapPort.TabIndex = 41;
            this.lblLdapPort.Text = "Serverport";
            // 
            // txtTitel
            // 
            this.txtTitel.Location = new System.Drawing.Point(199, 9);
            this.txtTitel.MaxLength = 100;
            this.txtTitel.Name = "txtTitel";
            this.txtTitel.Size = new System.Drawing.Size(333, 20);
            this.txtTitel.TabIndex = 35;
            // 
            // lblTitel
            // 
            this.lblTitel.AutoSize = true;
            this.lblTitel.Location = new System.Drawing.Point(12, 12);
            this.lblTitel.Name = "lblTitel";
            this.lblTitel.Size = new System.Drawing.Size(69, 13);
            this.lblTitel.TabIndex = 39;
            this.lblTitel.Text = "Bezeichnung";
            // 
            // txtServerName
            // 
            this.txtServerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtServerName.Location = new System.Drawing.Point(199, 35);
            this.txtServerName.MaxLength = 256;
            this.txtServerName.Name = "txtServerName";
            this.txtServerName.Size = new System.Drawing.Size(700, 20);
            this.txtServerName.TabIndex = 38;
            // 
            // lblLdapServerName
            // 
            this.lblLdapServerName.AutoSize = true;
            this.lblLdapServerName.Location = new System.Drawing.Point(12, 38);
            this.lblLdapServerName.Name = "lblLdapServerName";
            this.lblLdapServerName.Size = new System.Drawing.Size(75, 13);
            this.lblLdapServerName.TabIndex = 37;
            this.lblLdapServerName.Text = "Serveradresse";
            // 
            // chkTrustAllCertificates
            // 
            this.chkTrustAllCertificates.AutoSize = true;
            this.chkTrustAllCertificates.Location = new System.Drawing.Point(563, 89);
            this.chkTrustAllCertificates.Name = "chkTrustAllCertificates";
            this.chkTrustAllCertificates.Size = new System.Drawing.Size(15, 14);
            this.chkTrustAllCertificates.TabIndex = 36;
            // 
            // lblLdapTrustAllCertificates
            // 
            this.lblLdapTrustAllCertificates.AutoSize = true;
            this.lblLdapTrustAllCertificates.Location = new System.Drawing.Point(370, 90);
            this.lblLdapTrustAllCertificates.Name = "lblLdapTrustAllCertificates";
            this.lblLdapTrustAllCertificates.Size = new System.Drawing.Size(134, 13);
            this.lblLdapTrustAllCertificates.TabIndex = 34;
            this.lblLdapTrustAllCertificates.Text = "Allen Zertifikaten vertrauen";
            // 
            // testButton
            // 
            this.testButton.AutoHeight = false;
            this.testButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Test", -1, true, true, true, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.testButton.Name = "testButton";
            this.testButton.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.testButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.testButton_ButtonClick);
            // 
            // repositoryItemCheckEdit2
            // 
            this.repositoryItemCheckEdit2.AutoHeight = false;
            this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            this.repositoryItemCheckEdit2.CheckedChanged += new System.EventHandler(this.repositoryItemCheckEdit2_CheckedChanged);
            // 
            // xGridDataSourceRows
            // 
            this.xGridDataSourceRows.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xGridDataSourceRows.Location = new System.Drawing.Point(0, 0);
            this.xGridDataSourceRows.MainView = this.gridViewDatasourceRows;
            this.xGridDataSourceRows.Name = "xGridDataSourceRows";
            this.xGridDataSourceRows.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.editButttonImport,
            this.repositoryItemCheckEdit2,
            this.testButton,
            this.ButtonEditMapping,
            this.importProgress});
            this.xGridDataSourceRows.Size = new System.Drawing.Size(911, 252);
            this.xGridDataSourceRows.TabIndex = 0;
            this.xGridDataSourceRows.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewDatasourceRows});
            // 
            // gridViewDatasourceRows
            // 
            this.gridViewDatasourceRows.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colImportTable,
            this.colCou3IsGlobal,
            this.colMapping,
            this.colBaseDn,
            this.colFilter,
            this.colImport,
            this.colProgress,
            this.colTestResult});
            this.gridViewDatasourceRows.GridControl = this.xGridDataSourceRows;
            this.gridViewDatasourceRows.Name = "gridViewDatasourceRows";
            this.gridViewDatasourceRows.OptionsView.ShowGroupPanel = false;
            // 
            // colImportTable
            // 
            this.colImportTable.Caption = "Importziel";
            this.colImportTable.FieldName = "ImportTable";
            this.colImportTable.Name = "colImportTable";
            this.colImportTable.OptionsColumn.AllowEdit = false;
            this.colImportTable.Visible = true;
            this.colImportTable.VisibleIndex = 0;
            this.colImportTable.Width = 132;
            // 
            // colCou3IsGlobal
            // 
            this.colCou3IsGlobal.AppearanceHeader.Options.UseTextOptions = true;
            this.colCou3IsGlobal.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colCou3IsGlobal.Caption = "G";
            this.colCou3IsGlobal.ColumnEdit = this.repositoryItemCheckEdit2;
            this.colCou3IsGlobal.FieldName = "Cou3IsGlobal";
            this.colCou3IsGlobal.Name = "colCou3IsGlobal";
            this.colCou3IsGlobal.OptionsColumn.AllowSize = false;
            this.colCou3IsGlobal.OptionsColumn.FixedWidth = true;
            this.colCou3IsGlobal.ToolTip = "Global";
            this.colCou3IsGlobal.Visible = true;
            this.colCou3IsGlobal.VisibleIndex = 1;
            this.colCou3IsGlobal.Width = 20;
            // 
            // colMapping
            // 
            this.colMapping.AppearanceHeader.Options.UseTextOptions = true;
            this.colMapping.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.colMapping.Caption = "Zuordnung";
            this.colMapping.ColumnEdit = this.ButtonEditMapping;
            this.colMapping.Name = "colMapping";
            this.colMapping.OptionsColumn.AllowSize = false;
            this.colMapping.OptionsColumn.FixedWidth = true;
            this.colMapping.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colMapping.Visible = true;
            this.colMapping.VisibleIndex = 2;
            this.colMapping.Width = 80;
            // 
            // ButtonEditMapping
            // 
            this.ButtonEditMapping.AutoHeight = false;
            this.ButtonEditMapping.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Bearbeiten", -1, true, true, true, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "", ButtonEditMappingTag, null, DevExpress.Utils.ToolTipAnchor.Default),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Right, "", -1, true, true, false, editorButtonImageOptions3, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject9, serializableAppearanceObject10, serializableAppearanceObject11, serializableAppearanceObject12, "", ButtonDeleteMappingTag, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.ButtonEditMapping.Name = "ButtonEditMapping";
            this.ButtonEditMapping.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.ButtonEditMapping.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ButtonEditMapping_ButtonClick);
            // 
            // colBaseDn
            // 
            this.colBaseDn.Caption = "Basis DN";
            this.colBaseDn.FieldName = "BaseDn";
            this.colBaseDn.Name = "colBaseDn";
            this.colBaseDn.OptionsColumn.AllowEdit = false;
            this.colBaseDn.Visible = true;
            this.colBaseDn.VisibleIndex = 3;
            this.colBaseDn.Width = 132;
            // 
            // colFilter
            // 
            this.colFilter.Caption = "Filter";
            this.colFilter.FieldName = "LdapFilter";
            this.colFilter.Name = "colFilter";
            this.colFilter.OptionsColumn.AllowEdit = false;
            this.colFilter.Visible = true;
            this.colFilter.VisibleIndex = 4;
            this.colFilter.Width = 132;
            // 
            // colImport
            // 
            this.colImport.Caption = "Importieren";
            this.colImport.ColumnEdit = this.editButttonImport;
            this.colImport.Name = "colImport";
            this.colImport.OptionsColumn.FixedWidth = true;
            this.colImport.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colImport.Visible = true;
            this.colImport.VisibleIndex = 5;
            this.colImport.Width = 80;
            // 
            // editButttonImport
            // 
            this.editButttonImport.AutoHeight = false;
            this.editButttonImport.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Import", -1, true, true, false, editorButtonImageOptions4, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject13, serializableAppearanceObject14, serializableAppearanceObject15, serializableAppearanceObject16, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.editButttonImport.Name = "editButttonImport";
            this.editButttonImport.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.editButttonImport.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.editButttonImport_ButtonClick);
            // 
            // colProgress
            // 
            this.colProgress.Caption = "Importieren";
            this.colProgress.ColumnEdit = this.importProgress;
            this.colProgress.FieldName = "Progress";
            this.colProgress.Name = "colProgress";
            this.colProgress.OptionsColumn.FixedWidth = true;
            this.colProgress.Visible = true;
            this.colProgress.VisibleIndex = 6;
            this.colProgress.Width = 80;
            // 
            // importProgress
            // 
            this.importProgress.Name = "importProgress";
            // 
            // colTestResult
            // 
            this.colTestResult.Caption = "Test / Ergebnis";
            this.colTestResult.ColumnEdit = this.testButton;
            this.colTestResult.FieldName = "TestResult";
            this.colTestResult.Name = "colTestResult";
            this.colTestResult.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colTestResult.Visible = true;
            this.colTestResult.VisibleIndex = 7;
            this.colTestResult.Width = 116;
            // 
            // panGrid
            // 
            this.panGrid.Controls.Add(this.xGridDataSourceRows);
            this.panGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panGrid.Location = new System.Drawing.Point(0, 232);
            this.panGrid.Name = "panGrid";
            this.panGrid.Size = new System.Drawing.Size(911, 252);
            this.panGrid.TabIndex = 13;
            // 
            // btnTestImport
            // 
            this.btnTestImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTestImport.Location = new System.Drawing.Point(661, 6);
            this.btnTestImport.Name = "btnTestImport";
            this.btnTestImport.Size = new System.Drawing.Size(75, 23);
            this.btnTestImport.TabIndex = 1;
            this.btnTestImport.Text = "Test";
            this.btnTestImport.Click += new System.EventHandler(this.btnTestImport_Click);
            // 
            // btnStartImport
            // 
            this.btnStartImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartImport.Location = new System.Drawing.Point(742, 6);
            this.btnStartImport.Name = "btnStartImport";
            this.btnStartImport.Size = new System.Drawing.Size(157, 23);
            this.btnStartImport.TabIndex = 0;
            this.btnStartImport.Text = "Import durchführen";
            this.btnStartImport.Click += new System.EventHandler(this.btnStartImport_Click);
            // 
            // panButtonsBottom
            // 
            this.panButtonsBottom.Controls.Add(this.btnTestImport);
            this.panButtonsBottom.Controls.Add(this.btnStartImport);
            this.panButtonsBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panButtonsBottom.Location = new System.Drawing.Point(0, 448);
            this.panButtonsBottom.Name = "panButtonsBottom";
            this.panButtonsBottom.Size = new System.Drawing.Size(911, 36);
            this.panButtonsBottom.TabIndex = 14;
            // 
            // LdapExternalDataSourceConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(911, 506);
            this.Controls.Add(this.panButtonsBottom);
            this.Controls.Add(this.panGrid);
            this.Controls.Add(this.panMid);
            this.Controls.Add(this.panConfig);
            this.Name = "LdapExternalDataSourceConfig";
            this.Text = "LdapExternalDataSourceConfig";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.LdapExternalDataSourceConfig_FormClosed);
            this.Controls.SetChildIndex(this.panConfig, 0);
            this.Controls.SetChildIndex(this.panMid, 0);
            this.Controls.SetChildIndex(this.panButtonsBottom, 0);
            this.Controls.SetChildIndex(this.panGrid, 0);
            this.panConfig.ResumeLayout(false);
            this.panConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numServerPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.testButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xGridDataSourceRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDatasourceRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ButtonEditMapping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editButttonImport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.importProgress)).EndInit();
            this.panGrid.ResumeLayout(false);
            this.panButtonsBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
