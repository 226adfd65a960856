namespace valreza.Learning.WinForms.CommonDataSync
{
    partial class SqlExternalDataSourceConfig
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
            this.panConfig = new System.Windows.Forms.Panel();
            this.btnEditConnectionString = new DevExpress.XtraEditors.SimpleButton();
            this.txtTitel = new System.Windows.Forms.TextBox();
            this.lblTitel = new System.Windows.Forms.Label();
            this.numDifferenceSyncAdjustmentInMinutes = new System.Windows.Forms.NumericUpDown();
            this.lblDifferenceSyncAdjustmentInMinutes = new System.Windows.Forms.Label();
            this.numDifferenceSyncOffsetInMinutes = new System.Windows.Forms.NumericUpDown();
            this.txtTableSuffix = new System.Windows.Forms.TextBox();
            this.txtTablePrefix = new System.Windows.Forms.TextBox();
            this.numTimeOut = new System.Windows.Forms.NumericUpDown();
            this.txtConnectionString = new System.Windows.Forms.TextBox();
            this.chkEnableDifferenceSync = new DevExpress.XtraEditors.CheckEdit();
            this.lblEnableDifferenceSync = new System.Windows.Forms.Label();
            this.lblDifferenceSyncOffsetInMinutes = new System.Windows.Forms.Label();
            this.lblTablePostfix = new System.Windows.Forms.Label();
            this.lblTablePrefix = new System.Windows.Forms.Label();
            this.lblTimeOut = new System.Windows.Forms.Label();
            this.lblConnectionString = new System.Windows.Forms.Label();
            this.panMid = new System.Windows.Forms.Panel();
            this.btnLookupImportData = new DevExpress.XtraEditors.SimpleButton();
            this.panButtonsBottom = new System.Windows.Forms.Panel();
            this.btnTestImport = new DevExpress.XtraEditors.SimpleButton();
            this.btnStartImport = new DevExpress.XtraEditors.SimpleButton();
            this.panGrid = new System.Windows.Forms.Panel();
            this.xGridDataSourceRows = new DevExpress.XtraGrid.GridControl();
            this.gridViewDatasourceRows = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colSourceName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colImportTable = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCou3IsGlobal = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colCompanyOrganizationalUnits2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.editButtonCou2 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colCompanyOrganizationalUnits3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.editButtonCou3 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colImport = new DevExpress.XtraGrid.Columns.GridColumn();
            this.importButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.importProgress = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.colTestResult = new DevExpress.XtraGrid.Columns.GridColumn();
            this.testButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.panConfig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDifferenceSyncAdjustmentInMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDifferenceSyncOffsetInMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTimeOut)).BeginInit();
            this.panMid.SuspendLayout();
            this.panButtonsBottom.SuspendLayout();
            this.panGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xGridDataSourceRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDatasourceRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editButtonCou2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editButtonCou3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.importButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.importProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.testButton)).BeginInit();
            this.SuspendLayout();
            // 
            // panConfig
            // 
            this.panConfig.Controls.Add(this.btnEditConnectionString);
            this.panConfig.Controls.Add(this.txtTitel);
            this.panConfig.Controls.Add(this.lblTitel);
            this.panConfig.Controls.Add(this.numDifferenceSyncAdjustmentInMinutes);
            this.panConfig.Controls.Add(this.lblDifferenceSyncAdjustmentInMinutes);
            this.panConfig.Controls.Add(this.numDifferenceSyncOffsetInMinutes);
            this.panConfig.Controls.Add(this.txtTableSuffix);
            this.panConfig.Controls.Add(this.txtTablePrefix);
            this.panConfig.Controls.Add(this.numTimeOut);
            this.panConfig.Controls.Add(this.txtConnectionString);
            this.panConfig.Controls.Add(this.chkEnableDifferenceSync);
            this.panConfig.Controls.Add(this.lblEnableDifferenceSync);
            this.panConfig.Controls.Add(this.lblDifferenceSyncOffsetInMinutes);
            this.panConfig.Controls.Add(this.lblTablePostfix);
            this.panConfig.Controls.Add(this.lblTablePrefix);
            this.panConfig.Controls.Add(this.lblTimeOut);
            this.panConfig.Controls.Add(this.lblConnectionString);
            this.panConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.panConfig.Location = new System.Drawing.Point(0, 30);
            this.panConfig.Name = "panConfig";
            this.panConfig.Size = new System.Drawing.Size(911, 189);
            this.panConfig.TabIndex = 1;
            // 
            // btnEditConnectionString
            // 
            this.btnEditConnectionString.Location = new System.Drawing.Point(874, 31);
            this.btnEditConnectionString.Name = "btnEditConnectionString";
            this.btnEditConnectionString.Size = new System.Drawing.Size(25, 20);
            this.btnEditConnectionString.TabIndex = 18;
            this.btnEditConnectionString.Text = "...";
            this.btnEditConnectionString.Click += new System.EventHandler(this.btnEditConnectionString_Click);
            // 
            // txtTitel
            // 
            this.txtTitel.Location = new System.Drawing.Point(199, 6);
            this.txtTitel.MaxLength = 100;
            this.txtTitel.Name = "txtTitel";
            this.txtTitel.Size = new System.Drawing.Size(333, 20);
            this.txtTitel.TabIndex = 0;
            // 
            // lblTitel
            // 
            this.lblTitel.AutoSize = true;
            this.lblTitel.Location = new System.Drawing.Point(12, 9);
            this.lblTitel.Name = "lblTitel";
            this.lblTitel.Size = new System.Drawing.Size(69, 13);
            this.lblTitel.TabIndex = 17;
            this.lblTitel.Text = "Bezeichnung";
            // 
            // numDifferenceSyncAdjustmentInMinutes
            // 
            this.numDifferenceSyncAdjustmentInMinutes.Location = new System.Drawing.Point(538, 147);
            this.numDifferenceSyncAdjustmentInMinutes.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numDifferenceSyncAdjustmentInMinutes.Name = "numDifferenceSyncAdjustmentInMinutes";
            this.numDifferenceSyncAdjustmentInMinutes.Size = new System.Drawing.Size(49, 20);
            this.numDifferenceSyncAdjustmentInMinutes.TabIndex = 9;
            // 
            // lblDifferenceSyncAdjustmentInMinutes
            // 
            this.lblDifferenceSyncAdjustmentInMinutes.Location = new System.Drawing.Point(367, 149);
            this.lblDifferenceSyncAdjustmentInMinutes.Name = "lblDifferenceSyncAdjustmentInMinutes";
            this.lblDifferenceSyncAdjustmentInMinutes.Size = new System.Drawing.Size(165, 26);
            this.lblDifferenceSyncAdjustmentInMinutes.TabIndex = 15;
            this.lblDifferenceSyncAdjustmentInMinutes.Text = "Anpassung für Differenzabgleich\r\n(Minuten)";
            // 
            // numDifferenceSyncOffsetInMinutes
            // 
            this.numDifferenceSyncOffsetInMinutes.Location = new System.Drawing.Point(537, 117);
            this.numDifferenceSyncOffsetInMinutes.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numDifferenceSyncOffsetInMinutes.Name = "numDifferenceSyncOffsetInMinutes";
            this.numDifferenceSyncOffsetInMinutes.Size = new System.Drawing.Size(49, 20);
            this.numDifferenceSyncOffsetInMinutes.TabIndex = 8;
            // 
            // txtTableSuffix
            // 
            this.txtTableSuffix.Location = new System.Drawing.Point(199, 114);
            this.txtTableSuffix.MaxLength = 50;
            this.txtTableSuffix.Name = "txtTableSuffix";
            this.txtTableSuffix.Size = new System.Drawing.Size(146, 20);
            this.txtTableSuffix.TabIndex = 5;
            // 
            // txtTablePrefix
            // 
            this.txtTablePrefix.Location = new System.Drawing.Point(199, 87);
            this.txtTablePrefix.MaxLength = 50;
            this.txtTablePrefix.Name = "txtTablePrefix";
            this.txtTablePrefix.Size = new System.Drawing.Size(146, 20);
            this.txtTablePrefix.TabIndex = 4;
            // 
            // numTimeOut
            // 
            this.numTimeOut.Location = new System.Drawing.Point(199, 61);
            this.numTimeOut.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numTimeOut.Name = "numTimeOut";
            this.numTimeOut.Size = new System.Drawing.Size(49, 20);
            this.numTimeOut.TabIndex = 3;
            // 
            // txtConnectionString
            // 
            this.txtConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConnectionString.Location = new System.Drawing.Point(199, 32);
            this.txtConnectionString.MaxLength = 256;
            this.txtConnectionString.Name = "txtConnectionString";
            this.txtConnectionString.Size = new System.Drawing.Size(669, 20);
            this.txtConnectionString.TabIndex = 2;
            // 
            // chkEnableDifferenceSync
            // 
            this.chkEnableDifferenceSync.AutoSize = true;
            this.chkEnableDifferenceSync.Location = new System.Drawing.Point(537, 90);
            this.chkEnableDifferenceSync.Name = "chkEnableDifferenceSync";
            this.chkEnableDifferenceSync.Size = new System.Drawing.Size(15, 14);
            this.chkEnableDifferenceSync.TabIndex = 7;
            // 
            // lblEnableDifferenceSync
            // 
            this.lblEnableDifferenceSync.AutoSize = true;
            this.lblEnableDifferenceSync.Location = new System.Drawing.Point(367, 90);
            this.lblEnableDifferenceSync.Name = "lblEnableDifferenceSync";
            this.lblEnableDifferenceSync.Size = new System.Drawing.Size(149, 13);
            this.lblEnableDifferenceSync.TabIndex = 6;
            this.lblEnableDifferenceSync.Text = "Differenzabgleich durchführen";
            // 
            // lblDifferenceSyncOffsetInMinutes
            // 
            this.lblDifferenceSyncOffsetInMinutes.Location = new System.Drawing.Point(367, 117);
            this.lblDifferenceSyncOffsetInMinutes.Name = "lblDifferenceSyncOffsetInMinutes";
            this.lblDifferenceSyncOffsetInMinutes.Size = new System.Drawing.Size(165, 26);
            this.lblDifferenceSyncOffsetInMinutes.TabIndex = 5;
            this.lblDifferenceSyncOffsetInMinutes.Text = "Versatz für Differenzabgleich\r\n(Minuten)";
            // 
            // lblTablePostfix
            // 
            this.lblTablePostfix.AutoSize = true;
            this.lblTablePostfix.Location = new System.Drawing.Point(12, 117);
            this.lblTablePostfix.Name = "lblTablePostfix";
            this.lblTablePostfix.Size = new System.Drawing.Size(78, 13);
            this.lblTablePostfix.TabIndex = 4;
            this.lblTablePostfix.Text = "Tabellenpostfix";
            // 
            // lblTablePrefix
            // 
            this.lblTablePrefix.AutoSize = true;
            this.lblTablePrefix.Location = new System.Drawing.Point(12, 90);
            this.lblTablePrefix.Name = "lblTablePrefix";
            this.lblTablePrefix.Size = new System.Drawing.Size(73, 13);
            this.lblTablePrefix.TabIndex = 4;
            this.lblTablePrefix.Text = "Tabellenpräfix";
            // 
            // lblTimeOut
            // 
            this.lblTimeOut.AutoSize = true;
            this.lblTimeOut.Location = new System.Drawing.Point(12, 63);
            this.lblTimeOut.Name = "lblTimeOut";
            this.lblTimeOut.Size = new System.Drawing.Size(103, 13);
            this.lblTimeOut.TabIndex = 3;
            this.lblTimeOut.Text = "Timeout (Sekunden)";
            // 
            // lblConnectionString
            // 
            this.lblConnectionString.AutoSize = true;
            this.lblConnectionString.Location = new System.Drawing.Point(12, 35);
            this.lblConnectionString.Name = "lblConnectionString";
            this.lblConnectionString.Size = new System.Drawing.Size(126, 13);
            this.lblConnectionString.TabIndex = 2;
            this.lblConnectionString.Text = "Verbindungszeichenfolge";
            // 
            // panMid
            // 
            this.panMid.Controls.Add(this.btnLookupImportData);
            this.panMid.Dock = System.Windows.Forms.DockStyle.Top;
            this.panMid.Location = new System.Drawing.Point(0, 219);
            this.panMid.Name = "panMid";
            this.panMid.Size = new System.Drawing.Size(911, 38);
            this.panMid.TabIndex = 2;
            // 
            // btnLookupImportData
            // 
            this.btnLookupImportData.Location = new System.Drawing.Point(15, 7);
            this.btnLookupImportData.Name = "btnLookupImportData";
            this.btnLookupImportData.Size = new System.Drawing.Size(100, 23);
            this.btnLookupImportData.TabIndex = 0;
            this.btnLookupImportData.Text = "Daten suchen";
            this.btnLookupImportData.Click += new System.EventHandler(this.btnLookupImportData_Click);
            // 
            // panButtonsBottom
            // 
            this.panButtonsBottom.Controls.Add(this.btnTestImport);
            this.panButtonsBottom.Controls.Add(this.btnStartImport);
            this.panButtonsBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panButtonsBottom.Location = new System.Drawing.Point(0, 449);
            this.panButtonsBottom.Name = "panButtonsBottom";
            this.panButtonsBottom.Size = new System.Drawing.Size(911, 35);
            this.panButtonsBottom.TabIndex = 4;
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
            // panGrid
            // 
            this.panGrid.Controls.Add(this.xGridDataSourceRows);
            this.panGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panGrid.Location = new System.Drawing.Point(0, 257);
            this.panGrid.Name = "panGrid";
            this.panGrid.Size = new System.Drawing.Size(911, 227);
            this.panGrid.TabIndex = 3;
            // 
            // xGridDataSourceRows
            // 
            this.xGridDataSourceRows.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xGridDataSourceRows.Location = new System.Drawing.Point(0, 0);
            this.xGridDataSourceRows.MainView = this.gridViewDatasourceRows;
            this.xGridDataSourceRows.Name = "xGridDataSourceRows";
            this.xGridDataSourceRows.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.editButtonCou2,
            this.editButtonCou3,
            this.repositoryItemCheckEdit2,
            this.testButton,
            this.importButton,
            this.importProgress});
            this.xGridDataSourceRows.Size = new System.Drawing.Size(911, 227);
            this.xGridDataSourceRows.TabIndex = 0;
            this.xGridDataSourceRows.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewDatasourceRows});
            // 
            // gridViewDatasourceRows
            // 
            this.gridViewDatasourceRows.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colSourceName,
            this.colImportTable,
            this.colCou3IsGlobal,
            this.colCompanyOrganizationalUnits2,
            this.colCompanyOrganizationalUnits3,
            this.colImport,
            this.colProgress,
            this.colTestResult});
            this.gridViewDatasourceRows.GridControl = this.xGridDataSourceRows;
            this.gridViewDatasourceRows.Name = "gridViewDatasourceRows";
            this.gridViewDatasourceRows.OptionsView.ShowGroupPanel = false;
            // 
            // colSourceName
            // 
            this.colSourceName.Caption = "Datenquelle";
            this.colSourceName.FieldName = "SourceName";
            this.colSourceName.Name = "colSourceName";
            this.colSourceName.Visible = true;
            this.colSourceName.VisibleIndex = 0;
            this.colSourceName.Width = 143;
            // 
            // colImportTable
            // 
            this.colImportTable.Caption = "Importziel";
            this.colImportTable.FieldName = "ImportTable";
            this.colImportTable.Name = "colImportTable";
            this.colImportTable.OptionsColumn.AllowEdit = false;
            this.colImportTable.Visible = true;
            this.colImportTable.VisibleIndex = 1;
            this.colImportTable.Width = 135;
            // 
            // colCou3IsGlobal
            // 
            this.colCou3IsGlobal.Caption = "G";
            this.colCou3IsGlobal.ColumnEdit = this.repositoryItemCheckEdit2;
            this.colCou3IsGlobal.FieldName = "Cou3IsGlobal";
            this.colCou3IsGlobal.Name = "colCou3IsGlobal";
            this.colCou3IsGlobal.OptionsColumn.AllowSize = false;
            this.colCou3IsGlobal.OptionsColumn.FixedWidth = true;
            this.colCou3IsGlobal.ToolTip = "Global";
            this.colCou3IsGlobal.Visible = true;
            this.colCou3IsGlobal.VisibleIndex = 2;
            this.colCou3IsGlobal.Width = 20;
            // 
            // repositoryItemCheckEdit2
            // 
            this.repositoryItemCheckEdit2.AutoHeight = false;
            this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            this.repositoryItemCheckEdit2.CheckedChanged += new System.EventHandler(this.repositoryItemCheckEdit2_CheckedChanged);
            this.repositoryItemCheckEdit2.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemCheckEdit2_EditValueChanging);
            // 
            // colCompanyOrganizationalUnits2
            // 
            this.colCompanyOrganizationalUnits2.Caption = "Foe2";
            this.colCompanyOrganizationalUnits2.ColumnEdit = this.editButtonCou2;
            this.colCompanyOrganizationalUnits2.FieldName = "CompanyOrganizationalUnits2";
            this.colCompanyOrganizationalUnits2.Name = "colCompanyOrganizationalUnits2";
            this.colCompanyOrganizationalUnits2.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colCompanyOrganizationalUnits2.Visible = true;
            this.colCompanyOrganizationalUnits2.VisibleIndex = 3;
            this.colCompanyOrganizationalUnits2.Width = 135;
            // 
            // editButtonCou2
            // 
            this.editButtonCou2.AutoHeight = false;
            this.editButtonCou2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.editButtonCou2.Name = "editButtonCou2";
            this.editButtonCou2.ReadOnly = true;
            this.editButtonCou2.UseReadOnlyAppearance = false;
            this.editButtonCou2.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.editButtonCou2_ButtonClick);
            // 
            // colCompanyOrganizationalUnits3
            // 
            this.colCompanyOrganizationalUnits3.Caption = "Foe3";
            this.colCompanyOrganizationalUnits3.ColumnEdit = this.editButtonCou3;
            this.colCompanyOrganizationalUnits3.FieldName = "CompanyOrganizationalUnits3";
            this.colCompanyOrganizationalUnits3.Name = "colCompanyOrganizationalUnits3";
            this.colCompanyOrganizationalUnits3.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colCompanyOrganizationalUnits3.Visible = true;
            this.colCompanyOrganizationalUnits3.VisibleIndex = 4;
            this.colCompanyOrganizationalUnits3.Width = 135;
            // 
            // editButtonCou3
            // 
            this.editButtonCou3.AutoHeight = false;
            this.editButtonCou3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.editButtonCou3.Name = "editButtonCou3";
            this.editButtonCou3.ReadOnly = true;
            this.editButtonCou3.UseReadOnlyAppearance = false;
            this.editButtonCou3.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEditCou3_ButtonClick);
            // 
            // colImport
            // 
            this.colImport.Caption = "Importieren";
            this.colImport.ColumnEdit = this.importButton;
            this.colImport.Name = "colImport";
            this.colImport.OptionsColumn.FixedWidth = true;
            this.colImport.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colImport.Visible = true;
            this.colImport.VisibleIndex = 5;
            this.colImport.Width = 80;
            // 
            // importButton
            // 
            this.importButton.AutoHeight = false;
            this.importButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Importieren", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.importButton.Name = "importButton";
            this.importButton.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.importButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.importButton_ButtonClick);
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
            this.colTestResult.Width = 138;
            // 
            // testButton
            // 
            this.testButton.AutoHeight = false;
            this.testButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Testen", -1, true, true, true, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.testButton.Name = "testButton";
            this.testButton.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.testButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.testButton_ButtonClick);
            // 
            // SqlExternalDataSourceConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(911, 506);
            this.Controls.Add(this.panButtonsBottom);
            this.Controls.Add(this.panGrid);
            this.Controls.Add(this.panMid);
            this.Controls.Add(this.panConfig);
            this.Name = "SqlExternalDataSourceConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SqlExternalDataSourceConfig";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SqlExternalDataSourceConfig_FormClosed);
            this.Controls.SetChildIndex(this.panConfig, 0);
            this.Controls.SetChildIndex(this.panMid, 0);
            this.Controls.SetChildIndex(this.panButtonsBottom, 0);
            this.Controls.SetChildIndex(this.panGrid, 0);
            this.panConfig.ResumeLayout(false);
            this.panConfig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numDifferenceSyncAdjustmentInMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDifferenceSyncOffsetInMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTimeOut)).EndInit();
            this.panMid.ResumeLayout(false);
            this.panButtonsBottom.ResumeLayout(false);
            this.panGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xGridDataSourceRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDatasourceRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editButtonCou2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editButtonCou3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.importButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.importProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.testButton)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraGrid.Columns.GridColumn colProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar importProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit importButton;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit testButton;
        private DevExpress.XtraGrid.Columns.GridColumn colCou3IsGlobal;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private System.Windows.Forms.Panel panConfig;
        private System.Windows.Forms.Label lblEnableDifferenceSync;
        private System.Windows.Forms.Label lblDifferenceSyncOffsetInMinutes;
        private System.Windows.Forms.Label lblTablePostfix;
        private System.Windows.Forms.Label lblTablePrefix;
        private System.Windows.Forms.Label lblTimeOut;
        private System.Windows.Forms.Label lblConnectionString;
        private System.Windows.Forms.TextBox txtTableSuffix;
        private System.Windows.Forms.TextBox txtTablePrefix;
        private System.Windows.Forms.NumericUpDown numTimeOut;
        private System.Windows.Forms.TextBox txtConnectionString;
        private DevExpress.XtraEditors.CheckEdit chkEnableDifferenceSync;
        private System.Windows.Forms.NumericUpDown numDifferenceSyncOffsetInMinutes;
        private System.Windows.Forms.NumericUpDown numDifferenceSyncAdjustmentInMinutes;
        private System.Windows.Forms.Label lblDifferenceSyncAdjustmentInMinutes;
        private System.Windows.Forms.Panel panMid;
        private DevExpress.XtraEditors.SimpleButton btnLookupImportData;
        private System.Windows.Forms.Panel panButtonsBottom;
        private System.Windows.Forms.Panel panGrid;
        private DevExpress.XtraGrid.GridControl xGridDataSourceRows;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewDatasourceRows;
        private DevExpress.XtraEditors.SimpleButton btnTestImport;
        private DevExpress.XtraEditors.SimpleButton btnStartImport;
        private DevExpress.XtraGrid.Columns.GridColumn colSourceName;
        private DevExpress.XtraGrid.Columns.GridColumn colImportTable;
        private DevExpress.XtraGrid.Columns.GridColumn colCompanyOrganizationalUnits2;
        private DevExpress.XtraGrid.Columns.GridColumn colCompanyOrganizationalUnits3;
        private DevExpress.XtraGrid.Columns.GridColumn colImport;
        private DevExpress.XtraGrid.Columns.GridColumn colTestResult;
        private System.Windows.Forms.TextBox txtTitel;
        private System.Windows.Forms.Label lblTitel;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit editButtonCou2;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit editButtonCou3;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private DevExpress.XtraEditors.SimpleButton btnEditConnectionString;
    }
}
