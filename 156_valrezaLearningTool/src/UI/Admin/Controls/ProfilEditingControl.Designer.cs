namespace valreza.LearningTool.UI.Admin.Controls
{
    partial class ProfilEditingControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.detailPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.chkOnlyDetermineDocumentFieldsTask = new DevExpress.XtraEditors.CheckEdit();
            this.lblOnlyDetermineDocumentFieldsTask = new System.Windows.Forms.Label();
            this.btnAddDoctype = new DevExpress.XtraEditors.SimpleButton();
            this.btnRemoveDoctype = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.chkDistributionTask = new DevExpress.XtraEditors.CheckEdit();
            this.lblDistributionTask = new System.Windows.Forms.Label();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.chkAccountingTask = new DevExpress.XtraEditors.CheckEdit();
            this.lblBookingTask = new System.Windows.Forms.Label();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.chkMasterDataCreationTask = new DevExpress.XtraEditors.CheckEdit();
            this.lblMasterDataCreation = new System.Windows.Forms.Label();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.chkFactualCheckTask = new DevExpress.XtraEditors.CheckEdit();
            this.lblFactualCheck = new System.Windows.Forms.Label();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.chkFormalCheckTask = new DevExpress.XtraEditors.CheckEdit();
            this.lblFormalCheck = new System.Windows.Forms.Label();
            this.tlpTagging = new System.Windows.Forms.TableLayoutPanel();
            this.chkTaggingTask = new DevExpress.XtraEditors.CheckEdit();
            this.lblTagging = new System.Windows.Forms.Label();
            this.lblTasks = new DevExpress.XtraEditors.LabelControl();
            this.lblDocumentTypes = new DevExpress.XtraEditors.LabelControl();
            this.lblDoctypesSelected = new DevExpress.XtraEditors.LabelControl();
            this.lstAvailableDoctypes = new DevExpress.XtraEditors.ListBoxControl();
            this.lstSelectedDoctypes = new DevExpress.XtraEditors.ListBoxControl();
            this.lblDoctypesAvailable = new DevExpress.XtraEditors.LabelControl();
            this.lblComment = new System.Windows.Forms.Label();
            this.infoAssistentName = new System.Windows.Forms.Label();
            this.btnResetDemo = new DevExpress.XtraEditors.SimpleButton();
            this.btnAdvancedOptions = new DevExpress.XtraEditors.SimpleButton();
            this.lblAssistentName = new DevExpress.XtraEditors.LabelControl();
            this.displayNameTextBox = new System.Windows.Forms.TextBox();
            this.lstSelectedProfiles = new DevExpress.XtraEditors.ListBoxControl();
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this.xtraTabPage1 = new DevExpress.XtraTab.XtraTabPage();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.infoDoNotShowInTraining = new System.Windows.Forms.Label();
            this.infoDocumentTypes = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.infoShowProfileList = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.xtraTabPageDocumentTypes = new DevExpress.XtraTab.XtraTabPage();
            this.detailPanel.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkOnlyDetermineDocumentFieldsTask.Properties)).BeginInit();
            this.tableLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkDistributionTask.Properties)).BeginInit();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkAccountingTask.Properties)).BeginInit();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterDataCreationTask.Properties)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkFactualCheckTask.Properties)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkFormalCheckTask.Properties)).BeginInit();
            this.tlpTagging.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkTaggingTask.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAvailableDoctypes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedDoctypes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedProfiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // detailPanel
            // 
            this.detailPanel.AutoSize = true;
            this.detailPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.detailPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.detailPanel.Controls.Add(this.tableLayoutPanel9);
            this.detailPanel.Controls.Add(this.btnAddDoctype);
            this.detailPanel.Controls.Add(this.btnRemoveDoctype);
            this.detailPanel.Controls.Add(this.tableLayoutPanel8);
            this.detailPanel.Controls.Add(this.tableLayoutPanel7);
            this.detailPanel.Controls.Add(this.tableLayoutPanel6);
            this.detailPanel.Controls.Add(this.tableLayoutPanel5);
            this.detailPanel.Controls.Add(this.tableLayoutPanel4);
            this.detailPanel.Controls.Add(this.tlpTagging);
            this.detailPanel.Controls.Add(this.lblTasks);
            this.detailPanel.Controls.Add(this.lblDocumentTypes);
            this.detailPanel.Controls.Add(this.lblDoctypesSelected);
            this.detailPanel.Controls.Add(this.lstAvailableDoctypes);
            this.detailPanel.Controls.Add(this.lstSelectedDoctypes);
            this.detailPanel.Controls.Add(this.lblDoctypesAvailable);
            this.detailPanel.Controls.Add(this.lblComment);
            this.detailPanel.Controls.Add(this.infoAssistentName);
            this.detailPanel.Controls.Add(this.btnResetDemo);
            this.detailPanel.Controls.Add(this.btnAdvancedOptions);
            this.detailPanel.Controls.Add(this.lblAssistentName);
            this.detailPanel.Controls.Add(this.displayNameTextBox);
            this.detailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detailPanel.Location = new System.Drawing.Point(171, 16);
            this.detailPanel.Name = "detailPanel";
            this.detailPanel.Size = new System.Drawing.Size(606, 684);
            this.detailPanel.TabIndex = 16;
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel9.ColumnCount = 2;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel9.Controls.Add(this.chkOnlyDetermineDocumentFieldsTask, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.lblOnlyDetermineDocumentFieldsTask, 1, 0);
            this.tableLayoutPanel9.Location = new System.Drawing.Point(4, 281);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 1;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel9.Size = new System.Drawing.Size(600, 22);
            this.tableLayoutPanel9.TabIndex = 108;
            // 
            // chkOnlyDetermineDocumentFieldsTask
            // 
            this.chkOnlyDetermineDocumentFieldsTask.Location = new System.Drawing.Point(3, 3);
            this.chkOnlyDetermineDocumentFieldsTask.Name = "chkOnlyDetermineDocumentFieldsTask";
            this.chkOnlyDetermineDocumentFieldsTask.Properties.Caption = "Nur Dokumentenfelder ermitteln";
            this.chkOnlyDetermineDocumentFieldsTask.Size = new System.Drawing.Size(194, 19);
            this.chkOnlyDetermineDocumentFieldsTask.TabIndex = 86;
            this.chkOnlyDetermineDocumentFieldsTask.CheckedChanged += new System.EventHandler(this.chkOnlyDetermineDocumentFieldsTask_CheckedChanged);
            // 
            // lblOnlyDetermineDocumentFieldsTask
            // 
            this.lblOnlyDetermineDocumentFieldsTask.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblOnlyDetermineDocumentFieldsTask.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.lblOnlyDetermineDocumentFieldsTask.Location = new System.Drawing.Point(203, 2);
            this.lblOnlyDetermineDocumentFieldsTask.Name = "lblOnlyDetermineDocumentFieldsTask";
            this.lblOnlyDetermineDocumentFieldsTask.Size = new System.Drawing.Size(21, 21);
            this.lblOnlyDetermineDocumentFieldsTask.TabIndex = 92;
            // 
            // btnAddDoctype
            // 
            this.btnAddDoctype.Location = new System.Drawing.Point(204, 82);
            this.btnAddDoctype.Name = "btnAddDoctype";
            this.btnAddDoctype.Size = new System.Drawing.Size(24, 22);
            this.btnAddDoctype.TabIndex = 107;
            this.btnAddDoctype.Click += new System.EventHandler(this.btnAddDoctype_Click);
            // 
            // btnRemoveDoctype
            // 
            this.btnRemoveDoctype.Location = new System.Drawing.Point(204, 110);
            this.btnRemoveDoctype.Name = "btnRemoveDoctype";
            this.btnRemoveDoctype.Size = new System.Drawing.Size(24, 22);
            this.btnRemoveDoctype.TabIndex = 106;
            this.btnRemoveDoctype.Click += new System.EventHandler(this.btnRemoveDoctype_Click);
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel8.ColumnCount = 2;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel8.Controls.Add(this.chkDistributionTask, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.lblDistributionTask, 1, 0);
            this.tableLayoutPanel8.Location = new System.Drawing.Point(4, 433);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel8.Size = new System.Drawing.Size(600, 22);
            this.tableLayoutPanel8.TabIndex = 103;
            // 
            // chkDistributionTask
            // 
            this.chkDistributionTask.Location = new System.Drawing.Point(3, 3);
            this.chkDistributionTask.Name = "chkDistributionTask";
            this.chkDistributionTask.Properties.Caption = "Verteilen";
            this.chkDistributionTask.Size = new System.Drawing.Size(67, 19);
            this.chkDistributionTask.TabIndex = 91;
            this.chkDistributionTask.CheckedChanged += new System.EventHandler(this.chkDistributionTask_CheckedChanged);
            // 
            // lblDistributionTask
            // 
            this.lblDistributionTask.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblDistributionTask.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.lblDistributionTask.Location = new System.Drawing.Point(203, 2);
            this.lblDistributionTask.Name = "lblDistributionTask";
            this.lblDistributionTask.Size = new System.Drawing.Size(21, 21);
            this.lblDistributionTask.TabIndex = 97;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel7.ColumnCount = 2;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel7.Controls.Add(this.chkAccountingTask, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.lblBookingTask, 1, 0);
            this.tableLayoutPanel7.Location = new System.Drawing.Point(4, 407);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel7.Size = new System.Drawing.Size(601, 22);
            this.tableLayoutPanel7.TabIndex = 102;
            // 
            // chkAccountingTask
            // 
            this.chkAccountingTask.Location = new System.Drawing.Point(3, 3);
            this.chkAccountingTask.Name = "chkAccountingTask";
            this.chkAccountingTask.Properties.Caption = "Buchen";
            this.chkAccountingTask.Size = new System.Drawing.Size(63, 19);
            this.chkAccountingTask.TabIndex = 90;
            this.chkAccountingTask.CheckedChanged += new System.EventHandler(this.chkAccountingTask_CheckedChanged);
            // 
            // lblBookingTask
            // 
            this.lblBookingTask.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblBookingTask.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.lblBookingTask.Location = new System.Drawing.Point(203, 2);
            this.lblBookingTask.Name = "lblBookingTask";
            this.lblBookingTask.Size = new System.Drawing.Size(21, 21);
            this.lblBookingTask.TabIndex = 96;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel6.ColumnCount = 2;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel6.Controls.Add(this.chkMasterDataCreationTask, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.lblMasterDataCreation, 1, 0);
            this.tableLayoutPanel6.Location = new System.Drawing.Point(4, 381);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel6.Size = new System.Drawing.Size(601, 22);
            this.tableLayoutPanel6.TabIndex = 101;
            // 
            // chkMasterDataCreationTask
            // 
            this.chkMasterDataCreationTask.Enabled = false;
            this.chkMasterDataCreationTask.Location = new System.Drawing.Point(3, 3);
            this.chkMasterDataCreationTask.Name = "chkMasterDataCreationTask";
            this.chkMasterDataCreationTask.Properties.Caption = "Stammdaten anlegen";
            this.chkMasterDataCreationTask.Size = new System.Drawing.Size(126, 19);
            this.chkMasterDataCreationTask.TabIndex = 89;
            this.chkMasterDataCreationTask.CheckedChanged += new System.EventHandler(this.chkMasterDataCreationTask_CheckedChanged);
            // 
            // lblMasterDataCreation
            // 
            this.lblMasterDataCreation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblMasterDataCreation.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.lblMasterDataCreation.Location = new System.Drawing.Point(203, 2);
            this.lblMasterDataCreation.Name = "lblMasterDataCreation";
            this.lblMasterDataCreation.Size = new System.Drawing.Size(21, 21);
            this.lblMasterDataCreation.TabIndex = 95;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel5.ColumnCount = 2;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel5.Controls.Add(this.chkFactualCheckTask, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.lblFactualCheck, 1, 0);
            this.tableLayoutPanel5.Location = new System.Drawing.Point(4, 355);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel5.Size = new System.Drawing.Size(600, 22);
            this.tableLayoutPanel5.TabIndex = 100;
            // 
            // chkFactualCheckTask
            // 
            this.chkFactualCheckTask.Location = new System.Drawing.Point(3, 3);
            this.chkFactualCheckTask.Name = "chkFactualCheckTask";
            this.chkFactualCheckTask.Properties.Caption = "Sachlich freigeben oder ablehnen";
            this.chkFactualCheckTask.Size = new System.Drawing.Size(185, 19);
            this.chkFactualCheckTask.TabIndex = 88;
            this.chkFactualCheckTask.CheckedChanged += new System.EventHandler(this.chkFactualCheckTask_CheckedChanged);
            // 
            // lblFactualCheck
            // 
            this.lblFactualCheck.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblFactualCheck.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.lblFactualCheck.Location = new System.Drawing.Point(203, 2);
            this.lblFactualCheck.Name = "lblFactualCheck";
            this.lblFactualCheck.Size = new System.Drawing.Size(21, 21);
            this.lblFactualCheck.TabIndex = 94;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel4.Controls.Add(this.chkFormalCheckTask, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.lblFormalCheck, 1, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(4, 329);
            this.tableLayoutPanel4.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel4.Size = new System.Drawing.Size(600, 22);
            this.tableLayoutPanel4.TabIndex = 99;
            // 
            // chkFormalCheckTask
            // 
            this.chkFormalCheckTask.Location = new System.Drawing.Point(3, 3);
            this.chkFormalCheckTask.Name = "chkFormalCheckTask";
            this.chkFormalCheckTask.Properties.Caption = "Formal freigeben oder ablehnen";
            this.chkFormalCheckTask.Size = new System.Drawing.Size(175, 19);
            this.chkFormalCheckTask.TabIndex = 87;
            this.chkFormalCheckTask.CheckedChanged += new System.EventHandler(this.chkFormalCheckTask_CheckedChanged);
            // 
            // lblFormalCheck
            // 
            this.lblFormalCheck.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblFormalCheck.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.lblFormalCheck.Location = new System.Drawing.Point(203, 2);
            this.lblFormalCheck.Name = "lblFormalCheck";
            this.lblFormalCheck.Size = new System.Drawing.Size(21, 21);
            this.lblFormalCheck.TabIndex = 93;
            // 
            // tlpTagging
            // 
            this.tlpTagging.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tlpTagging.ColumnCount = 2;
            this.tlpTagging.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tlpTagging.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTagging.Controls.Add(this.chkTaggingTask, 0, 0);
            this.tlpTagging.Controls.Add(this.lblTagging, 1, 0);
            this.tlpTagging.Location = new System.Drawing.Point(4, 304);
            this.tlpTagging.Name = "tlpTagging";
            this.tlpTagging.RowCount = 1;
            this.tlpTagging.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTagging.Size = new System.Drawing.Size(600, 22);
            this.tlpTagging.TabIndex = 98;
            // 
            // chkTaggingTask
            // 
            this.chkTaggingTask.Location = new System.Drawing.Point(3, 3);
            this.chkTaggingTask.Name = "chkTaggingTask";
            this.chkTaggingTask.Properties.Caption = "Verschlagworten";
            this.chkTaggingTask.Size = new System.Drawing.Size(105, 19);
            this.chkTaggingTask.TabIndex = 86;
            this.chkTaggingTask.CheckedChanged += new System.EventHandler(this.chkTaggingTask_CheckedChanged);
            // 
            // lblTagging
            // 
            this.lblTagging.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblTagging.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.lblTagging.Location = new System.Drawing.Point(203, 2);
            this.lblTagging.Name = "lblTagging";
            this.lblTagging.Size = new System.Drawing.Size(21, 21);
            this.lblTagging.TabIndex = 92;
            // 
            // lblTasks
            // 
            this.lblTasks.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point);
            this.lblTasks.Appearance.Options.UseFont = true;
            this.lblTasks.Location = new System.Drawing.Point(4, 259);
            this.lblTasks.Margin = new System.Windows.Forms.Padding(5, 5, 3, 3);
            this.lblTasks.Name = "lblTasks";
            this.lblTasks.Size = new System.Drawing.Size(128, 16);
            this.lblTasks.TabIndex = 85;
            this.lblTasks.Text = "Aufgaben zuordnen";
            // 
            // lblDocumentTypes
            // 
            this.lblDocumentTypes.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point);
            this.lblDocumentTypes.Appearance.Options.UseFont = true;
            this.lblDocumentTypes.Location = new System.Drawing.Point(3, 39);
            this.lblDocumentTypes.Margin = new System.Windows.Forms.Padding(5, 5, 3, 3);
            this.lblDocumentTypes.Name = "lblDocumentTypes";
            this.lblDocumentTypes.Size = new System.Drawing.Size(168, 16);
            this.lblDocumentTypes.TabIndex = 84;
            this.lblDocumentTypes.Text = "Dokumenttypen zuordnen";
            // 
            // lblDoctypesSelected
            // 
            this.lblDoctypesSelected.Location = new System.Drawing.Point(236, 63);
            this.lblDoctypesSelected.Margin = new System.Windows.Forms.Padding(5, 5, 3, 3);
            this.lblDoctypesSelected.Name = "lblDoctypesSelected";
            this.lblDoctypesSelected.Size = new System.Drawing.Size(137, 13);
            this.lblDoctypesSelected.TabIndex = 80;
            this.lblDoctypesSelected.Text = "Zugeordnete Dokumentypen";
            // 
            // lstAvailableDoctypes
            // 
            this.lstAvailableDoctypes.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstAvailableDoctypes.Location = new System.Drawing.Point(3, 82);
            this.lstAvailableDoctypes.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
            this.lstAvailableDoctypes.Name = "lstAvailableDoctypes";
            this.lstAvailableDoctypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstAvailableDoctypes.Size = new System.Drawing.Size(193, 155);
            this.lstAvailableDoctypes.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstAvailableDoctypes.TabIndex = 79;
            // 
            // lstSelectedDoctypes
            // 
            this.lstSelectedDoctypes.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstSelectedDoctypes.Location = new System.Drawing.Point(236, 82);
            this.lstSelectedDoctypes.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.lstSelectedDoctypes.Name = "lstSelectedDoctypes";
            this.lstSelectedDoctypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstSelectedDoctypes.Size = new System.Drawing.Size(193, 155);
            this.lstSelectedDoctypes.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstSelectedDoctypes.TabIndex = 81;
            // 
            // lblDoctypesAvailable
            // 
            this.lblDoctypesAvailable.Location = new System.Drawing.Point(3, 63);
            this.lblDoctypesAvailable.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.lblDoctypesAvailable.Name = "lblDoctypesAvailable";
            this.lblDoctypesAvailable.Size = new System.Drawing.Size(129, 13);
            this.lblDoctypesAvailable.TabIndex = 83;
            this.lblDoctypesAvailable.Text = "Verfügbare Dokumentypen";
            // 
            // lblComment
            // 
            this.lblComment.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblComment.Image = global::valreza.LearningTool.Properties.Resources.CAD_Piktogramm_RGB_orange_Sprechblase_1_32x32;
            this.lblComment.Location = new System.Drawing.Point(318, 3);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(24, 24);
            this.lblComment.TabIndex = 77;
            this.lblComment.Click += new System.EventHandler(this.lblComment_Click);
            // 
            // infoAssistentName
            // 
            this.infoAssistentName.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.infoAssistentName.Location = new System.Drawing.Point(352, 5);
            this.infoAssistentName.Name = "infoAssistentName";
            this.infoAssistentName.Size = new System.Drawing.Size(21, 21);
            this.infoAssistentName.TabIndex = 76;
            // 
            // btnResetDemo
            // 
            this.btnResetDemo.Location = new System.Drawing.Point(171, 474);
            this.btnResetDemo.Name = "btnResetDemo";
            this.btnResetDemo.Size = new System.Drawing.Size(161, 27);
            this.btnResetDemo.TabIndex = 39;
            this.btnResetDemo.Text = "Demo Zurücksetzen";
            this.btnResetDemo.Click += new System.EventHandler(this.btnResetDemo_Click);
            // 
            // btnAdvancedOptions
            // 
            this.btnAdvancedOptions.Location = new System.Drawing.Point(4, 474);
            this.btnAdvancedOptions.Name = "btnAdvancedOptions";
            this.btnAdvancedOptions.Size = new System.Drawing.Size(161, 27);
            this.btnAdvancedOptions.TabIndex = 25;
            this.btnAdvancedOptions.Text = "Erweiterte Profileinstellungen";
            this.btnAdvancedOptions.Click += new System.EventHandler(this.btnAdvancedOptions_Click);
            // 
            // lblAssistentName
            // 
            this.lblAssistentName.Location = new System.Drawing.Point(3, 9);
            this.lblAssistentName.Name = "lblAssistentName";
            this.lblAssistentName.Size = new System.Drawing.Size(110, 13);
            this.lblAssistentName.TabIndex = 8;
            this.lblAssistentName.Text = "Name des Assistenten:";
            // 
            // displayNameTextBox
            // 
            this.displayNameTextBox.Location = new System.Drawing.Point(119, 5);
            this.displayNameTextBox.MaxLength = 100;
            this.displayNameTextBox.Name = "displayNameTextBox";
            this.displayNameTextBox.Size = new System.Drawing.Size(193, 20);
            this.displayNameTextBox.TabIndex = 7;
            this.displayNameTextBox.TextChanged += new System.EventHandler(this.displayNameTextBox_TextChanged);
            // 
            // lstSelectedProfiles
            // 
            this.lstSelectedProfiles.Cursor = System.Windows.Forms.Cursors.Default;
            this.lstSelectedProfiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstSelectedProfiles.Location = new System.Drawing.Point(3, 16);
            this.lstSelectedProfiles.Name = "lstSelectedProfiles";
            this.lstSelectedProfiles.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lstSelectedProfiles.Size = new System.Drawing.Size(162, 684);
            this.lstSelectedProfiles.TabIndex = 11;
            this.lstSelectedProfiles.SelectedIndexChanged += new System.EventHandler(this.lstSelectedProfiles_SelectedIndexChanged);
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.CancelEnabled = true;
            this.contentManagementControl1.CopyEnabled = true;
            this.contentManagementControl1.DeleteEnabled = true;
            this.contentManagementControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.contentManagementControl1.Location = new System.Drawing.Point(0, 0);
            this.contentManagementControl1.Margin = new System.Windows.Forms.Padding(4);
            this.contentManagementControl1.MaximumSize = new System.Drawing.Size(99999, 0);
            this.contentManagementControl1.MinimumSize = new System.Drawing.Size(150, 30);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = true;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(780, 30);
            this.contentManagementControl1.TabIndex = 26;
            // 
            // xtraTabPage1
            // 
            this.xtraTabPage1.Name = "xtraTabPage1";
            this.xtraTabPage1.Size = new System.Drawing.Size(0, 0);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lstSelectedProfiles, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.detailPanel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.infoShowProfileList, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 30);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(780, 703);
            this.tableLayoutPanel1.TabIndex = 27;
            // 
            // infoShowProfileList
            // 
            this.infoShowProfileList.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.infoShowProfileList, 2);
            this.infoShowProfileList.Location = new System.Drawing.Point(3, 0);
            this.infoShowProfileList.Name = "infoShowProfileList";
            this.infoShowProfileList.Size = new System.Drawing.Size(338, 13);
            this.infoShowProfileList.TabIndex = 17;
            this.infoShowProfileList.Text = "Die Profilauswahl wurde über die AppSetting \'ShowProfileList\' aktiviert.";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(21, 21);
            this.label1.TabIndex = 75;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(30, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(167, 78);
            this.label2.TabIndex = 43;
            this.label2.Text = "Ob Eingangs- und/oder Ausgangsdokumente verarbeitet werden können, kann in den Er" +
                "weiteren Profileinstellungen im Bereich Adressatenerkennung konfiguriert werden." +
                "";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.infoDoNotShowInTraining, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // infoDoNotShowInTraining
            // 
            this.infoDoNotShowInTraining.Location = new System.Drawing.Point(3, 0);
            this.infoDoNotShowInTraining.Name = "infoDoNotShowInTraining";
            this.infoDoNotShowInTraining.Size = new System.Drawing.Size(21, 21);
            this.infoDoNotShowInTraining.TabIndex = 75;
            // 
            // infoDocumentTypes
            // 
            this.infoDocumentTypes.AutoSize = true;
            this.infoDocumentTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoDocumentTypes.Location = new System.Drawing.Point(30, 0);
            this.infoDocumentTypes.Name = "infoDocumentTypes";
            this.infoDocumentTypes.Size = new System.Drawing.Size(167, 78);
            this.infoDocumentTypes.TabIndex = 43;
            this.infoDocumentTypes.Text = "Ob Eingangs- und/oder Ausgangsdokumente verarbeitet werden können, kann in den Er" +
                "weiteren Profileinstellungen im Bereich Adressatenerkennung konfiguriert werden." +
                "";
            // 
            // xtraTabPageDocumentTypes
            // 
            this.xtraTabPageDocumentTypes.Name = "xtraTabPageDocumentTypes";
            this.xtraTabPageDocumentTypes.Size = new System.Drawing.Size(0, 0);
            // 
            // ProfilEditingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.contentManagementControl1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(634, 576);
            this.Name = "ProfilEditingControl";
            this.Size = new System.Drawing.Size(780, 733);
            this.detailPanel.ResumeLayout(false);
            this.detailPanel.PerformLayout();
            this.tableLayoutPanel9.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkOnlyDetermineDocumentFieldsTask.Properties)).EndInit();
            this.tableLayoutPanel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkDistributionTask.Properties)).EndInit();
            this.tableLayoutPanel7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkAccountingTask.Properties)).EndInit();
            this.tableLayoutPanel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkMasterDataCreationTask.Properties)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkFactualCheckTask.Properties)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkFormalCheckTask.Properties)).EndInit();
            this.tlpTagging.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkTaggingTask.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstAvailableDoctypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedDoctypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lstSelectedProfiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.LabelControl lblTasks;
        private DevExpress.XtraEditors.CheckEdit chkTaggingTask;
        private DevExpress.XtraEditors.CheckEdit chkFormalCheckTask;
        private DevExpress.XtraEditors.CheckEdit chkFactualCheckTask;
        private DevExpress.XtraEditors.CheckEdit chkMasterDataCreationTask;
        private DevExpress.XtraEditors.CheckEdit chkAccountingTask;
        private DevExpress.XtraEditors.CheckEdit chkDistributionTask;
        private System.Windows.Forms.Label lblTagging;
        private System.Windows.Forms.Label lblFormalCheck;
        private System.Windows.Forms.Label lblFactualCheck;
        private System.Windows.Forms.Label lblMasterDataCreation;
        private System.Windows.Forms.Label lblBookingTask;
        private System.Windows.Forms.Label lblDistributionTask;
        private DevExpress.XtraEditors.LabelControl lblDocumentTypes;
        private DevExpress.XtraEditors.LabelControl lblDoctypesSelected;
        private DevExpress.XtraEditors.LabelControl lblDoctypesAvailable;
        private DevExpress.XtraEditors.ListBoxControl lstAvailableDoctypes;
        private DevExpress.XtraEditors.ListBoxControl lstSelectedDoctypes;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage1;
        private System.Windows.Forms.Panel detailPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.ListBoxControl lstSelectedProfiles;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.Label infoAssistentName;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.TableLayoutPanel tlpTagging;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.SimpleButton btnAddDoctype;
        private DevExpress.XtraEditors.SimpleButton btnRemoveDoctype;
        private DevExpress.XtraEditors.SimpleButton btnAdvancedOptions;
        private valreza.AF.Presentation.ContentManagementControl contentManagementControl1;
        private DevExpress.XtraEditors.SimpleButton btnResetDemo;
        private DevExpress.XtraEditors.LabelControl lblAssistentName;
        private System.Windows.Forms.TextBox displayNameTextBox;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageDocumentTypes;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label infoDocumentTypes;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label infoShowProfileList;
        private System.Windows.Forms.Label infoDoNotShowInTraining;
        private DevExpress.XtraEditors.CheckEdit chkOnlyDetermineDocumentFieldsTask;
        private System.Windows.Forms.Label lblOnlyDetermineDocumentFieldsTask;
    }
}
