namespace valreza.Learning.WinForms.CommonDataSync
{
    partial class ExternalDataImportDatasourceConfigDisplayControl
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

        #region Component Designer generated code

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
            this.panToolBar = new System.Windows.Forms.Panel();
            this.toolBarMain = new System.Windows.Forms.ToolStrip();
            this.lblDisplayname = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnEdit = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.panGrid = new System.Windows.Forms.Panel();
            this.xGridDataSourceRows = new DevExpress.XtraGrid.GridControl();
            this.defaultView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colSourceName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colImportTable = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCou3IsGlobal = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colCompanyOrganizationalUnits2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCompanyOrganizationalUnits3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colImport = new DevExpress.XtraGrid.Columns.GridColumn();
            this.importButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.importProgress = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.colTestResult = new DevExpress.XtraGrid.Columns.GridColumn();
            this.testButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.buttonMapping = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.ldapProgress = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
            this.ldapImportButton = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.ldapView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLdapImport = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLdapProgress = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colLdapTestResult = new DevExpress.XtraGrid.Columns.GridColumn();
            this.panButtonsBottom = new System.Windows.Forms.Panel();
            this.btnTestImport = new DevExpress.XtraEditors.SimpleButton();
            this.btnStartImport = new DevExpress.XtraEditors.SimpleButton();
            this.panToolBar.SuspendLayout();
            this.toolBarMain.SuspendLayout();
            this.panGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xGridDataSourceRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.importButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.importProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.testButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMapping)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ldapProgress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ldapImportButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ldapView)).BeginInit();
            this.panButtonsBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panToolBar
            // 
            this.panToolBar.AutoSize = true;
            this.panToolBar.Controls.Add(this.toolBarMain);
            this.panToolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.panToolBar.Location = new System.Drawing.Point(0, 0);
            this.panToolBar.Name = "panToolBar";
            this.panToolBar.Size = new System.Drawing.Size(932, 25);
            this.panToolBar.TabIndex = 0;
            // 
            // toolBarMain
            // 
            this.toolBarMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolBarMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblDisplayname,
            this.toolStripButton1,
            this.btnEdit,
            this.btnDelete});
            this.toolBarMain.Location = new System.Drawing.Point(0, 0);
            this.toolBarMain.Name = "toolBarMain";
            this.toolBarMain.Size = new System.Drawing.Size(932, 25);
            this.toolBarMain.TabIndex = 0;
            this.toolBarMain.Text = "toolStrip1";
            // 
            // lblDisplayname
            // 
            this.lblDisplayname.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.lblDisplayname.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.lblDisplayname.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lblDisplayname.Name = "lblDisplayname";
            this.lblDisplayname.Size = new System.Drawing.Size(99, 22);
            this.lblDisplayname.Text = "My DisplayName";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(6, 25);
            // 
            // btnEdit
            // 
            this.btnEdit.Image = global::valreza.Learning.WinForms.Properties.Resources.gear_png;
            this.btnEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(83, 22);
            this.btnEdit.Text = "Bearbeiten";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = global::valreza.Learning.WinForms.Properties.Resources.Cancel1;
            this.btnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(78, 22);
            this.btnDelete.Text = "Entfernen";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // panGrid
            // 
            this.panGrid.Controls.Add(this.xGridDataSourceRows);
            this.panGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panGrid.Location = new System.Drawing.Point(0, 25);
            this.panGrid.Name = "panGrid";
            this.panGrid.Size = new System.Drawing.Size(932, 119);
            this.panGrid.TabIndex = 1;
            // 
            // xGridDataSourceRows
            // 
            this.xGridDataSourceRows.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xGridDataSourceRows.Location = new System.Drawing.Point(0, 0);
            this.xGridDataSourceRows.MainView = this.defaultView;
            this.xGridDataSourceRows.Name = "xGridDataSourceRows";
            this.xGridDataSourceRows.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1,
            this.testButton,
            this.buttonMapping,
            this.importButton,
            this.importProgress,
            this.ldapProgress,
            this.ldapImportButton});
            this.xGridDataSourceRows.Size = new System.Drawing.Size(932, 119);
            this.xGridDataSourceRows.TabIndex = 0;
            this.xGridDataSourceRows.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.defaultView,
            this.ldapView});
            // 
            // defaultView
            // 
            this.defaultView.ActiveFilterEnabled = false;
            this.defaultView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colSourceName,
            this.colImportTable,
            this.colCou3IsGlobal,
            this.colCompanyOrganizationalUnits2,
            this.colCompanyOrganizationalUnits3,
            this.colImport,
            this.colProgress,
            this.colTestResult});
            this.defaultView.GridControl = this.xGridDataSourceRows;
            this.defaultView.Name = "defaultView";
            this.defaultView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.defaultView.OptionsView.ShowGroupPanel = false;
            this.defaultView.OptionsView.ShowIndicator = false;
            // 
            // colSourceName
            // 
            this.colSourceName.Caption = "Datenquelle";
            this.colSourceName.FieldName = "SourceName";
            this.colSourceName.Name = "colSourceName";
            this.colSourceName.OptionsColumn.AllowEdit = false;
            this.colSourceName.Visible = true;
            this.colSourceName.VisibleIndex = 0;
            this.colSourceName.Width = 136;
            // 
            // colImportTable
            // 
            this.colImportTable.Caption = "Importziel";
            this.colImportTable.FieldName = "ImportTable";
            this.colImportTable.Name = "colImportTable";
            this.colImportTable.OptionsColumn.AllowEdit = false;
            this.colImportTable.Visible = true;
            this.colImportTable.VisibleIndex = 1;
            this.colImportTable.Width = 136;
            // 
            // colCou3IsGlobal
            // 
            this.colCou3IsGlobal.Caption = "G";
            this.colCou3IsGlobal.ColumnEdit = this.repositoryItemCheckEdit1;
            this.colCou3IsGlobal.FieldName = "Cou3IsGlobal";
            this.colCou3IsGlobal.Name = "colCou3IsGlobal";
            this.colCou3IsGlobal.OptionsColumn.AllowSize = false;
            this.colCou3IsGlobal.OptionsColumn.FixedWidth = true;
            this.colCou3IsGlobal.ToolTip = "Global";
            this.colCou3IsGlobal.Visible = true;
            this.colCou3IsGlobal.VisibleIndex = 2;
            this.colCou3IsGlobal.Width = 20;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.ReadOnly = true;
            // 
            // colCompanyOrganizationalUnits2
            // 
            this.colCompanyOrganizationalUnits2.Caption = "Foe2";
            this.colCompanyOrganizationalUnits2.FieldName = "CompanyOrganizationalUnits2";
            this.colCompanyOrganizationalUnits2.Name = "colCompanyOrganizationalUnits2";
            this.colCompanyOrganizationalUnits2.OptionsColumn.ReadOnly = true;
            this.colCompanyOrganizationalUnits2.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colCompanyOrganizationalUnits2.Visible = true;
            this.colCompanyOrganizationalUnits2.VisibleIndex = 3;
            this.colCompanyOrganizationalUnits2.Width = 136;
            // 
            // colCompanyOrganizationalUnits3
            // 
            this.colCompanyOrganizationalUnits3.Caption = "Foe3";
            this.colCompanyOrganizationalUnits3.FieldName = "CompanyOrganizationalUnits3";
            this.colCompanyOrganizationalUnits3.Name = "colCompanyOrganizationalUnits3";
            this.colCompanyOrganizationalUnits3.OptionsColumn.ReadOnly = true;
            this.colCompanyOrganizationalUnits3.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colCompanyOrganizationalUnits3.Visible = true;
            this.colCompanyOrganizationalUnits3.VisibleIndex = 4;
            this.colCompanyOrganizationalUnits3.Width = 136;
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
            this.colImport.Width = 90;
            // 
            // importButton
            // 
            this.importButton.AutoHeight = false;
            this.importButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Importieren", -1, true, true, false, editorButtonImageOptions1, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.importButton.Name = "importButton";
            this.importButton.ReadOnly = true;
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
            this.colProgress.Width = 90;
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
            this.colTestResult.Width = 120;
            // 
            // testButton
            // 
            this.testButton.AutoHeight = false;
            this.testButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Testen", -1, true, true, true, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.testButton.Name = "testButton";
            this.testButton.ReadOnly = true;
            this.testButton.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.testButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.testButton_ButtonClick);
            // 
            // buttonMapping
            // 
            this.buttonMapping.AutoHeight = false;
            this.buttonMapping.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.buttonMapping.Name = "buttonMapping";
            // 
            // ldapProgress
            // 
            this.ldapProgress.Name = "ldapProgress";
            // 
            // ldapImportButton
            // 
            this.ldapImportButton.AutoHeight = false;
            this.ldapImportButton.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Importieren", -1, true, true, false, editorButtonImageOptions3, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject9, serializableAppearanceObject10, serializableAppearanceObject11, serializableAppearanceObject12, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.ldapImportButton.Name = "ldapImportButton";
            this.ldapImportButton.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.ldapImportButton.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.importButton_ButtonClick);
            // 
            // ldapView
            // 
            this.ldapView.ActiveFilterEnabled = false;
            this.ldapView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn2,
            this.gridColumn1,
            this.colLdapImport,
            this.colLdapProgress,
            this.colLdapTestResult});
            this.ldapView.GridControl = this.xGridDataSourceRows;
            this.ldapView.Name = "ldapView";
            this.ldapView.OptionsBehavior.Editable = false;
            this.ldapView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.ldapView.OptionsView.ShowGroupPanel = false;
            this.ldapView.OptionsView.ShowIndicator = false;
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "Importziel";
            this.gridColumn2.FieldName = "ImportTable";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.OptionsColumn.AllowEdit = false;
            this.gridColumn2.Visible = true;
            this.gridColumn2.VisibleIndex = 0;
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "Zuordnung";
            this.gridColumn1.ColumnEdit = this.buttonMapping;
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 1;
            // 
            // colLdapImport
            // 
            this.colLdapImport.Caption = "Importieren";
            this.colLdapImport.ColumnEdit = this.ldapImportButton;
            this.colLdapImport.Name = "colLdapImport";
            this.colLdapImport.OptionsColumn.FixedWidth = true;
            this.colLdapImport.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colLdapImport.Visible = true;
            this.colLdapImport.VisibleIndex = 2;
            this.colLdapImport.Width = 90;
            // 
            // colLdapProgress
            // 
            this.colLdapProgress.Caption = "Importieren";
            this.colLdapProgress.ColumnEdit = this.ldapProgress;
            this.colLdapProgress.FieldName = "Progress";
            this.colLdapProgress.Name = "colLdapProgress";
            this.colLdapProgress.OptionsColumn.FixedWidth = true;
            this.colLdapProgress.Visible = true;
            this.colLdapProgress.VisibleIndex = 3;
            this.colLdapProgress.Width = 90;
            // 
            // colLdapTestResult
            // 
            this.colLdapTestResult.Caption = "Test / Ergebnis";
            this.colLdapTestResult.ColumnEdit = this.testButton;
            this.colLdapTestResult.FieldName = "TestResult";
            this.colLdapTestResult.Name = "colLdapTestResult";
            this.colLdapTestResult.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colLdapTestResult.Visible = true;
            this.colLdapTestResult.VisibleIndex = 4;
            this.colLdapTestResult.Width = 120;
            // 
            // panButtonsBottom
            // 
            this.panButtonsBottom.Controls.Add(this.btnTestImport);
            this.panButtonsBottom.Controls.Add(this.btnStartImport);
            this.panButtonsBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panButtonsBottom.Location = new System.Drawing.Point(0, 144);
            this.panButtonsBottom.Name = "panButtonsBottom";
            this.panButtonsBottom.Size = new System.Drawing.Size(932, 35);
            this.panButtonsBottom.TabIndex = 0;
            // 
            // btnTestImport
            // 
            this.btnTestImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTestImport.Location = new System.Drawing.Point(691, 3);
            this.btnTestImport.Name = "btnTestImport";
            this.btnTestImport.Size = new System.Drawing.Size(75, 23);
            this.btnTestImport.TabIndex = 1;
            this.btnTestImport.Text = "Test";
            this.btnTestImport.Click += new System.EventHandler(this.btnTestImport_Click);
            // 
            // btnStartImport
            // 
            this.btnStartImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStartImport.Location = new System.Drawing.Point(772, 3);
            this.btnStartImport.Name = "btnStartImport";
            this.btnStartImport.Size = new System.Drawing.Size(157, 23);
            this.btnStartImport.TabIndex = 0;
            this.btnStartImport.Text = "Import durchführen";
            this.btnStartImport.Click += new System.EventHandler(this.btnStartImport_Click);
            // 
            // ExternalDataImportDatasourceConfigDisplayControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panGrid);
            this.Controls.Add(this.panButtonsBottom);
            this.Controls.Add(this.panToolBar);
            this.Name = "ExternalDataImportDatasourceConfigDisplayControl";
            this.Size = new System.Drawing.Size(932, 179);
            this.panToolBar.ResumeLayout(false);
            this.panToolBar.PerformLayout();
            this.toolBarMain.ResumeLayout(false);
            this.toolBarMain.PerformLayout();
            this.panGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xGridDataSourceRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.importButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.importProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.testButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMapping)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ldapProgress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ldapImportButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ldapView)).EndInit();
            this.panButtonsBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit ldapImportButton;
        private DevExpress.XtraGrid.Columns.GridColumn colLdapProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar ldapProgress;
        private DevExpress.XtraGrid.Columns.GridColumn colProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar importProgress;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit importButton;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit testButton;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
        private System.Windows.Forms.Panel panToolBar;
        private System.Windows.Forms.Panel panGrid;
        private System.Windows.Forms.Panel panButtonsBottom;
        private DevExpress.XtraEditors.SimpleButton btnTestImport;
        private DevExpress.XtraEditors.SimpleButton btnStartImport;
        private System.Windows.Forms.ToolStrip toolBarMain;
        private System.Windows.Forms.ToolStripLabel lblDisplayname;
        private System.Windows.Forms.ToolStripButton btnEdit;
        private System.Windows.Forms.ToolStripButton btnDelete;
        private DevExpress.XtraGrid.GridControl xGridDataSourceRows;
        private DevExpress.XtraGrid.Views.Grid.GridView defaultView;
        private DevExpress.XtraGrid.Columns.GridColumn colSourceName;
        private DevExpress.XtraGrid.Columns.GridColumn colImportTable;
        private DevExpress.XtraGrid.Columns.GridColumn colCompanyOrganizationalUnits2;
        private DevExpress.XtraGrid.Columns.GridColumn colCompanyOrganizationalUnits3;
        private DevExpress.XtraGrid.Columns.GridColumn colCou3IsGlobal;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn colImport;
        private DevExpress.XtraGrid.Columns.GridColumn colTestResult;
        private System.Windows.Forms.ToolStripSeparator toolStripButton1;
        private DevExpress.XtraGrid.Views.Grid.GridView ldapView;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit buttonMapping;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn colLdapImport;
        private DevExpress.XtraGrid.Columns.GridColumn colLdapTestResult;
    }
}
