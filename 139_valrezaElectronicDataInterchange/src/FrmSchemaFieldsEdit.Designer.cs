using System;

namespace valreza.ElectronicDataInterchange.MappingCreatorTool
{
    partial class FrmSchemaFieldsEdit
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
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraEditors.Controls.EditorButtonImageOptions editorButtonImageOptions2 = new DevExpress.XtraEditors.Controls.EditorButtonImageOptions();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSchemaFieldsEdit));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            this.panTop = new System.Windows.Forms.Panel();
            this.lblMappingName = new System.Windows.Forms.Label();
            this.bsCaptureThisToEdiMappingModel = new System.Windows.Forms.BindingSource(this.components);
            this.panDistanceElement = new System.Windows.Forms.Panel();
            this.panBottom = new System.Windows.Forms.Panel();
            this.panButtons = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.panGrid = new System.Windows.Forms.Panel();
            this.GridSchemaFields = new DevExpress.XtraGrid.GridControl();
            this.bsSchemaFields = new System.Windows.Forms.BindingSource(this.components);
            this.GridViewSchemaFields = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colCategory = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemLookUpEditCategory = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.bsCategory = new System.Windows.Forms.BindingSource(this.components);
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDescription = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemButtonEditDescription = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colXPathsString = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemButtonEditXpath = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.colXPaths = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colParserFullName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemLookUpEditParser = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.bsParser = new System.Windows.Forms.BindingSource(this.components);
            this.gridDelete = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemButtonEditDelete = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnPositionDataXPathEdit = new System.Windows.Forms.Button();
            this.txtPositionDataXpath = new System.Windows.Forms.TextBox();
            this.lblPositionsadatenXpath = new System.Windows.Forms.Label();
            this.bsSchemaSections = new System.Windows.Forms.BindingSource(this.components);
            this.panTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsCaptureThisToEdiMappingModel)).BeginInit();
            this.panBottom.SuspendLayout();
            this.panButtons.SuspendLayout();
            this.panGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GridSchemaFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsSchemaFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridViewSchemaFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsCategory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditXpath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditParser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsParser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditDelete)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsSchemaSections)).BeginInit();
            this.SuspendLayout();
            // 
            // panTop
            // 
            this.panTop.Controls.Add(this.lblMappingName);
            this.panTop.Controls.Add(this.panDistanceElement);
            this.panTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTop.Location = new System.Drawing.Point(0, 0);
            this.panTop.Name = "panTop";
            this.panTop.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.panTop.Size = new System.Drawing.Size(800, 53);
            this.panTop.TabIndex = 0;
            // 
            // lblMappingName
            // 
            this.lblMappingName.BackColor = System.Drawing.Color.LightCyan;
            this.lblMappingName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsCaptureThisToEdiMappingModel, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.lblMappingName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMappingName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMappingName.Location = new System.Drawing.Point(10, 0);
            this.lblMappingName.Name = "lblMappingName";
            this.lblMappingName.Size = new System.Drawing.Size(790, 48);
            this.lblMappingName.TabIndex = 1;
            this.lblMappingName.Text = "Name des geladenen Mappings";
            this.lblMappingName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // bsCaptureThisToEdiMappingModel
            // 
            this.bsCaptureThisToEdiMappingModel.AllowNew = false;
            this.bsCaptureThisToEdiMappingModel.DataSource = typeof(valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels.CaptureThisToEdiMappingModel);
            // 
            // panDistanceElement
            // 
            this.panDistanceElement.Dock = System.Windows.Forms.DockStyle.Left;
            this.panDistanceElement.Location = new System.Drawing.Point(0, 0);
            this.panDistanceElement.Name = "panDistanceElement";
            this.panDistanceElement.Size = new System.Drawing.Size(10, 48);
            this.panDistanceElement.TabIndex = 2;
            // 
            // panBottom
            // 
            this.panBottom.BackColor = System.Drawing.Color.Transparent;
            this.panBottom.Controls.Add(this.panButtons);
            this.panBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panBottom.Location = new System.Drawing.Point(0, 515);
            this.panBottom.Name = "panBottom";
            this.panBottom.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.panBottom.Size = new System.Drawing.Size(800, 47);
            this.panBottom.TabIndex = 1;
            // 
            // panButtons
            // 
            this.panButtons.BackColor = System.Drawing.Color.LightCyan;
            this.panButtons.Controls.Add(this.btnClose);
            this.panButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panButtons.Location = new System.Drawing.Point(0, 5);
            this.panButtons.Name = "panButtons";
            this.panButtons.Size = new System.Drawing.Size(800, 42);
            this.panButtons.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(685, 7);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(105, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Übernehmen";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // panGrid
            // 
            this.panGrid.BackColor = System.Drawing.Color.LightCyan;
            this.panGrid.Controls.Add(this.GridSchemaFields);
            this.panGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panGrid.Location = new System.Drawing.Point(0, 53);
            this.panGrid.Name = "panGrid";
            this.panGrid.Padding = new System.Windows.Forms.Padding(10);
            this.panGrid.Size = new System.Drawing.Size(800, 417);
            this.panGrid.TabIndex = 2;
            // 
            // GridSchemaFields
            // 
            this.GridSchemaFields.DataSource = this.bsSchemaFields;
            this.GridSchemaFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GridSchemaFields.Location = new System.Drawing.Point(10, 10);
            this.GridSchemaFields.MainView = this.GridViewSchemaFields;
            this.GridSchemaFields.Name = "GridSchemaFields";
            this.GridSchemaFields.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemButtonEditXpath,
            this.repositoryItemLookUpEditParser,
            this.repositoryItemLookUpEditCategory,
            this.repositoryItemButtonEditDescription,
            this.repositoryItemButtonEditDelete});
            this.GridSchemaFields.Size = new System.Drawing.Size(780, 397);
            this.GridSchemaFields.TabIndex = 2;
            this.GridSchemaFields.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.GridViewSchemaFields});
            // 
            // bsSchemaFields
            // 
            this.bsSchemaFields.AllowNew = true;
            this.bsSchemaFields.DataMember = "SchemaFields";
            this.bsSchemaFields.DataSource = this.bsCaptureThisToEdiMappingModel;
            // 
            // GridViewSchemaFields
            // 
            this.GridViewSchemaFields.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colCategory,
            this.colName,
            this.colDescription,
            this.colXPathsString,
            this.colXPaths,
            this.colParserFullName,
            this.gridDelete});
            this.GridViewSchemaFields.CustomizationFormBounds = new System.Drawing.Rectangle(806, 423, 210, 172);
            this.GridViewSchemaFields.GridControl = this.GridSchemaFields;
            this.GridViewSchemaFields.GroupFormat = "{1}";
            this.GridViewSchemaFields.GroupPanelText = "Spalte(n) zum Gruppieren hier hin ziehen";
            this.GridViewSchemaFields.Name = "GridViewSchemaFields";
            this.GridViewSchemaFields.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.True;
            this.GridViewSchemaFields.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.True;
            this.GridViewSchemaFields.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
            this.GridViewSchemaFields.OptionsView.ShowAutoFilterRow = true;
            this.GridViewSchemaFields.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.GridViewSchemaFields_RowStyle);
            this.GridViewSchemaFields.InitNewRow += new DevExpress.XtraGrid.Views.Grid.InitNewRowEventHandler(this.GridViewSchemaFields_InitNewRow);
            this.GridViewSchemaFields.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridViewSchemaFields_KeyDown);
            // 
            // colCategory
            // 
            this.colCategory.Caption = "Kategorie";
            this.colCategory.ColumnEdit = this.repositoryItemLookUpEditCategory;
            this.colCategory.FieldName = "Category";
            this.colCategory.Name = "colCategory";
            this.colCategory.Visible = true;
            this.colCategory.VisibleIndex = 0;
            this.colCategory.Width = 127;
            // 
            // repositoryItemLookUpEditCategory
            // 
            this.repositoryItemLookUpEditCategory.AutoHeight = false;
            this.repositoryItemLookUpEditCategory.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemLookUpEditCategory.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("DisplayValue", "Kategorie", 86, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Near, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Value", "Value", 36, DevExpress.Utils.FormatType.None, "", false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default)});
            this.repositoryItemLookUpEditCategory.DataSource = this.bsCategory;
            this.repositoryItemLookUpEditCategory.DisplayMember = "DisplayValue";
            this.repositoryItemLookUpEditCategory.Name = "repositoryItemLookUpEditCategory";
            this.repositoryItemLookUpEditCategory.ShowHeader = false;
            this.repositoryItemLookUpEditCategory.ValueMember = "Value";
            // 
            // bsCategory
            // 
            this.bsCategory.AllowNew = false;
            this.bsCategory.DataSource = typeof(valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels.CategoryModels);
            // 
            // colName
            // 
            this.colName.Caption = "Schemafeld";
            this.colName.FieldName = "Name";
            this.colName.Name = "colName";
            this.colName.Visible = true;
            this.colName.VisibleIndex = 1;
            this.colName.Width = 127;
            // 
            // colDescription
            // 
            this.colDescription.Caption = "Beschreibung";
            this.colDescription.ColumnEdit = this.repositoryItemButtonEditDescription;
            this.colDescription.FieldName = "Description";
            this.colDescription.Name = "colDescription";
            this.colDescription.OptionsColumn.ReadOnly = true;
            this.colDescription.Visible = true;
            this.colDescription.VisibleIndex = 2;
            this.colDescription.Width = 127;
            // 
            // repositoryItemButtonEditDescription
            // 
            this.repositoryItemButtonEditDescription.AutoHeight = false;
            this.repositoryItemButtonEditDescription.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEditDescription.Name = "repositoryItemButtonEditDescription";
            this.repositoryItemButtonEditDescription.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEditDescription_ButtonPressed);
            // 
            // colXPathsString
            // 
            this.colXPathsString.Caption = "XPaths";
            this.colXPathsString.ColumnEdit = this.repositoryItemButtonEditXpath;
            this.colXPathsString.FieldName = "XPathsString";
            this.colXPathsString.Name = "colXPathsString";
            this.colXPathsString.OptionsColumn.ReadOnly = true;
            this.colXPathsString.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.colXPathsString.Visible = true;
            this.colXPathsString.VisibleIndex = 3;
            this.colXPathsString.Width = 127;
            // 
            // repositoryItemButtonEditXpath
            // 
            this.repositoryItemButtonEditXpath.AutoHeight = false;
            this.repositoryItemButtonEditXpath.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.repositoryItemButtonEditXpath.Name = "repositoryItemButtonEditXpath";
            this.repositoryItemButtonEditXpath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEdit1_ButtonClick);
            // 
            // colXPaths
            // 
            this.colXPaths.Caption = "XPath";
            this.colXPaths.FieldName = "XPaths";
            this.colXPaths.Name = "colXPaths";
            // 
            // colParserFullName
            // 
            this.colParserFullName.Caption = "Parser";
            this.colParserFullName.ColumnEdit = this.repositoryItemLookUpEditParser;
            this.colParserFullName.FieldName = "ParserFullName";
            this.colParserFullName.Name = "colParserFullName";
            this.colParserFullName.Visible = true;
            this.colParserFullName.VisibleIndex = 4;
            this.colParserFullName.Width = 127;
            // 
            // repositoryItemLookUpEditParser
            // 
            this.repositoryItemLookUpEditParser.AutoHeight = false;
            this.repositoryItemLookUpEditParser.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemLookUpEditParser.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("DisplayName", "Parser", 87, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Near, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("ParserFullName", "Parser", 90, DevExpress.Utils.FormatType.None, "", false, DevExpress.Utils.HorzAlignment.Near, DevExpress.Data.ColumnSortOrder.None, DevExpress.Utils.DefaultBoolean.Default)});
            this.repositoryItemLookUpEditParser.DataSource = this.bsParser;
            this.repositoryItemLookUpEditParser.DisplayMember = "DisplayName";
            this.repositoryItemLookUpEditParser.Name = "repositoryItemLookUpEditParser";
            this.repositoryItemLookUpEditParser.ShowHeader = false;
            this.repositoryItemLookUpEditParser.ValueMember = "ParserFullName";
            // 
            // bsParser
            // 
            this.bsParser.AllowNew = false;
            this.bsParser.DataSource = typeof(valreza.ElectronicDataInterchange.MappingCreatorTool.ViewModels.ParserModels);
            // 
            // gridDelete
            // 
            this.gridDelete.ColumnEdit = this.repositoryItemButtonEditDelete;
            this.gridDelete.CustomizationCaption = "Löschen";
            this.gridDelete.Name = "gridDelete";
            this.gridDelete.OptionsColumn.AllowIncrementalSearch = false;
            this.gridDelete.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
            this.gridDelete.OptionsColumn.ReadOnly = true;
            this.gridDelete.OptionsColumn.TabStop = false;
            this.gridDelete.OptionsFilter.AllowAutoFilter = false;
            this.gridDelete.OptionsFilter.AllowFilter = false;
            this.gridDelete.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
            this.gridDelete.Visible = true;
            this.gridDelete.VisibleIndex = 5;
            this.gridDelete.Width = 20;
            // 
            // repositoryItemButtonEditDelete
            // 
            this.repositoryItemButtonEditDelete.AutoHeight = false;
            editorButtonImageOptions2.Image = ((System.Drawing.Image)(resources.GetObject("editorButtonImageOptions2.Image")));
            this.repositoryItemButtonEditDelete.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, true, true, false, editorButtonImageOptions2, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, DevExpress.Utils.ToolTipAnchor.Default)});
            this.repositoryItemButtonEditDelete.Name = "repositoryItemButtonEditDelete";
            this.repositoryItemButtonEditDelete.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEditDelete_ButtonPressed);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.LightCyan;
            this.panel1.Controls.Add(this.btnPositionDataXPathEdit);
            this.panel1.Controls.Add(this.txtPositionDataXpath);
            this.panel1.Controls.Add(this.lblPositionsadatenXpath);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 470);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(800, 45);
            this.panel1.TabIndex = 3;
            // 
            // btnPositionDataXPathEdit
            // 
            this.btnPositionDataXPathEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPositionDataXPathEdit.Location = new System.Drawing.Point(763, 11);
            this.btnPositionDataXPathEdit.Name = "btnPositionDataXPathEdit";
            this.btnPositionDataXPathEdit.Size = new System.Drawing.Size(25, 23);
            this.btnPositionDataXPathEdit.TabIndex = 2;
            this.btnPositionDataXPathEdit.Text = "...";
            this.btnPositionDataXPathEdit.UseVisualStyleBackColor = true;
            this.btnPositionDataXPathEdit.Click += new System.EventHandler(this.btnPositionDataXPathEdit_Click);
            // 
            // txtPositionDataXpath
            // 
            this.txtPositionDataXpath.BackColor = System.Drawing.Color.White;
            this.txtPositionDataXpath.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.bsSchemaSections, "XPathsString", true));
            this.txtPositionDataXpath.Location = new System.Drawing.Point(123, 13);
            this.txtPositionDataXpath.Name = "txtPositionDataXpath";
            this.txtPositionDataXpath.ReadOnly = true;
            this.txtPositionDataXpath.Size = new System.Drawing.Size(634, 20);
            this.txtPositionDataXpath.TabIndex = 1;
            // 
            // lblPositionsadatenXpath
            // 
            this.lblPositionsadatenXpath.AutoSize = true;
            this.lblPositionsadatenXpath.Location = new System.Drawing.Point(11, 16);
            this.lblPositionsadatenXpath.Name = "lblPositionsadatenXpath";
            this.lblPositionsadatenXpath.Size = new System.Drawing.Size(106, 13);
            this.lblPositionsadatenXpath.TabIndex = 0;
            this.lblPositionsadatenXpath.Text = "xPath Positionsdaten";
            // 
            // bsSchemaSections
            // 
            this.bsSchemaSections.DataMember = "SchemaSections";
            this.bsSchemaSections.DataSource = this.bsCaptureThisToEdiMappingModel;
            // 
            // FrmSchemaFieldsEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 562);
            this.ControlBox = false;
            this.Controls.Add(this.panGrid);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panBottom);
            this.Controls.Add(this.panTop);
            this.Name = "FrmSchemaFieldsEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Schemafelder Bearbeiten";
            this.panTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bsCaptureThisToEdiMappingModel)).EndInit();
            this.panBottom.ResumeLayout(false);
            this.panButtons.ResumeLayout(false);
            this.panGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GridSchemaFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsSchemaFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GridViewSchemaFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsCategory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditXpath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditParser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsParser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditDelete)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsSchemaSections)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panTop;
        private System.Windows.Forms.Panel panBottom;
        private System.Windows.Forms.Panel panGrid;
        private DevExpress.XtraGrid.GridControl GridSchemaFields;
        private DevExpress.XtraGrid.Views.Grid.GridView GridViewSchemaFields;
        private DevExpress.XtraGrid.Columns.GridColumn colCategory;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colDescription;
        private DevExpress.XtraGrid.Columns.GridColumn colXPaths;
        private DevExpress.XtraGrid.Columns.GridColumn colParserFullName;
        private System.Windows.Forms.Label lblMappingName;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.BindingSource bsSchemaFields;
        private System.Windows.Forms.BindingSource bsCaptureThisToEdiMappingModel;
        private System.Windows.Forms.Panel panButtons;
        private DevExpress.XtraGrid.Columns.GridColumn colXPathsString;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEditXpath;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEditParser;
        private System.Windows.Forms.BindingSource bsParser;
        private System.Windows.Forms.BindingSource bsCategory;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEditCategory;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEditDescription;
        private System.Windows.Forms.Panel panDistanceElement;
        private DevExpress.XtraGrid.Columns.GridColumn gridDelete;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEditDelete;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnPositionDataXPathEdit;
        private System.Windows.Forms.TextBox txtPositionDataXpath;
        private System.Windows.Forms.Label lblPositionsadatenXpath;
        private System.Windows.Forms.BindingSource bsSchemaSections;
    }
}
