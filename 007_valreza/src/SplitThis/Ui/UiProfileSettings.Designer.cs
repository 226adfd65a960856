namespace valreza.SplitThis.Ui
{
    partial class UiProfileSettings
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.LblPathStatus = new System.Windows.Forms.Label();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.pnlEditDirectories = new System.Windows.Forms.Panel();
            this.lblDirectories = new System.Windows.Forms.Label();
            this.btnEditDirectories = new System.Windows.Forms.Button();
            this.btnEditBarcodes = new System.Windows.Forms.Button();
            this.btnEditFiles = new System.Windows.Forms.Button();
            this.btnEditPagesplitting = new System.Windows.Forms.Button();
            this.btnEditEmptyPages = new System.Windows.Forms.Button();
            this.pnlDirectoryData = new System.Windows.Forms.Panel();
            this.BtnOpenBackupPath = new System.Windows.Forms.Button();
            this.BtnOpenExportPath = new System.Windows.Forms.Button();
            this.BtnOpenImportPath = new System.Windows.Forms.Button();
            this.tbBackupPath = new System.Windows.Forms.TextBox();
            this.tbImportPath = new System.Windows.Forms.TextBox();
            this.tbExportPath = new System.Windows.Forms.TextBox();
            this.LblBackupPath = new System.Windows.Forms.Label();
            this.lblImportPath = new System.Windows.Forms.Label();
            this.LblExportPath = new System.Windows.Forms.Label();
            this.pnlEditBarcodes = new System.Windows.Forms.Panel();
            this.lblBarcodes = new System.Windows.Forms.Label();
            this.pnlBarcodeData = new System.Windows.Forms.Panel();
            this.LblInfoForSplitsheetMethodActiveText = new System.Windows.Forms.Label();
            this.gpAdditional = new System.Windows.Forms.GroupBox();
            this.tbConfigByDocumentText = new System.Windows.Forms.TextBox();
            this.btnSelectBarcodeFromDocument = new System.Windows.Forms.Button();
            this.gpBarcodetypes = new System.Windows.Forms.GroupBox();
            this.DgvBarcodeTypeList = new System.Windows.Forms.DataGridView();
            this.btnTestBarcode = new System.Windows.Forms.Button();
            this.tbRegEx = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.LblDemoBarcode = new System.Windows.Forms.Label();
            this.LblRegularExpression = new System.Windows.Forms.Label();
            this.lblSelectedBarcodeType = new System.Windows.Forms.Label();
            this.tbDemoBarcode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.LblBarcodeName = new System.Windows.Forms.Label();
            this.tbBarcodeMinLength = new System.Windows.Forms.TextBox();
            this.tbBarcodeMaxLength = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cmControl = new valreza.AF.Presentation.ContentManagementControl();
            this.pnlEditFiles = new System.Windows.Forms.Panel();
            this.lblFiles = new System.Windows.Forms.Label();
            this.pnlEditPageSplitting = new System.Windows.Forms.Panel();
            this.lblPageSplitting = new System.Windows.Forms.Label();
            this.pnlEditEmptyPages = new System.Windows.Forms.Panel();
            this.lblEditEmptyPages = new System.Windows.Forms.Label();
            this.pnlFileData = new System.Windows.Forms.Panel();
            this.gbExportData = new System.Windows.Forms.GroupBox();
            this.btnDeleteDocumentCounter = new System.Windows.Forms.Button();
            this.CbxXmlExport = new System.Windows.Forms.CheckBox();
            this.btnDeleteBarcodeCounter = new System.Windows.Forms.Button();
            this.gbFilenameLayout = new System.Windows.Forms.GroupBox();
            this.tbFilenamePreview = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbFileNameSeperator = new System.Windows.Forms.TextBox();
            this.LblSeperator = new System.Windows.Forms.Label();
            this.txtPart6 = new System.Windows.Forms.TextBox();
            this.cbxPart6 = new System.Windows.Forms.ComboBox();
            this.txtPart5 = new System.Windows.Forms.TextBox();
            this.cbxPart5 = new System.Windows.Forms.ComboBox();
            this.txtPart4 = new System.Windows.Forms.TextBox();
            this.cbxPart4 = new System.Windows.Forms.ComboBox();
            this.txtPart3 = new System.Windows.Forms.TextBox();
            this.cbxPart3 = new System.Windows.Forms.ComboBox();
            this.txtPart2 = new System.Windows.Forms.TextBox();
            this.cbxPart2 = new System.Windows.Forms.ComboBox();
            this.txtPart1 = new System.Windows.Forms.TextBox();
            this.cbxPart1 = new System.Windows.Forms.ComboBox();
            this.pnlSplitPageData = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnPrintSeparatorSheet = new System.Windows.Forms.Button();
            this.CbxAppend = new System.Windows.Forms.CheckBox();
            this.gbSplitMode = new System.Windows.Forms.GroupBox();
            this.cbDiscardBarcodePage = new System.Windows.Forms.CheckBox();
            this.lblBarcodePlacement = new System.Windows.Forms.Label();
            this.pnlBarcodePlacement = new System.Windows.Forms.Panel();
            this.rbBarcodeOnLastPage = new System.Windows.Forms.RadioButton();
            this.rbBarcodeOnFirstPage = new System.Windows.Forms.RadioButton();
            this.pnlSetSplitType = new System.Windows.Forms.Panel();
            this.rbSplitTypeSeperatorSheet = new System.Windows.Forms.RadioButton();
            this.rbSplitTypeBarcode = new System.Windows.Forms.RadioButton();
            this.pnlEmptyPagesData = new System.Windows.Forms.Panel();
            this.lblSplitHint = new System.Windows.Forms.Label();
            this.LblToleranceDescription = new System.Windows.Forms.Label();
            this.LblTolerance = new System.Windows.Forms.Label();
            this.CbxDeleteEmptyPages = new System.Windows.Forms.CheckBox();
            this.TbTolerance = new System.Windows.Forms.TrackBar();
            this.pnlContentMangement = new System.Windows.Forms.Panel();
            this.btnSplit = new System.Windows.Forms.Button();
            this.lblProfilePath = new System.Windows.Forms.Label();
            this.tbSettingsPath = new System.Windows.Forms.TextBox();
            this.LblExportEelements = new System.Windows.Forms.Label();
            this.LblOneOrMoreBarcodeActive = new System.Windows.Forms.Label();
            this.LblAtLeastOneExportMethod = new System.Windows.Forms.Label();
            this.exportNameElementBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn5 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewCheckBoxColumn6 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.profileBarcodeSingleBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.pnlEditDirectories.SuspendLayout();
            this.pnlDirectoryData.SuspendLayout();
            this.pnlEditBarcodes.SuspendLayout();
            this.pnlBarcodeData.SuspendLayout();
            this.gpAdditional.SuspendLayout();
            this.gpBarcodetypes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvBarcodeTypeList)).BeginInit();
            this.pnlEditFiles.SuspendLayout();
            this.pnlEditPageSplitting.SuspendLayout();
            this.pnlEditEmptyPages.SuspendLayout();
            this.pnlFileData.SuspendLayout();
            this.gbExportData.SuspendLayout();
            this.gbFilenameLayout.SuspendLayout();
            this.pnlSplitPageData.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.gbSplitMode.SuspendLayout();
            this.pnlBarcodePlacement.SuspendLayout();
            this.pnlSetSplitType.SuspendLayout();
            this.pnlEmptyPagesData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TbTolerance)).BeginInit();
            this.pnlContentMangement.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.exportNameElementBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.profileBarcodeSingleBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new System.Drawing.Point(0, 48);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(904, 90);
            this.groupBox1.TabIndex = 12;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Profil";
            this.groupBox1.Visible = false;
            // 
            // LblPathStatus
            // 
            this.LblPathStatus.AutoSize = true;
            this.LblPathStatus.ForeColor = System.Drawing.Color.Red;
            this.LblPathStatus.Location = new System.Drawing.Point(20, 235);
            this.LblPathStatus.Name = "LblPathStatus";
            this.LblPathStatus.Size = new System.Drawing.Size(59, 13);
            this.LblPathStatus.TabIndex = 23;
            this.LblPathStatus.Text = "PathStatus";
            this.LblPathStatus.Visible = false;
            // 
            // pnlEditDirectories
            // 
            this.pnlEditDirectories.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlEditDirectories.Controls.Add(this.lblDirectories);
            this.pnlEditDirectories.Controls.Add(this.btnEditDirectories);
            this.pnlEditDirectories.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEditDirectories.Location = new System.Drawing.Point(0, 138);
            this.pnlEditDirectories.Name = "pnlEditDirectories";
            this.pnlEditDirectories.Size = new System.Drawing.Size(904, 24);
            this.pnlEditDirectories.TabIndex = 29;
            // 
            // lblDirectories
            // 
            this.lblDirectories.AutoSize = true;
            this.lblDirectories.Location = new System.Drawing.Point(6, 6);
            this.lblDirectories.Name = "lblDirectories";
            this.lblDirectories.Size = new System.Drawing.Size(75, 13);
            this.lblDirectories.TabIndex = 1;
            this.lblDirectories.Text = "Verzeichnisse:";
            // 
            // btnEditDirectories
            // 
            this.btnEditDirectories.Location = new System.Drawing.Point(172, 1);
            this.btnEditDirectories.Name = "btnEditDirectories";
            this.btnEditDirectories.Size = new System.Drawing.Size(75, 23);
            this.btnEditDirectories.TabIndex = 0;
            this.btnEditDirectories.Text = "bearbeiten";
            this.btnEditDirectories.UseVisualStyleBackColor = true;
            this.btnEditDirectories.Click += new System.EventHandler(this.btnEditDirectories_Click);
            // 
            // btnEditBarcodes
            // 
            this.btnEditBarcodes.Location = new System.Drawing.Point(172, 1);
            this.btnEditBarcodes.Name = "btnEditBarcodes";
            this.btnEditBarcodes.Size = new System.Drawing.Size(75, 23);
            this.btnEditBarcodes.TabIndex = 0;
            this.btnEditBarcodes.Text = "bearbeiten";
            this.btnEditBarcodes.UseVisualStyleBackColor = true;
            this.btnEditBarcodes.Click += new System.EventHandler(this.btnEditBarcodes_Click);
            // 
            // btnEditFiles
            // 
            this.btnEditFiles.Location = new System.Drawing.Point(172, 1);
            this.btnEditFiles.Name = "btnEditFiles";
            this.btnEditFiles.Size = new System.Drawing.Size(75, 23);
            this.btnEditFiles.TabIndex = 0;
            this.btnEditFiles.Text = "bearbeiten";
            this.btnEditFiles.UseVisualStyleBackColor = true;
            this.btnEditFiles.Click += new System.EventHandler(this.btnEditFiles_Click);
            // 
            // btnEditPagesplitting
            // 
            this.btnEditPagesplitting.Location = new System.Drawing.Point(172, 1);
            this.btnEditPagesplitting.Name = "btnEditPagesplitting";
            this.btnEditPagesplitting.Size = new System.Drawing.Size(75, 23);
            this.btnEditPagesplitting.TabIndex = 0;
            this.btnEditPagesplitting.Text = "bearbeiten";
            this.btnEditPagesplitting.UseVisualStyleBackColor = true;
            this.btnEditPagesplitting.Click += new System.EventHandler(this.btnEditPagesplitting_Click);
            // 
            // btnEditEmptyPages
            // 
            this.btnEditEmptyPages.Location = new System.Drawing.Point(172, 1);
            this.btnEditEmptyPages.Name = "btnEditEmptyPages";
            this.btnEditEmptyPages.Size = new System.Drawing.Size(75, 23);
            this.btnEditEmptyPages.TabIndex = 0;
            this.btnEditEmptyPages.Text = "bearbeiten";
            this.btnEditEmptyPages.UseVisualStyleBackColor = true;
            this.btnEditEmptyPages.Click += new System.EventHandler(this.btnEditEmptyPages_Click);
            // 
            // pnlDirectoryData
            // 
            this.pnlDirectoryData.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            this.pnlDirectoryData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlDirectoryData.Controls.Add(this.BtnOpenBackupPath);
            this.pnlDirectoryData.Controls.Add(this.BtnOpenExportPath);
            this.pnlDirectoryData.Controls.Add(this.BtnOpenImportPath);
            this.pnlDirectoryData.Controls.Add(this.tbBackupPath);
            this.pnlDirectoryData.Controls.Add(this.tbImportPath);
            this.pnlDirectoryData.Controls.Add(this.tbExportPath);
            this.pnlDirectoryData.Controls.Add(this.LblBackupPath);
            this.pnlDirectoryData.Controls.Add(this.lblImportPath);
            this.pnlDirectoryData.Controls.Add(this.LblExportPath);
            this.pnlDirectoryData.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlDirectoryData.Location = new System.Drawing.Point(0, 162);
            this.pnlDirectoryData.Name = "pnlDirectoryData";
            this.pnlDirectoryData.Size = new System.Drawing.Size(904, 120);
            this.pnlDirectoryData.TabIndex = 30;
            // 
            // BtnOpenBackupPath
            // 
            this.BtnOpenBackupPath.Location = new System.Drawing.Point(349, 72);
            this.BtnOpenBackupPath.Name = "BtnOpenBackupPath";
            this.BtnOpenBackupPath.Size = new System.Drawing.Size(49, 23);
            this.BtnOpenBackupPath.TabIndex = 34;
            this.BtnOpenBackupPath.Text = "Öffnen";
            this.BtnOpenBackupPath.UseVisualStyleBackColor = true;
            this.BtnOpenBackupPath.Click += new System.EventHandler(this.BtnOpenBackupPath_Click);
            // 
            // BtnOpenExportPath
            // 
            this.BtnOpenExportPath.Location = new System.Drawing.Point(349, 42);
            this.BtnOpenExportPath.Name = "BtnOpenExportPath";
            this.BtnOpenExportPath.Size = new System.Drawing.Size(49, 23);
            this.BtnOpenExportPath.TabIndex = 33;
            this.BtnOpenExportPath.Text = "Öffnen";
            this.BtnOpenExportPath.UseVisualStyleBackColor = true;
            this.BtnOpenExportPath.Click += new System.EventHandler(this.BtnOpenExportPath_Click);
            // 
            // BtnOpenImportPath
            // 
            this.BtnOpenImportPath.Location = new System.Drawing.Point(349, 8);
            this.BtnOpenImportPath.Name = "BtnOpenImportPath";
            this.BtnOpenImportPath.Size = new System.Drawing.Size(49, 23);
            this.BtnOpenImportPath.TabIndex = 32;
            this.BtnOpenImportPath.Text = "Öffnen";
            this.BtnOpenImportPath.UseVisualStyleBackColor = true;
            this.BtnOpenImportPath.Click += new System.EventHandler(this.BtnOpenImportPath_Click);
            // 
            // tbBackupPath
            // 
            this.tbBackupPath.Location = new System.Drawing.Point(84, 72);
            this.tbBackupPath.Name = "tbBackupPath";
            this.tbBackupPath.Size = new System.Drawing.Size(257, 20);
            this.tbBackupPath.TabIndex = 25;
            this.tbBackupPath.TextChanged += new System.EventHandler(this.TxbBackupPath_TextChanged);
            // 
            // tbImportPath
            // 
            this.tbImportPath.Location = new System.Drawing.Point(84, 12);
            this.tbImportPath.Name = "tbImportPath";
            this.tbImportPath.Size = new System.Drawing.Size(257, 20);
            this.tbImportPath.TabIndex = 23;
            this.tbImportPath.TextChanged += new System.EventHandler(this.TxbImportPath_TextChanged);
            // 
            // tbExportPath
            // 
            this.tbExportPath.Location = new System.Drawing.Point(84, 42);
            this.tbExportPath.Name = "tbExportPath";
            this.tbExportPath.Size = new System.Drawing.Size(257, 20);
            this.tbExportPath.TabIndex = 24;
            this.tbExportPath.TextChanged += new System.EventHandler(this.TxbExportPath_TextChanged);
            // 
            // LblBackupPath
            // 
            this.LblBackupPath.AutoSize = true;
            this.LblBackupPath.Location = new System.Drawing.Point(12, 75);
            this.LblBackupPath.Name = "LblBackupPath";
            this.LblBackupPath.Size = new System.Drawing.Size(65, 13);
            this.LblBackupPath.TabIndex = 28;
            this.LblBackupPath.Text = "Backuppfad";
            // 
            // lblImportPath
            // 
            this.lblImportPath.AutoSize = true;
            this.lblImportPath.Location = new System.Drawing.Point(12, 15);
            this.lblImportPath.Name = "lblImportPath";
            this.lblImportPath.Size = new System.Drawing.Size(57, 13);
            this.lblImportPath.TabIndex = 26;
            this.lblImportPath.Text = "Importpfad";
            // 
            // LblExportPath
            // 
            this.LblExportPath.AutoSize = true;
            this.LblExportPath.Location = new System.Drawing.Point(12, 45);
            this.LblExportPath.Margin = new System.Windows.Forms.Padding(0);
            this.LblExportPath.Name = "LblExportPath";
            this.LblExportPath.Size = new System.Drawing.Size(58, 13);
            this.LblExportPath.TabIndex = 27;
            this.LblExportPath.Text = "Exportpfad";
            // 
            // pnlEditBarcodes
            // 
            this.pnlEditBarcodes.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlEditBarcodes.Controls.Add(this.lblBarcodes);
            this.pnlEditBarcodes.Controls.Add(this.btnEditBarcodes);
            this.pnlEditBarcodes.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEditBarcodes.Location = new System.Drawing.Point(0, 282);
            this.pnlEditBarcodes.Name = "pnlEditBarcodes";
            this.pnlEditBarcodes.Size = new System.Drawing.Size(904, 24);
            this.pnlEditBarcodes.TabIndex = 30;
            // 
            // lblBarcodes
            // 
            this.lblBarcodes.AutoSize = true;
            this.lblBarcodes.Location = new System.Drawing.Point(6, 6);
            this.lblBarcodes.Name = "lblBarcodes";
            this.lblBarcodes.Size = new System.Drawing.Size(55, 13);
            this.lblBarcodes.TabIndex = 1;
            this.lblBarcodes.Text = "Barcodes:";
            // 
            // pnlBarcodeData
            // 
            this.pnlBarcodeData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlBarcodeData.Controls.Add(this.LblInfoForSplitsheetMethodActiveText);
            this.pnlBarcodeData.Controls.Add(this.gpAdditional);
            this.pnlBarcodeData.Controls.Add(this.gpBarcodetypes);
            this.pnlBarcodeData.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlBarcodeData.Location = new System.Drawing.Point(0, 306);
            this.pnlBarcodeData.Name = "pnlBarcodeData";
            this.pnlBarcodeData.Size = new System.Drawing.Size(904, 243);
            this.pnlBarcodeData.TabIndex = 31;
            // 
            // LblInfoForSplitsheetMethodActiveText
            // 
            this.LblInfoForSplitsheetMethodActiveText.AutoSize = true;
            this.LblInfoForSplitsheetMethodActiveText.Location = new System.Drawing.Point(414, 197);
            this.LblInfoForSplitsheetMethodActiveText.Name = "LblInfoForSplitsheetMethodActiveText";
            this.LblInfoForSplitsheetMethodActiveText.Size = new System.Drawing.Size(549, 13);
            this.LblInfoForSplitsheetMethodActiveText.TabIndex = 46;
            this.LblInfoForSplitsheetMethodActiveText.Text = "Hinweis: Wenn die Seitentrennung über Trennblattbarcode aktiviert ist, sind keine Barcodeeinstellungen notwendig";
            this.LblInfoForSplitsheetMethodActiveText.Visible = false;
            // 
            // gpAdditional
            // 
            this.gpAdditional.Controls.Add(this.tbConfigByDocumentText);
            this.gpAdditional.Controls.Add(this.btnSelectBarcodeFromDocument);
            this.gpAdditional.Location = new System.Drawing.Point(564, 6);
            this.gpAdditional.Name = "gpAdditional";
            this.gpAdditional.Size = new System.Drawing.Size(296, 130);
            this.gpAdditional.TabIndex = 45;
            this.gpAdditional.TabStop = false;
            this.gpAdditional.Text = "Barcodes aus Dokument lesen";
            // 
            // tbConfigByDocumentText
            // 
            this.tbConfigByDocumentText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbConfigByDocumentText.Location = new System.Drawing.Point(6, 22);
            this.tbConfigByDocumentText.Multiline = true;
            this.tbConfigByDocumentText.Name = "tbConfigByDocumentText";
            this.tbConfigByDocumentText.ReadOnly = true;
            this.tbConfigByDocumentText.Size = new System.Drawing.Size(284, 60);
            this.tbConfigByDocumentText.TabIndex = 42;
            this.tbConfigByDocumentText.Text = "...Beschreibung...";
            // 
            // btnSelectBarcodeFromDocument
            // 
            this.btnSelectBarcodeFromDocument.Location = new System.Drawing.Point(6, 88);
            this.btnSelectBarcodeFromDocument.Name = "btnSelectBarcodeFromDocument";
            this.btnSelectBarcodeFromDocument.Size = new System.Drawing.Size(96, 23);
            this.btnSelectBarcodeFromDocument.TabIndex = 39;
            this.btnSelectBarcodeFromDocument.Text = "Datei öffnen";
            this.btnSelectBarcodeFromDocument.UseVisualStyleBackColor = true;
            this.btnSelectBarcodeFromDocument.Click += new System.EventHandler(this.btnSelectBarcodeFromDocument_Click);
            // 
            // gpBarcodetypes
            // 
            this.gpBarcodetypes.Controls.Add(this.DgvBarcodeTypeList);
            this.gpBarcodetypes.Controls.Add(this.btnTestBarcode);
            this.gpBarcodetypes.Controls.Add(this.tbRegEx);
            this.gpBarcodetypes.Controls.Add(this.label6);
            this.gpBarcodetypes.Controls.Add(this.LblDemoBarcode);
            this.gpBarcodetypes.Controls.Add(this.LblRegularExpression);
            this.gpBarcodetypes.Controls.Add(this.lblSelectedBarcodeType);
            this.gpBarcodetypes.Controls.Add(this.tbDemoBarcode);
            this.gpBarcodetypes.Controls.Add(this.label1);
            this.gpBarcodetypes.Controls.Add(this.LblBarcodeName);
            this.gpBarcodetypes.Controls.Add(this.tbBarcodeMinLength);
            this.gpBarcodetypes.Controls.Add(this.tbBarcodeMaxLength);
            this.gpBarcodetypes.Controls.Add(this.label2);
            this.gpBarcodetypes.Controls.Add(this.label5);
            this.gpBarcodetypes.Location = new System.Drawing.Point(6, 6);
            this.gpBarcodetypes.Name = "gpBarcodetypes";
            this.gpBarcodetypes.Size = new System.Drawing.Size(534, 221);
            this.gpBarcodetypes.TabIndex = 44;
            this.gpBarcodetypes.TabStop = false;
            this.gpBarcodetypes.Text = "Barcodetypen";
            // 
            // DgvBarcodeTypeList
            // 
            this.DgvBarcodeTypeList.AllowUserToAddRows = false;
            this.DgvBarcodeTypeList.AllowUserToDeleteRows = false;
            this.DgvBarcodeTypeList.AllowUserToResizeColumns = false;
            this.DgvBarcodeTypeList.AutoGenerateColumns = false;
            this.DgvBarcodeTypeList.BackgroundColor = System.Drawing.SystemColors.Control;
            this.DgvBarcodeTypeList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DgvBarcodeTypeList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn8,
            this.dataGridViewTextBoxColumn9,
            this.dataGridViewTextBoxColumn10,
            this.dataGridViewCheckBoxColumn5,
            this.dataGridViewTextBoxColumn11,
            this.dataGridViewTextBoxColumn12,
            this.dataGridViewCheckBoxColumn6});
            this.DgvBarcodeTypeList.Cursor = System.Windows.Forms.Cursors.Default;
            this.DgvBarcodeTypeList.DataSource = this.profileBarcodeSingleBindingSource;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.Green;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.DgvBarcodeTypeList.DefaultCellStyle = dataGridViewCellStyle1;
            this.DgvBarcodeTypeList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.DgvBarcodeTypeList.GridColor = System.Drawing.SystemColors.Control;
            this.DgvBarcodeTypeList.Location = new System.Drawing.Point(12, 24);
            this.DgvBarcodeTypeList.Name = "DgvBarcodeTypeList";
            this.DgvBarcodeTypeList.RowHeadersVisible = false;
            this.DgvBarcodeTypeList.RowTemplate.Height = 30;
            this.DgvBarcodeTypeList.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.DgvBarcodeTypeList.ShowEditingIcon = false;
            this.DgvBarcodeTypeList.Size = new System.Drawing.Size(160, 180);
            this.DgvBarcodeTypeList.TabIndex = 20;
            this.DgvBarcodeTypeList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DgvBarcodeTypeList_CellClick);
            // 
            // btnTestBarcode
            // 
            this.btnTestBarcode.Location = new System.Drawing.Point(306, 136);
            this.btnTestBarcode.Name = "btnTestBarcode";
            this.btnTestBarcode.Size = new System.Drawing.Size(88, 23);
            this.btnTestBarcode.TabIndex = 43;
            this.btnTestBarcode.Text = "Testen";
            this.btnTestBarcode.UseVisualStyleBackColor = true;
            this.btnTestBarcode.Click += new System.EventHandler(this.btnTestBarcode_Click);
            // 
            // tbRegEx
            // 
            this.tbRegEx.Location = new System.Drawing.Point(306, 49);
            this.tbRegEx.Name = "tbRegEx";
            this.tbRegEx.Size = new System.Drawing.Size(216, 20);
            this.tbRegEx.TabIndex = 29;
            this.tbRegEx.TextChanged += new System.EventHandler(this.TxbRegularExpression_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(459, 79);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(46, 13);
            this.label6.TabIndex = 42;
            this.label6.Text = "Zeichen";
            // 
            // LblDemoBarcode
            // 
            this.LblDemoBarcode.AutoSize = true;
            this.LblDemoBarcode.Location = new System.Drawing.Point(200, 113);
            this.LblDemoBarcode.Name = "LblDemoBarcode";
            this.LblDemoBarcode.Size = new System.Drawing.Size(67, 13);
            this.LblDemoBarcode.TabIndex = 32;
            this.LblDemoBarcode.Text = "Testbarcode";
            // 
            // LblRegularExpression
            // 
            this.LblRegularExpression.AutoSize = true;
            this.LblRegularExpression.Location = new System.Drawing.Point(198, 52);
            this.LblRegularExpression.Name = "LblRegularExpression";
            this.LblRegularExpression.Size = new System.Drawing.Size(101, 13);
            this.LblRegularExpression.TabIndex = 30;
            this.LblRegularExpression.Text = "Regulärer Ausdruck";
            // 
            // lblSelectedBarcodeType
            // 
            this.lblSelectedBarcodeType.AutoSize = true;
            this.lblSelectedBarcodeType.Location = new System.Drawing.Point(198, 24);
            this.lblSelectedBarcodeType.Name = "lblSelectedBarcodeType";
            this.lblSelectedBarcodeType.Size = new System.Drawing.Size(61, 13);
            this.lblSelectedBarcodeType.TabIndex = 40;
            this.lblSelectedBarcodeType.Text = "Barcodetyp";
            // 
            // tbDemoBarcode
            // 
            this.tbDemoBarcode.Location = new System.Drawing.Point(306, 110);
            this.tbDemoBarcode.Name = "tbDemoBarcode";
            this.tbDemoBarcode.Size = new System.Drawing.Size(216, 20);
            this.tbDemoBarcode.TabIndex = 31;
            this.tbDemoBarcode.TextChanged += new System.EventHandler(this.TxbDemoBarcode_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(200, 79);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(73, 13);
            this.label1.TabIndex = 34;
            this.label1.Text = "Barcodelänge";
            // 
            // LblBarcodeName
            // 
            this.LblBarcodeName.AutoSize = true;
            this.LblBarcodeName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblBarcodeName.Location = new System.Drawing.Point(307, 24);
            this.LblBarcodeName.Name = "LblBarcodeName";
            this.LblBarcodeName.Size = new System.Drawing.Size(150, 13);
            this.LblBarcodeName.TabIndex = 38;
            this.LblBarcodeName.Text = "kein Barcode ausgewählt";
            // 
            // tbBarcodeMinLength
            // 
            this.tbBarcodeMinLength.Location = new System.Drawing.Point(337, 76);
            this.tbBarcodeMinLength.Name = "tbBarcodeMinLength";
            this.tbBarcodeMinLength.Size = new System.Drawing.Size(36, 20);
            this.tbBarcodeMinLength.TabIndex = 35;
            this.tbBarcodeMinLength.TextChanged += new System.EventHandler(this.TxBBarcodeMinLength_TextChanged);
            // 
            // tbBarcodeMaxLength
            // 
            this.tbBarcodeMaxLength.Location = new System.Drawing.Point(411, 76);
            this.tbBarcodeMaxLength.Name = "tbBarcodeMaxLength";
            this.tbBarcodeMaxLength.Size = new System.Drawing.Size(36, 20);
            this.tbBarcodeMaxLength.TabIndex = 37;
            this.tbBarcodeMaxLength.TextChanged += new System.EventHandler(this.TxBBarcodeMaxLength_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(383, 79);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 13);
            this.label2.TabIndex = 36;
            this.label2.Text = "bis";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(305, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(26, 13);
            this.label5.TabIndex = 41;
            this.label5.Text = "Von";
            // 
            // cmControl
            // 
            this.cmControl.CancelEnabled = true;
            this.cmControl.CopyEnabled = true;
            this.cmControl.DeleteEnabled = true;
            this.cmControl.Location = new System.Drawing.Point(3, 3);
            this.cmControl.MinimumSize = new System.Drawing.Size(150, 30);
            this.cmControl.Name = "cmControl";
            this.cmControl.NewEnabled = true;
            this.cmControl.ObjectName = "";
            this.cmControl.SaveEnabled = true;
            this.cmControl.Size = new System.Drawing.Size(150, 31);
            this.cmControl.TabIndex = 41;
            this.cmControl.MenuButtonClicked += new valreza.AF.Presentation.ContentManagementControl.MenuButtonClickedEventHandler(this.cmControl_Click);
            // 
            // pnlEditFiles
            // 
            this.pnlEditFiles.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlEditFiles.Controls.Add(this.lblFiles);
            this.pnlEditFiles.Controls.Add(this.btnEditFiles);
            this.pnlEditFiles.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEditFiles.Location = new System.Drawing.Point(0, 549);
            this.pnlEditFiles.Name = "pnlEditFiles";
            this.pnlEditFiles.Size = new System.Drawing.Size(904, 24);
            this.pnlEditFiles.TabIndex = 31;
            // 
            // lblFiles
            // 
            this.lblFiles.AutoSize = true;
            this.lblFiles.Location = new System.Drawing.Point(6, 6);
            this.lblFiles.Name = "lblFiles";
            this.lblFiles.Size = new System.Drawing.Size(47, 13);
            this.lblFiles.TabIndex = 1;
            this.lblFiles.Text = "Dateien:";
            // 
            // pnlEditPageSplitting
            // 
            this.pnlEditPageSplitting.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlEditPageSplitting.Controls.Add(this.lblPageSplitting);
            this.pnlEditPageSplitting.Controls.Add(this.btnEditPagesplitting);
            this.pnlEditPageSplitting.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEditPageSplitting.Location = new System.Drawing.Point(0, 849);
            this.pnlEditPageSplitting.Name = "pnlEditPageSplitting";
            this.pnlEditPageSplitting.Size = new System.Drawing.Size(904, 24);
            this.pnlEditPageSplitting.TabIndex = 32;
            // 
            // lblPageSplitting
            // 
            this.lblPageSplitting.AutoSize = true;
            this.lblPageSplitting.Location = new System.Drawing.Point(6, 6);
            this.lblPageSplitting.Name = "lblPageSplitting";
            this.lblPageSplitting.Size = new System.Drawing.Size(82, 13);
            this.lblPageSplitting.TabIndex = 1;
            this.lblPageSplitting.Text = "Seitentrennung:";
            // 
            // pnlEditEmptyPages
            // 
            this.pnlEditEmptyPages.BackColor = System.Drawing.SystemColors.ControlDark;
            this.pnlEditEmptyPages.Controls.Add(this.lblEditEmptyPages);
            this.pnlEditEmptyPages.Controls.Add(this.btnEditEmptyPages);
            this.pnlEditEmptyPages.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEditEmptyPages.Location = new System.Drawing.Point(0, 1010);
            this.pnlEditEmptyPages.Name = "pnlEditEmptyPages";
            this.pnlEditEmptyPages.Size = new System.Drawing.Size(904, 24);
            this.pnlEditEmptyPages.TabIndex = 33;
            // 
            // lblEditEmptyPages
            // 
            this.lblEditEmptyPages.AutoSize = true;
            this.lblEditEmptyPages.Location = new System.Drawing.Point(6, 6);
            this.lblEditEmptyPages.Name = "lblEditEmptyPages";
            this.lblEditEmptyPages.Size = new System.Drawing.Size(59, 13);
            this.lblEditEmptyPages.TabIndex = 1;
            this.lblEditEmptyPages.Text = "Leerseiten:";
            // 
            // pnlFileData
            // 
            this.pnlFileData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlFileData.Controls.Add(this.gbExportData);
            this.pnlFileData.Controls.Add(this.gbFilenameLayout);
            this.pnlFileData.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFileData.Location = new System.Drawing.Point(0, 573);
            this.pnlFileData.Name = "pnlFileData";
            this.pnlFileData.Size = new System.Drawing.Size(904, 276);
            this.pnlFileData.TabIndex = 34;
            // 
            // gbExportData
            // 
            this.gbExportData.Controls.Add(this.btnDeleteDocumentCounter);
            this.gbExportData.Controls.Add(this.CbxXmlExport);
            this.gbExportData.Controls.Add(this.btnDeleteBarcodeCounter);
            this.gbExportData.Location = new System.Drawing.Point(324, 12);
            this.gbExportData.Name = "gbExportData";
            this.gbExportData.Size = new System.Drawing.Size(200, 122);
            this.gbExportData.TabIndex = 31;
            this.gbExportData.TabStop = false;
            this.gbExportData.Text = "Weiteres";
            // 
            // btnDeleteDocumentCounter
            // 
            this.btnDeleteDocumentCounter.Location = new System.Drawing.Point(12, 83);
            this.btnDeleteDocumentCounter.Name = "btnDeleteDocumentCounter";
            this.btnDeleteDocumentCounter.Size = new System.Drawing.Size(133, 23);
            this.btnDeleteDocumentCounter.TabIndex = 32;
            this.btnDeleteDocumentCounter.Text = "Dokumentzähler löschen";
            this.btnDeleteDocumentCounter.UseVisualStyleBackColor = true;
            this.btnDeleteDocumentCounter.Click += new System.EventHandler(this.btnDeleteDocumentCounter_Click);
            // 
            // CbxXmlExport
            // 
            this.CbxXmlExport.AutoSize = true;
            this.CbxXmlExport.Enabled = false;
            this.CbxXmlExport.Location = new System.Drawing.Point(12, 18);
            this.CbxXmlExport.Name = "CbxXmlExport";
            this.CbxXmlExport.Size = new System.Drawing.Size(168, 17);
            this.CbxXmlExport.TabIndex = 30;
            this.CbxXmlExport.Text = "Metadaten als Xml exportieren";
            this.CbxXmlExport.UseVisualStyleBackColor = true;
            this.CbxXmlExport.CheckedChanged += new System.EventHandler(this.CbxXmlExport_CheckedChanged);
            // 
            // btnDeleteBarcodeCounter
            // 
            this.btnDeleteBarcodeCounter.Location = new System.Drawing.Point(12, 52);
            this.btnDeleteBarcodeCounter.Name = "btnDeleteBarcodeCounter";
            this.btnDeleteBarcodeCounter.Size = new System.Drawing.Size(133, 23);
            this.btnDeleteBarcodeCounter.TabIndex = 29;
            this.btnDeleteBarcodeCounter.Text = "Barcodezähler löschen";
            this.btnDeleteBarcodeCounter.UseVisualStyleBackColor = true;
            this.btnDeleteBarcodeCounter.Click += new System.EventHandler(this.btnDeleteBarcodeCounter_Click);
            // 
            // gbFilenameLayout
            // 
            this.gbFilenameLayout.Controls.Add(this.tbFilenamePreview);
            this.gbFilenameLayout.Controls.Add(this.label3);
            this.gbFilenameLayout.Controls.Add(this.tbFileNameSeperator);
            this.gbFilenameLayout.Controls.Add(this.LblSeperator);
            this.gbFilenameLayout.Controls.Add(this.txtPart6);
            this.gbFilenameLayout.Controls.Add(this.cbxPart6);
            this.gbFilenameLayout.Controls.Add(this.txtPart5);
            this.gbFilenameLayout.Controls.Add(this.cbxPart5);
            this.gbFilenameLayout.Controls.Add(this.txtPart4);
            this.gbFilenameLayout.Controls.Add(this.cbxPart4);
            this.gbFilenameLayout.Controls.Add(this.txtPart3);
            this.gbFilenameLayout.Controls.Add(this.cbxPart3);
            this.gbFilenameLayout.Controls.Add(this.txtPart2);
            this.gbFilenameLayout.Controls.Add(this.cbxPart2);
            this.gbFilenameLayout.Controls.Add(this.txtPart1);
            this.gbFilenameLayout.Controls.Add(this.cbxPart1);
            this.gbFilenameLayout.Location = new System.Drawing.Point(12, 12);
            this.gbFilenameLayout.Name = "gbFilenameLayout";
            this.gbFilenameLayout.Size = new System.Drawing.Size(288, 249);
            this.gbFilenameLayout.TabIndex = 29;
            this.gbFilenameLayout.TabStop = false;
            this.gbFilenameLayout.Text = "Aufbau des Dateinamens";
            // 
            // tbFilenamePreview
            // 
            this.tbFilenamePreview.Location = new System.Drawing.Point(87, 223);
            this.tbFilenamePreview.Name = "tbFilenamePreview";
            this.tbFilenamePreview.ReadOnly = true;
            this.tbFilenamePreview.Size = new System.Drawing.Size(188, 20);
            this.tbFilenamePreview.TabIndex = 32;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 226);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 13);
            this.label3.TabIndex = 33;
            this.label3.Text = "Vorschau";
            // 
            // tbFileNameSeperator
            // 
            this.tbFileNameSeperator.Location = new System.Drawing.Point(191, 183);
            this.tbFileNameSeperator.Name = "tbFileNameSeperator";
            this.tbFileNameSeperator.Size = new System.Drawing.Size(84, 20);
            this.tbFileNameSeperator.TabIndex = 30;
            this.tbFileNameSeperator.TextChanged += new System.EventHandler(this.TxbSeperator_TextChanged);
            // 
            // LblSeperator
            // 
            this.LblSeperator.AutoSize = true;
            this.LblSeperator.Location = new System.Drawing.Point(12, 189);
            this.LblSeperator.Name = "LblSeperator";
            this.LblSeperator.Size = new System.Drawing.Size(72, 13);
            this.LblSeperator.TabIndex = 31;
            this.LblSeperator.Text = "Trennzeichen";
            // 
            // txtPart6
            // 
            this.txtPart6.Enabled = false;
            this.txtPart6.Location = new System.Drawing.Point(191, 156);
            this.txtPart6.Name = "txtPart6";
            this.txtPart6.Size = new System.Drawing.Size(84, 20);
            this.txtPart6.TabIndex = 27;
            this.txtPart6.TextChanged += new System.EventHandler(this.TxtPart_TextChanged);
            // 
            // cbxPart6
            // 
            this.cbxPart6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart6.Enabled = false;
            this.cbxPart6.FormattingEnabled = true;
            this.cbxPart6.Location = new System.Drawing.Point(12, 155);
            this.cbxPart6.Name = "cbxPart6";
            this.cbxPart6.Size = new System.Drawing.Size(168, 21);
            this.cbxPart6.TabIndex = 26;
            this.cbxPart6.SelectedIndexChanged += new System.EventHandler(this.CbxPart_SelectedIndexChanged);
            // 
            // txtPart5
            // 
            this.txtPart5.Enabled = false;
            this.txtPart5.Location = new System.Drawing.Point(191, 129);
            this.txtPart5.Name = "txtPart5";
            this.txtPart5.Size = new System.Drawing.Size(84, 20);
            this.txtPart5.TabIndex = 25;
            this.txtPart5.TextChanged += new System.EventHandler(this.TxtPart_TextChanged);
            // 
            // cbxPart5
            // 
            this.cbxPart5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart5.Enabled = false;
            this.cbxPart5.FormattingEnabled = true;
            this.cbxPart5.Location = new System.Drawing.Point(12, 128);
            this.cbxPart5.Name = "cbxPart5";
            this.cbxPart5.Size = new System.Drawing.Size(168, 21);
            this.cbxPart5.TabIndex = 24;
            this.cbxPart5.SelectedIndexChanged += new System.EventHandler(this.CbxPart_SelectedIndexChanged);
            // 
            // txtPart4
            // 
            this.txtPart4.Enabled = false;
            this.txtPart4.Location = new System.Drawing.Point(191, 102);
            this.txtPart4.Name = "txtPart4";
            this.txtPart4.Size = new System.Drawing.Size(84, 20);
            this.txtPart4.TabIndex = 23;
            this.txtPart4.TextChanged += new System.EventHandler(this.TxtPart_TextChanged);
            // 
            // cbxPart4
            // 
            this.cbxPart4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart4.Enabled = false;
            this.cbxPart4.FormattingEnabled = true;
            this.cbxPart4.Location = new System.Drawing.Point(12, 101);
            this.cbxPart4.Name = "cbxPart4";
            this.cbxPart4.Size = new System.Drawing.Size(168, 21);
            this.cbxPart4.TabIndex = 22;
            this.cbxPart4.SelectedIndexChanged += new System.EventHandler(this.CbxPart_SelectedIndexChanged);
            // 
            // txtPart3
            // 
            this.txtPart3.Enabled = false;
            this.txtPart3.Location = new System.Drawing.Point(191, 75);
            this.txtPart3.Name = "txtPart3";
            this.txtPart3.Size = new System.Drawing.Size(84, 20);
            this.txtPart3.TabIndex = 21;
            this.txtPart3.TextChanged += new System.EventHandler(this.TxtPart_TextChanged);
            // 
            // cbxPart3
            // 
            this.cbxPart3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart3.Enabled = false;
            this.cbxPart3.FormattingEnabled = true;
            this.cbxPart3.Location = new System.Drawing.Point(12, 74);
            this.cbxPart3.Name = "cbxPart3";
            this.cbxPart3.Size = new System.Drawing.Size(168, 21);
            this.cbxPart3.TabIndex = 20;
            this.cbxPart3.SelectedIndexChanged += new System.EventHandler(this.CbxPart_SelectedIndexChanged);
            // 
            // txtPart2
            // 
            this.txtPart2.Enabled = false;
            this.txtPart2.Location = new System.Drawing.Point(191, 48);
            this.txtPart2.Name = "txtPart2";
            this.txtPart2.Size = new System.Drawing.Size(84, 20);
            this.txtPart2.TabIndex = 19;
            this.txtPart2.TextChanged += new System.EventHandler(this.TxtPart_TextChanged);
            // 
            // cbxPart2
            // 
            this.cbxPart2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart2.Enabled = false;
            this.cbxPart2.FormattingEnabled = true;
            this.cbxPart2.Location = new System.Drawing.Point(12, 47);
            this.cbxPart2.Name = "cbxPart2";
            this.cbxPart2.Size = new System.Drawing.Size(168, 21);
            this.cbxPart2.TabIndex = 18;
            this.cbxPart2.SelectedIndexChanged += new System.EventHandler(this.CbxPart_SelectedIndexChanged);
            // 
            // txtPart1
            // 
            this.txtPart1.Enabled = false;
            this.txtPart1.Location = new System.Drawing.Point(191, 21);
            this.txtPart1.Name = "txtPart1";
            this.txtPart1.Size = new System.Drawing.Size(84, 20);
            this.txtPart1.TabIndex = 17;
            this.txtPart1.TextChanged += new System.EventHandler(this.TxtPart_TextChanged);
            // 
            // cbxPart1
            // 
            this.cbxPart1.BackColor = System.Drawing.SystemColors.Window;
            this.cbxPart1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart1.FormattingEnabled = true;
            this.cbxPart1.Location = new System.Drawing.Point(12, 20);
            this.cbxPart1.Name = "cbxPart1";
            this.cbxPart1.Size = new System.Drawing.Size(168, 21);
            this.cbxPart1.TabIndex = 16;
            this.cbxPart1.SelectedIndexChanged += new System.EventHandler(this.CbxPart_SelectedIndexChanged);
            // 
            // pnlSplitPageData
            // 
            this.pnlSplitPageData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSplitPageData.Controls.Add(this.groupBox3);
            this.pnlSplitPageData.Controls.Add(this.gbSplitMode);
            this.pnlSplitPageData.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSplitPageData.Location = new System.Drawing.Point(0, 873);
            this.pnlSplitPageData.Name = "pnlSplitPageData";
            this.pnlSplitPageData.Size = new System.Drawing.Size(904, 137);
            this.pnlSplitPageData.TabIndex = 35;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnPrintSeparatorSheet);
            this.groupBox3.Controls.Add(this.CbxAppend);
            this.groupBox3.Location = new System.Drawing.Point(456, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(216, 71);
            this.groupBox3.TabIndex = 47;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Weiteres";
            // 
            // btnPrintSeparatorSheet
            // 
            this.btnPrintSeparatorSheet.Location = new System.Drawing.Point(6, 41);
            this.btnPrintSeparatorSheet.Name = "btnPrintSeparatorSheet";
            this.btnPrintSeparatorSheet.Size = new System.Drawing.Size(131, 23);
            this.btnPrintSeparatorSheet.TabIndex = 48;
            this.btnPrintSeparatorSheet.Text = "Trennblatt drucken";
            this.btnPrintSeparatorSheet.UseVisualStyleBackColor = true;
            this.btnPrintSeparatorSheet.Click += new System.EventHandler(this.btnPrintSeparatorSheet_Click);
            // 
            // CbxAppend
            // 
            this.CbxAppend.AutoSize = true;
            this.CbxAppend.Location = new System.Drawing.Point(12, 18);
            this.CbxAppend.Name = "CbxAppend";
            this.CbxAppend.Size = new System.Drawing.Size(201, 17);
            this.CbxAppend.TabIndex = 37;
            this.CbxAppend.Text = "Seiten an vorhandene Datei anfügen";
            this.CbxAppend.UseVisualStyleBackColor = true;
            this.CbxAppend.CheckedChanged += new System.EventHandler(this.CbxAppend_CheckedChanged);
            // 
            // gbSplitMode
            // 
            this.gbSplitMode.Controls.Add(this.cbDiscardBarcodePage);
            this.gbSplitMode.Controls.Add(this.lblBarcodePlacement);
            this.gbSplitMode.Controls.Add(this.pnlBarcodePlacement);
            this.gbSplitMode.Controls.Add(this.pnlSetSplitType);
            this.gbSplitMode.Location = new System.Drawing.Point(12, 12);
            this.gbSplitMode.Name = "gbSplitMode";
            this.gbSplitMode.Size = new System.Drawing.Size(420, 111);
            this.gbSplitMode.TabIndex = 46;
            this.gbSplitMode.TabStop = false;
            this.gbSplitMode.Text = "Trennungsart";
            // 
            // cbDiscardBarcodePage
            // 
            this.cbDiscardBarcodePage.AutoSize = true;
            this.cbDiscardBarcodePage.Location = new System.Drawing.Point(123, 80);
            this.cbDiscardBarcodePage.Name = "cbDiscardBarcodePage";
            this.cbDiscardBarcodePage.Size = new System.Drawing.Size(144, 17);
            this.cbDiscardBarcodePage.TabIndex = 46;
            this.cbDiscardBarcodePage.Text = "Barcodeseiten verwerfen";
            this.cbDiscardBarcodePage.UseVisualStyleBackColor = true;
            this.cbDiscardBarcodePage.CheckedChanged += new System.EventHandler(this.cbDiscardBarcodePage_CheckedChanged);
            // 
            // lblBarcodePlacement
            // 
            this.lblBarcodePlacement.AutoSize = true;
            this.lblBarcodePlacement.Location = new System.Drawing.Point(12, 53);
            this.lblBarcodePlacement.Name = "lblBarcodePlacement";
            this.lblBarcodePlacement.Size = new System.Drawing.Size(98, 13);
            this.lblBarcodePlacement.TabIndex = 47;
            this.lblBarcodePlacement.Text = "Barcodeplatzierung";
            // 
            // pnlBarcodePlacement
            // 
            this.pnlBarcodePlacement.Controls.Add(this.rbBarcodeOnLastPage);
            this.pnlBarcodePlacement.Controls.Add(this.rbBarcodeOnFirstPage);
            this.pnlBarcodePlacement.Location = new System.Drawing.Point(115, 46);
            this.pnlBarcodePlacement.Name = "pnlBarcodePlacement";
            this.pnlBarcodePlacement.Size = new System.Drawing.Size(196, 29);
            this.pnlBarcodePlacement.TabIndex = 49;
            // 
            // rbBarcodeOnLastPage
            // 
            this.rbBarcodeOnLastPage.AutoSize = true;
            this.rbBarcodeOnLastPage.Location = new System.Drawing.Point(104, 6);
            this.rbBarcodeOnLastPage.Name = "rbBarcodeOnLastPage";
            this.rbBarcodeOnLastPage.Size = new System.Drawing.Size(77, 17);
            this.rbBarcodeOnLastPage.TabIndex = 39;
            this.rbBarcodeOnLastPage.TabStop = true;
            this.rbBarcodeOnLastPage.Text = "letzte Seite";
            this.rbBarcodeOnLastPage.UseVisualStyleBackColor = true;
            this.rbBarcodeOnLastPage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rbBarcodeOnLastPage_MouseUp);
            // 
            // rbBarcodeOnFirstPage
            // 
            this.rbBarcodeOnFirstPage.AutoSize = true;
            this.rbBarcodeOnFirstPage.Location = new System.Drawing.Point(8, 6);
            this.rbBarcodeOnFirstPage.Name = "rbBarcodeOnFirstPage";
            this.rbBarcodeOnFirstPage.Size = new System.Drawing.Size(75, 17);
            this.rbBarcodeOnFirstPage.TabIndex = 38;
            this.rbBarcodeOnFirstPage.TabStop = true;
            this.rbBarcodeOnFirstPage.Text = "erste Seite";
            this.rbBarcodeOnFirstPage.UseVisualStyleBackColor = true;
            this.rbBarcodeOnFirstPage.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rbBarcodeOnFirstPage_MouseUp);
            // 
            // pnlSetSplitType
            // 
            this.pnlSetSplitType.Controls.Add(this.rbSplitTypeSeperatorSheet);
            this.pnlSetSplitType.Controls.Add(this.rbSplitTypeBarcode);
            this.pnlSetSplitType.Location = new System.Drawing.Point(12, 18);
            this.pnlSetSplitType.Name = "pnlSetSplitType";
            this.pnlSetSplitType.Size = new System.Drawing.Size(264, 24);
            this.pnlSetSplitType.TabIndex = 48;
            // 
            // rbSplitTypeSeperatorSheet
            // 
            this.rbSplitTypeSeperatorSheet.AutoSize = true;
            this.rbSplitTypeSeperatorSheet.Location = new System.Drawing.Point(132, 0);
            this.rbSplitTypeSeperatorSheet.Name = "rbSplitTypeSeperatorSheet";
            this.rbSplitTypeSeperatorSheet.Size = new System.Drawing.Size(112, 17);
            this.rbSplitTypeSeperatorSheet.TabIndex = 43;
            this.rbSplitTypeSeperatorSheet.TabStop = true;
            this.rbSplitTypeSeperatorSheet.Text = "Trennblattbarcode";
            this.rbSplitTypeSeperatorSheet.UseVisualStyleBackColor = true;
            this.rbSplitTypeSeperatorSheet.CheckedChanged += new System.EventHandler(this.rbSplitTypeSeperatorSheet_CheckedChanged);
            this.rbSplitTypeSeperatorSheet.Click += new System.EventHandler(this.rbSplitTypeSeperatorSheet_Click);
            // 
            // rbSplitTypeBarcode
            // 
            this.rbSplitTypeBarcode.AutoSize = true;
            this.rbSplitTypeBarcode.Location = new System.Drawing.Point(0, 0);
            this.rbSplitTypeBarcode.Name = "rbSplitTypeBarcode";
            this.rbSplitTypeBarcode.Size = new System.Drawing.Size(113, 17);
            this.rbSplitTypeBarcode.TabIndex = 42;
            this.rbSplitTypeBarcode.TabStop = true;
            this.rbSplitTypeBarcode.Text = "Dokumentbarcode";
            this.rbSplitTypeBarcode.UseVisualStyleBackColor = true;
            this.rbSplitTypeBarcode.CheckedChanged += new System.EventHandler(this.rbSplitTypeBarcode_CheckedChanged);
            this.rbSplitTypeBarcode.Click += new System.EventHandler(this.rbSplitTypeBarcode_Click);
            // 
            // pnlEmptyPagesData
            // 
            this.pnlEmptyPagesData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlEmptyPagesData.Controls.Add(this.lblSplitHint);
            this.pnlEmptyPagesData.Controls.Add(this.LblToleranceDescription);
            this.pnlEmptyPagesData.Controls.Add(this.LblTolerance);
            this.pnlEmptyPagesData.Controls.Add(this.CbxDeleteEmptyPages);
            this.pnlEmptyPagesData.Controls.Add(this.TbTolerance);
            this.pnlEmptyPagesData.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlEmptyPagesData.Location = new System.Drawing.Point(0, 1034);
            this.pnlEmptyPagesData.Name = "pnlEmptyPagesData";
            this.pnlEmptyPagesData.Size = new System.Drawing.Size(904, 148);
            this.pnlEmptyPagesData.TabIndex = 36;
            // 
            // lblSplitHint
            // 
            this.lblSplitHint.AutoSize = true;
            this.lblSplitHint.Location = new System.Drawing.Point(18, 36);
            this.lblSplitHint.Name = "lblSplitHint";
            this.lblSplitHint.Size = new System.Drawing.Size(347, 13);
            this.lblSplitHint.TabIndex = 29;
            this.lblSplitHint.Text = "Hinweis: Seiten auf denen Text erkannt wurde, werden niemals entfernt.";
            // 
            // LblToleranceDescription
            // 
            this.LblToleranceDescription.AutoSize = true;
            this.LblToleranceDescription.Location = new System.Drawing.Point(148, 96);
            this.LblToleranceDescription.Name = "LblToleranceDescription";
            this.LblToleranceDescription.Size = new System.Drawing.Size(116, 13);
            this.LblToleranceDescription.TabIndex = 28;
            this.LblToleranceDescription.Text = "Toleranz Beschreibung";
            // 
            // LblTolerance
            // 
            this.LblTolerance.AutoSize = true;
            this.LblTolerance.Location = new System.Drawing.Point(18, 60);
            this.LblTolerance.Name = "LblTolerance";
            this.LblTolerance.Size = new System.Drawing.Size(29, 13);
            this.LblTolerance.TabIndex = 27;
            this.LblTolerance.Text = "Filter";
            // 
            // CbxDeleteEmptyPages
            // 
            this.CbxDeleteEmptyPages.AutoSize = true;
            this.CbxDeleteEmptyPages.Location = new System.Drawing.Point(12, 12);
            this.CbxDeleteEmptyPages.Name = "CbxDeleteEmptyPages";
            this.CbxDeleteEmptyPages.Size = new System.Drawing.Size(125, 17);
            this.CbxDeleteEmptyPages.TabIndex = 25;
            this.CbxDeleteEmptyPages.Text = "Leerseiten verwerfen";
            this.CbxDeleteEmptyPages.UseVisualStyleBackColor = true;
            this.CbxDeleteEmptyPages.CheckedChanged += new System.EventHandler(this.CbxDeleteEmptyPages_CheckedChanged);
            // 
            // TbTolerance
            // 
            this.TbTolerance.LargeChange = 1;
            this.TbTolerance.Location = new System.Drawing.Point(148, 60);
            this.TbTolerance.Maximum = 6;
            this.TbTolerance.Minimum = 1;
            this.TbTolerance.Name = "TbTolerance";
            this.TbTolerance.Size = new System.Drawing.Size(203, 45);
            this.TbTolerance.TabIndex = 26;
            this.TbTolerance.Value = 1;
            this.TbTolerance.Scroll += new System.EventHandler(this.TbTolerance_Scroll);
            // 
            // pnlContentMangement
            // 
            this.pnlContentMangement.Controls.Add(this.lblProfilePath);
            this.pnlContentMangement.Controls.Add(this.tbSettingsPath);
            this.pnlContentMangement.Controls.Add(this.LblExportEelements);
            this.pnlContentMangement.Controls.Add(this.LblOneOrMoreBarcodeActive);
            this.pnlContentMangement.Controls.Add(this.LblAtLeastOneExportMethod);
            this.pnlContentMangement.Controls.Add(this.cmControl);
            this.pnlContentMangement.Controls.Add(this.btnSplit);
            this.pnlContentMangement.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlContentMangement.Location = new System.Drawing.Point(0, 0);
            this.pnlContentMangement.Name = "pnlContentMangement";
            this.pnlContentMangement.Size = new System.Drawing.Size(904, 48);
            this.pnlContentMangement.TabIndex = 35;
            // 
            // btnSplit
            // 
            this.btnSplit.Location = new System.Drawing.Point(160, 6);
            this.btnSplit.Name = "btnSplit";
            this.btnSplit.Size = new System.Drawing.Size(120, 25);
            this.btnSplit.Text = "Jetzt trennen";
            this.btnSplit.Click += new System.EventHandler(this.btnSplit_Click);
            // 
            // lblProfilePath
            // 
            this.lblProfilePath.AutoSize = true;
            this.lblProfilePath.Location = new System.Drawing.Point(652, 15);
            this.lblProfilePath.Name = "lblProfilePath";
            this.lblProfilePath.Size = new System.Drawing.Size(54, 13);
            this.lblProfilePath.TabIndex = 44;
            this.lblProfilePath.Text = "Profilpfad:";
            // 
            // tbSettingsPath
            // 
            this.tbSettingsPath.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.tbSettingsPath.Location = new System.Drawing.Point(712, 12);
            this.tbSettingsPath.Name = "tbSettingsPath";
            this.tbSettingsPath.ReadOnly = true;
            this.tbSettingsPath.Size = new System.Drawing.Size(274, 20);
            this.tbSettingsPath.TabIndex = 0;
            // 
            // LblExportEelements
            // 
            this.LblExportEelements.AutoSize = true;
            this.LblExportEelements.ForeColor = System.Drawing.Color.Red;
            this.LblExportEelements.Location = new System.Drawing.Point(820, 27);
            this.LblExportEelements.Name = "LblExportEelements";
            this.LblExportEelements.Size = new System.Drawing.Size(173, 13);
            this.LblExportEelements.TabIndex = 45;
            this.LblExportEelements.Text = "Mindestens ein Element auswählen";
            this.LblExportEelements.Visible = false;
            // 
            // LblOneOrMoreBarcodeActive
            // 
            this.LblOneOrMoreBarcodeActive.AutoSize = true;
            this.LblOneOrMoreBarcodeActive.ForeColor = System.Drawing.Color.Red;
            this.LblOneOrMoreBarcodeActive.Location = new System.Drawing.Point(797, 40);
            this.LblOneOrMoreBarcodeActive.Name = "LblOneOrMoreBarcodeActive";
            this.LblOneOrMoreBarcodeActive.Size = new System.Drawing.Size(196, 13);
            this.LblOneOrMoreBarcodeActive.TabIndex = 44;
            this.LblOneOrMoreBarcodeActive.Text = "Mindestens ein Barocde muss aktiv sein";
            // 
            // LblAtLeastOneExportMethod
            // 
            this.LblAtLeastOneExportMethod.AutoSize = true;
            this.LblAtLeastOneExportMethod.ForeColor = System.Drawing.Color.Red;
            this.LblAtLeastOneExportMethod.Location = new System.Drawing.Point(709, 12);
            this.LblAtLeastOneExportMethod.Name = "LblAtLeastOneExportMethod";
            this.LblAtLeastOneExportMethod.Size = new System.Drawing.Size(284, 13);
            this.LblAtLeastOneExportMethod.TabIndex = 43;
            this.LblAtLeastOneExportMethod.Text = "Mindestens eine Export Methode muss ausgewählt werden";
            // 
            // dataGridViewTextBoxColumn8
            // 
            this.dataGridViewTextBoxColumn8.DataPropertyName = "MinLength";
            this.dataGridViewTextBoxColumn8.HeaderText = "MinLength";
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.Visible = false;
            // 
            // dataGridViewTextBoxColumn9
            // 
            this.dataGridViewTextBoxColumn9.DataPropertyName = "MaxLength";
            this.dataGridViewTextBoxColumn9.HeaderText = "MaxLength";
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.Visible = false;
            // 
            // dataGridViewTextBoxColumn10
            // 
            this.dataGridViewTextBoxColumn10.DataPropertyName = "BarcodeType";
            this.dataGridViewTextBoxColumn10.HeaderText = "BarcodeType";
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            // 
            // dataGridViewCheckBoxColumn5
            // 
            this.dataGridViewCheckBoxColumn5.DataPropertyName = "Active";
            this.dataGridViewCheckBoxColumn5.HeaderText = "Active";
            this.dataGridViewCheckBoxColumn5.Name = "dataGridViewCheckBoxColumn5";
            // 
            // dataGridViewTextBoxColumn11
            // 
            this.dataGridViewTextBoxColumn11.DataPropertyName = "RegEx";
            this.dataGridViewTextBoxColumn11.HeaderText = "RegEx";
            this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
            this.dataGridViewTextBoxColumn11.Visible = false;
            // 
            // dataGridViewTextBoxColumn12
            // 
            this.dataGridViewTextBoxColumn12.DataPropertyName = "DemoBarcode";
            this.dataGridViewTextBoxColumn12.HeaderText = "DemoBarcode";
            this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
            this.dataGridViewTextBoxColumn12.Visible = false;
            // 
            // dataGridViewCheckBoxColumn6
            // 
            this.dataGridViewCheckBoxColumn6.DataPropertyName = "DemoRegExMatch";
            this.dataGridViewCheckBoxColumn6.HeaderText = "DemoRegExMatch";
            this.dataGridViewCheckBoxColumn6.Name = "dataGridViewCheckBoxColumn6";
            this.dataGridViewCheckBoxColumn6.ReadOnly = true;
            this.dataGridViewCheckBoxColumn6.Visible = false;
            // 
            // profileBarcodeSingleBindingSource
            // 
            this.profileBarcodeSingleBindingSource.DataSource = typeof(valreza.SplitThis.DocumentProcessing.Profile.ProfileBarcodeSingle);
            // 
            // UiProfileSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.pnlEmptyPagesData);
            this.Controls.Add(this.pnlEditEmptyPages);
            this.Controls.Add(this.pnlSplitPageData);
            this.Controls.Add(this.pnlEditPageSplitting);
            this.Controls.Add(this.pnlFileData);
            this.Controls.Add(this.pnlEditFiles);
            this.Controls.Add(this.pnlBarcodeData);
            this.Controls.Add(this.pnlEditBarcodes);
            this.Controls.Add(this.pnlDirectoryData);
            this.Controls.Add(this.pnlEditDirectories);
            this.Controls.Add(this.LblPathStatus);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pnlContentMangement);
            this.Name = "UiProfileSettings";
            this.Size = new System.Drawing.Size(904, 1242);
            this.pnlEditDirectories.ResumeLayout(false);
            this.pnlEditDirectories.PerformLayout();
            this.pnlDirectoryData.ResumeLayout(false);
            this.pnlDirectoryData.PerformLayout();
            this.pnlEditBarcodes.ResumeLayout(false);
            this.pnlEditBarcodes.PerformLayout();
            this.pnlBarcodeData.ResumeLayout(false);
            this.pnlBarcodeData.PerformLayout();
            this.gpAdditional.ResumeLayout(false);
            this.gpAdditional.PerformLayout();
            this.gpBarcodetypes.ResumeLayout(false);
            this.gpBarcodetypes.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DgvBarcodeTypeList)).EndInit();
            this.pnlEditFiles.ResumeLayout(false);
            this.pnlEditFiles.PerformLayout();
            this.pnlEditPageSplitting.ResumeLayout(false);
            this.pnlEditPageSplitting.PerformLayout();
            this.pnlEditEmptyPages.ResumeLayout(false);
            this.pnlEditEmptyPages.PerformLayout();
            this.pnlFileData.ResumeLayout(false);
            this.gbExportData.ResumeLayout(false);
            this.gbExportData.PerformLayout();
            this.gbFilenameLayout.ResumeLayout(false);
            this.gbFilenameLayout.PerformLayout();
            this.pnlSplitPageData.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.gbSplitMode.ResumeLayout(false);
            this.gbSplitMode.PerformLayout();
            this.pnlBarcodePlacement.ResumeLayout(false);
            this.pnlBarcodePlacement.PerformLayout();
            this.pnlSetSplitType.ResumeLayout(false);
            this.pnlSetSplitType.PerformLayout();
            this.pnlEmptyPagesData.ResumeLayout(false);
            this.pnlEmptyPagesData.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TbTolerance)).EndInit();
            this.pnlContentMangement.ResumeLayout(false);
            this.pnlContentMangement.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.exportNameElementBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.profileBarcodeSingleBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.BindingSource exportNameElementBindingSource;
        private System.Windows.Forms.Label LblPathStatus;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.Panel pnlEditDirectories;
        private System.Windows.Forms.Label lblDirectories;
        private System.Windows.Forms.Button btnEditDirectories;
        private System.Windows.Forms.Panel pnlDirectoryData;
        private System.Windows.Forms.Button BtnOpenBackupPath;
        private System.Windows.Forms.Button BtnOpenExportPath;
        private System.Windows.Forms.Button BtnOpenImportPath;
        private System.Windows.Forms.TextBox tbBackupPath;
        private System.Windows.Forms.TextBox tbImportPath;
        private System.Windows.Forms.TextBox tbExportPath;
        private System.Windows.Forms.Label LblBackupPath;
        private System.Windows.Forms.Label lblImportPath;
        private System.Windows.Forms.Label LblExportPath;
        private System.Windows.Forms.Panel pnlEditBarcodes;
        private System.Windows.Forms.Label lblBarcodes;
        private System.Windows.Forms.Button btnEditBarcodes;
        private System.Windows.Forms.Panel pnlBarcodeData;
        private System.Windows.Forms.Panel pnlEditFiles;
        private System.Windows.Forms.Label lblFiles;
        private System.Windows.Forms.Button btnEditFiles;
        private System.Windows.Forms.Panel pnlEditPageSplitting;
        private System.Windows.Forms.Label lblPageSplitting;
        private System.Windows.Forms.Button btnEditPagesplitting;
        private System.Windows.Forms.Panel pnlEditEmptyPages;
        private System.Windows.Forms.Label lblEditEmptyPages;
        private System.Windows.Forms.Button btnEditEmptyPages;
        private System.Windows.Forms.Panel pnlFileData;
        private System.Windows.Forms.CheckBox CbxXmlExport;
        private System.Windows.Forms.GroupBox gbFilenameLayout;
        private System.Windows.Forms.TextBox tbFileNameSeperator;
        private System.Windows.Forms.Label LblSeperator;
        private System.Windows.Forms.Button btnDeleteBarcodeCounter;
        private System.Windows.Forms.TextBox txtPart6;
        private System.Windows.Forms.ComboBox cbxPart6;
        private System.Windows.Forms.TextBox txtPart5;
        private System.Windows.Forms.ComboBox cbxPart5;
        private System.Windows.Forms.TextBox txtPart4;
        private System.Windows.Forms.ComboBox cbxPart4;
        private System.Windows.Forms.TextBox txtPart3;
        private System.Windows.Forms.ComboBox cbxPart3;
        private System.Windows.Forms.TextBox txtPart2;
        private System.Windows.Forms.ComboBox cbxPart2;
        private System.Windows.Forms.TextBox txtPart1;
        private System.Windows.Forms.ComboBox cbxPart1;
        private System.Windows.Forms.Panel pnlSplitPageData;
        private System.Windows.Forms.CheckBox CbxAppend;
        private System.Windows.Forms.Panel pnlEmptyPagesData;
        private System.Windows.Forms.Label LblToleranceDescription;
        private System.Windows.Forms.Label LblTolerance;
        private System.Windows.Forms.CheckBox CbxDeleteEmptyPages;
        private System.Windows.Forms.TrackBar TbTolerance;
        private System.Windows.Forms.GroupBox gbExportData;
        private valreza.AF.Presentation.ContentManagementControl cmControl;
        private System.Windows.Forms.Button btnSplit;
        private System.Windows.Forms.Panel pnlContentMangement;
        private System.Windows.Forms.Label LblExportEelements;
        private System.Windows.Forms.Label LblOneOrMoreBarcodeActive;
        private System.Windows.Forms.Label LblAtLeastOneExportMethod;
        private System.Windows.Forms.Button btnDeleteDocumentCounter;
        private System.Windows.Forms.Button btnSelectBarcodeFromDocument;
        private System.Windows.Forms.TextBox tbFilenamePreview;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblSplitHint;
        private System.Windows.Forms.GroupBox gpBarcodetypes;
        private System.Windows.Forms.DataGridView DgvBarcodeTypeList;
        private System.Windows.Forms.Button btnTestBarcode;
        private System.Windows.Forms.TextBox tbRegEx;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label LblDemoBarcode;
        private System.Windows.Forms.Label LblRegularExpression;
        private System.Windows.Forms.Label lblSelectedBarcodeType;
        private System.Windows.Forms.TextBox tbDemoBarcode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label LblBarcodeName;
        private System.Windows.Forms.TextBox tbBarcodeMinLength;
        private System.Windows.Forms.TextBox tbBarcodeMaxLength;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox gpAdditional;
        private System.Windows.Forms.TextBox tbConfigByDocumentText;
        private System.Windows.Forms.GroupBox gbSplitMode;
        private System.Windows.Forms.CheckBox cbDiscardBarcodePage;
        private System.Windows.Forms.Label lblBarcodePlacement;
        private System.Windows.Forms.Panel pnlBarcodePlacement;
        private System.Windows.Forms.RadioButton rbBarcodeOnLastPage;
        private System.Windows.Forms.RadioButton rbBarcodeOnFirstPage;
        private System.Windows.Forms.Panel pnlSetSplitType;
        private System.Windows.Forms.RadioButton rbSplitTypeSeperatorSheet;
        private System.Windows.Forms.RadioButton rbSplitTypeBarcode;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnPrintSeparatorSheet;
        private System.Windows.Forms.Label LblInfoForSplitsheetMethodActiveText;
        private System.Windows.Forms.TextBox tbSettingsPath;
        private System.Windows.Forms.Label lblProfilePath;
        private System.Windows.Forms.BindingSource profileBarcodeSingleBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn11;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn12;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn6;
    }
}
