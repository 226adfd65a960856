namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
  partial class ProfileAdvandedOptionsControl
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
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.panel2 = new System.Windows.Forms.Panel();
      this.lblProfileName = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.btnOk = new DevExpress.XtraEditors.SimpleButton();
      this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
      this.projectPanel = new System.Windows.Forms.Panel();
      this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
      this.xtraTabPageFileImport = new DevExpress.XtraTab.XtraTabPage();
      this.fileImportAdminControl1 = new valreza.Learning.WinForms.Import.FileImportAdminControl();
      this.xtraTabPageDocumentDirectionConfiguration = new DevExpress.XtraTab.XtraTabPage();
      this.documentDirectionConfigControl = new DocumentDirectionConfigControl();
      this.xtraTabPageMasterDataRecognitionConfiguration = new DevExpress.XtraTab.XtraTabPage();
      this.addresseeDeterminationConfigControl = new AddresseeDeterminationConfigControl();
      this.xtraTabPageFileNameGenerator = new DevExpress.XtraTab.XtraTabPage();
      this.barcodeControl = new valreza.Learning.WinForms.Barcodes.BarcodeControl();
      this.xtraTabPageDocumentExport = new DevExpress.XtraTab.XtraTabPage();
      this.fileExportAdminControl1 = new valreza.Learning.WinForms.Import.FileExportAdminControl();
      this.xtraTabPageStorage = new DevExpress.XtraTab.XtraTabPage();
      this.workflowStationConfigControl1 = new WorkflowStationConfigControl();
      this.xtraTabPageSDK = new DevExpress.XtraTab.XtraTabPage();
      this.developerXtraTabControl = new DevExpress.XtraTab.XtraTabControl();
      this.xtraTabPageInputSDK = new DevExpress.XtraTab.XtraTabPage();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.btnPreBatchProcessing = new DevExpress.XtraEditors.SimpleButton();
      this.btnPreInputFileProcessing = new DevExpress.XtraEditors.SimpleButton();
      this.xtraTabPageOcr = new DevExpress.XtraTab.XtraTabPage();
      this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
      this.btnCustomOcr = new DevExpress.XtraEditors.SimpleButton();
      this.btnIgnorePageInOcr = new DevExpress.XtraEditors.SimpleButton();
      this.xtraTabPageRecognitionSDK = new DevExpress.XtraTab.XtraTabPage();
      this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
      this.btnPostProcessing = new DevExpress.XtraEditors.SimpleButton();
      this.btnCustomProcessingLog = new DevExpress.XtraEditors.SimpleButton();
      this.btnIgnorePageInRecognition = new DevExpress.XtraEditors.SimpleButton();
      this.btnPostRecognition = new DevExpress.XtraEditors.SimpleButton();
      this.btnReferenceSystemTableCreation = new DevExpress.XtraEditors.SimpleButton();
      this.btnPreBookingTableSelection = new DevExpress.XtraEditors.SimpleButton();
      this.xtraTabPageCompletion = new DevExpress.XtraTab.XtraTabPage();
      this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
      this.btnPreDocumentLoading = new DevExpress.XtraEditors.SimpleButton();
      this.preDocumentSaving = new DevExpress.XtraEditors.SimpleButton();
      this.btnOnKeyPress = new DevExpress.XtraEditors.SimpleButton();
      this.btnOnLeaveField = new DevExpress.XtraEditors.SimpleButton();
      this.btnLineItemControl = new DevExpress.XtraEditors.SimpleButton();
      this.btnCustomForm = new DevExpress.XtraEditors.SimpleButton();
      this.btnCompletionControl = new DevExpress.XtraEditors.SimpleButton();
      this.btnAdditionalContactForm = new DevExpress.XtraEditors.SimpleButton();
      this.btnPostDocumentLoading = new DevExpress.XtraEditors.SimpleButton();
      this.btnCompletionImageFile = new DevExpress.XtraEditors.SimpleButton();
      this.xtraTabPageExport = new DevExpress.XtraTab.XtraTabPage();
      this.flowLayoutPanel5 = new System.Windows.Forms.FlowLayoutPanel();
      this.btnExportConditions = new DevExpress.XtraEditors.SimpleButton();
      this.btnPreExportFileProcessing = new DevExpress.XtraEditors.SimpleButton();
      this.customJalretorExportButton = new DevExpress.XtraEditors.SimpleButton();
      this.btnCustomJalretorWorkflow = new DevExpress.XtraEditors.SimpleButton();
      this.btnExportMainRun = new DevExpress.XtraEditors.SimpleButton();
      this.xtraTabPageTrainingSDK = new DevExpress.XtraTab.XtraTabPage();
      this.btnTrainingTab = new DevExpress.XtraEditors.SimpleButton();
      this.mainDataXtraTabPage = new DevExpress.XtraTab.XtraTabPage();
      this.flowLayoutPanel6 = new System.Windows.Forms.FlowLayoutPanel();
      this.mainDataSyncDefinitionButton = new DevExpress.XtraEditors.SimpleButton();
      this.btnExecuteMasterDataImport = new DevExpress.XtraEditors.SimpleButton();
      this.btnCreateSendergroups = new DevExpress.XtraEditors.SimpleButton();
      this.btnExportCompanyOrganizationvalreZa = new DevExpress.XtraEditors.SimpleButton();
      this.xtraTabPageAdmin = new DevExpress.XtraTab.XtraTabPage();
      this.btnAdvancedOptionsAdminTab = new DevExpress.XtraEditors.SimpleButton();
      this.xtraTabPageSonstiges = new DevExpress.XtraTab.XtraTabPage();
      this.pnlExpertVersion = new System.Windows.Forms.Panel();
      this.pnlFreeform = new System.Windows.Forms.Panel();
      this.rbFreeFormDisabled = new System.Windows.Forms.RadioButton();
      this.rbFreeFormEnabled = new System.Windows.Forms.RadioButton();
      this.labelControl12 = new DevExpress.XtraEditors.LabelControl();
      this.showMagnifierPanel = new System.Windows.Forms.Panel();
      this.rbShowMagnifierDisabled = new System.Windows.Forms.RadioButton();
      this.rbShowMagnifierEnabled = new System.Windows.Forms.RadioButton();
      this.showMagnifierlabelControl = new DevExpress.XtraEditors.LabelControl();
      this.enableStorageOfOcrFilesPanel = new System.Windows.Forms.Panel();
      this.rbEnableStorageOfOcrFilesDisabledButton = new System.Windows.Forms.RadioButton();
      this.rbEnableStorageOfOcrFilesEnabledButton = new System.Windows.Forms.RadioButton();
      this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
      this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
      this.enableStorageOfOcrFilesLabel = new DevExpress.XtraEditors.LabelControl();
      this.panel6 = new System.Windows.Forms.Panel();
      this.rbSaveUSerActionsDisabled = new System.Windows.Forms.RadioButton();
      this.rbSaveUserActionsEnabled = new System.Windows.Forms.RadioButton();
      this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
      this.panel1 = new System.Windows.Forms.Panel();
      this.rbDisableBayes = new System.Windows.Forms.RadioButton();
      this.rbEnableBayes = new System.Windows.Forms.RadioButton();
      this.panel5 = new System.Windows.Forms.Panel();
      this.rbMultiOcrDisabled = new System.Windows.Forms.RadioButton();
      this.rbMultiOcrEnabled = new System.Windows.Forms.RadioButton();
      this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
      this.cmbAcrchiveLinkAssemblyId = new System.Windows.Forms.ComboBox();
      this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
      this.cmbScript = new System.Windows.Forms.ComboBox();
      this.cmbOCRPlugin = new System.Windows.Forms.ComboBox();
      this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
      this.btnCustomSettings = new DevExpress.XtraEditors.SimpleButton();
      this.tableLayoutPanel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.projectPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
      this.xtraTabControl1.SuspendLayout();
      this.xtraTabPageFileImport.SuspendLayout();
      this.xtraTabPageDocumentDirectionConfiguration.SuspendLayout();
      this.xtraTabPageMasterDataRecognitionConfiguration.SuspendLayout();
      this.xtraTabPageFileNameGenerator.SuspendLayout();
      this.xtraTabPageDocumentExport.SuspendLayout();
      this.xtraTabPageStorage.SuspendLayout();
      this.xtraTabPageSDK.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.developerXtraTabControl)).BeginInit();
      this.developerXtraTabControl.SuspendLayout();
      this.xtraTabPageInputSDK.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.xtraTabPageOcr.SuspendLayout();
      this.flowLayoutPanel2.SuspendLayout();
      this.xtraTabPageRecognitionSDK.SuspendLayout();
      this.flowLayoutPanel3.SuspendLayout();
      this.xtraTabPageCompletion.SuspendLayout();
      this.flowLayoutPanel4.SuspendLayout();
      this.xtraTabPageExport.SuspendLayout();
      this.flowLayoutPanel5.SuspendLayout();
      this.xtraTabPageTrainingSDK.SuspendLayout();
      this.mainDataXtraTabPage.SuspendLayout();
      this.flowLayoutPanel6.SuspendLayout();
      this.xtraTabPageAdmin.SuspendLayout();
      this.xtraTabPageSonstiges.SuspendLayout();
      this.pnlExpertVersion.SuspendLayout();
      this.pnlFreeform.SuspendLayout();
      this.showMagnifierPanel.SuspendLayout();
      this.enableStorageOfOcrFilesPanel.SuspendLayout();
      this.panel6.SuspendLayout();
      this.panel1.SuspendLayout();
      this.panel5.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.projectPanel, 0, 1);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(1099, 782);
      this.tableLayoutPanel1.TabIndex = 1;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.lblProfileName);
      this.panel2.Controls.Add(this.label1);
      this.panel2.Controls.Add(this.btnOk);
      this.panel2.Controls.Add(this.btnCancel);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel2.Location = new System.Drawing.Point(0, 0);
      this.panel2.Margin = new System.Windows.Forms.Padding(0);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(1099, 44);
      this.panel2.TabIndex = 1;
      // 
      // lblProfileName
      // 
      this.lblProfileName.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lblProfileName.AutoSize = true;
      this.lblProfileName.Location = new System.Drawing.Point(155, 16);
      this.lblProfileName.Name = "lblProfileName";
      this.lblProfileName.Size = new System.Drawing.Size(76, 13);
      this.lblProfileName.TabIndex = 3;
      this.lblProfileName.Text = "<ProfileName>";
      // 
      // label1
      // 
      this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new System.Drawing.Point(16, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(122, 13);
      this.label1.TabIndex = 2;
      this.label1.Text = "Ausgewähltes Profil:";
      // 
      // btnOk
      // 
      this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.btnOk.Location = new System.Drawing.Point(937, 11);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(75, 23);
      this.btnOk.TabIndex = 1;
      this.btnOk.Text = "Übernehmen";
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.btnCancel.Location = new System.Drawing.Point(1018, 11);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 0;
      this.btnCancel.Text = "Abbrechen";
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // projectPanel
      // 
      this.projectPanel.Controls.Add(this.xtraTabControl1);
      this.projectPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.projectPanel.Location = new System.Drawing.Point(0, 44);
      this.projectPanel.Margin = new System.Windows.Forms.Padding(0);
      this.projectPanel.Name = "projectPanel";
      this.projectPanel.Size = new System.Drawing.Size(1099, 738);
      this.projectPanel.TabIndex = 0;
      // 
      // xtraTabControl1
      // 
      this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
      this.xtraTabControl1.Name = "xtraTabControl1";
      this.xtraTabControl1.SelectedTabPage = this.xtraTabPageFileImport;
      this.xtraTabControl1.Size = new System.Drawing.Size(1099, 738);
      this.xtraTabControl1.TabIndex = 0;
      this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageDocumentDirectionConfiguration,
            this.xtraTabPageMasterDataRecognitionConfiguration,
            this.xtraTabPageFileImport,
            this.xtraTabPageFileNameGenerator,
            this.xtraTabPageDocumentExport,
            this.xtraTabPageStorage,
            this.xtraTabPageSDK,
            this.xtraTabPageSonstiges});
      this.xtraTabControl1.SelectedPageChanging += new DevExpress.XtraTab.TabPageChangingEventHandler(this.xtraTabControl1_SelectedPageChanging);
      // 
      // xtraTabPageFileImport
      // 
      this.xtraTabPageFileImport.Controls.Add(this.fileImportAdminControl1);
      this.xtraTabPageFileImport.Name = "xtraTabPageFileImport";
      this.xtraTabPageFileImport.Size = new System.Drawing.Size(1093, 710);
      this.xtraTabPageFileImport.Text = "Dokumenten-Import";
      // 
      // fileImportAdminControl1
      // 
      this.fileImportAdminControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.fileImportAdminControl1.Location = new System.Drawing.Point(0, 0);
      this.fileImportAdminControl1.Name = "fileImportAdminControl1";
      this.fileImportAdminControl1.Prefix = null;
      this.fileImportAdminControl1.Size = new System.Drawing.Size(1093, 710);
      this.fileImportAdminControl1.TabIndex = 1;
      // 
      // xtraTabPageDocumentDirectionConfiguration
      // 
      this.xtraTabPageDocumentDirectionConfiguration.Controls.Add(this.documentDirectionConfigControl);
      this.xtraTabPageDocumentDirectionConfiguration.Name = "xtraTabPageDocumentDirectionConfiguration";
      this.xtraTabPageDocumentDirectionConfiguration.Size = new System.Drawing.Size(1093, 710);
      this.xtraTabPageDocumentDirectionConfiguration.Text = "Dokumentenrichtung";
      // 
      // documentDirectionConfigControl
      // 
      this.documentDirectionConfigControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.documentDirectionConfigControl.Location = new System.Drawing.Point(0, 0);
      this.documentDirectionConfigControl.Name = "documentDirectionConfigControl";
      this.documentDirectionConfigControl.Prefix = null;
      this.documentDirectionConfigControl.Size = new System.Drawing.Size(1093, 710);
      this.documentDirectionConfigControl.TabIndex = 0;
      // 
      // xtraTabPageMasterDataRecognitionConfiguration
      // 
      this.xtraTabPageMasterDataRecognitionConfiguration.Controls.Add(this.addresseeDeterminationConfigControl);
      this.xtraTabPageMasterDataRecognitionConfiguration.Name = "xtraTabPageMasterDataRecognitionConfiguration";
      this.xtraTabPageMasterDataRecognitionConfiguration.Size = new System.Drawing.Size(1093, 710);
      this.xtraTabPageMasterDataRecognitionConfiguration.Text = "Adressatenermittlung";
      // 
      // addresseeDeterminationConfigControl
      // 
      this.addresseeDeterminationConfigControl.AutoScroll = true;
      this.addresseeDeterminationConfigControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.addresseeDeterminationConfigControl.Location = new System.Drawing.Point(0, 0);
      this.addresseeDeterminationConfigControl.Name = "addresseeDeterminationConfigControl";
      this.addresseeDeterminationConfigControl.Prefix = null;
      this.addresseeDeterminationConfigControl.Size = new System.Drawing.Size(1093, 710);
      this.addresseeDeterminationConfigControl.TabIndex = 0;
      // 
      // xtraTabPageFileNameGenerator
      // 
      this.xtraTabPageFileNameGenerator.Controls.Add(this.barcodeControl);
      this.xtraTabPageFileNameGenerator.Name = "xtraTabPageFileNameGenerator";
      this.xtraTabPageFileNameGenerator.Size = new System.Drawing.Size(1093, 710);
      this.xtraTabPageFileNameGenerator.Text = "Dateibenennung";
      // 
      // barcodeControl
      // 
      this.barcodeControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.barcodeControl.Location = new System.Drawing.Point(0, 0);
      this.barcodeControl.Name = "barcodeControl";
      this.barcodeControl.Prefix = null;
      this.barcodeControl.Size = new System.Drawing.Size(1093, 710);
      this.barcodeControl.TabIndex = 0;
      // 
      // xtraTabPageDocumentExport
      // 
      this.xtraTabPageDocumentExport.Controls.Add(this.fileExportAdminControl1);
      this.xtraTabPageDocumentExport.Name = "xtraTabPageDocumentExport";
      this.xtraTabPageDocumentExport.Size = new System.Drawing.Size(1093, 710);
      this.xtraTabPageDocumentExport.Text = "Dokument- und Datenexport";
      // 
      // fileExportAdminControl1
      // 
      this.fileExportAdminControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.fileExportAdminControl1.Location = new System.Drawing.Point(0, 0);
      this.fileExportAdminControl1.Name = "fileExportAdminControl1";
      this.fileExportAdminControl1.Prefix = null;
      this.fileExportAdminControl1.Size = new System.Drawing.Size(1093, 710);
      this.fileExportAdminControl1.TabIndex = 1;
      // 
      // xtraTabPageStorage
      // 
      this.xtraTabPageStorage.Controls.Add(this.workflowStationConfigControl1);
      this.xtraTabPageStorage.Name = "xtraTabPageStorage";
      this.xtraTabPageStorage.Size = new System.Drawing.Size(1093, 710);
      this.xtraTabPageStorage.Text = "Dokumenten-Storage";
      // 
      // workflowStationConfigControl1
      // 
      this.workflowStationConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.workflowStationConfigControl1.Location = new System.Drawing.Point(0, 0);
      this.workflowStationConfigControl1.Name = "workflowStationConfigControl1";
      this.workflowStationConfigControl1.Prefix = null;
      this.workflowStationConfigControl1.Profile = null;
      this.workflowStationConfigControl1.Size = new System.Drawing.Size(1093, 710);
      this.workflowStationConfigControl1.TabIndex = 5;
      // 
      // xtraTabPageSDK
      // 
      this.xtraTabPageSDK.Controls.Add(this.developerXtraTabControl);
      this.xtraTabPageSDK.Name = "xtraTabPageSDK";
      this.xtraTabPageSDK.Size = new System.Drawing.Size(1093, 710);
      this.xtraTabPageSDK.Text = "Programmierung";
      // 
      // developerXtraTabControl
      // 
      this.developerXtraTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.developerXtraTabControl.Location = new System.Drawing.Point(0, 0);
      this.developerXtraTabControl.Name = "developerXtraTabControl";
      this.developerXtraTabControl.SelectedTabPage = this.xtraTabPageInputSDK;
      this.developerXtraTabControl.Size = new System.Drawing.Size(1093, 710);
      this.developerXtraTabControl.TabIndex = 63;
      this.developerXtraTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageInputSDK,
            this.xtraTabPageOcr,
            this.xtraTabPageRecognitionSDK,
            this.xtraTabPageCompletion,
            this.xtraTabPageExport,
            this.xtraTabPageTrainingSDK,
            this.mainDataXtraTabPage,
            this.xtraTabPageAdmin});
      // 
      // xtraTabPageInputSDK
      // 
      this.xtraTabPageInputSDK.Controls.Add(this.flowLayoutPanel1);
      this.xtraTabPageInputSDK.Name = "xtraTabPageInputSDK";
      this.xtraTabPageInputSDK.Size = new System.Drawing.Size(1087, 682);
      this.xtraTabPageInputSDK.Text = "Input";
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Controls.Add(this.btnPreBatchProcessing);
      this.flowLayoutPanel1.Controls.Add(this.btnPreInputFileProcessing);
      this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(1087, 682);
      this.flowLayoutPanel1.TabIndex = 52;
      // 
      // btnPreBatchProcessing
      // 
      this.btnPreBatchProcessing.Location = new System.Drawing.Point(3, 3);
      this.btnPreBatchProcessing.Name = "btnPreBatchProcessing";
      this.btnPreBatchProcessing.Size = new System.Drawing.Size(193, 27);
      this.btnPreBatchProcessing.TabIndex = 50;
      this.btnPreBatchProcessing.Text = "Pre Input Batch Processing";
      this.btnPreBatchProcessing.Click += new System.EventHandler(this.btnPreBatchProcessing_Click);
      // 
      // btnPreInputFileProcessing
      // 
      this.btnPreInputFileProcessing.Location = new System.Drawing.Point(202, 3);
      this.btnPreInputFileProcessing.Name = "btnPreInputFileProcessing";
      this.btnPreInputFileProcessing.Size = new System.Drawing.Size(193, 27);
      this.btnPreInputFileProcessing.TabIndex = 51;
      this.btnPreInputFileProcessing.Text = "Pre Input File Processing";
      this.btnPreInputFileProcessing.Click += new System.EventHandler(this.btnPreInputFileProcessing_Click);
      // 
      // xtraTabPageOcr
      // 
      this.xtraTabPageOcr.Controls.Add(this.flowLayoutPanel2);
      this.xtraTabPageOcr.Name = "xtraTabPageOcr";
      this.xtraTabPageOcr.Size = new System.Drawing.Size(1087, 682);
      this.xtraTabPageOcr.Text = "Ocr";
      // 
      // flowLayoutPanel2
      // 
      this.flowLayoutPanel2.Controls.Add(this.btnCustomOcr);
      this.flowLayoutPanel2.Controls.Add(this.btnIgnorePageInOcr);
      this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel2.Name = "flowLayoutPanel2";
      this.flowLayoutPanel2.Size = new System.Drawing.Size(1087, 682);
      this.flowLayoutPanel2.TabIndex = 53;
      // 
      // btnCustomOcr
      // 
      this.btnCustomOcr.Location = new System.Drawing.Point(3, 3);
      this.btnCustomOcr.Name = "btnCustomOcr";
      this.btnCustomOcr.Size = new System.Drawing.Size(193, 27);
      this.btnCustomOcr.TabIndex = 51;
      this.btnCustomOcr.Text = "Custom Ocr";
      this.btnCustomOcr.Click += new System.EventHandler(this.btnCustomOcr_Click);
      // 
      // btnIgnorePageInOcr
      // 
      this.btnIgnorePageInOcr.Location = new System.Drawing.Point(202, 3);
      this.btnIgnorePageInOcr.Name = "btnIgnorePageInOcr";
      this.btnIgnorePageInOcr.Size = new System.Drawing.Size(193, 27);
      this.btnIgnorePageInOcr.TabIndex = 52;
      this.btnIgnorePageInOcr.Text = "Seite ignorieren";
      this.btnIgnorePageInOcr.Click += new System.EventHandler(this.btnIgnorePageInOcr_Click);
      // 
      // xtraTabPageRecognitionSDK
      // 
      this.xtraTabPageRecognitionSDK.Controls.Add(this.flowLayoutPanel3);
      this.xtraTabPageRecognitionSDK.Name = "xtraTabPageRecognitionSDK";
      this.xtraTabPageRecognitionSDK.Size = new System.Drawing.Size(1087, 682);
      this.xtraTabPageRecognitionSDK.Text = "Erkennung";
      // 
      // flowLayoutPanel3
      // 
      this.flowLayoutPanel3.Controls.Add(this.btnPostProcessing);
      this.flowLayoutPanel3.Controls.Add(this.btnCustomProcessingLog);
      this.flowLayoutPanel3.Controls.Add(this.btnIgnorePageInRecognition);
      this.flowLayoutPanel3.Controls.Add(this.btnPostRecognition);
      this.flowLayoutPanel3.Controls.Add(this.btnReferenceSystemTableCreation);
      this.flowLayoutPanel3.Controls.Add(this.btnPreBookingTableSelection);
      this.flowLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel3.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel3.Name = "flowLayoutPanel3";
      this.flowLayoutPanel3.Size = new System.Drawing.Size(1087, 682);
      this.flowLayoutPanel3.TabIndex = 59;
      // 
      // btnPostProcessing
      // 
      this.btnPostProcessing.Location = new System.Drawing.Point(3, 3);
      this.btnPostProcessing.Name = "btnPostProcessing";
      this.btnPostProcessing.Size = new System.Drawing.Size(193, 27);
      this.btnPostProcessing.TabIndex = 42;
      this.btnPostProcessing.Text = "Post Processing";
      this.btnPostProcessing.Click += new System.EventHandler(this.btnPostProcessing_Click);
      // 
      // btnCustomProcessingLog
      // 
      this.btnCustomProcessingLog.Location = new System.Drawing.Point(202, 3);
      this.btnCustomProcessingLog.Name = "btnCustomProcessingLog";
      this.btnCustomProcessingLog.Size = new System.Drawing.Size(193, 27);
      this.btnCustomProcessingLog.TabIndex = 54;
      this.btnCustomProcessingLog.Text = "Custom Processing Log";
      this.btnCustomProcessingLog.Click += new System.EventHandler(this.btnCustomProcessingLog_Click);
      // 
      // btnIgnorePageInRecognition
      // 
      this.btnIgnorePageInRecognition.Location = new System.Drawing.Point(401, 3);
      this.btnIgnorePageInRecognition.Name = "btnIgnorePageInRecognition";
      this.btnIgnorePageInRecognition.Size = new System.Drawing.Size(193, 27);
      this.btnIgnorePageInRecognition.TabIndex = 53;
      this.btnIgnorePageInRecognition.Text = "Seite ignorieren";
      this.btnIgnorePageInRecognition.Click += new System.EventHandler(this.btnIgnorePageInRecognition_Click);
      // 
      // btnPostRecognition
      // 
      this.btnPostRecognition.Location = new System.Drawing.Point(600, 3);
      this.btnPostRecognition.Name = "btnPostRecognition";
      this.btnPostRecognition.Size = new System.Drawing.Size(193, 27);
      this.btnPostRecognition.TabIndex = 54;
      this.btnPostRecognition.Text = "Post Recognition";
      this.btnPostRecognition.Click += new System.EventHandler(this.btnPostRecognition_Click);
      // 
      // btnReferenceSystemTableCreation
      // 
      this.btnReferenceSystemTableCreation.Location = new System.Drawing.Point(799, 3);
      this.btnReferenceSystemTableCreation.Name = "btnReferenceSystemTableCreation";
      this.btnReferenceSystemTableCreation.Size = new System.Drawing.Size(193, 27);
      this.btnReferenceSystemTableCreation.TabIndex = 57;
      this.btnReferenceSystemTableCreation.Text = "Reference System Table Creation";
      this.btnReferenceSystemTableCreation.Click += new System.EventHandler(this.btnReferenceSystemTableCreation_Click);
      // 
      // btnPreBookingTableSelection
      // 
      this.btnPreBookingTableSelection.Location = new System.Drawing.Point(3, 36);
      this.btnPreBookingTableSelection.Name = "btnPreBookingTableSelection";
      this.btnPreBookingTableSelection.Size = new System.Drawing.Size(193, 27);
      this.btnPreBookingTableSelection.TabIndex = 58;
      this.btnPreBookingTableSelection.Text = "PreBookingTableSelection";
      this.btnPreBookingTableSelection.Click += new System.EventHandler(this.btnPreBookingTableSelection_Click);
      // 
      // xtraTabPageCompletion
      // 
      this.xtraTabPageCompletion.Controls.Add(this.flowLayoutPanel4);
      this.xtraTabPageCompletion.Name = "xtraTabPageCompletion";
      this.xtraTabPageCompletion.Size = new System.Drawing.Size(1087, 682);
      this.xtraTabPageCompletion.Text = "Erfassung";
      // 
      // flowLayoutPanel4
      // 
      this.flowLayoutPanel4.Controls.Add(this.btnPreDocumentLoading);
      this.flowLayoutPanel4.Controls.Add(this.preDocumentSaving);
      this.flowLayoutPanel4.Controls.Add(this.btnOnKeyPress);
      this.flowLayoutPanel4.Controls.Add(this.btnOnLeaveField);
      this.flowLayoutPanel4.Controls.Add(this.btnLineItemControl);
      this.flowLayoutPanel4.Controls.Add(this.btnCustomForm);
      this.flowLayoutPanel4.Controls.Add(this.btnCompletionControl);
      this.flowLayoutPanel4.Controls.Add(this.btnAdditionalContactForm);
      this.flowLayoutPanel4.Controls.Add(this.btnPostDocumentLoading);
      this.flowLayoutPanel4.Controls.Add(this.btnCompletionImageFile);
      this.flowLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel4.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel4.Name = "flowLayoutPanel4";
      this.flowLayoutPanel4.Size = new System.Drawing.Size(1087, 682);
      this.flowLayoutPanel4.TabIndex = 62;
      // 
      // btnPreDocumentLoading
      // 
      this.btnPreDocumentLoading.Location = new System.Drawing.Point(3, 3);
      this.btnPreDocumentLoading.Name = "btnPreDocumentLoading";
      this.btnPreDocumentLoading.Size = new System.Drawing.Size(193, 27);
      this.btnPreDocumentLoading.TabIndex = 52;
      this.btnPreDocumentLoading.Text = "Pre Document Loading";
      this.btnPreDocumentLoading.Click += new System.EventHandler(this.btnPreDocumentLoading_Click);
      // 
      // preDocumentSaving
      // 
      this.preDocumentSaving.Location = new System.Drawing.Point(202, 3);
      this.preDocumentSaving.Name = "preDocumentSaving";
      this.preDocumentSaving.Size = new System.Drawing.Size(193, 27);
      this.preDocumentSaving.TabIndex = 53;
      this.preDocumentSaving.Text = "Pre Document Saving";
      this.preDocumentSaving.Click += new System.EventHandler(this.preDocumentSaving_Click);
      // 
      // btnOnKeyPress
      // 
      this.btnOnKeyPress.Location = new System.Drawing.Point(401, 3);
      this.btnOnKeyPress.Name = "btnOnKeyPress";
      this.btnOnKeyPress.Size = new System.Drawing.Size(193, 27);
      this.btnOnKeyPress.TabIndex = 54;
      this.btnOnKeyPress.Text = "On Key Press";
      this.btnOnKeyPress.Click += new System.EventHandler(this.btnOnKeyPress_Click);
      // 
      // btnOnLeaveField
      // 
      this.btnOnLeaveField.Location = new System.Drawing.Point(600, 3);
      this.btnOnLeaveField.Name = "btnOnLeaveField";
      this.btnOnLeaveField.Size = new System.Drawing.Size(193, 27);
      this.btnOnLeaveField.TabIndex = 55;
      this.btnOnLeaveField.Text = "On Leave Field";
      this.btnOnLeaveField.Click += new System.EventHandler(this.btnOnLeaveField_Click);
      // 
      // btnLineItemControl
      // 
      this.btnLineItemControl.Location = new System.Drawing.Point(799, 3);
      this.btnLineItemControl.Name = "btnLineItemControl";
      this.btnLineItemControl.Size = new System.Drawing.Size(193, 27);
      this.btnLineItemControl.TabIndex = 56;
      this.btnLineItemControl.Text = "LineItem Control";
      this.btnLineItemControl.Click += new System.EventHandler(this.btnLineItemControl_Click);
      // 
      // btnCustomForm
      // 
      this.btnCustomForm.Location = new System.Drawing.Point(3, 36);
      this.btnCustomForm.Name = "btnCustomForm";
      this.btnCustomForm.Size = new System.Drawing.Size(193, 27);
      this.btnCustomForm.TabIndex = 57;
      this.btnCustomForm.Text = "Custom Form";
      this.btnCustomForm.Click += new System.EventHandler(this.btnCustomForm_Click);
      // 
      // btnCompletionControl
      // 
      this.btnCompletionControl.Location = new System.Drawing.Point(202, 36);
      this.btnCompletionControl.Name = "btnCompletionControl";
      this.btnCompletionControl.Size = new System.Drawing.Size(193, 27);
      this.btnCompletionControl.TabIndex = 58;
      this.btnCompletionControl.Text = "Benutzerdefinierte Erfassung";
      this.btnCompletionControl.Click += new System.EventHandler(this.btnCompletionControl_Click);
      // 
      // btnAdditionalContactForm
      // 
      this.btnAdditionalContactForm.Location = new System.Drawing.Point(401, 36);
      this.btnAdditionalContactForm.Name = "btnAdditionalContactForm";
      this.btnAdditionalContactForm.Size = new System.Drawing.Size(193, 27);
      this.btnAdditionalContactForm.TabIndex = 59;
      this.btnAdditionalContactForm.Text = "Erweiterung Addressanlage";
      this.btnAdditionalContactForm.Click += new System.EventHandler(this.btnAdditionalContactForm_Click);
      // 
      // btnPostDocumentLoading
      // 
      this.btnPostDocumentLoading.Location = new System.Drawing.Point(600, 36);
      this.btnPostDocumentLoading.Name = "btnPostDocumentLoading";
      this.btnPostDocumentLoading.Size = new System.Drawing.Size(193, 27);
      this.btnPostDocumentLoading.TabIndex = 60;
      this.btnPostDocumentLoading.Text = "Post Document Loading";
      this.btnPostDocumentLoading.Click += new System.EventHandler(this.btnPostDocumentLoading_Click);
      // 
      // btnCompletionImageFile
      // 
      this.btnCompletionImageFile.Location = new System.Drawing.Point(799, 36);
      this.btnCompletionImageFile.Name = "btnCompletionImageFile";
      this.btnCompletionImageFile.Size = new System.Drawing.Size(193, 27);
      this.btnCompletionImageFile.TabIndex = 61;
      this.btnCompletionImageFile.Text = "Externe Bilddatei laden";
      this.btnCompletionImageFile.Click += new System.EventHandler(this.btnCompletionImageFile_Click);
      // 
      // xtraTabPageExport
      // 
      this.xtraTabPageExport.Controls.Add(this.flowLayoutPanel5);
      this.xtraTabPageExport.Name = "xtraTabPageExport";
      this.xtraTabPageExport.Size = new System.Drawing.Size(1087, 682);
      this.xtraTabPageExport.Text = "Export";
      // 
      // flowLayoutPanel5
      // 
      this.flowLayoutPanel5.Controls.Add(this.btnExportConditions);
      this.flowLayoutPanel5.Controls.Add(this.btnPreExportFileProcessing);
      this.flowLayoutPanel5.Controls.Add(this.customJalretorExportButton);
      this.flowLayoutPanel5.Controls.Add(this.btnCustomJalretorWorkflow);
      this.flowLayoutPanel5.Controls.Add(this.btnExportMainRun);
      this.flowLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel5.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel5.Name = "flowLayoutPanel5";
      this.flowLayoutPanel5.Size = new System.Drawing.Size(1087, 682);
      this.flowLayoutPanel5.TabIndex = 54;
      // 
      // btnExportConditions
      // 
      this.btnExportConditions.Location = new System.Drawing.Point(3, 3);
      this.btnExportConditions.Name = "btnExportConditions";
      this.btnExportConditions.Size = new System.Drawing.Size(193, 27);
      this.btnExportConditions.TabIndex = 51;
      this.btnExportConditions.Text = "File Export Conditions";
      this.btnExportConditions.Click += new System.EventHandler(this.btnExportConditions_Click);
      // 
      // btnPreExportFileProcessing
      // 
      this.btnPreExportFileProcessing.Location = new System.Drawing.Point(202, 3);
      this.btnPreExportFileProcessing.Name = "btnPreExportFileProcessing";
      this.btnPreExportFileProcessing.Size = new System.Drawing.Size(193, 27);
      this.btnPreExportFileProcessing.TabIndex = 51;
      this.btnPreExportFileProcessing.Text = "Export File Processing";
      this.btnPreExportFileProcessing.Click += new System.EventHandler(this.btnPreExportFileProcessing_Click);
      // 
      // customJalretorExportButton
      // 
      this.customJalretorExportButton.Location = new System.Drawing.Point(401, 3);
      this.customJalretorExportButton.Name = "customJalretorExportButton";
      this.customJalretorExportButton.Size = new System.Drawing.Size(193, 27);
      this.customJalretorExportButton.TabIndex = 52;
      this.customJalretorExportButton.Text = "Custom Jalretor Export";
      this.customJalretorExportButton.Click += new System.EventHandler(this.customJalretorExportButton_Click);
      // 
      // btnCustomJalretorWorkflow
      // 
      this.btnCustomJalretorWorkflow.Location = new System.Drawing.Point(600, 3);
      this.btnCustomJalretorWorkflow.Name = "btnCustomJalretorWorkflow";
      this.btnCustomJalretorWorkflow.Size = new System.Drawing.Size(193, 27);
      this.btnCustomJalretorWorkflow.TabIndex = 53;
      this.btnCustomJalretorWorkflow.Text = "Jalretor Genemigungsworkflow";
      this.btnCustomJalretorWorkflow.Click += new System.EventHandler(this.btnCustomJalretorWorkflow_Click);
      // 
      // btnExportMainRun
      // 
      this.btnExportMainRun.Location = new System.Drawing.Point(799, 3);
      this.btnExportMainRun.Name = "btnExportMainRun";
      this.btnExportMainRun.Size = new System.Drawing.Size(193, 27);
      this.btnExportMainRun.TabIndex = 52;
      this.btnExportMainRun.Text = "Export Batch Run";
      this.btnExportMainRun.Click += new System.EventHandler(this.btnExportMainRun_Click);
      // 
      // xtraTabPageTrainingSDK
      // 
      this.xtraTabPageTrainingSDK.Controls.Add(this.btnTrainingTab);
      this.xtraTabPageTrainingSDK.Name = "xtraTabPageTrainingSDK";
      this.xtraTabPageTrainingSDK.Size = new System.Drawing.Size(1087, 682);
      this.xtraTabPageTrainingSDK.Text = "Training";
      // 
      // btnTrainingTab
      // 
      this.btnTrainingTab.Location = new System.Drawing.Point(3, 3);
      this.btnTrainingTab.Name = "btnTrainingTab";
      this.btnTrainingTab.Size = new System.Drawing.Size(192, 27);
      this.btnTrainingTab.TabIndex = 52;
      this.btnTrainingTab.Text = "Tab Controls Training";
      this.btnTrainingTab.Click += new System.EventHandler(this.btnTrainingTab_Click);
      // 
      // mainDataXtraTabPage
      // 
      this.mainDataXtraTabPage.Controls.Add(this.flowLayoutPanel6);
      this.mainDataXtraTabPage.Name = "mainDataXtraTabPage";
      this.mainDataXtraTabPage.Size = new System.Drawing.Size(1087, 682);
      this.mainDataXtraTabPage.Text = "Stammdaten";
      // 
      // flowLayoutPanel6
      // 
      this.flowLayoutPanel6.Controls.Add(this.mainDataSyncDefinitionButton);
      this.flowLayoutPanel6.Controls.Add(this.btnExecuteMasterDataImport);
      this.flowLayoutPanel6.Controls.Add(this.btnCreateSendergroups);
      this.flowLayoutPanel6.Controls.Add(this.btnExportCompanyOrganizationvalreZa);
      this.flowLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel6.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel6.Name = "flowLayoutPanel6";
      this.flowLayoutPanel6.Size = new System.Drawing.Size(1087, 682);
      this.flowLayoutPanel6.TabIndex = 55;
      // 
      // mainDataSyncDefinitionButton
      // 
      this.mainDataSyncDefinitionButton.Location = new System.Drawing.Point(3, 3);
      this.mainDataSyncDefinitionButton.Name = "mainDataSyncDefinitionButton";
      this.mainDataSyncDefinitionButton.Size = new System.Drawing.Size(245, 27);
      this.mainDataSyncDefinitionButton.TabIndex = 53;
      this.mainDataSyncDefinitionButton.Text = "Schnittstelle um Stammdaten zu importieren";
      this.mainDataSyncDefinitionButton.Click += new System.EventHandler(this.mainDataSyncDefinitionButton_Click);
      // 
      // btnExecuteMasterDataImport
      // 
      this.btnExecuteMasterDataImport.Location = new System.Drawing.Point(254, 3);
      this.btnExecuteMasterDataImport.Name = "btnExecuteMasterDataImport";
      this.btnExecuteMasterDataImport.Size = new System.Drawing.Size(245, 27);
      this.btnExecuteMasterDataImport.TabIndex = 53;
      this.btnExecuteMasterDataImport.Text = "Import Ausführen";
      this.btnExecuteMasterDataImport.Click += new System.EventHandler(this.btnExecuteMasterDataImport_Click);
      // 
      // btnCreateSendergroups
      // 
      this.btnCreateSendergroups.Location = new System.Drawing.Point(505, 3);
      this.btnCreateSendergroups.Name = "btnCreateSendergroups";
      this.btnCreateSendergroups.Size = new System.Drawing.Size(245, 27);
      this.btnCreateSendergroups.TabIndex = 53;
      this.btnCreateSendergroups.Text = "Absendergruppen erzeugen";
      this.btnCreateSendergroups.Click += new System.EventHandler(this.btnCreateSendergroups_Click);
      // 
      // btnExportCompanyOrganizationvalreZa
      // 
      this.btnExportCompanyOrganizationvalreZa.Location = new System.Drawing.Point(756, 3);
      this.btnExportCompanyOrganizationvalreZa.Name = "btnExportCompanyOrganizationvalreZa";
      this.btnExportCompanyOrganizationvalreZa.Size = new System.Drawing.Size(245, 27);
      this.btnExportCompanyOrganizationvalreZa.TabIndex = 54;
      this.btnExportCompanyOrganizationvalreZa.Text = "Firmen Organisationsebenen exportieren";
      this.btnExportCompanyOrganizationvalreZa.Click += new System.EventHandler(this.btnExportCompanyOrganizationvalreZa_Click);
      // 
      // xtraTabPageAdmin
      // 
      this.xtraTabPageAdmin.Controls.Add(this.btnAdvancedOptionsAdminTab);
      this.xtraTabPageAdmin.Name = "xtraTabPageAdmin";
      this.xtraTabPageAdmin.Size = new System.Drawing.Size(1087, 682);
      this.xtraTabPageAdmin.Text = "Admin";
      // 
      // btnAdvancedOptionsAdminTab
      // 
      this.btnAdvancedOptionsAdminTab.Location = new System.Drawing.Point(3, 3);
      this.btnAdvancedOptionsAdminTab.Name = "btnAdvancedOptionsAdminTab";
      this.btnAdvancedOptionsAdminTab.Size = new System.Drawing.Size(248, 27);
      this.btnAdvancedOptionsAdminTab.TabIndex = 53;
      this.btnAdvancedOptionsAdminTab.Text = "Tab Controls erweiterte Profileinstellungen";
      this.btnAdvancedOptionsAdminTab.Click += new System.EventHandler(this.btnAdvancedOptionsAdminTab_Click);
      // 
      // xtraTabPageSonstiges
      // 
      this.xtraTabPageSonstiges.Controls.Add(this.pnlExpertVersion);
      this.xtraTabPageSonstiges.Controls.Add(this.labelControl10);
      this.xtraTabPageSonstiges.Controls.Add(this.cmbAcrchiveLinkAssemblyId);
      this.xtraTabPageSonstiges.Controls.Add(this.labelControl9);
      this.xtraTabPageSonstiges.Controls.Add(this.cmbScript);
      this.xtraTabPageSonstiges.Controls.Add(this.cmbOCRPlugin);
      this.xtraTabPageSonstiges.Controls.Add(this.labelControl8);
      this.xtraTabPageSonstiges.Controls.Add(this.btnCustomSettings);
      this.xtraTabPageSonstiges.Name = "xtraTabPageSonstiges";
      this.xtraTabPageSonstiges.Size = new System.Drawing.Size(1093, 710);
      this.xtraTabPageSonstiges.Text = "Sonstiges";
      // 
      // pnlExpertVersion
      // 
      this.pnlExpertVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlExpertVersion.Controls.Add(this.pnlFreeform);
      this.pnlExpertVersion.Controls.Add(this.labelControl12);
      this.pnlExpertVersion.Controls.Add(this.showMagnifierPanel);
      this.pnlExpertVersion.Controls.Add(this.showMagnifierlabelControl);
      this.pnlExpertVersion.Controls.Add(this.enableStorageOfOcrFilesPanel);
      this.pnlExpertVersion.Controls.Add(this.labelControl2);
      this.pnlExpertVersion.Controls.Add(this.labelControl3);
      this.pnlExpertVersion.Controls.Add(this.enableStorageOfOcrFilesLabel);
      this.pnlExpertVersion.Controls.Add(this.panel6);
      this.pnlExpertVersion.Controls.Add(this.labelControl1);
      this.pnlExpertVersion.Controls.Add(this.panel1);
      this.pnlExpertVersion.Controls.Add(this.panel5);
      this.pnlExpertVersion.Location = new System.Drawing.Point(0, 86);
      this.pnlExpertVersion.Name = "pnlExpertVersion";
      this.pnlExpertVersion.Size = new System.Drawing.Size(1089, 620);
      this.pnlExpertVersion.TabIndex = 46;
      this.pnlExpertVersion.Visible = false;
      // 
      // pnlFreeform
      // 
      this.pnlFreeform.Controls.Add(this.rbFreeFormDisabled);
      this.pnlFreeform.Controls.Add(this.rbFreeFormEnabled);
      this.pnlFreeform.Location = new System.Drawing.Point(172, -2);
      this.pnlFreeform.Name = "pnlFreeform";
      this.pnlFreeform.Size = new System.Drawing.Size(90, 22);
      this.pnlFreeform.TabIndex = 37;
      // 
      // rbFreeFormDisabled
      // 
      this.rbFreeFormDisabled.AutoSize = true;
      this.rbFreeFormDisabled.Location = new System.Drawing.Point(44, 3);
      this.rbFreeFormDisabled.Name = "rbFreeFormDisabled";
      this.rbFreeFormDisabled.Size = new System.Drawing.Size(43, 17);
      this.rbFreeFormDisabled.TabIndex = 31;
      this.rbFreeFormDisabled.Text = "Aus";
      this.rbFreeFormDisabled.UseVisualStyleBackColor = true;
      // 
      // rbFreeFormEnabled
      // 
      this.rbFreeFormEnabled.AutoSize = true;
      this.rbFreeFormEnabled.Checked = true;
      this.rbFreeFormEnabled.Location = new System.Drawing.Point(3, 3);
      this.rbFreeFormEnabled.Name = "rbFreeFormEnabled";
      this.rbFreeFormEnabled.Size = new System.Drawing.Size(39, 17);
      this.rbFreeFormEnabled.TabIndex = 30;
      this.rbFreeFormEnabled.TabStop = true;
      this.rbFreeFormEnabled.Text = "Ein";
      this.rbFreeFormEnabled.UseVisualStyleBackColor = true;
      this.rbFreeFormEnabled.CheckedChanged += new System.EventHandler(this.rmFreeFormEnabled_CheckedChanged);
      // 
      // labelControl12
      // 
      this.labelControl12.Location = new System.Drawing.Point(4, 3);
      this.labelControl12.Name = "labelControl12";
      this.labelControl12.Size = new System.Drawing.Size(66, 13);
      this.labelControl12.TabIndex = 35;
      this.labelControl12.Text = "PDF Freiform:";
      // 
      // showMagnifierPanel
      // 
      this.showMagnifierPanel.Controls.Add(this.rbShowMagnifierDisabled);
      this.showMagnifierPanel.Controls.Add(this.rbShowMagnifierEnabled);
      this.showMagnifierPanel.Location = new System.Drawing.Point(170, 71);
      this.showMagnifierPanel.Name = "showMagnifierPanel";
      this.showMagnifierPanel.Size = new System.Drawing.Size(90, 24);
      this.showMagnifierPanel.TabIndex = 54;
      // 
      // rbShowMagnifierDisabled
      // 
      this.rbShowMagnifierDisabled.AutoSize = true;
      this.rbShowMagnifierDisabled.Location = new System.Drawing.Point(44, 3);
      this.rbShowMagnifierDisabled.Name = "rbShowMagnifierDisabled";
      this.rbShowMagnifierDisabled.Size = new System.Drawing.Size(43, 17);
      this.rbShowMagnifierDisabled.TabIndex = 28;
      this.rbShowMagnifierDisabled.Text = "Aus";
      this.rbShowMagnifierDisabled.UseVisualStyleBackColor = true;
      this.rbShowMagnifierDisabled.CheckedChanged += new System.EventHandler(this.showMagnifierDisabledRadioButton_CheckedChanged);
      // 
      // rbShowMagnifierEnabled
      // 
      this.rbShowMagnifierEnabled.AutoSize = true;
      this.rbShowMagnifierEnabled.Checked = true;
      this.rbShowMagnifierEnabled.Location = new System.Drawing.Point(3, 3);
      this.rbShowMagnifierEnabled.Name = "rbShowMagnifierEnabled";
      this.rbShowMagnifierEnabled.Size = new System.Drawing.Size(39, 17);
      this.rbShowMagnifierEnabled.TabIndex = 27;
      this.rbShowMagnifierEnabled.TabStop = true;
      this.rbShowMagnifierEnabled.Text = "Ein";
      this.rbShowMagnifierEnabled.UseVisualStyleBackColor = true;
      this.rbShowMagnifierEnabled.CheckedChanged += new System.EventHandler(this.showMagnifierEnabledRadioButton_CheckedChanged);
      // 
      // showMagnifierlabelControl
      // 
      this.showMagnifierlabelControl.Location = new System.Drawing.Point(2, 74);
      this.showMagnifierlabelControl.Name = "showMagnifierlabelControl";
      this.showMagnifierlabelControl.Size = new System.Drawing.Size(73, 13);
      this.showMagnifierlabelControl.TabIndex = 53;
      this.showMagnifierlabelControl.Text = "Lupe anzeigen:";
      // 
      // enableStorageOfOcrFilesPanel
      // 
      this.enableStorageOfOcrFilesPanel.Controls.Add(this.rbEnableStorageOfOcrFilesDisabledButton);
      this.enableStorageOfOcrFilesPanel.Controls.Add(this.rbEnableStorageOfOcrFilesEnabledButton);
      this.enableStorageOfOcrFilesPanel.Location = new System.Drawing.Point(170, 44);
      this.enableStorageOfOcrFilesPanel.Name = "enableStorageOfOcrFilesPanel";
      this.enableStorageOfOcrFilesPanel.Size = new System.Drawing.Size(90, 24);
      this.enableStorageOfOcrFilesPanel.TabIndex = 51;
      // 
      // rbEnableStorageOfOcrFilesDisabledButton
      // 
      this.rbEnableStorageOfOcrFilesDisabledButton.AutoSize = true;
      this.rbEnableStorageOfOcrFilesDisabledButton.Location = new System.Drawing.Point(44, 3);
      this.rbEnableStorageOfOcrFilesDisabledButton.Name = "rbEnableStorageOfOcrFilesDisabledButton";
      this.rbEnableStorageOfOcrFilesDisabledButton.Size = new System.Drawing.Size(43, 17);
      this.rbEnableStorageOfOcrFilesDisabledButton.TabIndex = 28;
      this.rbEnableStorageOfOcrFilesDisabledButton.Text = "Aus";
      this.rbEnableStorageOfOcrFilesDisabledButton.UseVisualStyleBackColor = true;
      this.rbEnableStorageOfOcrFilesDisabledButton.CheckedChanged += new System.EventHandler(this.enableStorageOfOcrFilesDisabled_CheckedChanged);
      // 
      // rbEnableStorageOfOcrFilesEnabledButton
      // 
      this.rbEnableStorageOfOcrFilesEnabledButton.AutoSize = true;
      this.rbEnableStorageOfOcrFilesEnabledButton.Checked = true;
      this.rbEnableStorageOfOcrFilesEnabledButton.Location = new System.Drawing.Point(3, 3);
      this.rbEnableStorageOfOcrFilesEnabledButton.Name = "rbEnableStorageOfOcrFilesEnabledButton";
      this.rbEnableStorageOfOcrFilesEnabledButton.Size = new System.Drawing.Size(39, 17);
      this.rbEnableStorageOfOcrFilesEnabledButton.TabIndex = 27;
      this.rbEnableStorageOfOcrFilesEnabledButton.TabStop = true;
      this.rbEnableStorageOfOcrFilesEnabledButton.Text = "Ein";
      this.rbEnableStorageOfOcrFilesEnabledButton.UseVisualStyleBackColor = true;
      this.rbEnableStorageOfOcrFilesEnabledButton.CheckedChanged += new System.EventHandler(this.enableStorageOfOcrFilesEnabled_CheckedChanged);
      // 
      // labelControl2
      // 
      this.labelControl2.Location = new System.Drawing.Point(2, 100);
      this.labelControl2.Name = "labelControl2";
      this.labelControl2.Size = new System.Drawing.Size(133, 13);
      this.labelControl2.TabIndex = 46;
      this.labelControl2.Text = "Benutzeraktionen speichern";
      // 
      // labelControl3
      // 
      this.labelControl3.Location = new System.Drawing.Point(2, 126);
      this.labelControl3.Name = "labelControl3";
      this.labelControl3.Size = new System.Drawing.Size(79, 13);
      this.labelControl3.TabIndex = 55;
      this.labelControl3.Text = "Bayes aktivieren";
      // 
      // enableStorageOfOcrFilesLabel
      // 
      this.enableStorageOfOcrFilesLabel.Location = new System.Drawing.Point(2, 48);
      this.enableStorageOfOcrFilesLabel.Name = "enableStorageOfOcrFilesLabel";
      this.enableStorageOfOcrFilesLabel.Size = new System.Drawing.Size(137, 13);
      this.enableStorageOfOcrFilesLabel.TabIndex = 50;
      this.enableStorageOfOcrFilesLabel.Text = "Speichern von OCR Dateien:";
      // 
      // panel6
      // 
      this.panel6.Controls.Add(this.rbSaveUSerActionsDisabled);
      this.panel6.Controls.Add(this.rbSaveUserActionsEnabled);
      this.panel6.Location = new System.Drawing.Point(170, 98);
      this.panel6.Name = "panel6";
      this.panel6.Size = new System.Drawing.Size(90, 22);
      this.panel6.TabIndex = 47;
      // 
      // rbSaveUSerActionsDisabled
      // 
      this.rbSaveUSerActionsDisabled.AutoSize = true;
      this.rbSaveUSerActionsDisabled.Location = new System.Drawing.Point(44, 3);
      this.rbSaveUSerActionsDisabled.Name = "rbSaveUSerActionsDisabled";
      this.rbSaveUSerActionsDisabled.Size = new System.Drawing.Size(43, 17);
      this.rbSaveUSerActionsDisabled.TabIndex = 31;
      this.rbSaveUSerActionsDisabled.Text = "Aus";
      this.rbSaveUSerActionsDisabled.UseVisualStyleBackColor = true;
      this.rbSaveUSerActionsDisabled.CheckedChanged += new System.EventHandler(this.rbSaveUSerActionsDisabled_CheckedChanged);
      // 
      // rbSaveUserActionsEnabled
      // 
      this.rbSaveUserActionsEnabled.AutoSize = true;
      this.rbSaveUserActionsEnabled.Checked = true;
      this.rbSaveUserActionsEnabled.Location = new System.Drawing.Point(3, 3);
      this.rbSaveUserActionsEnabled.Name = "rbSaveUserActionsEnabled";
      this.rbSaveUserActionsEnabled.Size = new System.Drawing.Size(39, 17);
      this.rbSaveUserActionsEnabled.TabIndex = 30;
      this.rbSaveUserActionsEnabled.TabStop = true;
      this.rbSaveUserActionsEnabled.Text = "Ein";
      this.rbSaveUserActionsEnabled.UseVisualStyleBackColor = true;
      this.rbSaveUserActionsEnabled.CheckedChanged += new System.EventHandler(this.rbSaveUserActionsEnabled_CheckedChanged);
      // 
      // labelControl1
      // 
      this.labelControl1.Location = new System.Drawing.Point(2, 22);
      this.labelControl1.Name = "labelControl1";
      this.labelControl1.Size = new System.Drawing.Size(119, 13);
      this.labelControl1.TabIndex = 44;
      this.labelControl1.Text = "Mehrfache OCR Quellen:";
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.rbDisableBayes);
      this.panel1.Controls.Add(this.rbEnableBayes);
      this.panel1.Location = new System.Drawing.Point(170, 123);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(90, 22);
      this.panel1.TabIndex = 48;
      // 
      // rbDisableBayes
      // 
      this.rbDisableBayes.AutoSize = true;
      this.rbDisableBayes.Location = new System.Drawing.Point(44, 3);
      this.rbDisableBayes.Name = "rbDisableBayes";
      this.rbDisableBayes.Size = new System.Drawing.Size(43, 17);
      this.rbDisableBayes.TabIndex = 31;
      this.rbDisableBayes.Text = "Aus";
      this.rbDisableBayes.UseVisualStyleBackColor = true;
      this.rbDisableBayes.CheckedChanged += new System.EventHandler(this.rbDisableBayes_CheckedChanged);
      // 
      // rbEnableBayes
      // 
      this.rbEnableBayes.AutoSize = true;
      this.rbEnableBayes.Checked = true;
      this.rbEnableBayes.Location = new System.Drawing.Point(3, 3);
      this.rbEnableBayes.Name = "rbEnableBayes";
      this.rbEnableBayes.Size = new System.Drawing.Size(39, 17);
      this.rbEnableBayes.TabIndex = 30;
      this.rbEnableBayes.TabStop = true;
      this.rbEnableBayes.Text = "Ein";
      this.rbEnableBayes.UseVisualStyleBackColor = true;
      this.rbEnableBayes.CheckedChanged += new System.EventHandler(this.rbEnableBayes_CheckedChanged);
      // 
      // panel5
      // 
      this.panel5.Controls.Add(this.rbMultiOcrDisabled);
      this.panel5.Controls.Add(this.rbMultiOcrEnabled);
      this.panel5.Location = new System.Drawing.Point(170, 19);
      this.panel5.Name = "panel5";
      this.panel5.Size = new System.Drawing.Size(90, 22);
      this.panel5.TabIndex = 45;
      // 
      // rbMultiOcrDisabled
      // 
      this.rbMultiOcrDisabled.AutoSize = true;
      this.rbMultiOcrDisabled.Location = new System.Drawing.Point(44, 3);
      this.rbMultiOcrDisabled.Name = "rbMultiOcrDisabled";
      this.rbMultiOcrDisabled.Size = new System.Drawing.Size(43, 17);
      this.rbMultiOcrDisabled.TabIndex = 31;
      this.rbMultiOcrDisabled.Text = "Aus";
      this.rbMultiOcrDisabled.UseVisualStyleBackColor = true;
      this.rbMultiOcrDisabled.CheckedChanged += new System.EventHandler(this.rmMultiOcrDisabled_CheckedChanged);
      // 
      // rbMultiOcrEnabled
      // 
      this.rbMultiOcrEnabled.AutoSize = true;
      this.rbMultiOcrEnabled.Checked = true;
      this.rbMultiOcrEnabled.Location = new System.Drawing.Point(3, 3);
      this.rbMultiOcrEnabled.Name = "rbMultiOcrEnabled";
      this.rbMultiOcrEnabled.Size = new System.Drawing.Size(39, 17);
      this.rbMultiOcrEnabled.TabIndex = 30;
      this.rbMultiOcrEnabled.TabStop = true;
      this.rbMultiOcrEnabled.Text = "Ein";
      this.rbMultiOcrEnabled.UseVisualStyleBackColor = true;
      this.rbMultiOcrEnabled.CheckedChanged += new System.EventHandler(this.rmMultiOcrEnabled_CheckedChanged);
      // 
      // labelControl10
      // 
      this.labelControl10.Location = new System.Drawing.Point(5, 60);
      this.labelControl10.Name = "labelControl10";
      this.labelControl10.Size = new System.Drawing.Size(78, 13);
      this.labelControl10.TabIndex = 31;
      this.labelControl10.Text = "Archivassembly:";
      // 
      // cmbAcrchiveLinkAssemblyId
      // 
      this.cmbAcrchiveLinkAssemblyId.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbAcrchiveLinkAssemblyId.FormattingEnabled = true;
      this.cmbAcrchiveLinkAssemblyId.Location = new System.Drawing.Point(94, 57);
      this.cmbAcrchiveLinkAssemblyId.Name = "cmbAcrchiveLinkAssemblyId";
      this.cmbAcrchiveLinkAssemblyId.Size = new System.Drawing.Size(169, 21);
      this.cmbAcrchiveLinkAssemblyId.TabIndex = 30;
      this.cmbAcrchiveLinkAssemblyId.SelectedIndexChanged += new System.EventHandler(this.cmbAcrchiveLinkAssemblyId_SelectedIndexChanged);
      // 
      // labelControl9
      // 
      this.labelControl9.Location = new System.Drawing.Point(4, 33);
      this.labelControl9.Name = "labelControl9";
      this.labelControl9.Size = new System.Drawing.Size(47, 13);
      this.labelControl9.TabIndex = 29;
      this.labelControl9.Text = "FF-Script:";
      // 
      // cmbScript
      // 
      this.cmbScript.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbScript.FormattingEnabled = true;
      this.cmbScript.Location = new System.Drawing.Point(94, 30);
      this.cmbScript.Name = "cmbScript";
      this.cmbScript.Size = new System.Drawing.Size(168, 21);
      this.cmbScript.TabIndex = 28;
      this.cmbScript.SelectedIndexChanged += new System.EventHandler(this.cmbScript_SelectedIndexChanged);
      // 
      // cmbOCRPlugin
      // 
      this.cmbOCRPlugin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbOCRPlugin.FormattingEnabled = true;
      this.cmbOCRPlugin.Location = new System.Drawing.Point(93, 3);
      this.cmbOCRPlugin.Name = "cmbOCRPlugin";
      this.cmbOCRPlugin.Size = new System.Drawing.Size(169, 21);
      this.cmbOCRPlugin.TabIndex = 26;
      this.cmbOCRPlugin.SelectedIndexChanged += new System.EventHandler(this.cmbOCRPlugin_SelectedIndexChanged);
      // 
      // labelControl8
      // 
      this.labelControl8.Location = new System.Drawing.Point(4, 6);
      this.labelControl8.Name = "labelControl8";
      this.labelControl8.Size = new System.Drawing.Size(58, 13);
      this.labelControl8.TabIndex = 27;
      this.labelControl8.Text = "OCR-Plugin:";
      // 
      // btnCustomSettings
      // 
      this.btnCustomSettings.Location = new System.Drawing.Point(268, 3);
      this.btnCustomSettings.Name = "btnCustomSettings";
      this.btnCustomSettings.Size = new System.Drawing.Size(193, 27);
      this.btnCustomSettings.TabIndex = 41;
      this.btnCustomSettings.Text = "Benutzerdefinierte Einstellungen";
      this.btnCustomSettings.Click += new System.EventHandler(this.btnCustomSettings_Click);
      // 
      // ProfileAdvandedOptionsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "ProfileAdvandedOptionsControl";
      this.Size = new System.Drawing.Size(1099, 782);
      this.Load += new System.EventHandler(this.ProfileAdvandedOptionsControl_Load);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.projectPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
      this.xtraTabControl1.ResumeLayout(false);
      this.xtraTabPageFileImport.ResumeLayout(false);
      this.xtraTabPageDocumentDirectionConfiguration.ResumeLayout(false);
      this.xtraTabPageMasterDataRecognitionConfiguration.ResumeLayout(false);
      this.xtraTabPageFileNameGenerator.ResumeLayout(false);
      this.xtraTabPageDocumentExport.ResumeLayout(false);
      this.xtraTabPageStorage.ResumeLayout(false);
      this.xtraTabPageSDK.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.developerXtraTabControl)).EndInit();
      this.developerXtraTabControl.ResumeLayout(false);
      this.xtraTabPageInputSDK.ResumeLayout(false);
      this.flowLayoutPanel1.ResumeLayout(false);
      this.xtraTabPageOcr.ResumeLayout(false);
      this.flowLayoutPanel2.ResumeLayout(false);
      this.xtraTabPageRecognitionSDK.ResumeLayout(false);
      this.flowLayoutPanel3.ResumeLayout(false);
      this.xtraTabPageCompletion.ResumeLayout(false);
      this.flowLayoutPanel4.ResumeLayout(false);
      this.xtraTabPageExport.ResumeLayout(false);
      this.flowLayoutPanel5.ResumeLayout(false);
      this.xtraTabPageTrainingSDK.ResumeLayout(false);
      this.mainDataXtraTabPage.ResumeLayout(false);
      this.flowLayoutPanel6.ResumeLayout(false);
      this.xtraTabPageAdmin.ResumeLayout(false);
      this.xtraTabPageSonstiges.ResumeLayout(false);
      this.xtraTabPageSonstiges.PerformLayout();
      this.pnlExpertVersion.ResumeLayout(false);
      this.pnlExpertVersion.PerformLayout();
      this.pnlFreeform.ResumeLayout(false);
      this.pnlFreeform.PerformLayout();
      this.showMagnifierPanel.ResumeLayout(false);
      this.showMagnifierPanel.PerformLayout();
      this.enableStorageOfOcrFilesPanel.ResumeLayout(false);
      this.enableStorageOfOcrFilesPanel.PerformLayout();
      this.panel6.ResumeLayout(false);
      this.panel6.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.panel5.ResumeLayout(false);
      this.panel5.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private DocumentDirectionConfigControl documentDirectionConfigControl;
    private AddresseeDeterminationConfigControl addresseeDeterminationConfigControl;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageDocumentDirectionConfiguration;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageMasterDataRecognitionConfiguration;
    public System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Panel projectPanel;
    private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageSonstiges;
    private DevExpress.XtraEditors.LabelControl labelControl10;
    private System.Windows.Forms.ComboBox cmbAcrchiveLinkAssemblyId;
    private DevExpress.XtraEditors.LabelControl labelControl9;
    private System.Windows.Forms.ComboBox cmbScript;
    private System.Windows.Forms.ComboBox cmbOCRPlugin;
    private DevExpress.XtraEditors.LabelControl labelControl8;
    private System.Windows.Forms.Panel pnlFreeform;
    private System.Windows.Forms.RadioButton rbFreeFormDisabled;
    private System.Windows.Forms.RadioButton rbFreeFormEnabled;
    private DevExpress.XtraEditors.LabelControl labelControl12;
    private DevExpress.XtraEditors.SimpleButton btnOk;
    private DevExpress.XtraEditors.SimpleButton btnCancel;
    private System.Windows.Forms.Label lblProfileName;
    private System.Windows.Forms.Label label1;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageStorage;
    private WorkflowStationConfigControl workflowStationConfigControl1;
    private DevExpress.XtraEditors.SimpleButton btnCustomSettings;
    private System.Windows.Forms.Panel panel5;
    private System.Windows.Forms.RadioButton rbMultiOcrDisabled;
    private System.Windows.Forms.RadioButton rbMultiOcrEnabled;
    private DevExpress.XtraEditors.LabelControl labelControl1;
    private System.Windows.Forms.Panel pnlExpertVersion;
    private DevExpress.XtraEditors.LabelControl labelControl2;
    private System.Windows.Forms.Panel panel6;
    private System.Windows.Forms.RadioButton rbSaveUSerActionsDisabled;
    private System.Windows.Forms.RadioButton rbSaveUserActionsEnabled;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageSDK;
    private DevExpress.XtraTab.XtraTabControl developerXtraTabControl;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageInputSDK;
    private DevExpress.XtraEditors.SimpleButton btnPreInputFileProcessing;
    private DevExpress.XtraEditors.SimpleButton btnPreBatchProcessing;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageRecognitionSDK;
    private DevExpress.XtraEditors.SimpleButton btnPostProcessing;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageCompletion;
    private DevExpress.XtraEditors.SimpleButton btnPreDocumentLoading;
    private DevExpress.XtraEditors.SimpleButton btnOnLeaveField;
    private DevExpress.XtraEditors.SimpleButton btnOnKeyPress;
    private DevExpress.XtraEditors.SimpleButton preDocumentSaving;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageExport;
    private DevExpress.XtraEditors.SimpleButton btnPreExportFileProcessing;
    private DevExpress.XtraEditors.SimpleButton btnExportMainRun;
    private DevExpress.XtraEditors.SimpleButton btnCustomForm;
    private DevExpress.XtraEditors.SimpleButton btnLineItemControl;
    private System.Windows.Forms.Panel enableStorageOfOcrFilesPanel;
    private System.Windows.Forms.RadioButton rbEnableStorageOfOcrFilesDisabledButton;
    private System.Windows.Forms.RadioButton rbEnableStorageOfOcrFilesEnabledButton;
    private DevExpress.XtraEditors.LabelControl enableStorageOfOcrFilesLabel;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageTrainingSDK;
    private DevExpress.XtraEditors.SimpleButton btnTrainingTab;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageOcr;
    private DevExpress.XtraEditors.SimpleButton btnCustomOcr;
    private DevExpress.XtraEditors.SimpleButton btnCompletionControl;
    private DevExpress.XtraEditors.SimpleButton btnAdditionalContactForm;
    private System.Windows.Forms.Panel showMagnifierPanel;
    private System.Windows.Forms.RadioButton rbShowMagnifierDisabled;
    private System.Windows.Forms.RadioButton rbShowMagnifierEnabled;
    private DevExpress.XtraEditors.LabelControl showMagnifierlabelControl;
    private DevExpress.XtraEditors.LabelControl labelControl3;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.RadioButton rbDisableBayes;
    private System.Windows.Forms.RadioButton rbEnableBayes;
    private DevExpress.XtraEditors.SimpleButton btnPostDocumentLoading;
    private DevExpress.XtraEditors.SimpleButton btnCompletionImageFile;
    private DevExpress.XtraEditors.SimpleButton btnIgnorePageInOcr;
    private DevExpress.XtraEditors.SimpleButton btnIgnorePageInRecognition;
    private DevExpress.XtraEditors.SimpleButton btnPostRecognition;
    private DevExpress.XtraEditors.SimpleButton btnCustomProcessingLog;
    private DevExpress.XtraTab.XtraTabPage mainDataXtraTabPage;
    private DevExpress.XtraEditors.SimpleButton mainDataSyncDefinitionButton;
    private DevExpress.XtraEditors.SimpleButton btnExecuteMasterDataImport;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageAdmin;
    private DevExpress.XtraTab.XtraTabPage xtraTabAdressTypes;
    private DevExpress.XtraEditors.SimpleButton btnAdvancedOptionsAdminTab;
    private DevExpress.XtraEditors.SimpleButton customJalretorExportButton;
    private DevExpress.XtraEditors.SimpleButton btnCustomJalretorWorkflow;
    private DevExpress.XtraEditors.SimpleButton btnExportConditions;
    private DevExpress.XtraEditors.SimpleButton btnCreateSendergroups;
    private DevExpress.XtraEditors.SimpleButton btnExportCompanyOrganizationvalreZa;
    private DevExpress.XtraEditors.SimpleButton btnPreBookingTableSelection;
    private DevExpress.XtraEditors.SimpleButton btnReferenceSystemTableCreation;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageFileImport;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageDocumentExport;
    private valreza.Learning.WinForms.Import.FileImportAdminControl fileImportAdminControl1;
    private valreza.Learning.WinForms.Import.FileExportAdminControl fileExportAdminControl1;
    private DevExpress.XtraTab.XtraTabPage xtraTabPageFileNameGenerator;
    private valreza.Learning.WinForms.Barcodes.BarcodeControl barcodeControl;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel5;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel6;
  }
}
