namespace valreza.LearningTool.UI.AdminControls
{
    partial class DoctypeEditingControl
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
            this.components = new System.ComponentModel.Container();
            this.lstSelectedDoctypes = new DevExpress.XtraEditors.ListBoxControl();
            this.detailPanel = new System.Windows.Forms.Panel();
            this.lblExportValue = new DevExpress.XtraEditors.LabelControl();
            this.lblDisplayName = new DevExpress.XtraEditors.LabelControl();
            this.displayNameTranslationTextBox = new valreza.Translation.UI.TranslationTextBox();
            this.lblDoctypeName = new DevExpress.XtraEditors.LabelControl();
            this.txtExportValue = new System.Windows.Forms.TextBox();
            this.txtInternalName = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnMoveFieldDown = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.btnMoveFieldUp = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.definedTablesLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.btnAddTable = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.btnDeleteTable = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.lstAddedTables = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.assignedTablesLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.lstTables = new DevExpress.XtraEditors.ListBoxControl();
            this.defindeFieldsLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.btnAddField = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.btnDeleteField = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this.lstAddedFields = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.assignedFieldsLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.lstFields = new DevExpress.XtraEditors.ListBoxControl();
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this.tableDataPanel = new System.Windows.Forms.Panel();
            this.fieldDataPanel = new System.Windows.Forms.Panel();
            this._ignoreInStatisikIcon = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.defaultOrderButton = new DevExpress.XtraEditors.SimpleButton();
            this.syncDoctypesButton = new DevExpress.XtraEditors.SimpleButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbShowOnlyUsedDoctypes = new System.Windows.Forms.CheckBox();
            this.ignoreInStatisticCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedDoctypes)).BeginInit();
            this.detailPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedTables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstTables)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstFields)).BeginInit();
            this.tableDataPanel.SuspendLayout();
            this.fieldDataPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstSelectedDoctypes
            // 
            this.lstSelectedDoctypes.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstSelectedDoctypes.Dock = System.Windows.Forms.DockStyle.Left;
            this.lstSelectedDoctypes.Location = new System.Drawing.Point(0, 0);
            this.lstSelectedDoctypes.Name = "lstSelectedDoctypes";
            this.lstSelectedDoctypes.Size = new System.Drawing.Size(162, 860);
            this.lstSelectedDoctypes.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstSelectedDoctypes.TabIndex = 0;
            this.lstSelectedDoctypes.SelectedIndexChanged += new System.EventHandler(this.lstSelectedDoctypes_SelectedIndexChanged);
            // 
            // detailPanel
            // 
            this.detailPanel.Controls.Add(this.lblExportValue);
            this.detailPanel.Controls.Add(this.lblDisplayName);
            this.detailPanel.Controls.Add(this.displayNameTranslationTextBox);
            this.detailPanel.Controls.Add(this.lblDoctypeName);
            this.detailPanel.Controls.Add(this.txtExportValue);
            this.detailPanel.Controls.Add(this.txtInternalName);
            this.detailPanel.Controls.Add(this.txtName);
            this.detailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailPanel.Location = new System.Drawing.Point(3, 3);
            this.detailPanel.Name = "detailPanel";
            this.detailPanel.Size = new System.Drawing.Size(746, 76);
            this.detailPanel.TabIndex = 7;
            // 
            // lblExportValue
            // 
            this.lblExportValue.Location = new System.Drawing.Point(3, 56);
            this.lblExportValue.Name = "lblExportValue";
            this.lblExportValue.Size = new System.Drawing.Size(58, 13);
            this.lblExportValue.TabIndex = 25;
            this.lblExportValue.Text = "Exportwert:";
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.Location = new System.Drawing.Point(3, 31);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.Size = new System.Drawing.Size(68, 13);
            this.lblDisplayName.TabIndex = 25;
            this.lblDisplayName.Text = "Anzeigename:";
            // 
            // displayNameTranslationTextBox
            // 
            this.displayNameTranslationTextBox.HideTwoLetterLanguageLabel = true;
            this.displayNameTranslationTextBox.Location = new System.Drawing.Point(77, 28);
            this.displayNameTranslationTextBox.Margin = new System.Windows.Forms.Padding(0);
            this.displayNameTranslationTextBox.MaximumSize = new System.Drawing.Size(800, 21);
            this.displayNameTranslationTextBox.MinimumSize = new System.Drawing.Size(90, 21);
            this.displayNameTranslationTextBox.Name = "displayNameTranslationTextBox";
            this.displayNameTranslationTextBox.Size = new System.Drawing.Size(360, 21);
            this.displayNameTranslationTextBox.TabIndex = 24;
            // 
            // lblDoctypeName
            // 
            this.lblDoctypeName.Location = new System.Drawing.Point(3, 6);
            this.lblDoctypeName.Name = "lblDoctypeName";
            this.lblDoctypeName.Size = new System.Drawing.Size(31, 13);
            this.lblDoctypeName.TabIndex = 8;
            this.lblDoctypeName.Text = "Name:";
            // 
            // txtExportValue
            // 
            this.txtExportValue.Location = new System.Drawing.Point(77, 53);
            this.txtExportValue.MaxLength = 100;
            this.txtExportValue.Name = "txtExportValue";
            this.txtExportValue.Size = new System.Drawing.Size(317, 20);
            this.txtExportValue.TabIndex = 7;
            this.txtExportValue.TextChanged += new System.EventHandler(this.txtExportValue_TextChanged);
            // 
            // txtInternalName
            // 
            this.txtInternalName.Location = new System.Drawing.Point(400, 3);
            this.txtInternalName.MaxLength = 100;
            this.txtInternalName.Name = "txtInternalName";
            this.txtInternalName.Size = new System.Drawing.Size(146, 20);
            this.txtInternalName.TabIndex = 7;
            this.txtInternalName.Visible = false;
            this.txtInternalName.TextChanged += new System.EventHandler(this.txtInternalName_TextChanged);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(77, 3);
            this.txtName.MaxLength = 100;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(317, 20);
            this.txtName.TabIndex = 7;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // btnMoveFieldDown
            // 
            this.btnMoveFieldDown.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btnMoveFieldDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnMoveFieldDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveFieldDown.ForeColor = System.Drawing.Color.Black;
            this.btnMoveFieldDown.Image = global::valreza.LearningTool.Properties.Resources._1288796476_arrow_large_down;
            this.btnMoveFieldDown.Location = new System.Drawing.Point(2, 46);
            this.btnMoveFieldDown.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnMoveFieldDown.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnMoveFieldDown.Name = "btnMoveFieldDown";
            this.btnMoveFieldDown.Size = new System.Drawing.Size(25, 21);
            this.btnMoveFieldDown.TabIndex = 23;
            this.btnMoveFieldDown.UseVisualStyleBackColor = false;
            this.btnMoveFieldDown.Click += new System.EventHandler(this.btnMoveFieldDown_Click);
            // 
            // btnMoveFieldUp
            // 
            this.btnMoveFieldUp.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btnMoveFieldUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnMoveFieldUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveFieldUp.ForeColor = System.Drawing.Color.Black;
            this.btnMoveFieldUp.Image = global::valreza.LearningTool.Properties.Resources._1288797387_arrow_large_up;
            this.btnMoveFieldUp.Location = new System.Drawing.Point(2, 19);
            this.btnMoveFieldUp.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnMoveFieldUp.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnMoveFieldUp.Name = "btnMoveFieldUp";
            this.btnMoveFieldUp.Size = new System.Drawing.Size(25, 21);
            this.btnMoveFieldUp.TabIndex = 22;
            this.btnMoveFieldUp.UseVisualStyleBackColor = false;
            this.btnMoveFieldUp.Click += new System.EventHandler(this.btnMoveFieldUp_Click);
            // 
            // definedTablesLabelControl
            // 
            this.definedTablesLabelControl.Location = new System.Drawing.Point(275, 3);
            this.definedTablesLabelControl.Name = "definedTablesLabelControl";
            this.definedTablesLabelControl.Size = new System.Drawing.Size(94, 13);
            this.definedTablesLabelControl.TabIndex = 21;
            this.definedTablesLabelControl.Text = "Definierte Tabellen:";
            // 
            // btnAddTable
            // 
            this.btnAddTable.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btnAddTable.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnAddTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddTable.ForeColor = System.Drawing.Color.Black;
            this.btnAddTable.Image = global::valreza.LearningTool.Properties.Resources._1288797300_arrow_large_left;
            this.btnAddTable.Location = new System.Drawing.Point(245, 46);
            this.btnAddTable.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnAddTable.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnAddTable.Name = "btnAddTable";
            this.btnAddTable.Size = new System.Drawing.Size(25, 21);
            this.btnAddTable.TabIndex = 20;
            this.btnAddTable.UseVisualStyleBackColor = false;
            this.btnAddTable.Click += new System.EventHandler(this.btnAddTable_Click);
            // 
            // btnDeleteTable
            // 
            this.btnDeleteTable.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btnDeleteTable.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnDeleteTable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteTable.ForeColor = System.Drawing.Color.Black;
            this.btnDeleteTable.Image = global::valreza.LearningTool.Properties.Resources._1288797339_arrow_large_right;
            this.btnDeleteTable.Location = new System.Drawing.Point(245, 19);
            this.btnDeleteTable.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnDeleteTable.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnDeleteTable.Name = "btnDeleteTable";
            this.btnDeleteTable.Size = new System.Drawing.Size(25, 21);
            this.btnDeleteTable.TabIndex = 17;
            this.btnDeleteTable.UseVisualStyleBackColor = false;
            this.btnDeleteTable.Click += new System.EventHandler(this.btnDeleteTable_Click);
            // 
            // lstAddedTables
            // 
            this.lstAddedTables.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstAddedTables.Location = new System.Drawing.Point(34, 19);
            this.lstAddedTables.Name = "lstAddedTables";
            this.lstAddedTables.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstAddedTables.Size = new System.Drawing.Size(205, 70);
            this.lstAddedTables.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstAddedTables.TabIndex = 19;
            this.lstAddedTables.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.lstAddedTables_ItemCheck);
            // 
            // assignedTablesLabelControl
            // 
            this.assignedTablesLabelControl.Location = new System.Drawing.Point(3, 3);
            this.assignedTablesLabelControl.Name = "assignedTablesLabelControl";
            this.assignedTablesLabelControl.Size = new System.Drawing.Size(109, 13);
            this.assignedTablesLabelControl.TabIndex = 18;
            this.assignedTablesLabelControl.Text = "Zugeordnete Tabellen:";
            // 
            // lstTables
            // 
            this.lstTables.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstTables.Location = new System.Drawing.Point(275, 19);
            this.lstTables.Name = "lstTables";
            this.lstTables.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstTables.Size = new System.Drawing.Size(230, 70);
            this.lstTables.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstTables.TabIndex = 16;
            // 
            // defindeFieldsLabelControl
            // 
            this.defindeFieldsLabelControl.Location = new System.Drawing.Point(275, 3);
            this.defindeFieldsLabelControl.Name = "defindeFieldsLabelControl";
            this.defindeFieldsLabelControl.Size = new System.Drawing.Size(84, 13);
            this.defindeFieldsLabelControl.TabIndex = 15;
            this.defindeFieldsLabelControl.Text = "Definierte Felder:";
            // 
            // btnAddField
            // 
            this.btnAddField.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btnAddField.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnAddField.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddField.ForeColor = System.Drawing.Color.Black;
            this.btnAddField.Image = global::valreza.LearningTool.Properties.Resources._1288797300_arrow_large_left;
            this.btnAddField.Location = new System.Drawing.Point(244, 46);
            this.btnAddField.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnAddField.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnAddField.Name = "btnAddField";
            this.btnAddField.Size = new System.Drawing.Size(25, 21);
            this.btnAddField.TabIndex = 14;
            this.btnAddField.UseVisualStyleBackColor = false;
            this.btnAddField.Click += new System.EventHandler(this.btnAddField_Click);
            // 
            // btnDeleteField
            // 
            this.btnDeleteField.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.btnDeleteField.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnDeleteField.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteField.ForeColor = System.Drawing.Color.Black;
            this.btnDeleteField.Image = global::valreza.LearningTool.Properties.Resources._1288797339_arrow_large_right;
            this.btnDeleteField.Location = new System.Drawing.Point(244, 19);
            this.btnDeleteField.MaximumSize = new System.Drawing.Size(32, 25);
            this.btnDeleteField.MinimumSize = new System.Drawing.Size(20, 20);
            this.btnDeleteField.Name = "btnDeleteField";
            this.btnDeleteField.Size = new System.Drawing.Size(25, 21);
            this.btnDeleteField.TabIndex = 11;
            this.btnDeleteField.UseVisualStyleBackColor = false;
            this.btnDeleteField.Click += new System.EventHandler(this.btnDeleteField_Click);
            // 
            // lstAddedFields
            // 
            this.lstAddedFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lstAddedFields.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstAddedFields.Location = new System.Drawing.Point(33, 19);
            this.lstAddedFields.Name = "lstAddedFields";
            this.lstAddedFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstAddedFields.Size = new System.Drawing.Size(205, 620);
            this.lstAddedFields.TabIndex = 13;
            this.lstAddedFields.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.lstAddedFields_ItemCheck);
            this.lstAddedFields.SelectedIndexChanged += new System.EventHandler(this.lstAddedFields_SelectedIndexChanged);
            this.lstAddedFields.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstAddedFields_MouseDoubleClick);
            // 
            // assignedFieldsLabelControl
            // 
            this.assignedFieldsLabelControl.Location = new System.Drawing.Point(3, 3);
            this.assignedFieldsLabelControl.Name = "assignedFieldsLabelControl";
            this.assignedFieldsLabelControl.Size = new System.Drawing.Size(99, 13);
            this.assignedFieldsLabelControl.TabIndex = 12;
            this.assignedFieldsLabelControl.Text = "Zugeordnete Felder:";
            // 
            // lstFields
            // 
            this.lstFields.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lstFields.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstFields.Location = new System.Drawing.Point(275, 19);
            this.lstFields.Name = "lstFields";
            this.lstFields.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstFields.Size = new System.Drawing.Size(229, 620);
            this.lstFields.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstFields.TabIndex = 11;
            this.lstFields.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstFields_MouseDoubleClick);
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.CancelEnabled = true;
            this.contentManagementControl1.CopyEnabled = true;
            this.contentManagementControl1.DeleteEnabled = true;
            this.contentManagementControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.contentManagementControl1.Location = new System.Drawing.Point(162, 0);
            this.contentManagementControl1.MinimumSize = new System.Drawing.Size(150, 30);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = true;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(752, 30);
            this.contentManagementControl1.TabIndex = 20;
            // 
            // tableDataPanel
            // 
            this.tableDataPanel.Controls.Add(this.assignedTablesLabelControl);
            this.tableDataPanel.Controls.Add(this.lstTables);
            this.tableDataPanel.Controls.Add(this.lstAddedTables);
            this.tableDataPanel.Controls.Add(this.btnDeleteTable);
            this.tableDataPanel.Controls.Add(this.btnAddTable);
            this.tableDataPanel.Controls.Add(this.definedTablesLabelControl);
            this.tableDataPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableDataPanel.Location = new System.Drawing.Point(3, 733);
            this.tableDataPanel.Name = "tableDataPanel";
            this.tableDataPanel.Size = new System.Drawing.Size(746, 94);
            this.tableDataPanel.TabIndex = 26;
            // 
            // fieldDataPanel
            // 
            this.fieldDataPanel.Controls.Add(this._ignoreInStatisikIcon);
            this.fieldDataPanel.Controls.Add(this.assignedFieldsLabelControl);
            this.fieldDataPanel.Controls.Add(this.lstFields);
            this.fieldDataPanel.Controls.Add(this.lstAddedFields);
            this.fieldDataPanel.Controls.Add(this.btnDeleteField);
            this.fieldDataPanel.Controls.Add(this.btnMoveFieldDown);
            this.fieldDataPanel.Controls.Add(this.btnAddField);
            this.fieldDataPanel.Controls.Add(this.btnMoveFieldUp);
            this.fieldDataPanel.Controls.Add(this.defindeFieldsLabelControl);
            this.fieldDataPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldDataPanel.Location = new System.Drawing.Point(3, 85);
            this.fieldDataPanel.Name = "fieldDataPanel";
            this.fieldDataPanel.Size = new System.Drawing.Size(746, 642);
            this.fieldDataPanel.TabIndex = 21;
            // 
            // _ignoreInStatisikIcon
            // 
            this._ignoreInStatisikIcon.Image = global::valreza.LearningTool.Properties.Resources.StatistikIcon_16x16;
            this._ignoreInStatisikIcon.Location = new System.Drawing.Point(220, 2);
            this._ignoreInStatisikIcon.Name = "_ignoreInStatisikIcon";
            this._ignoreInStatisikIcon.Size = new System.Drawing.Size(16, 16);
            this._ignoreInStatisikIcon.TabIndex = 25;
            this.toolTip1.SetToolTip(this._ignoreInStatisikIcon, "Für Statistik ignorieren");
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.detailPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.fieldDataPanel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableDataPanel, 0, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(162, 30);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(752, 830);
            this.tableLayoutPanel1.TabIndex = 28;
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 30;
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 30;
            this.toolTip1.ReshowDelay = 200;
            this.toolTip1.ShowAlways = true;
            // 
            // defaultOrderButton
            // 
            this.defaultOrderButton.Location = new System.Drawing.Point(3, 3);
            this.defaultOrderButton.Name = "defaultOrderButton";
            this.defaultOrderButton.Size = new System.Drawing.Size(87, 23);
            this.defaultOrderButton.TabIndex = 27;
            this.defaultOrderButton.Text = "Std. Reihenfolge";
            this.defaultOrderButton.Click += new System.EventHandler(this.defaultOrderButton_Click);
            // 
            // syncDoctypesButton
            // 
            this.syncDoctypesButton.Location = new System.Drawing.Point(96, 3);
            this.syncDoctypesButton.Name = "syncDoctypesButton";
            this.syncDoctypesButton.Size = new System.Drawing.Size(69, 23);
            this.syncDoctypesButton.TabIndex = 27;
            this.syncDoctypesButton.Text = "Angleichen";
            this.syncDoctypesButton.Click += new System.EventHandler(this.syncDoctypes_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this.defaultOrderButton);
            this.flowLayoutPanel1.Controls.Add(this.syncDoctypesButton);
            this.flowLayoutPanel1.Controls.Add(this.ignoreInStatisticCheckBox);
            this.flowLayoutPanel1.Controls.Add(this.cbShowOnlyUsedDoctypes);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(318, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(593, 30);
            this.flowLayoutPanel1.TabIndex = 26;
            // 
            // cbShowOnlyUsedDoctypes
            // 
            this.cbShowOnlyUsedDoctypes.AutoSize = true;
            this.cbShowOnlyUsedDoctypes.Location = new System.Drawing.Point(301, 3);
            this.cbShowOnlyUsedDoctypes.Name = "cbShowOnlyUsedDoctypes";
            this.cbShowOnlyUsedDoctypes.Size = new System.Drawing.Size(226, 17);
            this.cbShowOnlyUsedDoctypes.TabIndex = 76;
            this.cbShowOnlyUsedDoctypes.Text = "Nur verwendete Dokumenttypen anzeigen";
            this.cbShowOnlyUsedDoctypes.UseVisualStyleBackColor = true;
            this.cbShowOnlyUsedDoctypes.Visible = false;
            this.cbShowOnlyUsedDoctypes.CheckedChanged += new System.EventHandler(this.cbShowOnlyUsedDoctypes_CheckedChanged);
            // 
            // ignoreInStatisticCheckBox
            // 
            this.ignoreInStatisticCheckBox.AutoSize = true;
            this.ignoreInStatisticCheckBox.Checked = true;
            this.ignoreInStatisticCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.ignoreInStatisticCheckBox.Location = new System.Drawing.Point(171, 3);
            this.ignoreInStatisticCheckBox.Name = "ignoreInStatisticCheckBox";
            this.ignoreInStatisticCheckBox.Size = new System.Drawing.Size(124, 17);
            this.ignoreInStatisticCheckBox.TabIndex = 77;
            this.ignoreInStatisticCheckBox.Text = "In Statistik ignorieren";
            this.ignoreInStatisticCheckBox.ThreeState = true;
            this.ignoreInStatisticCheckBox.UseVisualStyleBackColor = true;
            // 
            // DoctypeEditingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.contentManagementControl1);
            this.Controls.Add(this.lstSelectedDoctypes);
            this.MinimumSize = new System.Drawing.Size(717, 501);
            this.Name = "DoctypeEditingControl";
            this.Size = new System.Drawing.Size(914, 860);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.DoctypeEditingControl_PreviewKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedDoctypes)).EndInit();
            this.detailPanel.ResumeLayout(false);
            this.detailPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedTables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstTables)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAddedFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstFields)).EndInit();
            this.tableDataPanel.ResumeLayout(false);
            this.tableDataPanel.PerformLayout();
            this.fieldDataPanel.ResumeLayout(false);
            this.fieldDataPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraEditors.ListBoxControl lstSelectedDoctypes;
        private System.Windows.Forms.Panel detailPanel;
        private DevExpress.XtraEditors.LabelControl lblDoctypeName;
        private System.Windows.Forms.TextBox txtName;
        private DevExpress.XtraEditors.LabelControl defindeFieldsLabelControl;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btnAddField;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btnDeleteField;
        private DevExpress.XtraEditors.CheckedListBoxControl lstAddedFields;
        private DevExpress.XtraEditors.LabelControl assignedFieldsLabelControl;
        private DevExpress.XtraEditors.ListBoxControl lstFields;
        private valreza.AF.Presentation.ContentManagementControl contentManagementControl1;
        private DevExpress.XtraEditors.LabelControl definedTablesLabelControl;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btnAddTable;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btnDeleteTable;
        private DevExpress.XtraEditors.CheckedListBoxControl lstAddedTables;
        private DevExpress.XtraEditors.LabelControl assignedTablesLabelControl;
        private DevExpress.XtraEditors.ListBoxControl lstTables;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btnMoveFieldDown;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton btnMoveFieldUp;
        private valreza.Translation.UI.TranslationTextBox displayNameTranslationTextBox;
        private DevExpress.XtraEditors.LabelControl lblDisplayName;
        private System.Windows.Forms.TextBox txtExportValue;
        private DevExpress.XtraEditors.LabelControl lblExportValue;
        private System.Windows.Forms.Panel tableDataPanel;
        private System.Windows.Forms.Panel fieldDataPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _ignoreInStatisikIcon;
        private System.Windows.Forms.ToolTip toolTip1;
        private DevExpress.XtraEditors.SimpleButton defaultOrderButton;
        private System.Windows.Forms.TextBox txtInternalName;
        private DevExpress.XtraEditors.SimpleButton syncDoctypesButton;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.CheckBox cbShowOnlyUsedDoctypes;
        private System.Windows.Forms.CheckBox ignoreInStatisticCheckBox;
    }
}
