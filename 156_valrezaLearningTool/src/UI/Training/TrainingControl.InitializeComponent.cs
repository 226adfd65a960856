/*
 * Builds the training screen: header, statistics row, nested tabs and options menu.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.LearningTool.UI.LearningMonitorControls;

namespace valreza.LearningTool.UI.Training
{
    public partial class TrainingControl : ControlBaseWithServices
    {
        /// <summary>
        /// Layout stays suspended until all children are attached.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            trainedSupplierControl1 = new TrainingStatisticHeadlineControl();
            btnClose = new DevExpress.XtraEditors.SimpleButton();
            headlineNavigationPanel = new valreza.LearningTool.UI.ToolControls.NavigationPanel();
            xtraTabLearning = new DevExpress.XtraTab.XtraTabControl();
            xtraTabPageClassification = new DevExpress.XtraTab.XtraTabPage();
            xtraTabControlClassification = new DevExpress.XtraTab.XtraTabControl();
            xtraTabPageDoctypeAndSupplierTraining = new DevExpress.XtraTab.XtraTabPage();
            panTrainingControls = new System.Windows.Forms.Panel();
            companyOrganizationvalreZa7AddressControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl();
            companyOrganizationvalreZa6AddressControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl();
            companyOrganizationvalreZa5AddressControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl();
            companyOrganizationvalreZa4AddressControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl();
            companyOrganizationvalreZa3AddressControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl();
            companyOrganizationvalreZa2AddressControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl();
            receiverOfInvoiceAddressControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl();
            receiverOfGoodsAddressControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl();
            senderOfGoodsAddressControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressTrainingControl();
            senderOfGoodsRegionControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl();
            receiverOfInvoiceRegionControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl();
            receiverOfGoodsRegionControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl();
            receiverRegionControl = new valreza.LearningTool.UI.ToolControls.HeaderControls.AddressRegionTrainingControl();
            supplierFieldElementControl1 = new valreza.LearningTool.UI.ToolControls.HeaderControls.SupplierControls.SupplierFieldElementControl();
            chkShowRuleFields = new DevExpress.XtraEditors.CheckEdit();
            trainingActionButtonsControl1 = new TrainingActionButtonsControl();
            xtraTabPageDoctypeAndSupplierDetails = new DevExpress.XtraTab.XtraTabPage();
            fieldOverviewControlDoctypeAndSupplier = new MainOverviewControl();
            xtraTabPageTraining = new DevExpress.XtraTab.XtraTabPage();
            xtraTabControlFields = new DevExpress.XtraTab.XtraTabControl();
            xtraTabPageFieldTraining = new DevExpress.XtraTab.XtraTabPage();
            fieldTrainingControl = new FieldTrainingControl();
            xtraTabPageTableFieldDetails = new DevExpress.XtraTab.XtraTabPage();
            fieldOverviewControl1 = new valreza.LearningTool.UI.Training.MainOverviewControl();
            xtraTabPageLineItems = new DevExpress.XtraTab.XtraTabPage();
            lineItemTrainingTabControl = new DevExpress.XtraTab.XtraTabControl();
            lineItemTrainingXtraTabPage = new DevExpress.XtraTab.XtraTabPage();
            lineItemControl = new LineItemControl2();
            lineItemOverviewXtraTabPage = new DevExpress.XtraTab.XtraTabPage();
            lineItemOverviewControl1 = new valreza.LearningTool.LineItems.LineItemOverviewControl();
            xtraTabPageTrainingConfig = new DevExpress.XtraTab.XtraTabPage();
            disableAutoRecCheckBox = new DevExpress.XtraEditors.CheckEdit();
            runRecognitionOnlyOnCurrentDocumentCheckBox = new DevExpress.XtraEditors.CheckEdit();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            trainingToolTip = new System.Windows.Forms.ToolTip(components);
            btnMoreOptions = new DevExpress.XtraEditors.SimpleButton();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            runRecognitionOnlyOnCurrentDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            disableAutoRecToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            deleteTrainedRulesFromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            showCompletedValueColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            belegdetailsAnzeigenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            saveDocumentForSupportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            dokumenteFürSupportSpeichernToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            exportTrainingRulesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            developerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            konfliktprüfungDurchführenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            konfliktprüfungFürFeldregelnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            zuAnderemAbsenderSpringenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            zurKlassifizierungsregelSpringenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            zurFeldregelSpringenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)this.xtraTabLearning).BeginInit();
            this.xtraTabLearning.SuspendLayout();
            this.xtraTabPageClassification.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.xtraTabControlClassification).BeginInit();
            this.xtraTabControlClassification.SuspendLayout();
            this.xtraTabPageDoctypeAndSupplierTraining.SuspendLayout();
            this.panTrainingControls.SuspendLayout();
            this.xtraTabPageDoctypeAndSupplierDetails.SuspendLayout();
            this.xtraTabPageTraining.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.xtraTabControlFields).BeginInit();
            this.xtraTabControlFields.SuspendLayout();
            this.xtraTabPageFieldTraining.SuspendLayout();
            this.xtraTabPageTableFieldDetails.SuspendLayout();
            this.xtraTabPageLineItems.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.lineItemTrainingTabControl).BeginInit();
            this.lineItemTrainingTabControl.SuspendLayout();
            this.lineItemTrainingXtraTabPage.SuspendLayout();
            this.lineItemOverviewXtraTabPage.SuspendLayout();
            this.xtraTabPageTrainingConfig.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // trainedSupplierControl1
            // 
            this.trainedSupplierControl1.BackColor = System.Drawing.Color.White;
            this.trainedSupplierControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trainedSupplierControl1.IsOverViewControl = false;
            this.trainedSupplierControl1.Location = new System.Drawing.Point(3, 3);
            this.trainedSupplierControl1.Name = "trainedSupplierControl1";
            this.trainedSupplierControl1.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.trainedSupplierControl1.Prefix = null;
            this.trainedSupplierControl1.Size = new System.Drawing.Size(881, 118);
            this.trainedSupplierControl1.TabIndex = 7;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Top|AnchorStyles.Right;
            this.btnClose.Location = new System.Drawing.Point(697, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(146, 25);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "btnClose";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // headlineNavigationPanel
            // 
            this.headlineNavigationPanel.BackColor = Color.FromArgb(155, 166, 177);
            this.headlineNavigationPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headlineNavigationPanel.Location = new System.Drawing.Point(0, 0);
            this.headlineNavigationPanel.Margin = new Padding(0);
            this.headlineNavigationPanel.Name = "headlineNavigationPanel";
            this.headlineNavigationPanel.Prefix = null;
            this.headlineNavigationPanel.Size = new System.Drawing.Size(887, 34);
            this.headlineNavigationPanel.TabIndex = 2;
            // 
            // xtraTabLearning
            // 
            this.xtraTabLearning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabLearning.Location = new System.Drawing.Point(0, 158);
            this.xtraTabLearning.Name = "xtraTabLearning";
            this.xtraTabLearning.SelectedTabPage = this.xtraTabPageClassification;
            this.xtraTabLearning.Size = new System.Drawing.Size(887, 815);
            this.xtraTabLearning.TabIndex = 8;
            this.xtraTabLearning.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageClassification,
            this.xtraTabPageTraining,
            this.xtraTabPageLineItems,
            this.xtraTabPageTrainingConfig});
            this.xtraTabLearning.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabLearning_SelectedPageChanged);
            this.xtraTabLearning.SelectedPageChanging += new DevExpress.XtraTab.TabPageChangingEventHandler(this.xtraTabLearning_SelectedPageChanging);
            this.xtraTabLearning.TabIndexChanged += new System.EventHandler(this.xtraTabLearning_TabIndexChanged);
            // 
            // xtraTabPageClassification
            // 
            this.xtraTabPageClassification.Controls.Add(this.xtraTabControlClassification);
            this.xtraTabPageClassification.Name = "xtraTabPageClassification";
            this.xtraTabPageClassification.Size = new System.Drawing.Size(881, 787);
            this.xtraTabPageClassification.Text = "Klassifizierung";
            // 
            // xtraTabControlClassification
            // 
            this.xtraTabControlClassification.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControlClassification.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControlClassification.Name = "xtraTabControlClassification";
            this.xtraTabControlClassification.SelectedTabPage = this.xtraTabPageDoctypeAndSupplierTraining;
            this.xtraTabControlClassification.Size = new System.Drawing.Size(881, 787);
            this.xtraTabControlClassification.TabIndex = 6;
            this.xtraTabControlClassification.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageDoctypeAndSupplierTraining,
            this.xtraTabPageDoctypeAndSupplierDetails});
            this.xtraTabControlClassification.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl1_SelectedPageChanged);
            this.xtraTabControlClassification.Selected += new DevExpress.XtraTab.TabPageEventHandler(this.xtraTabControl1_Selected);
            // 
            // xtraTabPageDoctypeAndSupplierTraining
            // 
            this.xtraTabPageDoctypeAndSupplierTraining.Controls.Add(this.panTrainingControls);
            this.xtraTabPageDoctypeAndSupplierTraining.Controls.Add(this.chkShowRuleFields);
            this.xtraTabPageDoctypeAndSupplierTraining.Controls.Add(this.trainingActionButtonsControl1);
            this.xtraTabPageDoctypeAndSupplierTraining.Name = "xtraTabPageDoctypeAndSupplierTraining";
            this.xtraTabPageDoctypeAndSupplierTraining.Size = new System.Drawing.Size(875, 759);
            this.xtraTabPageDoctypeAndSupplierTraining.Text = "Trainieren";
            // 
            // panTrainingControls
            // 
            this.panTrainingControls.AutoScroll = true;
            this.panTrainingControls.AutoSize = true;
            this.panTrainingControls.Controls.Add(this.companyOrganizationvalreZa7AddressControl);
            this.panTrainingControls.Controls.Add(this.companyOrganizationvalreZa6AddressControl);
            this.panTrainingControls.Controls.Add(this.companyOrganizationvalreZa5AddressControl);
            this.panTrainingControls.Controls.Add(this.companyOrganizationvalreZa4AddressControl);
            this.panTrainingControls.Controls.Add(this.companyOrganizationvalreZa3AddressControl);
            this.panTrainingControls.Controls.Add(this.companyOrganizationvalreZa2AddressControl);
            this.panTrainingControls.Controls.Add(this.receiverOfInvoiceAddressControl);
            this.panTrainingControls.Controls.Add(this.receiverOfGoodsAddressControl);
            this.panTrainingControls.Controls.Add(this.senderOfGoodsAddressControl);
            this.panTrainingControls.Controls.Add(this.senderOfGoodsRegionControl);
            this.panTrainingControls.Controls.Add(this.receiverOfInvoiceRegionControl);
            this.panTrainingControls.Controls.Add(this.receiverOfGoodsRegionControl);
            this.panTrainingControls.Controls.Add(this.receiverRegionControl);
            this.panTrainingControls.Controls.Add(this.supplierFieldElementControl1);
            this.panTrainingControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panTrainingControls.Location = new System.Drawing.Point(0, 27);
            this.panTrainingControls.Name = "panTrainingControls";
            this.panTrainingControls.Size = new System.Drawing.Size(875, 688);
            this.panTrainingControls.TabIndex = 16;
            // 
            // companyOrganizationvalreZa7AddressControl
            // 
            this.companyOrganizationvalreZa7AddressControl.AutoSize = true;
            this.companyOrganizationvalreZa7AddressControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.companyOrganizationvalreZa7AddressControl.Changed = false;
            this.companyOrganizationvalreZa7AddressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.companyOrganizationvalreZa7AddressControl.FieldName = "CompanyOrganizationvalreZa7";
            this.companyOrganizationvalreZa7AddressControl.Initialized = false;
            this.companyOrganizationvalreZa7AddressControl.Location = new System.Drawing.Point(0, 998);
            this.companyOrganizationvalreZa7AddressControl.Name = "companyOrganizationvalreZa7AddressControl";
            this.companyOrganizationvalreZa7AddressControl.Prefix = null;
            this.companyOrganizationvalreZa7AddressControl.Size = new System.Drawing.Size(858, 71);
            this.companyOrganizationvalreZa7AddressControl.TabIndex = 14;
            // 
            // companyOrganizationvalreZa6AddressControl
            // 
            this.companyOrganizationvalreZa6AddressControl.AutoSize = true;
            this.companyOrganizationvalreZa6AddressControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.companyOrganizationvalreZa6AddressControl.Changed = false;
            this.companyOrganizationvalreZa6AddressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.companyOrganizationvalreZa6AddressControl.FieldName = "CompanyOrganizationvalreZa6";
            this.companyOrganizationvalreZa6AddressControl.Initialized = false;
            this.companyOrganizationvalreZa6AddressControl.Location = new System.Drawing.Point(0, 927);
            this.companyOrganizationvalreZa6AddressControl.Name = "companyOrganizationvalreZa6AddressControl";
            this.companyOrganizationvalreZa6AddressControl.Prefix = null;
            this.companyOrganizationvalreZa6AddressControl.Size = new System.Drawing.Size(858, 71);
            this.companyOrganizationvalreZa6AddressControl.TabIndex = 13;
            // 
            // companyOrganizationvalreZa5AddressControl
            // 
            this.companyOrganizationvalreZa5AddressControl.AutoSize = true;
            this.companyOrganizationvalreZa5AddressControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.companyOrganizationvalreZa5AddressControl.Changed = false;
            this.companyOrganizationvalreZa5AddressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.companyOrganizationvalreZa5AddressControl.FieldName = "CompanyOrganizationvalreZa5";
            this.companyOrganizationvalreZa5AddressControl.Initialized = false;
            this.companyOrganizationvalreZa5AddressControl.Location = new System.Drawing.Point(0, 856);
            this.companyOrganizationvalreZa5AddressControl.Name = "companyOrganizationvalreZa5AddressControl";
            this.companyOrganizationvalreZa5AddressControl.Prefix = null;
            this.companyOrganizationvalreZa5AddressControl.Size = new System.Drawing.Size(858, 71);
            this.companyOrganizationvalreZa5AddressControl.TabIndex = 12;
            // 
            // companyOrganizationvalreZa4AddressControl
            // 
            this.companyOrganizationvalreZa4AddressControl.AutoSize = true;
            this.companyOrganizationvalreZa4AddressControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.companyOrganizationvalreZa4AddressControl.Changed = false;
            this.companyOrganizationvalreZa4AddressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.companyOrganizationvalreZa4AddressControl.FieldName = "CompanyOrganizationvalreZa4";
            this.companyOrganizationvalreZa4AddressControl.Initialized = false;
            this.companyOrganizationvalreZa4AddressControl.Location = new System.Drawing.Point(0, 785);
            this.companyOrganizationvalreZa4AddressControl.Name = "companyOrganizationvalreZa4AddressControl";
            this.companyOrganizationvalreZa4AddressControl.Prefix = null;
            this.companyOrganizationvalreZa4AddressControl.Size = new System.Drawing.Size(858, 71);
            this.companyOrganizationvalreZa4AddressControl.TabIndex = 11;
            // 
            // companyOrganizationvalreZa3AddressControl
            // 
            this.companyOrganizationvalreZa3AddressControl.AutoSize = true;
            this.companyOrganizationvalreZa3AddressControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.companyOrganizationvalreZa3AddressControl.Changed = false;
            this.companyOrganizationvalreZa3AddressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.companyOrganizationvalreZa3AddressControl.FieldName = "CompanyOrganizationvalreZa3";
            this.companyOrganizationvalreZa3AddressControl.Initialized = false;
            this.companyOrganizationvalreZa3AddressControl.Location = new System.Drawing.Point(0, 714);
            this.companyOrganizationvalreZa3AddressControl.Name = "companyOrganizationvalreZa3AddressControl";
            this.companyOrganizationvalreZa3AddressControl.Prefix = null;
            this.companyOrganizationvalreZa3AddressControl.Size = new System.Drawing.Size(858, 71);
            this.companyOrganizationvalreZa3AddressControl.TabIndex = 10;
            // 
            // companyOrganizationvalreZa2AddressControl
            // 
            this.companyOrganizationvalreZa2AddressControl.AutoSize = true;
            this.companyOrganizationvalreZa2AddressControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.companyOrganizationvalreZa2AddressControl.Changed = false;
            this.companyOrganizationvalreZa2AddressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.companyOrganizationvalreZa2AddressControl.FieldName = "CompanyOrganizationvalreZa2";
            this.companyOrganizationvalreZa2AddressControl.Initialized = false;
            this.companyOrganizationvalreZa2AddressControl.Location = new System.Drawing.Point(0, 643);
            this.companyOrganizationvalreZa2AddressControl.Name = "companyOrganizationvalreZa2AddressControl";
            this.companyOrganizationvalreZa2AddressControl.Prefix = null;
            this.companyOrganizationvalreZa2AddressControl.Size = new System.Drawing.Size(858, 71);
            this.companyOrganizationvalreZa2AddressControl.TabIndex = 9;
            // 
            // receiverOfInvoiceAddressControl
            // 
            this.receiverOfInvoiceAddressControl.AutoSize = true;
            this.receiverOfInvoiceAddressControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.receiverOfInvoiceAddressControl.Changed = false;
            this.receiverOfInvoiceAddressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.receiverOfInvoiceAddressControl.FieldName = "ReceiverOfInvoice";
            this.receiverOfInvoiceAddressControl.Initialized = false;
            this.receiverOfInvoiceAddressControl.Location = new System.Drawing.Point(0, 572);
            this.receiverOfInvoiceAddressControl.Name = "receiverOfInvoiceAddressControl";
            this.receiverOfInvoiceAddressControl.Prefix = null;
            this.receiverOfInvoiceAddressControl.Size = new System.Drawing.Size(858, 71);
            this.receiverOfInvoiceAddressControl.TabIndex = 7;
            // 
            // receiverOfGoodsAddressControl
            // 
            this.receiverOfGoodsAddressControl.AutoSize = true;
            this.receiverOfGoodsAddressControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.receiverOfGoodsAddressControl.Changed = false;
            this.receiverOfGoodsAddressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.receiverOfGoodsAddressControl.FieldName = "ReceiverOfGoods";
            this.receiverOfGoodsAddressControl.Initialized = false;
            this.receiverOfGoodsAddressControl.Location = new System.Drawing.Point(0, 501);
            this.receiverOfGoodsAddressControl.Name = "receiverOfGoodsAddressControl";
            this.receiverOfGoodsAddressControl.Prefix = null;
            this.receiverOfGoodsAddressControl.Size = new System.Drawing.Size(858, 71);
            this.receiverOfGoodsAddressControl.TabIndex = 3;
            // 
            // senderOfGoodsAddressControl
            // 
            this.senderOfGoodsAddressControl.AutoSize = true;
            this.senderOfGoodsAddressControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.senderOfGoodsAddressControl.Changed = false;
            this.senderOfGoodsAddressControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.senderOfGoodsAddressControl.FieldName = "SenderOfGoods";
            this.senderOfGoodsAddressControl.Initialized = false;
            this.senderOfGoodsAddressControl.Location = new System.Drawing.Point(0, 430);
            this.senderOfGoodsAddressControl.Name = "senderOfGoodsAddressControl";
            this.senderOfGoodsAddressControl.Prefix = null;
            this.senderOfGoodsAddressControl.Size = new System.Drawing.Size(858, 71);
            this.senderOfGoodsAddressControl.TabIndex = 4;
            // 
            // senderOfGoodsRegionControl
            // 
            this.senderOfGoodsRegionControl.AutoSize = true;
            this.senderOfGoodsRegionControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.senderOfGoodsRegionControl.Changed = false;
            this.senderOfGoodsRegionControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.senderOfGoodsRegionControl.Initialized = false;
            this.senderOfGoodsRegionControl.Location = new System.Drawing.Point(0, 346);
            this.senderOfGoodsRegionControl.Name = "senderOfGoodsRegionControl";
            this.senderOfGoodsRegionControl.Page = 0;
            this.senderOfGoodsRegionControl.Prefix = null;
            this.senderOfGoodsRegionControl.RegionFieldName = "SenderOfGoodsRegion";
            this.senderOfGoodsRegionControl.Size = new System.Drawing.Size(858, 84);
            this.senderOfGoodsRegionControl.TabIndex = 5;
            // 
            // receiverOfInvoiceRegionControl
            // 
            this.receiverOfInvoiceRegionControl.AutoSize = true;
            this.receiverOfInvoiceRegionControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.receiverOfInvoiceRegionControl.Changed = false;
            this.receiverOfInvoiceRegionControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.receiverOfInvoiceRegionControl.Initialized = false;
            this.receiverOfInvoiceRegionControl.Location = new System.Drawing.Point(0, 262);
            this.receiverOfInvoiceRegionControl.Name = "receiverOfInvoiceRegionControl";
            this.receiverOfInvoiceRegionControl.Page = 0;
            this.receiverOfInvoiceRegionControl.Prefix = null;
            this.receiverOfInvoiceRegionControl.RegionFieldName = "ReceiverOfInvoiceRegion";
            this.receiverOfInvoiceRegionControl.Size = new System.Drawing.Size(858, 84);
            this.receiverOfInvoiceRegionControl.TabIndex = 8;
            // 
            // receiverOfGoodsRegionControl
            // 
            this.receiverOfGoodsRegionControl.AutoSize = true;
            this.receiverOfGoodsRegionControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.receiverOfGoodsRegionControl.Changed = false;
            this.receiverOfGoodsRegionControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.receiverOfGoodsRegionControl.Initialized = false;
            this.receiverOfGoodsRegionControl.Location = new System.Drawing.Point(0, 178);
            this.receiverOfGoodsRegionControl.Name = "receiverOfGoodsRegionControl";
            this.receiverOfGoodsRegionControl.Page = 0;
            this.receiverOfGoodsRegionControl.Prefix = null;
            this.receiverOfGoodsRegionControl.RegionFieldName = "ReceiverOfGoodsRegion";
            this.receiverOfGoodsRegionControl.Size = new System.Drawing.Size(858, 84);
            this.receiverOfGoodsRegionControl.TabIndex = 6;
            // 
            // receiverRegionControl
            // 
            this.receiverRegionControl.AutoSize = true;
            this.receiverRegionControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.receiverRegionControl.Changed = false;
            this.receiverRegionControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.receiverRegionControl.Initialized = false;
            this.receiverRegionControl.Location = new System.Drawing.Point(0, 94);
            this.receiverRegionControl.Name = "receiverRegionControl";
            this.receiverRegionControl.Page = 0;
            this.receiverRegionControl.Prefix = null;
            this.receiverRegionControl.RegionFieldName = "ReceiverRegion";
            this.receiverRegionControl.Size = new System.Drawing.Size(858, 84);
            this.receiverRegionControl.TabIndex = 2;
            // 
            // supplierFieldElementControl1
            // 
            this.supplierFieldElementControl1.AutoSize = true;
            this.supplierFieldElementControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.supplierFieldElementControl1.Changed = false;
            this.supplierFieldElementControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.supplierFieldElementControl1.Initialized = false;
            this.supplierFieldElementControl1.Location = new System.Drawing.Point(0, 0);
            this.supplierFieldElementControl1.Name = "supplierFieldElementControl1";
            this.supplierFieldElementControl1.Prefix = null;
            this.supplierFieldElementControl1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.supplierFieldElementControl1.SetFixedValue = false;
            this.supplierFieldElementControl1.Size = new System.Drawing.Size(858, 94);
            this.supplierFieldElementControl1.TabIndex = 1;
            // 
            // chkShowRuleFields
            // 
            this.chkShowRuleFields.AutoSize = true;
            this.chkShowRuleFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.chkShowRuleFields.Location = new System.Drawing.Point(0, 0);
            this.chkShowRuleFields.Name = "chkShowRuleFields";
            this.chkShowRuleFields.Padding = new System.Windows.Forms.Padding(12, 5, 0, 5);
            this.chkShowRuleFields.Size = new System.Drawing.Size(875, 27);
            this.chkShowRuleFields.TabIndex = 13;
            this.chkShowRuleFields.Text = "Regelfelder einblenden";
            this.chkShowRuleFields.CheckedChanged += new System.EventHandler(this.chkShowRuleFields_CheckedChanged);
            // 
            // trainingActionButtonsControl1
            // 
            this.trainingActionButtonsControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.trainingActionButtonsControl1.Location = new System.Drawing.Point(0, 715);
            this.trainingActionButtonsControl1.Margin = new System.Windows.Forms.Padding(0);
            this.trainingActionButtonsControl1.MinimumSize = new System.Drawing.Size(598, 44);
            this.trainingActionButtonsControl1.Name = "trainingActionButtonsControl1";
            this.trainingActionButtonsControl1.Prefix = null;
            this.trainingActionButtonsControl1.ReadOnly = false;
            this.trainingActionButtonsControl1.Size = new System.Drawing.Size(875, 44);
            this.trainingActionButtonsControl1.TabIndex = 17;
            // 
            // xtraTabPageDoctypeAndSupplierDetails
            // 
            this.xtraTabPageDoctypeAndSupplierDetails.Controls.Add(this.fieldOverviewControlDoctypeAndSupplier);
            this.xtraTabPageDoctypeAndSupplierDetails.Name = "xtraTabPageDoctypeAndSupplierDetails";
            this.xtraTabPageDoctypeAndSupplierDetails.Size = new System.Drawing.Size(875, 759);
            this.xtraTabPageDoctypeAndSupplierDetails.Text = "Trainingsregelverwaltung";
            // 
            // fieldOverviewControlDoctypeAndSupplier
            // 
            this.fieldOverviewControlDoctypeAndSupplier.AutoScroll = true;
            this.fieldOverviewControlDoctypeAndSupplier.AutoSize = true;
            this.fieldOverviewControlDoctypeAndSupplier.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fieldOverviewControlDoctypeAndSupplier.CompanyVisible = false;
            this.fieldOverviewControlDoctypeAndSupplier.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldOverviewControlDoctypeAndSupplier.DoctypeVisible = true;
            this.fieldOverviewControlDoctypeAndSupplier.DocumentDirectionVisible = false;
            this.fieldOverviewControlDoctypeAndSupplier.FieldsVisible = false;
            this.fieldOverviewControlDoctypeAndSupplier.GoodsVisible = true;
            this.fieldOverviewControlDoctypeAndSupplier.InvoiceAddressVisible = true;
            this.fieldOverviewControlDoctypeAndSupplier.Location = new System.Drawing.Point(0, 0);
            this.fieldOverviewControlDoctypeAndSupplier.MinimumSize = new System.Drawing.Size(700, 0);
            this.fieldOverviewControlDoctypeAndSupplier.MustLoadFieldOverview = true;
            this.fieldOverviewControlDoctypeAndSupplier.Name = "fieldOverviewControlDoctypeAndSupplier";
            this.fieldOverviewControlDoctypeAndSupplier.PersonalAccountVisible = false;
            this.fieldOverviewControlDoctypeAndSupplier.Prefix = null;
            this.fieldOverviewControlDoctypeAndSupplier.ReceiverVisible = true;
            this.fieldOverviewControlDoctypeAndSupplier.SenderVisible = true;
            this.fieldOverviewControlDoctypeAndSupplier.Size = new System.Drawing.Size(875, 759);
            this.fieldOverviewControlDoctypeAndSupplier.SubDoctypeOrTransactionTypeVisible = false;
            this.fieldOverviewControlDoctypeAndSupplier.TabIndex = 1;
            // 
            // xtraTabPageTraining
            // 
            this.xtraTabPageTraining.Controls.Add(this.xtraTabControlFields);
            this.xtraTabPageTraining.Name = "xtraTabPageTraining";
            this.xtraTabPageTraining.Size = new System.Drawing.Size(881, 787);
            this.xtraTabPageTraining.Text = "Felder";
            // 
            // xtraTabControlFields
            // 
            this.xtraTabControlFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControlFields.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControlFields.Name = "xtraTabControlFields";
            this.xtraTabControlFields.SelectedTabPage = this.xtraTabPageFieldTraining;
            this.xtraTabControlFields.Size = new System.Drawing.Size(881, 787);
            this.xtraTabControlFields.TabIndex = 1;
            this.xtraTabControlFields.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageFieldTraining,
            this.xtraTabPageTableFieldDetails});
            this.xtraTabControlFields.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControlFields_SelectedPageChanged);
            this.xtraTabControlFields.Selected += new DevExpress.XtraTab.TabPageEventHandler(this.xtraTabControlFields_Selected);
            // 
            // xtraTabPageFieldTraining
            // 
            this.xtraTabPageFieldTraining.Controls.Add(this.fieldTrainingControl);
            this.xtraTabPageFieldTraining.Name = "xtraTabPageFieldTraining";
            this.xtraTabPageFieldTraining.Size = new System.Drawing.Size(875, 759);
            this.xtraTabPageFieldTraining.Text = "Trainieren";
            // 
            // fieldTrainingControl
            // 
            this.fieldTrainingControl.AutoSize = true;
            this.fieldTrainingControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldTrainingControl.IsSelectingTumbnail = false;
            this.fieldTrainingControl.Location = new System.Drawing.Point(0, 0);
            this.fieldTrainingControl.Name = "fieldTrainingControl";
            this.fieldTrainingControl.Prefix = null;
            this.fieldTrainingControl.ReadOnly = false;
            this.fieldTrainingControl.Size = new System.Drawing.Size(875, 759);
            this.fieldTrainingControl.TabIndex = 0;
            // 
            // xtraTabPageTableFieldDetails
            // 
            this.xtraTabPageTableFieldDetails.Controls.Add(this.fieldOverviewControl1);
            this.xtraTabPageTableFieldDetails.Name = "xtraTabPageTableFieldDetails";
            this.xtraTabPageTableFieldDetails.Size = new System.Drawing.Size(875, 759);
            this.xtraTabPageTableFieldDetails.Text = "Trainingsregelverwaltung";
            // 
            // fieldOverviewControl1
            // 
            this.fieldOverviewControl1.AutoScroll = true;
            this.fieldOverviewControl1.AutoSize = true;
            this.fieldOverviewControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.fieldOverviewControl1.CompanyVisible = false;
            this.fieldOverviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldOverviewControl1.DoctypeVisible = false;
            this.fieldOverviewControl1.DocumentDirectionVisible = false;
            this.fieldOverviewControl1.FieldsVisible = true;
            this.fieldOverviewControl1.GoodsVisible = false;
            this.fieldOverviewControl1.InvoiceAddressVisible = false;
            this.fieldOverviewControl1.Location = new System.Drawing.Point(0, 0);
            this.fieldOverviewControl1.MinimumSize = new System.Drawing.Size(700, 0);
            this.fieldOverviewControl1.MustLoadFieldOverview = true;
            this.fieldOverviewControl1.Name = "fieldOverviewControl1";
            this.fieldOverviewControl1.PersonalAccountVisible = false;
            this.fieldOverviewControl1.Prefix = null;
            this.fieldOverviewControl1.ReceiverVisible = false;
            this.fieldOverviewControl1.SenderVisible = false;
            this.fieldOverviewControl1.Size = new System.Drawing.Size(875, 759);
            this.fieldOverviewControl1.SubDoctypeOrTransactionTypeVisible = false;
            this.fieldOverviewControl1.TabIndex = 0;
            // 
            // xtraTabPageLineItems
            // 
            this.xtraTabPageLineItems.Controls.Add(this.lineItemTrainingTabControl);
            this.xtraTabPageLineItems.Name = "xtraTabPageLineItems";
            this.xtraTabPageLineItems.Size = new System.Drawing.Size(881, 787);
            this.xtraTabPageLineItems.Text = "Tabellen";
            // 
            // lineItemTrainingTabControl
            // 
            this.lineItemTrainingTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineItemTrainingTabControl.Location = new System.Drawing.Point(0, 0);
            this.lineItemTrainingTabControl.Name = "lineItemTrainingTabControl";
            this.lineItemTrainingTabControl.SelectedTabPage = this.lineItemTrainingXtraTabPage;
            this.lineItemTrainingTabControl.Size = new System.Drawing.Size(881, 787);
            this.lineItemTrainingTabControl.TabIndex = 1;
            this.lineItemTrainingTabControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.lineItemTrainingXtraTabPage,
            this.lineItemOverviewXtraTabPage});
            this.lineItemTrainingTabControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.lineItemTrainingTabControl_SelectedPageChanged);
            // 
            // lineItemTrainingXtraTabPage
            // 
            this.lineItemTrainingXtraTabPage.Controls.Add(this.lineItemControl);
            this.lineItemTrainingXtraTabPage.Name = "lineItemTrainingXtraTabPage";
            this.lineItemTrainingXtraTabPage.Size = new System.Drawing.Size(875, 759);
            this.lineItemTrainingXtraTabPage.Text = "Trainieren";
            // 
            // lineItemControl
            // 
            this.lineItemControl.AutoScroll = true;
            this.lineItemControl.AutoScrollMinSize = new System.Drawing.Size(715, 427);
            this.lineItemControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineItemControl.Location = new System.Drawing.Point(0, 0);
            this.lineItemControl.MinimumSize = new System.Drawing.Size(715, 427);
            this.lineItemControl.Name = "lineItemControl";
            this.lineItemControl.Prefix = null;
            this.lineItemControl.ReadOnly = false;
            this.lineItemControl.Size = new System.Drawing.Size(875, 759);
            this.lineItemControl.TabIndex = 0;
            // 
            // lineItemOverviewXtraTabPage
            // 
            this.lineItemOverviewXtraTabPage.Controls.Add(this.lineItemOverviewControl1);
            this.lineItemOverviewXtraTabPage.Name = "lineItemOverviewXtraTabPage";
            this.lineItemOverviewXtraTabPage.Size = new System.Drawing.Size(875, 759);
            this.lineItemOverviewXtraTabPage.Text = "Trainingsregelverwaltung";
            // 
            // lineItemOverviewControl1
            // 
            this.lineItemOverviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineItemOverviewControl1.Location = new System.Drawing.Point(0, 0);
            this.lineItemOverviewControl1.Name = "lineItemOverviewControl1";
            this.lineItemOverviewControl1.Prefix = null;
            this.lineItemOverviewControl1.Size = new System.Drawing.Size(875, 759);
            this.lineItemOverviewControl1.TabIndex = 0;
            // 
            // xtraTabPageTrainingConfig
            // 
            this.xtraTabPageTrainingConfig.Controls.Add(this.disableAutoRecCheckBox);
            this.xtraTabPageTrainingConfig.Controls.Add(this.runRecognitionOnlyOnCurrentDocumentCheckBox);
            this.xtraTabPageTrainingConfig.Name = "xtraTabPageTrainingConfig";
            this.xtraTabPageTrainingConfig.Size = new System.Drawing.Size(881, 787);
            this.xtraTabPageTrainingConfig.Text = "Einstellungen";
            // 
            // disableAutoRecCheckBox
            // 
            this.disableAutoRecCheckBox.AutoSize = true;
            this.disableAutoRecCheckBox.Location = new System.Drawing.Point(22, 20);
            this.disableAutoRecCheckBox.Name = "disableAutoRecCheckBox";
            this.disableAutoRecCheckBox.Size = new System.Drawing.Size(202, 17);
            this.disableAutoRecCheckBox.TabIndex = 26;
            this.disableAutoRecCheckBox.Text = "Erkennung nicht automatisch starten";
            this.disableAutoRecCheckBox.CheckedChanged += new System.EventHandler(this.disableAutoRecCheckBox_CheckedChanged);
            // 
            // runRecognitionOnlyOnCurrentDocumentCheckBox
            // 
            this.runRecognitionOnlyOnCurrentDocumentCheckBox.AutoSize = true;
            this.runRecognitionOnlyOnCurrentDocumentCheckBox.Location = new System.Drawing.Point(22, 36);
            this.runRecognitionOnlyOnCurrentDocumentCheckBox.Name = "runRecognitionOnlyOnCurrentDocumentCheckBox";
            this.runRecognitionOnlyOnCurrentDocumentCheckBox.Size = new System.Drawing.Size(187, 17);
            this.runRecognitionOnlyOnCurrentDocumentCheckBox.TabIndex = 27;
            this.runRecognitionOnlyOnCurrentDocumentCheckBox.Text = "Nur aktuelles Dokument erkennen";
            this.runRecognitionOnlyOnCurrentDocumentCheckBox.CheckedChanged += new System.EventHandler(this.runRecognitionOnlyOnCurrentDocumentCheckBox_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.trainedSupplierControl1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 34);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(887, 124);
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // btnMoreOptions
            // 
            this.btnMoreOptions.Anchor = AnchorStyles.Top|AnchorStyles.Right;
            this.btnMoreOptions.Appearance.Options.UseTextOptions = true;
            this.btnMoreOptions.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.btnMoreOptions.Location = new System.Drawing.Point(849, 5);
            this.btnMoreOptions.Name = "btnMoreOptions";
            this.btnMoreOptions.Size = new System.Drawing.Size(25, 25);
            this.btnMoreOptions.TabIndex = 11;
            this.btnMoreOptions.Text = "...";
            this.btnMoreOptions.Click += new System.EventHandler(this.btnMoreOptions_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runRecognitionOnlyOnCurrentDocumentToolStripMenuItem,
            this.disableAutoRecToolStripMenuItem,
            this.toolStripSeparator2,
            this.deleteTrainedRulesFromFileToolStripMenuItem,
            this.alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem,
            this.showCompletedValueColumnToolStripMenuItem,
            this.toolStripSeparator1,
            this.belegdetailsAnzeigenToolStripMenuItem,
            this.saveDocumentForSupportToolStripMenuItem,
            this.dokumenteFürSupportSpeichernToolStripMenuItem,
            this.exportTrainingRulesToolStripMenuItem,
            this.developerToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(340, 236);
            // 
            // runRecognitionOnlyOnCurrentDocumentToolStripMenuItem
            // 
            this.runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.CheckOnClick = true;
            this.runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.Name = "runRecognitionOnlyOnCurrentDocumentToolStripMenuItem";
            this.runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.Text = "Nur aktuelles Dokument erkennen";
            this.runRecognitionOnlyOnCurrentDocumentToolStripMenuItem.CheckedChanged += new System.EventHandler(this.nurAktuellesDokumentErkennenToolStripMenuItem_CheckedChanged);
            // 
            // disableAutoRecToolStripMenuItem
            // 
            this.disableAutoRecToolStripMenuItem.CheckOnClick = true;
            this.disableAutoRecToolStripMenuItem.Name = "disableAutoRecToolStripMenuItem";
            this.disableAutoRecToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.disableAutoRecToolStripMenuItem.Text = "Erkennung nicht automatisch starten";
            this.disableAutoRecToolStripMenuItem.CheckedChanged += new System.EventHandler(this.erkennungNichtAutomatischStartenToolStripMenuItem_CheckedChanged);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(336, 6);
            // 
            // deleteTrainedRulesFromFileToolStripMenuItem
            // 
            this.deleteTrainedRulesFromFileToolStripMenuItem.Name = "deleteTrainedRulesFromFileToolStripMenuItem";
            this.deleteTrainedRulesFromFileToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.deleteTrainedRulesFromFileToolStripMenuItem.Text = "Alle trainierten Regeln dieses Dokumentes löschen";
            this.deleteTrainedRulesFromFileToolStripMenuItem.Click += new System.EventHandler(this.deleteTrainedRulesFromFileToolStripMenuItem_Click);
            // 
            // alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem
            // 
            this.alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem.Name = "alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem";
            this.alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem.Text = "Alle trainierten Regeln dieses Absenders löschen";
            this.alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem.Click += new System.EventHandler(this.alleTrainingsregelnDiesesAbsendersLöschenToolStripMenuItem_Click);
            // 
            // showCompletedValueColumnToolStripMenuItem
            // 
            this.showCompletedValueColumnToolStripMenuItem.CheckOnClick = true;
            this.showCompletedValueColumnToolStripMenuItem.Name = "showCompletedValueColumnToolStripMenuItem";
            this.showCompletedValueColumnToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.showCompletedValueColumnToolStripMenuItem.Text = "Spalte \"Erfasster Wert\" einblenden";
            this.showCompletedValueColumnToolStripMenuItem.Click += new System.EventHandler(this.showCompletedValueColumnToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(336, 6);
            // 
            // belegdetailsAnzeigenToolStripMenuItem
            // 
            this.belegdetailsAnzeigenToolStripMenuItem.Name = "belegdetailsAnzeigenToolStripMenuItem";
            this.belegdetailsAnzeigenToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.belegdetailsAnzeigenToolStripMenuItem.Text = "Dokumentdetails anzeigen";
            this.belegdetailsAnzeigenToolStripMenuItem.Click += new System.EventHandler(this.belegdetailsAnzeigenToolStripMenuItem_Click);
            // 
            // saveDocumentForSupportToolStripMenuItem
            // 
            this.saveDocumentForSupportToolStripMenuItem.Name = "saveDocumentForSupportToolStripMenuItem";
            this.saveDocumentForSupportToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.saveDocumentForSupportToolStripMenuItem.Text = "Aktuelles Dokument für Support speichern";
            this.saveDocumentForSupportToolStripMenuItem.Click += new System.EventHandler(this.saveDocumentForSupportToolStripMenuItem_Click);
            // 
            // dokumenteFürSupportSpeichernToolStripMenuItem
            // 
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Name = "dokumenteFürSupportSpeichernToolStripMenuItem";
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Text = "Trainierte Dokumente für Support speichern";
            this.dokumenteFürSupportSpeichernToolStripMenuItem.Click += new System.EventHandler(this.dokumenteFürSupportSpeichernToolStripMenuItem_Click);
            // 
            // exportTrainingRulesToolStripMenuItem
            // 
            this.exportTrainingRulesToolStripMenuItem.Name = "exportTrainingRulesToolStripMenuItem";
            this.exportTrainingRulesToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.exportTrainingRulesToolStripMenuItem.Text = "Absender-Trainingsregeln exportieren";
            this.exportTrainingRulesToolStripMenuItem.Click += new System.EventHandler(this.exportTrainingRulesToolStripMenuItem_Click);
            // 
            // developerToolStripMenuItem
            // 
            this.developerToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.konfliktprüfungDurchführenToolStripMenuItem,
            this.konfliktprüfungFürFeldregelnToolStripMenuItem,
            this.zuAnderemAbsenderSpringenToolStripMenuItem,
            this.zurKlassifizierungsregelSpringenToolStripMenuItem,
            this.zurFeldregelSpringenToolStripMenuItem});
            this.developerToolStripMenuItem.Name = "developerToolStripMenuItem";
            this.developerToolStripMenuItem.Size = new System.Drawing.Size(339, 22);
            this.developerToolStripMenuItem.Text = "DeveloperEntries";
            // 
            // konfliktprüfungDurchführenToolStripMenuItem
            // 
            this.konfliktprüfungDurchführenToolStripMenuItem.Name = "konfliktprüfungDurchführenToolStripMenuItem";
            this.konfliktprüfungDurchführenToolStripMenuItem.Size = new System.Drawing.Size(378, 22);
            this.konfliktprüfungDurchführenToolStripMenuItem.Text = "Konfliktprüfung für Absender-Klassifizierung durchführen";
            this.konfliktprüfungDurchführenToolStripMenuItem.Click += new System.EventHandler(this.konfliktprüfungDurchführenToolStripMenuItem_Click);
            // 
            // konfliktprüfungFürFeldregelnToolStripMenuItem
            // 
            this.konfliktprüfungFürFeldregelnToolStripMenuItem.Name = "konfliktprüfungFürFeldregelnToolStripMenuItem";
            this.konfliktprüfungFürFeldregelnToolStripMenuItem.Size = new System.Drawing.Size(378, 22);
            this.konfliktprüfungFürFeldregelnToolStripMenuItem.Text = "Konfliktprüfung für Feldregeln durchführen";
            this.konfliktprüfungFürFeldregelnToolStripMenuItem.Click += new System.EventHandler(this.konfliktprüfungFürFeldregelnToolStripMenuItem_Click);
            // 
            // zuAnderemAbsenderSpringenToolStripMenuItem
            // 
            this.zuAnderemAbsenderSpringenToolStripMenuItem.Name = "zuAnderemAbsenderSpringenToolStripMenuItem";
            this.zuAnderemAbsenderSpringenToolStripMenuItem.Size = new System.Drawing.Size(378, 22);
            this.zuAnderemAbsenderSpringenToolStripMenuItem.Text = "Zu anderem Absender springen";
            this.zuAnderemAbsenderSpringenToolStripMenuItem.Click += new System.EventHandler(this.zuAnderemAbsenderSpringenToolStripMenuItem_Click);
            // 
            // zurKlassifizierungsregelSpringenToolStripMenuItem
            // 
            this.zurKlassifizierungsregelSpringenToolStripMenuItem.Name = "zurKlassifizierungsregelSpringenToolStripMenuItem";
            this.zurKlassifizierungsregelSpringenToolStripMenuItem.Size = new System.Drawing.Size(378, 22);
            this.zurKlassifizierungsregelSpringenToolStripMenuItem.Text = "Zur Klassifizierungsregel springen";
            this.zurKlassifizierungsregelSpringenToolStripMenuItem.Click += new System.EventHandler(this.zurKlassifizierungsregelSpringenToolStripMenuItem_Click);
            // 
            // zurFeldregelSpringenToolStripMenuItem
            // 
            this.zurFeldregelSpringenToolStripMenuItem.Name = "zurFeldregelSpringenToolStripMenuItem";
            this.zurFeldregelSpringenToolStripMenuItem.Size = new System.Drawing.Size(378, 22);
            this.zurFeldregelSpringenToolStripMenuItem.Text = "Zur Feldregel springen";
            this.zurFeldregelSpringenToolStripMenuItem.Click += new System.EventHandler(this.zurFeldregelSpringenToolStripMenuItem_Click);
            // 
            // TrainingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnMoreOptions);
            this.Controls.Add(this.xtraTabLearning);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.headlineNavigationPanel);
            this.MinimumSize = new System.Drawing.Size(718, 581);
            this.Name = "TrainingControl";
            this.Size = new System.Drawing.Size(887, 973);
            ((System.ComponentModel.ISupportInitialize)this.xtraTabLearning).EndInit();
            this.xtraTabLearning.ResumeLayout(false);
            this.xtraTabPageClassification.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.xtraTabControlClassification).EndInit();
            this.xtraTabControlClassification.ResumeLayout(false);
            this.xtraTabPageDoctypeAndSupplierTraining.ResumeLayout(false);
            this.xtraTabPageDoctypeAndSupplierTraining.PerformLayout();
            this.panTrainingControls.ResumeLayout(false);
            this.panTrainingControls.PerformLayout();
            this.xtraTabPageDoctypeAndSupplierDetails.ResumeLayout(false);
            this.xtraTabPageDoctypeAndSupplierDetails.PerformLayout();
            this.xtraTabPageTraining.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.xtraTabControlFields).EndInit();
            this.xtraTabControlFields.ResumeLayout(false);
            this.xtraTabPageFieldTraining.ResumeLayout(false);
            this.xtraTabPageFieldTraining.PerformLayout();
            this.xtraTabPageTableFieldDetails.ResumeLayout(false);
            this.xtraTabPageTableFieldDetails.PerformLayout();
            this.xtraTabPageLineItems.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.lineItemTrainingTabControl).EndInit();
            this.lineItemTrainingTabControl.ResumeLayout(false);
            this.lineItemTrainingXtraTabPage.ResumeLayout(false);
            this.lineItemOverviewXtraTabPage.ResumeLayout(false);
            this.xtraTabPageTrainingConfig.ResumeLayout(false);
            this.xtraTabPageTrainingConfig.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
