namespace valreza.Learning.WinForms.CommonDataSync
{
	partial class CsvExternalDataSourceConfig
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
			this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.editButtonCou3 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.txtTitel = new System.Windows.Forms.TextBox();
			this.lblTitel = new System.Windows.Forms.Label();
			this.colCompanyOrganizationalUnits3 = new DevExpress.XtraGrid.Columns.GridColumn();
			this.editButtonCou2 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.colCompanyOrganizationalUnits2 = new DevExpress.XtraGrid.Columns.GridColumn();
			this.txtImportPath = new System.Windows.Forms.TextBox();
			this.colCou3IsGlobal = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colImportTable = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridViewDatasourceRows = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.colSourceName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colImport = new DevExpress.XtraGrid.Columns.GridColumn();
			this.importButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.colProgress = new DevExpress.XtraGrid.Columns.GridColumn();
			this.importProgress = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
			this.colTestResult = new DevExpress.XtraGrid.Columns.GridColumn();
			this.testButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
			this.xGridDataSourceRows = new DevExpress.XtraGrid.GridControl();
			this.lblImportPath = new System.Windows.Forms.Label();
			this.chkAutoDetectQuoteChar = new DevExpress.XtraEditors.CheckEdit();
			this.panGrid = new System.Windows.Forms.Panel();
			this.btnTestImport = new DevExpress.XtraEditors.SimpleButton();
			this.btnStartImport = new DevExpress.XtraEditors.SimpleButton();
			this.panButtonsBottom = new System.Windows.Forms.Panel();
			this.btnLookupImportData = new DevExpress.XtraEditors.SimpleButton();
			this.panMid = new System.Windows.Forms.Panel();
			this.lblAutoDetectQuoteChar = new System.Windows.Forms.Label();
			this.panConfig = new System.Windows.Forms.Panel();
			this.lblFileEncoding = new System.Windows.Forms.Label();
			this.cboFileEncoding = new System.Windows.Forms.ComboBox();
			this.chkAutoDetectColumnSeparator = new DevExpress.XtraEditors.CheckEdit();
			this.lblAutoDetectColumnSeparator = new System.Windows.Forms.Label();
			this.txtMappingFileExtension = new System.Windows.Forms.TextBox();
			this.lblMappingFileExtension = new System.Windows.Forms.Label();
			this.txtQuoteChar = new System.Windows.Forms.TextBox();
			this.lblQuoteChar = new System.Windows.Forms.Label();
			this.txtColumnSeparator = new System.Windows.Forms.TextBox();
			this.lblColumnSeparator = new System.Windows.Forms.Label();
			this.txtFileExtension = new System.Windows.Forms.TextBox();
			this.lblFileExtension = new System.Windows.Forms.Label();
			this.txtFileNameSuffix = new System.Windows.Forms.TextBox();
			this.lblFileSuffix = new System.Windows.Forms.Label();
			this.txtFileNamePrefix = new System.Windows.Forms.TextBox();
			this.lblFilePrefix = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editButtonCou3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.editButtonCou2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewDatasourceRows)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.importButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.importProgress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.testButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xGridDataSourceRows)).BeginInit();
			this.panGrid.SuspendLayout();
			this.panButtonsBottom.SuspendLayout();
			this.panMid.SuspendLayout();
			this.panConfig.SuspendLayout();
			this.SuspendLayout();

			this.repositoryItemCheckEdit2.AutoHeight = false;
			this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
			this.repositoryItemCheckEdit2.CheckedChanged += new System.EventHandler(this.repositoryItemCheckEdit2_CheckedChanged);
			this.repositoryItemCheckEdit2.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.repositoryItemCheckEdit2_EditValueChanging);

			this.editButtonCou3.AutoHeight = false;
			this.editButtonCou3.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton()});
			this.editButtonCou3.Name = "editButtonCou3";
			this.editButtonCou3.ReadOnly = true;
			this.editButtonCou3.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.editButtonCou3.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonEditCou3_ButtonClick);

			this.txtTitel.Location = new System.Drawing.Point(199, 6);
			this.txtTitel.MaxLength = 100;
			this.txtTitel.Name = "txtTitel";
			this.txtTitel.Size = new System.Drawing.Size(333, 20);
			this.txtTitel.TabIndex = 0;

			this.lblTitel.AutoSize = true;
			this.lblTitel.Location = new System.Drawing.Point(12, 9);
			this.lblTitel.Name = "lblTitel";
			this.lblTitel.Size = new System.Drawing.Size(69, 13);
			this.lblTitel.TabIndex = 17;
			this.lblTitel.Text = "Bezeichnung";

			this.colCompanyOrganizationalUnits3.Caption = "Foe3";
			this.colCompanyOrganizationalUnits3.ColumnEdit = this.editButtonCou3;
			this.colCompanyOrganizationalUnits3.FieldName = "CompanyOrganizationalUnits3";
			this.colCompanyOrganizationalUnits3.Name = "colCompanyOrganizationalUnits3";
			this.colCompanyOrganizationalUnits3.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
			this.colCompanyOrganizationalUnits3.Visible = true;
			this.colCompanyOrganizationalUnits3.VisibleIndex = 4;
			this.colCompanyOrganizationalUnits3.Width = 119;

			this.editButtonCou2.AutoHeight = false;
			this.editButtonCou2.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton()});
			this.editButtonCou2.Name = "editButtonCou2";
			this.editButtonCou2.ReadOnly = true;
			this.editButtonCou2.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.editButtonCou2.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.editButtonCou2_ButtonClick);

			this.colCompanyOrganizationalUnits2.Caption = "Foe2";
			this.colCompanyOrganizationalUnits2.ColumnEdit = this.editButtonCou2;
			this.colCompanyOrganizationalUnits2.FieldName = "CompanyOrganizationalUnits2";
			this.colCompanyOrganizationalUnits2.Name = "colCompanyOrganizationalUnits2";
			this.colCompanyOrganizationalUnits2.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
			this.colCompanyOrganizationalUnits2.Visible = true;
			this.colCompanyOrganizationalUnits2.VisibleIndex = 3;
			this.colCompanyOrganizationalUnits2.Width = 119;

			this.txtImportPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtImportPath.Location = new System.Drawing.Point(199, 32);
			this.txtImportPath.MaxLength = 256;
			this.txtImportPath.Name = "txtImportPath";
			this.txtImportPath.Size = new System.Drawing.Size(700, 20);
			this.txtImportPath.TabIndex = 2;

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

			this.colImportTable.Caption = "Importziel";
			this.colImportTable.FieldName = "ImportTable";
			this.colImportTable.Name = "colImportTable";
			this.colImportTable.OptionsColumn.AllowEdit = false;
			this.colImportTable.Visible = true;
			this.colImportTable.VisibleIndex = 1;
			this.colImportTable.Width = 119;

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

			this.colSourceName.Caption = "Datenquelle";
			this.colSourceName.FieldName = "SourceName";
			this.colSourceName.Name = "colSourceName";
			this.colSourceName.OptionsColumn.AllowEdit = false;
			this.colSourceName.Visible = true;
			this.colSourceName.VisibleIndex = 0;
			this.colSourceName.Width = 135;

			this.colImport.Caption = "Importieren";
			this.colImport.ColumnEdit = this.importButton;
			this.colImport.Name = "colImport";
			this.colImport.OptionsColumn.FixedWidth = true;
			this.colImport.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
			this.colImport.Visible = true;
			this.colImport.VisibleIndex = 5;
			this.colImport.Width = 80;

			this.importButton.AutoHeight = false;
			this.importButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Importieren", -1, true, true, true, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
			this.importButton.Name = "importButton";
			this.importButton.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.importButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.importButton_ButtonClick);

			this.colProgress.Caption = "Importieren";
			this.colProgress.ColumnEdit = this.importProgress;
			this.colProgress.FieldName = "Progress";
			this.colProgress.Name = "colProgress";
			this.colProgress.OptionsColumn.FixedWidth = true;
			this.colProgress.Visible = true;
			this.colProgress.VisibleIndex = 6;
			this.colProgress.Width = 80;

			this.importProgress.Name = "importProgress";

			this.colTestResult.Caption = "Test / Ergebnis";
			this.colTestResult.ColumnEdit = this.testButton;
			this.colTestResult.FieldName = "TestResult";
			this.colTestResult.Name = "colTestResult";
			this.colTestResult.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
			this.colTestResult.Visible = true;
			this.colTestResult.VisibleIndex = 7;
			this.colTestResult.Width = 125;

			this.testButton.AutoHeight = false;
			this.testButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Testen", -1, true, true, true, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
			this.testButton.Name = "testButton";
			this.testButton.ReadOnly = true;
			this.testButton.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
			this.testButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.testButton_ButtonClick);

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
			this.xGridDataSourceRows.Size = new System.Drawing.Size(911, 224);
			this.xGridDataSourceRows.TabIndex = 0;
			this.xGridDataSourceRows.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.gridViewDatasourceRows});

			this.lblImportPath.AutoSize = true;
			this.lblImportPath.Location = new System.Drawing.Point(12, 35);
			this.lblImportPath.Name = "lblImportPath";
			this.lblImportPath.Size = new System.Drawing.Size(57, 13);
			this.lblImportPath.TabIndex = 2;
			this.lblImportPath.Text = "Importpfad";

			this.chkAutoDetectQuoteChar.AutoSize = true;
			this.chkAutoDetectQuoteChar.Location = new System.Drawing.Point(586, 112);
			this.chkAutoDetectQuoteChar.Name = "chkAutoDetectQuoteChar";
			this.chkAutoDetectQuoteChar.Size = new System.Drawing.Size(15, 14);
			this.chkAutoDetectQuoteChar.TabIndex = 1;

			this.panGrid.Controls.Add(this.xGridDataSourceRows);
			this.panGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panGrid.Location = new System.Drawing.Point(0, 260);
			this.panGrid.Name = "panGrid";
			this.panGrid.Size = new System.Drawing.Size(911, 224);
			this.panGrid.TabIndex = 8;

			this.btnTestImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnTestImport.Location = new System.Drawing.Point(661, 6);
			this.btnTestImport.Name = "btnTestImport";
			this.btnTestImport.Size = new System.Drawing.Size(75, 23);
			this.btnTestImport.TabIndex = 1;
			this.btnTestImport.Text = "Test";
			this.btnTestImport.Click += new System.EventHandler(this.btnTestImport_Click);

			this.btnStartImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnStartImport.Location = new System.Drawing.Point(742, 6);
			this.btnStartImport.Name = "btnStartImport";
			this.btnStartImport.Size = new System.Drawing.Size(157, 23);
			this.btnStartImport.TabIndex = 0;
			this.btnStartImport.Text = "Import durchführen";
			this.btnStartImport.Click += new System.EventHandler(this.btnStartImportAll_Click);

			this.panButtonsBottom.Controls.Add(this.btnTestImport);
			this.panButtonsBottom.Controls.Add(this.btnStartImport);
			this.panButtonsBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panButtonsBottom.Location = new System.Drawing.Point(0, 449);
			this.panButtonsBottom.Name = "panButtonsBottom";
			this.panButtonsBottom.Size = new System.Drawing.Size(911, 35);
			this.panButtonsBottom.TabIndex = 9;

			this.btnLookupImportData.Location = new System.Drawing.Point(15, 7);
			this.btnLookupImportData.Name = "btnLookupImportData";
			this.btnLookupImportData.Size = new System.Drawing.Size(100, 23);
			this.btnLookupImportData.TabIndex = 0;
			this.btnLookupImportData.Text = "Daten suchen";
			this.btnLookupImportData.Click += new System.EventHandler(this.btnLookupImportData_Click);

			this.panMid.Controls.Add(this.btnLookupImportData);
			this.panMid.Dock = System.Windows.Forms.DockStyle.Top;
			this.panMid.Location = new System.Drawing.Point(0, 222);
			this.panMid.Name = "panMid";
			this.panMid.Size = new System.Drawing.Size(911, 38);
			this.panMid.TabIndex = 7;

			this.lblAutoDetectQuoteChar.AutoSize = true;
			this.lblAutoDetectQuoteChar.Location = new System.Drawing.Point(370, 113);
			this.lblAutoDetectQuoteChar.Name = "lblAutoDetectQuoteChar";
			this.lblAutoDetectQuoteChar.Size = new System.Drawing.Size(188, 13);
			this.lblAutoDetectQuoteChar.TabIndex = 0;
			this.lblAutoDetectQuoteChar.Text = "Textqualifizierer automatisch erkennen";

			this.panConfig.Controls.Add(this.lblFileEncoding);
			this.panConfig.Controls.Add(this.cboFileEncoding);
			this.panConfig.Controls.Add(this.chkAutoDetectColumnSeparator);
			this.panConfig.Controls.Add(this.lblAutoDetectColumnSeparator);
			this.panConfig.Controls.Add(this.txtMappingFileExtension);
			this.panConfig.Controls.Add(this.lblMappingFileExtension);
			this.panConfig.Controls.Add(this.txtQuoteChar);
			this.panConfig.Controls.Add(this.lblQuoteChar);
			this.panConfig.Controls.Add(this.txtColumnSeparator);
			this.panConfig.Controls.Add(this.lblColumnSeparator);
			this.panConfig.Controls.Add(this.txtFileExtension);
			this.panConfig.Controls.Add(this.lblFileExtension);
			this.panConfig.Controls.Add(this.txtFileNameSuffix);
			this.panConfig.Controls.Add(this.lblFileSuffix);
			this.panConfig.Controls.Add(this.txtFileNamePrefix);
			this.panConfig.Controls.Add(this.lblFilePrefix);
			this.panConfig.Controls.Add(this.txtTitel);
			this.panConfig.Controls.Add(this.lblTitel);
			this.panConfig.Controls.Add(this.txtImportPath);
			this.panConfig.Controls.Add(this.lblImportPath);
			this.panConfig.Controls.Add(this.chkAutoDetectQuoteChar);
			this.panConfig.Controls.Add(this.lblAutoDetectQuoteChar);
			this.panConfig.Dock = System.Windows.Forms.DockStyle.Top;
			this.panConfig.Location = new System.Drawing.Point(0, 30);
			this.panConfig.Name = "panConfig";
			this.panConfig.Size = new System.Drawing.Size(911, 192);
			this.panConfig.TabIndex = 6;

			this.lblFileEncoding.AutoSize = true;
			this.lblFileEncoding.Location = new System.Drawing.Point(12, 165);
			this.lblFileEncoding.Name = "lblFileEncoding";
			this.lblFileEncoding.Size = new System.Drawing.Size(80, 13);
			this.lblFileEncoding.TabIndex = 33;
			this.lblFileEncoding.Text = "Datei Encoding";

			this.cboFileEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboFileEncoding.FormattingEnabled = true;
			this.cboFileEncoding.Location = new System.Drawing.Point(199, 162);
			this.cboFileEncoding.Name = "cboFileEncoding";
			this.cboFileEncoding.Size = new System.Drawing.Size(121, 21);
			this.cboFileEncoding.TabIndex = 32;

			this.chkAutoDetectColumnSeparator.AutoSize = true;
			this.chkAutoDetectColumnSeparator.Location = new System.Drawing.Point(586, 60);
			this.chkAutoDetectColumnSeparator.Name = "chkAutoDetectColumnSeparator";
			this.chkAutoDetectColumnSeparator.Size = new System.Drawing.Size(15, 14);
			this.chkAutoDetectColumnSeparator.TabIndex = 31;

			this.lblAutoDetectColumnSeparator.AutoSize = true;
			this.lblAutoDetectColumnSeparator.Location = new System.Drawing.Point(370, 61);
			this.lblAutoDetectColumnSeparator.Name = "lblAutoDetectColumnSeparator";
			this.lblAutoDetectColumnSeparator.Size = new System.Drawing.Size(212, 13);
			this.lblAutoDetectColumnSeparator.TabIndex = 30;
			this.lblAutoDetectColumnSeparator.Text = "Spaltentrennzeichen automatisch erkennen";

			this.txtMappingFileExtension.Location = new System.Drawing.Point(199, 136);
			this.txtMappingFileExtension.MaxLength = 100;
			this.txtMappingFileExtension.Name = "txtMappingFileExtension";
			this.txtMappingFileExtension.Size = new System.Drawing.Size(89, 20);
			this.txtMappingFileExtension.TabIndex = 28;

			this.lblMappingFileExtension.AutoSize = true;
			this.lblMappingFileExtension.Location = new System.Drawing.Point(12, 139);
			this.lblMappingFileExtension.Name = "lblMappingFileExtension";
			this.lblMappingFileExtension.Size = new System.Drawing.Size(150, 13);
			this.lblMappingFileExtension.TabIndex = 29;
			this.lblMappingFileExtension.Text = "Dateiendung für Mappingdatei";

			this.txtQuoteChar.Location = new System.Drawing.Point(480, 136);
			this.txtQuoteChar.MaxLength = 1;
			this.txtQuoteChar.Name = "txtQuoteChar";
			this.txtQuoteChar.Size = new System.Drawing.Size(22, 20);
			this.txtQuoteChar.TabIndex = 24;

			this.lblQuoteChar.AutoSize = true;
			this.lblQuoteChar.Location = new System.Drawing.Point(370, 139);
			this.lblQuoteChar.Name = "lblQuoteChar";
			this.lblQuoteChar.Size = new System.Drawing.Size(80, 13);
			this.lblQuoteChar.TabIndex = 25;
			this.lblQuoteChar.Text = "Textqualifizierer";

			this.txtColumnSeparator.Location = new System.Drawing.Point(480, 84);
			this.txtColumnSeparator.MaxLength = 1;
			this.txtColumnSeparator.Name = "txtColumnSeparator";
			this.txtColumnSeparator.Size = new System.Drawing.Size(22, 20);
			this.txtColumnSeparator.TabIndex = 18;

			this.lblColumnSeparator.AutoSize = true;
			this.lblColumnSeparator.Location = new System.Drawing.Point(370, 87);
			this.lblColumnSeparator.Name = "lblColumnSeparator";
			this.lblColumnSeparator.Size = new System.Drawing.Size(104, 13);
			this.lblColumnSeparator.TabIndex = 19;
			this.lblColumnSeparator.Text = "Spaltentrennzeichen";

			this.txtFileExtension.Location = new System.Drawing.Point(199, 110);
			this.txtFileExtension.MaxLength = 100;
			this.txtFileExtension.Name = "txtFileExtension";
			this.txtFileExtension.Size = new System.Drawing.Size(89, 20);
			this.txtFileExtension.TabIndex = 22;

			this.lblFileExtension.AutoSize = true;
			this.lblFileExtension.Location = new System.Drawing.Point(12, 113);
			this.lblFileExtension.Name = "lblFileExtension";
			this.lblFileExtension.Size = new System.Drawing.Size(68, 13);
			this.lblFileExtension.TabIndex = 23;
			this.lblFileExtension.Text = "Dateiendung";

			this.txtFileNameSuffix.Location = new System.Drawing.Point(199, 84);
			this.txtFileNameSuffix.MaxLength = 100;
			this.txtFileNameSuffix.Name = "txtFileNameSuffix";
			this.txtFileNameSuffix.Size = new System.Drawing.Size(89, 20);
			this.txtFileNameSuffix.TabIndex = 20;

			this.lblFileSuffix.AutoSize = true;
			this.lblFileSuffix.Location = new System.Drawing.Point(12, 87);
			this.lblFileSuffix.Name = "lblFileSuffix";
			this.lblFileSuffix.Size = new System.Drawing.Size(93, 13);
			this.lblFileSuffix.TabIndex = 21;
			this.lblFileSuffix.Text = "Dateinamen Suffix";

			this.txtFileNamePrefix.Location = new System.Drawing.Point(199, 58);
			this.txtFileNamePrefix.MaxLength = 100;
			this.txtFileNamePrefix.Name = "txtFileNamePrefix";
			this.txtFileNamePrefix.Size = new System.Drawing.Size(89, 20);
			this.txtFileNamePrefix.TabIndex = 18;

			this.lblFilePrefix.AutoSize = true;
			this.lblFilePrefix.Location = new System.Drawing.Point(12, 61);
			this.lblFilePrefix.Name = "lblFilePrefix";
			this.lblFilePrefix.Size = new System.Drawing.Size(93, 13);
			this.lblFilePrefix.TabIndex = 19;
			this.lblFilePrefix.Text = "Dateinamen Prefix";

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(911, 506);
			this.Controls.Add(this.panButtonsBottom);
			this.Controls.Add(this.panGrid);
			this.Controls.Add(this.panMid);
			this.Controls.Add(this.panConfig);
			this.Name = "CsvExternalDataSourceConfig";
			this.Text = "CsvExternalDataSourceConfig";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CsvExternalDataSourceConfig_FormClosed);
			this.Controls.SetChildIndex(this.panConfig, 0);
			this.Controls.SetChildIndex(this.panMid, 0);
			this.Controls.SetChildIndex(this.panButtonsBottom, 0);
			this.Controls.SetChildIndex(this.panGrid, 0);
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editButtonCou3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.editButtonCou2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewDatasourceRows)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.importButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.importProgress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.testButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xGridDataSourceRows)).EndInit();
			this.panGrid.ResumeLayout(false);
			this.panButtonsBottom.ResumeLayout(false);
			this.panMid.ResumeLayout(false);
			this.panConfig.ResumeLayout(false);
			this.panConfig.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private DevExpress.XtraGrid.Columns.GridColumn colProgress;
		private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar importProgress;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit importButton;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit testButton;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit editButtonCou3;
		private System.Windows.Forms.TextBox txtTitel;
		private System.Windows.Forms.Label lblTitel;
		private DevExpress.XtraGrid.Columns.GridColumn colCompanyOrganizationalUnits3;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit editButtonCou2;
		private DevExpress.XtraGrid.Columns.GridColumn colCompanyOrganizationalUnits2;
		private System.Windows.Forms.TextBox txtImportPath;
		private DevExpress.XtraGrid.Columns.GridColumn colCou3IsGlobal;
		private DevExpress.XtraGrid.Columns.GridColumn colImportTable;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewDatasourceRows;
		private DevExpress.XtraGrid.Columns.GridColumn colSourceName;
		private DevExpress.XtraGrid.Columns.GridColumn colImport;
		private DevExpress.XtraGrid.Columns.GridColumn colTestResult;
		private DevExpress.XtraGrid.GridControl xGridDataSourceRows;
		private System.Windows.Forms.Label lblImportPath;
		private DevExpress.XtraEditors.CheckEdit chkAutoDetectQuoteChar;
		private System.Windows.Forms.Panel panGrid;
		private DevExpress.XtraEditors.SimpleButton btnTestImport;
		private DevExpress.XtraEditors.SimpleButton btnStartImport;
		private System.Windows.Forms.Panel panButtonsBottom;
		private DevExpress.XtraEditors.SimpleButton btnLookupImportData;
		private System.Windows.Forms.Panel panMid;
		private System.Windows.Forms.Label lblAutoDetectQuoteChar;
		private System.Windows.Forms.Panel panConfig;
		private System.Windows.Forms.TextBox txtQuoteChar;
		private System.Windows.Forms.Label lblQuoteChar;
		private System.Windows.Forms.TextBox txtColumnSeparator;
		private System.Windows.Forms.Label lblColumnSeparator;
		private System.Windows.Forms.TextBox txtFileExtension;
		private System.Windows.Forms.Label lblFileExtension;
		private System.Windows.Forms.TextBox txtFileNameSuffix;
		private System.Windows.Forms.Label lblFileSuffix;
		private System.Windows.Forms.TextBox txtFileNamePrefix;
		private System.Windows.Forms.Label lblFilePrefix;
		private System.Windows.Forms.TextBox txtMappingFileExtension;
		private System.Windows.Forms.Label lblMappingFileExtension;
		private System.Windows.Forms.Label lblFileEncoding;
		private System.Windows.Forms.ComboBox cboFileEncoding;
		private DevExpress.XtraEditors.CheckEdit chkAutoDetectColumnSeparator;
		private System.Windows.Forms.Label lblAutoDetectColumnSeparator;
		private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
	}
}
