namespace valreza.BarcodeRecognizer
{
    partial class frmBarcodeSettings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBarcodeSettings));
            this.grpbxSeperatingSettings = new System.Windows.Forms.GroupBox();
            this.lbToleranceInfo = new System.Windows.Forms.Label();
            this.tbTolerance = new System.Windows.Forms.TrackBar();
            this.chkbxDropEmptyPages = new System.Windows.Forms.CheckBox();
            this.grpbxBarcodePageActions = new System.Windows.Forms.GroupBox();
            this.rbtnBarcodePageDrop = new System.Windows.Forms.RadioButton();
            this.rbtnBarcodePageKeep = new System.Windows.Forms.RadioButton();
            this.grpbxBarcodeOnPage = new System.Windows.Forms.GroupBox();
            this.rbtnBarcodeOnLastPage = new System.Windows.Forms.RadioButton();
            this.rbtnBarcodeOnFirstPage = new System.Windows.Forms.RadioButton();
            this.chkbxEnableSplitting = new System.Windows.Forms.CheckBox();
            this.btnPrintSeperatorSheet = new System.Windows.Forms.Button();
            this.chkbxSeperatorSheet = new System.Windows.Forms.CheckBox();
            this.chkbxBarcodeToXML = new System.Windows.Forms.CheckBox();
            this.tbctrlSettings = new System.Windows.Forms.TabControl();
            this.tbpOutput = new System.Windows.Forms.TabPage();
            this.txtCreateSeperatorSheet = new System.Windows.Forms.TextBox();
            this.btnCreateSeperatorSheet = new System.Windows.Forms.Button();
            this.tbpFilename = new System.Windows.Forms.TabPage();
            this.chkAppendFileToBarcode = new System.Windows.Forms.CheckBox();
            this.btnDeleteCounters = new System.Windows.Forms.Button();
            this.txtPreview = new System.Windows.Forms.TextBox();
            this.chkbxDynamicFileName = new System.Windows.Forms.CheckBox();
            this.grpbxFilenameLayout = new System.Windows.Forms.GroupBox();
            this.btnDeleteBarcodeCounter = new System.Windows.Forms.Button();
            this.lbPartValue6 = new System.Windows.Forms.Label();
            this.txtPart6 = new System.Windows.Forms.TextBox();
            this.lbPart6 = new System.Windows.Forms.Label();
            this.cbxPart6 = new System.Windows.Forms.ComboBox();
            this.lbPartValue5 = new System.Windows.Forms.Label();
            this.txtPart5 = new System.Windows.Forms.TextBox();
            this.lbPart5 = new System.Windows.Forms.Label();
            this.cbxPart5 = new System.Windows.Forms.ComboBox();
            this.lbPartValue4 = new System.Windows.Forms.Label();
            this.txtPart4 = new System.Windows.Forms.TextBox();
            this.lbPart4 = new System.Windows.Forms.Label();
            this.cbxPart4 = new System.Windows.Forms.ComboBox();
            this.lbPartValue3 = new System.Windows.Forms.Label();
            this.txtPart3 = new System.Windows.Forms.TextBox();
            this.lbPart3 = new System.Windows.Forms.Label();
            this.cbxPart3 = new System.Windows.Forms.ComboBox();
            this.lbPartValue2 = new System.Windows.Forms.Label();
            this.txtPart2 = new System.Windows.Forms.TextBox();
            this.lbPart2 = new System.Windows.Forms.Label();
            this.cbxPart2 = new System.Windows.Forms.ComboBox();
            this.lbPartValue1 = new System.Windows.Forms.Label();
            this.txtPart1 = new System.Windows.Forms.TextBox();
            this.lbFieldSeperator = new System.Windows.Forms.Label();
            this.cbxFieldSeperator = new System.Windows.Forms.ComboBox();
            this.lbPart1 = new System.Windows.Forms.Label();
            this.lbPart = new System.Windows.Forms.Label();
            this.cbxPart1 = new System.Windows.Forms.ComboBox();
            this.chkbxBarcodeInOutput = new System.Windows.Forms.CheckBox();
            this.chkbxFileNameInOutput = new System.Windows.Forms.CheckBox();
            this.lbPreview = new System.Windows.Forms.Label();
            this.tbpBarcodeRestrictions = new System.Windows.Forms.TabPage();
            this.tblpRestrictions = new System.Windows.Forms.TableLayoutPanel();
            this.lbRegularExpression = new System.Windows.Forms.Label();
            this.lbMinLength = new System.Windows.Forms.Label();
            this.txtMaxLength = new System.Windows.Forms.TextBox();
            this.lbMaxLength = new System.Windows.Forms.Label();
            this.txtRegularExpression = new System.Windows.Forms.TextBox();
            this.txtMinLength = new System.Windows.Forms.TextBox();
            this.tbpWindowsService = new System.Windows.Forms.TabPage();
            this.servicePasswordLabel = new System.Windows.Forms.Label();
            this.servicePasswordTextBox = new System.Windows.Forms.TextBox();
            this.serviceUserLabel = new System.Windows.Forms.Label();
            this.serviceUserTextBox = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.prgbStatusService = new System.Windows.Forms.ProgressBar();
            this.btnStartService = new System.Windows.Forms.Button();
            this.btnDeinstallService = new System.Windows.Forms.Button();
            this.btnStopService = new System.Windows.Forms.Button();
            this.tbpScheduler = new System.Windows.Forms.TabPage();
            this.barcodeSchedulerControl = new valreza.BarcodeRecognizer.BarcodeSchedulerControl();
            this.errIllegalCharInFreeText = new System.Windows.Forms.ErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.grpbxSeperatingSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbTolerance)).BeginInit();
            this.grpbxBarcodePageActions.SuspendLayout();
            this.grpbxBarcodeOnPage.SuspendLayout();
            this.tbctrlSettings.SuspendLayout();
            this.tbpOutput.SuspendLayout();
            this.tbpFilename.SuspendLayout();
            this.grpbxFilenameLayout.SuspendLayout();
            this.tbpBarcodeRestrictions.SuspendLayout();
            this.tblpRestrictions.SuspendLayout();
            this.tbpWindowsService.SuspendLayout();
            this.tbpScheduler.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errIllegalCharInFreeText)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.splitContainer.Panel1.Controls.Add(this.tbctrlSettings);
            this.splitContainer.Size = new System.Drawing.Size(418, 417);
            this.splitContainer.SplitterDistance = 369;
            // 
            // grpbxSeperatingSettings
            // 
            this.grpbxSeperatingSettings.Controls.Add(this.lbToleranceInfo);
            this.grpbxSeperatingSettings.Controls.Add(this.tbTolerance);
            this.grpbxSeperatingSettings.Controls.Add(this.chkbxDropEmptyPages);
            this.grpbxSeperatingSettings.Controls.Add(this.grpbxBarcodePageActions);
            this.grpbxSeperatingSettings.Controls.Add(this.grpbxBarcodeOnPage);
            this.grpbxSeperatingSettings.Controls.Add(this.chkbxEnableSplitting);
            this.grpbxSeperatingSettings.Location = new System.Drawing.Point(8, 84);
            this.grpbxSeperatingSettings.Name = "grpbxSeperatingSettings";
            this.grpbxSeperatingSettings.Size = new System.Drawing.Size(332, 253);
            this.grpbxSeperatingSettings.TabIndex = 0;
            this.grpbxSeperatingSettings.TabStop = false;
            this.grpbxSeperatingSettings.Text = "Einstellungen Seitentrennung";
            // 
            // lbToleranceInfo
            // 
            this.lbToleranceInfo.AutoSize = true;
            this.lbToleranceInfo.Location = new System.Drawing.Point(6, 229);
            this.lbToleranceInfo.Name = "lbToleranceInfo";
            this.lbToleranceInfo.Size = new System.Drawing.Size(0, 13);
            this.lbToleranceInfo.TabIndex = 10;
            // 
            // tbTolerance
            // 
            this.tbTolerance.LargeChange = 50;
            this.tbTolerance.Location = new System.Drawing.Point(148, 197);
            this.tbTolerance.Maximum = 500;
            this.tbTolerance.Name = "tbTolerance";
            this.tbTolerance.Size = new System.Drawing.Size(149, 45);
            this.tbTolerance.SmallChange = 50;
            this.tbTolerance.TabIndex = 9;
            this.tbTolerance.TickFrequency = 50;
            this.tbTolerance.ValueChanged += new System.EventHandler(this.tbTolerance_ValueChanged);
            this.tbTolerance.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbTolerance_MouseUp);
            // 
            // chkbxDropEmptyPages
            // 
            this.chkbxDropEmptyPages.AutoSize = true;
            this.chkbxDropEmptyPages.Location = new System.Drawing.Point(6, 202);
            this.chkbxDropEmptyPages.Name = "chkbxDropEmptyPages";
            this.chkbxDropEmptyPages.Size = new System.Drawing.Size(136, 17);
            this.chkbxDropEmptyPages.TabIndex = 8;
            this.chkbxDropEmptyPages.Text = "Leere Seiten verwerfen";
            this.chkbxDropEmptyPages.UseVisualStyleBackColor = true;
            // 
            // grpbxBarcodePageActions
            // 
            this.grpbxBarcodePageActions.Controls.Add(this.rbtnBarcodePageDrop);
            this.grpbxBarcodePageActions.Controls.Add(this.rbtnBarcodePageKeep);
            this.grpbxBarcodePageActions.Enabled = false;
            this.grpbxBarcodePageActions.Location = new System.Drawing.Point(6, 122);
            this.grpbxBarcodePageActions.Name = "grpbxBarcodePageActions";
            this.grpbxBarcodePageActions.Size = new System.Drawing.Size(291, 74);
            this.grpbxBarcodePageActions.TabIndex = 2;
            this.grpbxBarcodePageActions.TabStop = false;
            this.grpbxBarcodePageActions.Text = "Seite mit Barcode...";
            // 
            // rbtnBarcodePageDrop
            // 
            this.rbtnBarcodePageDrop.AutoSize = true;
            this.rbtnBarcodePageDrop.Location = new System.Drawing.Point(16, 42);
            this.rbtnBarcodePageDrop.Name = "rbtnBarcodePageDrop";
            this.rbtnBarcodePageDrop.Size = new System.Drawing.Size(72, 17);
            this.rbtnBarcodePageDrop.TabIndex = 5;
            this.rbtnBarcodePageDrop.Text = "verwerfen";
            this.rbtnBarcodePageDrop.UseVisualStyleBackColor = true;
            this.rbtnBarcodePageDrop.CheckedChanged += new System.EventHandler(this.rbtnBarcodePageDrop_CheckedChanged);
            // 
            // rbtnBarcodePageKeep
            // 
            this.rbtnBarcodePageKeep.AutoSize = true;
            this.rbtnBarcodePageKeep.Checked = true;
            this.rbtnBarcodePageKeep.Location = new System.Drawing.Point(16, 19);
            this.rbtnBarcodePageKeep.Name = "rbtnBarcodePageKeep";
            this.rbtnBarcodePageKeep.Size = new System.Drawing.Size(80, 17);
            this.rbtnBarcodePageKeep.TabIndex = 9;
            this.rbtnBarcodePageKeep.TabStop = true;
            this.rbtnBarcodePageKeep.Text = "beibehalten";
            this.rbtnBarcodePageKeep.UseVisualStyleBackColor = true;
            this.rbtnBarcodePageKeep.CheckedChanged += new System.EventHandler(this.rbtnBarcodePageKeep_CheckedChanged);
            // 
            // grpbxBarcodeOnPage
            // 
            this.grpbxBarcodeOnPage.Controls.Add(this.rbtnBarcodeOnLastPage);
            this.grpbxBarcodeOnPage.Controls.Add(this.rbtnBarcodeOnFirstPage);
            this.grpbxBarcodeOnPage.Enabled = false;
            this.grpbxBarcodeOnPage.Location = new System.Drawing.Point(6, 42);
            this.grpbxBarcodeOnPage.Name = "grpbxBarcodeOnPage";
            this.grpbxBarcodeOnPage.Size = new System.Drawing.Size(291, 74);
            this.grpbxBarcodeOnPage.TabIndex = 1;
            this.grpbxBarcodeOnPage.TabStop = false;
            this.grpbxBarcodeOnPage.Text = "Barcode befindet sich auf der...";
            // 
            // rbtnBarcodeOnLastPage
            // 
            this.rbtnBarcodeOnLastPage.AutoSize = true;
            this.rbtnBarcodeOnLastPage.Location = new System.Drawing.Point(16, 42);
            this.rbtnBarcodeOnLastPage.Name = "rbtnBarcodeOnLastPage";
            this.rbtnBarcodeOnLastPage.Size = new System.Drawing.Size(83, 17);
            this.rbtnBarcodeOnLastPage.TabIndex = 3;
            this.rbtnBarcodeOnLastPage.Text = "letzten Seite";
            this.rbtnBarcodeOnLastPage.UseVisualStyleBackColor = true;
            this.rbtnBarcodeOnLastPage.CheckedChanged += new System.EventHandler(this.rbtnBarcodeOnLastPage_CheckedChanged);
            // 
            // rbtnBarcodeOnFirstPage
            // 
            this.rbtnBarcodeOnFirstPage.AutoSize = true;
            this.rbtnBarcodeOnFirstPage.Checked = true;
            this.rbtnBarcodeOnFirstPage.Location = new System.Drawing.Point(16, 19);
            this.rbtnBarcodeOnFirstPage.Name = "rbtnBarcodeOnFirstPage";
            this.rbtnBarcodeOnFirstPage.Size = new System.Drawing.Size(81, 17);
            this.rbtnBarcodeOnFirstPage.TabIndex = 8;
            this.rbtnBarcodeOnFirstPage.TabStop = true;
            this.rbtnBarcodeOnFirstPage.Text = "ersten Seite";
            this.rbtnBarcodeOnFirstPage.UseVisualStyleBackColor = true;
            this.rbtnBarcodeOnFirstPage.CheckedChanged += new System.EventHandler(this.rbtnBarcodeOnFirstPage_CheckedChanged);
            // 
            // chkbxEnableSplitting
            // 
            this.chkbxEnableSplitting.AutoSize = true;
            this.chkbxEnableSplitting.Location = new System.Drawing.Point(6, 19);
            this.chkbxEnableSplitting.Name = "chkbxEnableSplitting";
            this.chkbxEnableSplitting.Size = new System.Drawing.Size(147, 17);
            this.chkbxEnableSplitting.TabIndex = 7;
            this.chkbxEnableSplitting.Text = "Seitentrennung aktivieren";
            this.chkbxEnableSplitting.UseVisualStyleBackColor = true;
            this.chkbxEnableSplitting.CheckedChanged += new System.EventHandler(this.chkbxEnableSplitting_CheckedChanged);
            // 
            // btnPrintSeperatorSheet
            // 
            this.btnPrintSeperatorSheet.Enabled = false;
            this.btnPrintSeperatorSheet.Location = new System.Drawing.Point(239, 26);
            this.btnPrintSeperatorSheet.Name = "btnPrintSeperatorSheet";
            this.btnPrintSeperatorSheet.Size = new System.Drawing.Size(117, 23);
            this.btnPrintSeperatorSheet.TabIndex = 5;
            this.btnPrintSeperatorSheet.Text = "Trennblatt drucken";
            this.btnPrintSeperatorSheet.UseVisualStyleBackColor = true;
            this.btnPrintSeperatorSheet.Click += new System.EventHandler(this.btnPrintSeperatorSheet_Click);
            // 
            // chkbxSeperatorSheet
            // 
            this.chkbxSeperatorSheet.AutoSize = true;
            this.chkbxSeperatorSheet.Location = new System.Drawing.Point(8, 30);
            this.chkbxSeperatorSheet.Name = "chkbxSeperatorSheet";
            this.chkbxSeperatorSheet.Size = new System.Drawing.Size(176, 17);
            this.chkbxSeperatorSheet.TabIndex = 3;
            this.chkbxSeperatorSheet.Text = "Standard Trennblatt verwenden";
            this.chkbxSeperatorSheet.UseVisualStyleBackColor = true;
            this.chkbxSeperatorSheet.CheckedChanged += new System.EventHandler(this.chkbxSeperatorSheet_CheckedChanged);
            // 
            // chkbxBarcodeToXML
            // 
            this.chkbxBarcodeToXML.AutoSize = true;
            this.chkbxBarcodeToXML.Location = new System.Drawing.Point(8, 6);
            this.chkbxBarcodeToXML.Name = "chkbxBarcodeToXML";
            this.chkbxBarcodeToXML.Size = new System.Drawing.Size(241, 17);
            this.chkbxBarcodeToXML.TabIndex = 2;
            this.chkbxBarcodeToXML.Text = "Barcode Informationen in Xml Datei speichern";
            this.chkbxBarcodeToXML.UseVisualStyleBackColor = true;
            this.chkbxBarcodeToXML.CheckedChanged += new System.EventHandler(this.chkbxBarcodeToXML_CheckedChanged);
            // 
            // tbctrlSettings
            // 
            this.tbctrlSettings.Controls.Add(this.tbpOutput);
            this.tbctrlSettings.Controls.Add(this.tbpFilename);
            this.tbctrlSettings.Controls.Add(this.tbpBarcodeRestrictions);
            this.tbctrlSettings.Controls.Add(this.tbpWindowsService);
            this.tbctrlSettings.Controls.Add(this.tbpScheduler);
            this.tbctrlSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbctrlSettings.Location = new System.Drawing.Point(0, 0);
            this.tbctrlSettings.Name = "tbctrlSettings";
            this.tbctrlSettings.SelectedIndex = 0;
            this.tbctrlSettings.Size = new System.Drawing.Size(418, 369);
            this.tbctrlSettings.TabIndex = 1;
            // 
            // tbpOutput
            // 
            this.tbpOutput.BackColor = System.Drawing.Color.White;
            this.tbpOutput.Controls.Add(this.txtCreateSeperatorSheet);
            this.tbpOutput.Controls.Add(this.btnCreateSeperatorSheet);
            this.tbpOutput.Controls.Add(this.grpbxSeperatingSettings);
            this.tbpOutput.Controls.Add(this.btnPrintSeperatorSheet);
            this.tbpOutput.Controls.Add(this.chkbxSeperatorSheet);
            this.tbpOutput.Controls.Add(this.chkbxBarcodeToXML);
            this.tbpOutput.Location = new System.Drawing.Point(4, 22);
            this.tbpOutput.Name = "tbpOutput";
            this.tbpOutput.Padding = new System.Windows.Forms.Padding(3);
            this.tbpOutput.Size = new System.Drawing.Size(410, 343);
            this.tbpOutput.TabIndex = 0;
            this.tbpOutput.Text = "Output";
            // 
            // txtCreateSeperatorSheet
            // 
            this.txtCreateSeperatorSheet.Location = new System.Drawing.Point(8, 57);
            this.txtCreateSeperatorSheet.Name = "txtCreateSeperatorSheet";
            this.txtCreateSeperatorSheet.Size = new System.Drawing.Size(184, 20);
            this.txtCreateSeperatorSheet.TabIndex = 4;
            // 
            // btnCreateSeperatorSheet
            // 
            this.btnCreateSeperatorSheet.Location = new System.Drawing.Point(198, 55);
            this.btnCreateSeperatorSheet.Name = "btnCreateSeperatorSheet";
            this.btnCreateSeperatorSheet.Size = new System.Drawing.Size(158, 23);
            this.btnCreateSeperatorSheet.TabIndex = 6;
            this.btnCreateSeperatorSheet.Text = "Eigenes Trennblatt erstellen";
            this.btnCreateSeperatorSheet.UseVisualStyleBackColor = true;
            this.btnCreateSeperatorSheet.Click += new System.EventHandler(this.btnCreateSeperatorSheet_Click);
            // 
            // tbpFilename
            // 
            this.tbpFilename.BackColor = System.Drawing.Color.White;
            this.tbpFilename.Controls.Add(this.chkAppendFileToBarcode);
            this.tbpFilename.Controls.Add(this.btnDeleteCounters);
            this.tbpFilename.Controls.Add(this.txtPreview);
            this.tbpFilename.Controls.Add(this.chkbxDynamicFileName);
            this.tbpFilename.Controls.Add(this.grpbxFilenameLayout);
            this.tbpFilename.Controls.Add(this.chkbxBarcodeInOutput);
            this.tbpFilename.Controls.Add(this.chkbxFileNameInOutput);
            this.tbpFilename.Controls.Add(this.lbPreview);
            this.tbpFilename.Location = new System.Drawing.Point(4, 22);
            this.tbpFilename.Name = "tbpFilename";
            this.tbpFilename.Padding = new System.Windows.Forms.Padding(3);
            this.tbpFilename.Size = new System.Drawing.Size(410, 343);
            this.tbpFilename.TabIndex = 4;
            this.tbpFilename.Text = "Datei Benennung";
            // 
            // chkAppendFileToBarcode
            // 
            this.chkAppendFileToBarcode.AutoSize = true;
            this.chkAppendFileToBarcode.Location = new System.Drawing.Point(6, 71);
            this.chkAppendFileToBarcode.Name = "chkAppendFileToBarcode";
            this.chkAppendFileToBarcode.Size = new System.Drawing.Size(244, 17);
            this.chkAppendFileToBarcode.TabIndex = 22;
            this.chkAppendFileToBarcode.Text = "Seiten an vorhandene Barcode Datei anfügen";
            this.chkAppendFileToBarcode.UseVisualStyleBackColor = true;
            this.chkAppendFileToBarcode.CheckedChanged += new System.EventHandler(this.chkAppendFileToBarcode_CheckedChanged);
            // 
            // btnDeleteCounters
            // 
            this.btnDeleteCounters.Location = new System.Drawing.Point(247, 6);
            this.btnDeleteCounters.Name = "btnDeleteCounters";
            this.btnDeleteCounters.Size = new System.Drawing.Size(146, 23);
            this.btnDeleteCounters.TabIndex = 14;
            this.btnDeleteCounters.Text = "Zähler löschen";
            this.btnDeleteCounters.UseVisualStyleBackColor = true;
            this.btnDeleteCounters.Click += new System.EventHandler(this.btnDeleteCounters_Click);
            // 
            // txtPreview
            // 
            this.txtPreview.Location = new System.Drawing.Point(65, 47);
            this.txtPreview.Name = "txtPreview";
            this.txtPreview.ReadOnly = true;
            this.txtPreview.Size = new System.Drawing.Size(264, 20);
            this.txtPreview.TabIndex = 13;
            this.txtPreview.Text = "Scan01_99000000057845_1.tif";
            // 
            // chkbxDynamicFileName
            // 
            this.chkbxDynamicFileName.AutoSize = true;
            this.chkbxDynamicFileName.Location = new System.Drawing.Point(6, 94);
            this.chkbxDynamicFileName.Name = "chkbxDynamicFileName";
            this.chkbxDynamicFileName.Size = new System.Drawing.Size(183, 17);
            this.chkbxDynamicFileName.TabIndex = 15;
            this.chkbxDynamicFileName.Text = "Dateinamen dynamisch erzeugen";
            this.chkbxDynamicFileName.UseVisualStyleBackColor = true;
            this.chkbxDynamicFileName.CheckedChanged += new System.EventHandler(this.chkbxDynamicFileName_CheckedChanged);
            // 
            // grpbxFilenameLayout
            // 
            this.grpbxFilenameLayout.Controls.Add(this.btnDeleteBarcodeCounter);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue6);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart6);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart6);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart6);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue5);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart5);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart5);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart5);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue4);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart4);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart4);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart4);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue3);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart3);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart3);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart3);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue2);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart2);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart2);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart2);
            this.grpbxFilenameLayout.Controls.Add(this.lbPartValue1);
            this.grpbxFilenameLayout.Controls.Add(this.txtPart1);
            this.grpbxFilenameLayout.Controls.Add(this.lbFieldSeperator);
            this.grpbxFilenameLayout.Controls.Add(this.cbxFieldSeperator);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart1);
            this.grpbxFilenameLayout.Controls.Add(this.lbPart);
            this.grpbxFilenameLayout.Controls.Add(this.cbxPart1);
            this.grpbxFilenameLayout.Enabled = false;
            this.grpbxFilenameLayout.Location = new System.Drawing.Point(1, 117);
            this.grpbxFilenameLayout.Name = "grpbxFilenameLayout";
            this.grpbxFilenameLayout.Size = new System.Drawing.Size(401, 221);
            this.grpbxFilenameLayout.TabIndex = 19;
            this.grpbxFilenameLayout.TabStop = false;
            this.grpbxFilenameLayout.Text = "Aufbau des Dateinamens";
            // 
            // btnDeleteBarcodeCounter
            // 
            this.btnDeleteBarcodeCounter.Location = new System.Drawing.Point(235, 188);
            this.btnDeleteBarcodeCounter.Name = "btnDeleteBarcodeCounter";
            this.btnDeleteBarcodeCounter.Size = new System.Drawing.Size(147, 23);
            this.btnDeleteBarcodeCounter.TabIndex = 29;
            this.btnDeleteBarcodeCounter.Text = "Barcodezähler löschen";
            this.btnDeleteBarcodeCounter.UseVisualStyleBackColor = true;
            this.btnDeleteBarcodeCounter.Click += new System.EventHandler(this.btnDeleteBarcodeCounter_Click);
            // 
            // lbPartValue6
            // 
            this.lbPartValue6.AutoSize = true;
            this.lbPartValue6.Location = new System.Drawing.Point(243, 157);
            this.lbPartValue6.Name = "lbPartValue6";
            this.lbPartValue6.Size = new System.Drawing.Size(33, 13);
            this.lbPartValue6.TabIndex = 26;
            this.lbPartValue6.Text = "Wert:";
            // 
            // txtPart6
            // 
            this.txtPart6.Enabled = false;
            this.txtPart6.Location = new System.Drawing.Point(282, 154);
            this.txtPart6.Name = "txtPart6";
            this.txtPart6.Size = new System.Drawing.Size(100, 20);
            this.txtPart6.TabIndex = 27;
            this.txtPart6.TextChanged += new System.EventHandler(this.txtPart_TextChanged);
            // 
            // lbPart6
            // 
            this.lbPart6.AutoSize = true;
            this.lbPart6.Location = new System.Drawing.Point(84, 157);
            this.lbPart6.Name = "lbPart6";
            this.lbPart6.Size = new System.Drawing.Size(16, 13);
            this.lbPart6.TabIndex = 24;
            this.lbPart6.Text = "6:";
            // 
            // cbxPart6
            // 
            this.cbxPart6.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart6.Enabled = false;
            this.cbxPart6.FormattingEnabled = true;
            this.cbxPart6.Location = new System.Drawing.Point(106, 154);
            this.cbxPart6.Name = "cbxPart6";
            this.cbxPart6.Size = new System.Drawing.Size(121, 21);
            this.cbxPart6.TabIndex = 26;
            this.cbxPart6.SelectedIndexChanged += new System.EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart6.EnabledChanged += new System.EventHandler(this.cbxPart_EnabledChanged);
            // 
            // lbPartValue5
            // 
            this.lbPartValue5.AutoSize = true;
            this.lbPartValue5.Location = new System.Drawing.Point(243, 130);
            this.lbPartValue5.Name = "lbPartValue5";
            this.lbPartValue5.Size = new System.Drawing.Size(33, 13);
            this.lbPartValue5.TabIndex = 22;
            this.lbPartValue5.Text = "Wert:";
            // 
            // txtPart5
            // 
            this.txtPart5.Enabled = false;
            this.txtPart5.Location = new System.Drawing.Point(282, 127);
            this.txtPart5.Name = "txtPart5";
            this.txtPart5.Size = new System.Drawing.Size(100, 20);
            this.txtPart5.TabIndex = 25;
            this.txtPart5.TextChanged += new System.EventHandler(this.txtPart_TextChanged);
            // 
            // lbPart5
            // 
            this.lbPart5.AutoSize = true;
            this.lbPart5.Location = new System.Drawing.Point(84, 130);
            this.lbPart5.Name = "lbPart5";
            this.lbPart5.Size = new System.Drawing.Size(16, 13);
            this.lbPart5.TabIndex = 20;
            this.lbPart5.Text = "5:";
            // 
            // cbxPart5
            // 
            this.cbxPart5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart5.Enabled = false;
            this.cbxPart5.FormattingEnabled = true;
            this.cbxPart5.Location = new System.Drawing.Point(106, 127);
            this.cbxPart5.Name = "cbxPart5";
            this.cbxPart5.Size = new System.Drawing.Size(121, 21);
            this.cbxPart5.TabIndex = 24;
            this.cbxPart5.SelectedIndexChanged += new System.EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart5.EnabledChanged += new System.EventHandler(this.cbxPart_EnabledChanged);
            // 
            // lbPartValue4
            // 
            this.lbPartValue4.AutoSize = true;
            this.lbPartValue4.Location = new System.Drawing.Point(243, 103);
            this.lbPartValue4.Name = "lbPartValue4";
            this.lbPartValue4.Size = new System.Drawing.Size(33, 13);
            this.lbPartValue4.TabIndex = 18;
            this.lbPartValue4.Text = "Wert:";
            // 
            // txtPart4
            // 
            this.txtPart4.Enabled = false;
            this.txtPart4.Location = new System.Drawing.Point(282, 100);
            this.txtPart4.Name = "txtPart4";
            this.txtPart4.Size = new System.Drawing.Size(100, 20);
            this.txtPart4.TabIndex = 23;
            this.txtPart4.TextChanged += new System.EventHandler(this.txtPart_TextChanged);
            // 
            // lbPart4
            // 
            this.lbPart4.AutoSize = true;
            this.lbPart4.Location = new System.Drawing.Point(84, 103);
            this.lbPart4.Name = "lbPart4";
            this.lbPart4.Size = new System.Drawing.Size(16, 13);
            this.lbPart4.TabIndex = 16;
            this.lbPart4.Text = "4:";
            // 
            // cbxPart4
            // 
            this.cbxPart4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart4.Enabled = false;
            this.cbxPart4.FormattingEnabled = true;
            this.cbxPart4.Location = new System.Drawing.Point(106, 100);
            this.cbxPart4.Name = "cbxPart4";
            this.cbxPart4.Size = new System.Drawing.Size(121, 21);
            this.cbxPart4.TabIndex = 22;
            this.cbxPart4.SelectedIndexChanged += new System.EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart4.EnabledChanged += new System.EventHandler(this.cbxPart_EnabledChanged);
            // 
            // lbPartValue3
            // 
            this.lbPartValue3.AutoSize = true;
            this.lbPartValue3.Location = new System.Drawing.Point(243, 76);
            this.lbPartValue3.Name = "lbPartValue3";
            this.lbPartValue3.Size = new System.Drawing.Size(33, 13);
            this.lbPartValue3.TabIndex = 14;
            this.lbPartValue3.Text = "Wert:";
            // 
            // txtPart3
            // 
            this.txtPart3.Enabled = false;
            this.txtPart3.Location = new System.Drawing.Point(282, 73);
            this.txtPart3.Name = "txtPart3";
            this.txtPart3.Size = new System.Drawing.Size(100, 20);
            this.txtPart3.TabIndex = 21;
            this.txtPart3.TextChanged += new System.EventHandler(this.txtPart_TextChanged);
            // 
            // lbPart3
            // 
            this.lbPart3.AutoSize = true;
            this.lbPart3.Location = new System.Drawing.Point(84, 76);
            this.lbPart3.Name = "lbPart3";
            this.lbPart3.Size = new System.Drawing.Size(16, 13);
            this.lbPart3.TabIndex = 12;
            this.lbPart3.Text = "3:";
            // 
            // cbxPart3
            // 
            this.cbxPart3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart3.Enabled = false;
            this.cbxPart3.FormattingEnabled = true;
            this.cbxPart3.Location = new System.Drawing.Point(106, 73);
            this.cbxPart3.Name = "cbxPart3";
            this.cbxPart3.Size = new System.Drawing.Size(121, 21);
            this.cbxPart3.TabIndex = 20;
            this.cbxPart3.SelectedIndexChanged += new System.EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart3.EnabledChanged += new System.EventHandler(this.cbxPart_EnabledChanged);
            // 
            // lbPartValue2
            // 
            this.lbPartValue2.AutoSize = true;
            this.lbPartValue2.Location = new System.Drawing.Point(243, 49);
            this.lbPartValue2.Name = "lbPartValue2";
            this.lbPartValue2.Size = new System.Drawing.Size(33, 13);
            this.lbPartValue2.TabIndex = 10;
            this.lbPartValue2.Text = "Wert:";
            // 
            // txtPart2
            // 
            this.txtPart2.Enabled = false;
            this.txtPart2.Location = new System.Drawing.Point(282, 46);
            this.txtPart2.Name = "txtPart2";
            this.txtPart2.Size = new System.Drawing.Size(100, 20);
            this.txtPart2.TabIndex = 19;
            this.txtPart2.TextChanged += new System.EventHandler(this.txtPart_TextChanged);
            // 
            // lbPart2
            // 
            this.lbPart2.AutoSize = true;
            this.lbPart2.Location = new System.Drawing.Point(84, 49);
            this.lbPart2.Name = "lbPart2";
            this.lbPart2.Size = new System.Drawing.Size(16, 13);
            this.lbPart2.TabIndex = 8;
            this.lbPart2.Text = "2:";
            // 
            // cbxPart2
            // 
            this.cbxPart2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart2.Enabled = false;
            this.cbxPart2.FormattingEnabled = true;
            this.cbxPart2.Location = new System.Drawing.Point(106, 46);
            this.cbxPart2.Name = "cbxPart2";
            this.cbxPart2.Size = new System.Drawing.Size(121, 21);
            this.cbxPart2.TabIndex = 18;
            this.cbxPart2.SelectedIndexChanged += new System.EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart2.EnabledChanged += new System.EventHandler(this.cbxPart_EnabledChanged);
            // 
            // lbPartValue1
            // 
            this.lbPartValue1.AutoSize = true;
            this.lbPartValue1.Location = new System.Drawing.Point(243, 22);
            this.lbPartValue1.Name = "lbPartValue1";
            this.lbPartValue1.Size = new System.Drawing.Size(33, 13);
            this.lbPartValue1.TabIndex = 6;
            this.lbPartValue1.Text = "Wert:";
            // 
            // txtPart1
            // 
            this.txtPart1.Enabled = false;
            this.txtPart1.Location = new System.Drawing.Point(282, 19);
            this.txtPart1.Name = "txtPart1";
            this.txtPart1.Size = new System.Drawing.Size(100, 20);
            this.txtPart1.TabIndex = 17;
            this.txtPart1.TextChanged += new System.EventHandler(this.txtPart_TextChanged);
            // 
            // lbFieldSeperator
            // 
            this.lbFieldSeperator.AutoSize = true;
            this.lbFieldSeperator.Location = new System.Drawing.Point(39, 193);
            this.lbFieldSeperator.Name = "lbFieldSeperator";
            this.lbFieldSeperator.Size = new System.Drawing.Size(63, 13);
            this.lbFieldSeperator.TabIndex = 4;
            this.lbFieldSeperator.Text = "Feldtrenner:";
            // 
            // cbxFieldSeperator
            // 
            this.cbxFieldSeperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFieldSeperator.FormattingEnabled = true;
            this.cbxFieldSeperator.Items.AddRange(new object[] {
            "_",
            "-",
            ".",
            ";",
            "\\"});
            this.cbxFieldSeperator.Location = new System.Drawing.Point(106, 190);
            this.cbxFieldSeperator.Name = "cbxFieldSeperator";
            this.cbxFieldSeperator.Size = new System.Drawing.Size(121, 21);
            this.cbxFieldSeperator.TabIndex = 28;
            this.cbxFieldSeperator.SelectedIndexChanged += new System.EventHandler(this.cbxFieldSeperator_SelectedIndexChanged);
            // 
            // lbPart1
            // 
            this.lbPart1.AutoSize = true;
            this.lbPart1.Location = new System.Drawing.Point(84, 22);
            this.lbPart1.Name = "lbPart1";
            this.lbPart1.Size = new System.Drawing.Size(16, 13);
            this.lbPart1.TabIndex = 2;
            this.lbPart1.Text = "1:";
            // 
            // lbPart
            // 
            this.lbPart.AutoSize = true;
            this.lbPart.Location = new System.Drawing.Point(17, 22);
            this.lbPart.Name = "lbPart";
            this.lbPart.Size = new System.Drawing.Size(27, 13);
            this.lbPart.TabIndex = 1;
            this.lbPart.Text = "Teil:";
            // 
            // cbxPart1
            // 
            this.cbxPart1.BackColor = System.Drawing.SystemColors.Window;
            this.cbxPart1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPart1.Enabled = false;
            this.cbxPart1.FormattingEnabled = true;
            this.cbxPart1.Location = new System.Drawing.Point(106, 19);
            this.cbxPart1.Name = "cbxPart1";
            this.cbxPart1.Size = new System.Drawing.Size(121, 21);
            this.cbxPart1.TabIndex = 16;
            this.cbxPart1.SelectedIndexChanged += new System.EventHandler(this.cbxPart_SelectedIndexChanged);
            this.cbxPart1.EnabledChanged += new System.EventHandler(this.cbxPart_EnabledChanged);
            // 
            // chkbxBarcodeInOutput
            // 
            this.chkbxBarcodeInOutput.AutoSize = true;
            this.chkbxBarcodeInOutput.Checked = true;
            this.chkbxBarcodeInOutput.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkbxBarcodeInOutput.Location = new System.Drawing.Point(6, 29);
            this.chkbxBarcodeInOutput.Name = "chkbxBarcodeInOutput";
            this.chkbxBarcodeInOutput.Size = new System.Drawing.Size(197, 17);
            this.chkbxBarcodeInOutput.TabIndex = 12;
            this.chkbxBarcodeInOutput.Text = "Barcode für Dateinamen verwenden";
            this.chkbxBarcodeInOutput.UseVisualStyleBackColor = true;
            this.chkbxBarcodeInOutput.CheckedChanged += new System.EventHandler(this.chkbxBarcodeInOutput_CheckedChanged);
            // 
            // chkbxFileNameInOutput
            // 
            this.chkbxFileNameInOutput.AutoSize = true;
            this.chkbxFileNameInOutput.Checked = true;
            this.chkbxFileNameInOutput.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkbxFileNameInOutput.Location = new System.Drawing.Point(6, 6);
            this.chkbxFileNameInOutput.Name = "chkbxFileNameInOutput";
            this.chkbxFileNameInOutput.Size = new System.Drawing.Size(227, 17);
            this.chkbxFileNameInOutput.TabIndex = 11;
            this.chkbxFileNameInOutput.Text = "Original Dateinamen für Output verwenden";
            this.chkbxFileNameInOutput.UseVisualStyleBackColor = true;
            this.chkbxFileNameInOutput.CheckedChanged += new System.EventHandler(this.chkbxFileNameInOutput_CheckedChanged);
            // 
            // lbPreview
            // 
            this.lbPreview.AutoSize = true;
            this.lbPreview.Location = new System.Drawing.Point(4, 50);
            this.lbPreview.Name = "lbPreview";
            this.lbPreview.Size = new System.Drawing.Size(55, 13);
            this.lbPreview.TabIndex = 16;
            this.lbPreview.Text = "Vorschau:";
            // 
            // tbpBarcodeRestrictions
            // 
            this.tbpBarcodeRestrictions.BackColor = System.Drawing.Color.White;
            this.tbpBarcodeRestrictions.Controls.Add(this.tblpRestrictions);
            this.tbpBarcodeRestrictions.Location = new System.Drawing.Point(4, 22);
            this.tbpBarcodeRestrictions.Name = "tbpBarcodeRestrictions";
            this.tbpBarcodeRestrictions.Padding = new System.Windows.Forms.Padding(3);
            this.tbpBarcodeRestrictions.Size = new System.Drawing.Size(410, 343);
            this.tbpBarcodeRestrictions.TabIndex = 1;
            this.tbpBarcodeRestrictions.Text = "Einschränkungen";
            // 
            // tblpRestrictions
            // 
            this.tblpRestrictions.ColumnCount = 2;
            this.tblpRestrictions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblpRestrictions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblpRestrictions.Controls.Add(this.lbRegularExpression, 0, 0);
            this.tblpRestrictions.Controls.Add(this.lbMinLength, 0, 1);
            this.tblpRestrictions.Controls.Add(this.txtMaxLength, 1, 2);
            this.tblpRestrictions.Controls.Add(this.lbMaxLength, 0, 2);
            this.tblpRestrictions.Controls.Add(this.txtRegularExpression, 1, 0);
            this.tblpRestrictions.Controls.Add(this.txtMinLength, 1, 1);
            this.tblpRestrictions.Location = new System.Drawing.Point(11, 6);
            this.tblpRestrictions.Name = "tblpRestrictions";
            this.tblpRestrictions.RowCount = 3;
            this.tblpRestrictions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tblpRestrictions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tblpRestrictions.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tblpRestrictions.Size = new System.Drawing.Size(345, 78);
            this.tblpRestrictions.TabIndex = 11;
            // 
            // lbRegularExpression
            // 
            this.lbRegularExpression.AutoSize = true;
            this.lbRegularExpression.Location = new System.Drawing.Point(3, 0);
            this.lbRegularExpression.Name = "lbRegularExpression";
            this.lbRegularExpression.Size = new System.Drawing.Size(104, 13);
            this.lbRegularExpression.TabIndex = 1;
            this.lbRegularExpression.Text = "Regulärer Ausdruck:";
            // 
            // lbMinLength
            // 
            this.lbMinLength.AutoSize = true;
            this.lbMinLength.Location = new System.Drawing.Point(3, 25);
            this.lbMinLength.Name = "lbMinLength";
            this.lbMinLength.Size = new System.Drawing.Size(73, 13);
            this.lbMinLength.TabIndex = 3;
            this.lbMinLength.Text = "Mindestlänge:";
            // 
            // txtMaxLength
            // 
            this.txtMaxLength.Location = new System.Drawing.Point(175, 53);
            this.txtMaxLength.Name = "txtMaxLength";
            this.txtMaxLength.Size = new System.Drawing.Size(167, 20);
            this.txtMaxLength.TabIndex = 4;
            this.txtMaxLength.Text = "99";
            // 
            // lbMaxLength
            // 
            this.lbMaxLength.AutoSize = true;
            this.lbMaxLength.Location = new System.Drawing.Point(3, 50);
            this.lbMaxLength.Name = "lbMaxLength";
            this.lbMaxLength.Size = new System.Drawing.Size(87, 13);
            this.lbMaxLength.TabIndex = 5;
            this.lbMaxLength.Text = "Maximale Länge:";
            // 
            // txtRegularExpression
            // 
            this.txtRegularExpression.Location = new System.Drawing.Point(175, 3);
            this.txtRegularExpression.Name = "txtRegularExpression";
            this.txtRegularExpression.Size = new System.Drawing.Size(167, 20);
            this.txtRegularExpression.TabIndex = 0;
            // 
            // txtMinLength
            // 
            this.txtMinLength.Location = new System.Drawing.Point(175, 28);
            this.txtMinLength.Name = "txtMinLength";
            this.txtMinLength.Size = new System.Drawing.Size(167, 20);
            this.txtMinLength.TabIndex = 2;
            this.txtMinLength.Text = "4";
            // 
            // tbpWindowsService
            // 
            this.tbpWindowsService.BackColor = System.Drawing.Color.White;
            this.tbpWindowsService.Controls.Add(this.servicePasswordLabel);
            this.tbpWindowsService.Controls.Add(this.servicePasswordTextBox);
            this.tbpWindowsService.Controls.Add(this.serviceUserLabel);
            this.tbpWindowsService.Controls.Add(this.serviceUserTextBox);
            this.tbpWindowsService.Controls.Add(this.textBox1);
            this.tbpWindowsService.Controls.Add(this.prgbStatusService);
            this.tbpWindowsService.Controls.Add(this.btnStartService);
            this.tbpWindowsService.Controls.Add(this.btnDeinstallService);
            this.tbpWindowsService.Controls.Add(this.btnStopService);
            this.tbpWindowsService.Location = new System.Drawing.Point(4, 22);
            this.tbpWindowsService.Name = "tbpWindowsService";
            this.tbpWindowsService.Size = new System.Drawing.Size(410, 343);
            this.tbpWindowsService.TabIndex = 2;
            this.tbpWindowsService.Text = "Windows Dienst";
            // 
            // servicePasswordLabel
            // 
            this.servicePasswordLabel.AutoSize = true;
            this.servicePasswordLabel.Location = new System.Drawing.Point(85, 248);
            this.servicePasswordLabel.Name = "servicePasswordLabel";
            this.servicePasswordLabel.Size = new System.Drawing.Size(56, 13);
            this.servicePasswordLabel.TabIndex = 23;
            this.servicePasswordLabel.Text = "Password:";
            // 
            // servicePasswordTextBox
            // 
            this.servicePasswordTextBox.Location = new System.Drawing.Point(159, 245);
            this.servicePasswordTextBox.Name = "servicePasswordTextBox";
            this.servicePasswordTextBox.PasswordChar = '*';
            this.servicePasswordTextBox.Size = new System.Drawing.Size(167, 20);
            this.servicePasswordTextBox.TabIndex = 22;
            // 
            // serviceUserLabel
            // 
            this.serviceUserLabel.AutoSize = true;
            this.serviceUserLabel.Location = new System.Drawing.Point(85, 222);
            this.serviceUserLabel.Name = "serviceUserLabel";
            this.serviceUserLabel.Size = new System.Drawing.Size(52, 13);
            this.serviceUserLabel.TabIndex = 21;
            this.serviceUserLabel.Text = "Benutzer:";
            // 
            // serviceUserTextBox
            // 
            this.serviceUserTextBox.Location = new System.Drawing.Point(159, 219);
            this.serviceUserTextBox.Name = "serviceUserTextBox";
            this.serviceUserTextBox.Size = new System.Drawing.Size(167, 20);
            this.serviceUserTextBox.TabIndex = 20;
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.White;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(8, 135);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(348, 84);
            this.textBox1.TabIndex = 19;
            this.textBox1.Text = resources.GetString("textBox1.Text");
            // 
            // prgbStatusService
            // 
            this.prgbStatusService.Location = new System.Drawing.Point(8, 96);
            this.prgbStatusService.Maximum = 20;
            this.prgbStatusService.Name = "prgbStatusService";
            this.prgbStatusService.Size = new System.Drawing.Size(348, 23);
            this.prgbStatusService.TabIndex = 17;
            // 
            // btnStartService
            // 
            this.btnStartService.Location = new System.Drawing.Point(8, 10);
            this.btnStartService.Name = "btnStartService";
            this.btnStartService.Size = new System.Drawing.Size(171, 37);
            this.btnStartService.TabIndex = 14;
            this.btnStartService.Text = "Dienst starten";
            this.btnStartService.UseVisualStyleBackColor = true;
            this.btnStartService.Click += new System.EventHandler(this.btnStartService_Click);
            // 
            // btnDeinstallService
            // 
            this.btnDeinstallService.Location = new System.Drawing.Point(8, 53);
            this.btnDeinstallService.Name = "btnDeinstallService";
            this.btnDeinstallService.Size = new System.Drawing.Size(348, 37);
            this.btnDeinstallService.TabIndex = 16;
            this.btnDeinstallService.Text = "Dienst Deinstallieren";
            this.btnDeinstallService.UseVisualStyleBackColor = true;
            this.btnDeinstallService.Click += new System.EventHandler(this.btnDeinstallService_Click);
            // 
            // btnStopService
            // 
            this.btnStopService.Location = new System.Drawing.Point(185, 10);
            this.btnStopService.Name = "btnStopService";
            this.btnStopService.Size = new System.Drawing.Size(171, 37);
            this.btnStopService.TabIndex = 15;
            this.btnStopService.Text = "Dienst stoppen";
            this.btnStopService.UseVisualStyleBackColor = true;
            this.btnStopService.Click += new System.EventHandler(this.btnStopService_Click);
            // 
            // tbpScheduler
            // 
            this.tbpScheduler.BackColor = System.Drawing.Color.White;
            this.tbpScheduler.Controls.Add(this.barcodeSchedulerControl);
            this.tbpScheduler.Location = new System.Drawing.Point(4, 22);
            this.tbpScheduler.Name = "tbpScheduler";
            this.tbpScheduler.Padding = new System.Windows.Forms.Padding(3);
            this.tbpScheduler.Size = new System.Drawing.Size(410, 343);
            this.tbpScheduler.TabIndex = 3;
            this.tbpScheduler.Text = "Aufgabenplanung";
            // 
            // barcodeSchedulerControl
            // 
            this.barcodeSchedulerControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.barcodeSchedulerControl.Location = new System.Drawing.Point(0, 0);
            this.barcodeSchedulerControl.Margin = new System.Windows.Forms.Padding(4);
            this.barcodeSchedulerControl.Name = "barcodeSchedulerControl";
            this.barcodeSchedulerControl.Profiles = null;
            this.barcodeSchedulerControl.Size = new System.Drawing.Size(402, 329);
            this.barcodeSchedulerControl.TabIndex = 0;
            // 
            // errIllegalCharInFreeText
            // 
            this.errIllegalCharInFreeText.ContainerControl = this;
            // 
            // frmBarcodeSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(418, 417);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmBarcodeSettings";
            this.Text = "Einstellungen";
            this.splitContainer.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.grpbxSeperatingSettings.ResumeLayout(false);
            this.grpbxSeperatingSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbTolerance)).EndInit();
            this.grpbxBarcodePageActions.ResumeLayout(false);
            this.grpbxBarcodePageActions.PerformLayout();
            this.grpbxBarcodeOnPage.ResumeLayout(false);
            this.grpbxBarcodeOnPage.PerformLayout();
            this.tbctrlSettings.ResumeLayout(false);
            this.tbpOutput.ResumeLayout(false);
            this.tbpOutput.PerformLayout();
            this.tbpFilename.ResumeLayout(false);
            this.tbpFilename.PerformLayout();
            this.grpbxFilenameLayout.ResumeLayout(false);
            this.grpbxFilenameLayout.PerformLayout();
            this.tbpBarcodeRestrictions.ResumeLayout(false);
            this.tblpRestrictions.ResumeLayout(false);
            this.tblpRestrictions.PerformLayout();
            this.tbpWindowsService.ResumeLayout(false);
            this.tbpWindowsService.PerformLayout();
            this.tbpScheduler.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errIllegalCharInFreeText)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox grpbxSeperatingSettings;
        private System.Windows.Forms.GroupBox grpbxBarcodePageActions;
        private System.Windows.Forms.GroupBox grpbxBarcodeOnPage;
        private System.Windows.Forms.CheckBox chkbxEnableSplitting;
        private System.Windows.Forms.CheckBox chkbxBarcodeToXML;
        private System.Windows.Forms.Button btnPrintSeperatorSheet;
        private System.Windows.Forms.CheckBox chkbxSeperatorSheet;
        private System.Windows.Forms.RadioButton rbtnBarcodeOnFirstPage;
        private System.Windows.Forms.RadioButton rbtnBarcodeOnLastPage;
        private System.Windows.Forms.RadioButton rbtnBarcodePageDrop;
        private System.Windows.Forms.RadioButton rbtnBarcodePageKeep;
        private System.Windows.Forms.TabControl tbctrlSettings;
        private System.Windows.Forms.TabPage tbpOutput;
        private System.Windows.Forms.TabPage tbpBarcodeRestrictions;
        private System.Windows.Forms.Label lbMaxLength;
        private System.Windows.Forms.TextBox txtMaxLength;
        private System.Windows.Forms.Label lbMinLength;
        private System.Windows.Forms.TextBox txtMinLength;
        private System.Windows.Forms.Label lbRegularExpression;
        private System.Windows.Forms.TextBox txtRegularExpression;
        private System.Windows.Forms.TableLayoutPanel tblpRestrictions;
        private System.Windows.Forms.TabPage tbpWindowsService;
         private System.Windows.Forms.ProgressBar prgbStatusService;
         private System.Windows.Forms.Button btnStartService;
         private System.Windows.Forms.Button btnDeinstallService;
         private System.Windows.Forms.Button btnStopService;
        private System.Windows.Forms.TabPage tbpScheduler;
        private BarcodeSchedulerControl barcodeSchedulerControl;
         private System.Windows.Forms.TabPage tbpFilename;
         private System.Windows.Forms.Button btnDeleteCounters;
         private System.Windows.Forms.TextBox txtPreview;
         private System.Windows.Forms.CheckBox chkbxDynamicFileName;
         private System.Windows.Forms.GroupBox grpbxFilenameLayout;
         private System.Windows.Forms.Button btnDeleteBarcodeCounter;
         private System.Windows.Forms.Label lbPartValue6;
         private System.Windows.Forms.TextBox txtPart6;
         private System.Windows.Forms.Label lbPart6;
         private System.Windows.Forms.ComboBox cbxPart6;
         private System.Windows.Forms.Label lbPartValue5;
         private System.Windows.Forms.TextBox txtPart5;
         private System.Windows.Forms.Label lbPart5;
         private System.Windows.Forms.ComboBox cbxPart5;
         private System.Windows.Forms.Label lbPartValue4;
         private System.Windows.Forms.TextBox txtPart4;
         private System.Windows.Forms.Label lbPart4;
         private System.Windows.Forms.ComboBox cbxPart4;
         private System.Windows.Forms.Label lbPartValue3;
         private System.Windows.Forms.TextBox txtPart3;
         private System.Windows.Forms.Label lbPart3;
         private System.Windows.Forms.ComboBox cbxPart3;
         private System.Windows.Forms.Label lbPartValue2;
         private System.Windows.Forms.TextBox txtPart2;
         private System.Windows.Forms.Label lbPart2;
         private System.Windows.Forms.ComboBox cbxPart2;
         private System.Windows.Forms.Label lbPartValue1;
         private System.Windows.Forms.TextBox txtPart1;
         private System.Windows.Forms.Label lbFieldSeperator;
         private System.Windows.Forms.ComboBox cbxFieldSeperator;
         private System.Windows.Forms.Label lbPart1;
         private System.Windows.Forms.Label lbPart;
         private System.Windows.Forms.ComboBox cbxPart1;
         private System.Windows.Forms.CheckBox chkbxBarcodeInOutput;
         private System.Windows.Forms.CheckBox chkbxFileNameInOutput;
        private System.Windows.Forms.Label lbPreview;
        private System.Windows.Forms.ErrorProvider errIllegalCharInFreeText;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.TextBox txtCreateSeperatorSheet;
        private System.Windows.Forms.Button btnCreateSeperatorSheet;
        private System.Windows.Forms.CheckBox chkAppendFileToBarcode;
        private System.Windows.Forms.CheckBox chkbxDropEmptyPages;
        private System.Windows.Forms.Label lbToleranceInfo;
        private System.Windows.Forms.TrackBar tbTolerance;
        private System.Windows.Forms.Label serviceUserLabel;
        private System.Windows.Forms.TextBox serviceUserTextBox;
        private System.Windows.Forms.Label servicePasswordLabel;
        private System.Windows.Forms.TextBox servicePasswordTextBox;
    }
}
