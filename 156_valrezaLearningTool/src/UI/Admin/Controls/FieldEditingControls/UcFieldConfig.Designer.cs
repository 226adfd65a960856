using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace valreza.LearningTool.UI.Admin.Controls.FieldEditingControls {
    public partial class UcFieldConfig {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code für Windows Form-Designer

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.isVirtualFieldCaptionLabel = new System.Windows.Forms.Label();
            this._chkIsVirtual = new DevExpress.XtraEditors.CheckEdit();
            this._cbType = new System.Windows.Forms.ComboBox();
            this.baselabel3 = new System.Windows.Forms.Label();
            this.lblInternalName = new System.Windows.Forms.Label();
            this._cmcMain = new valreza.AF.Presentation.ContentManagementControl();
            this._lstFields = new DevExpress.XtraEditors.ListBoxControl();
            this._lbChosenFieldtypes = new System.Windows.Forms.ListBox();
            this._btnRemoveFieldtype = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this._btnAddFieldtype = new valreza.CaptureThis.Common.Presentation.CaptureThisIconButton();
            this._lbPossibleFieldtypes = new System.Windows.Forms.ListBox();
            this.assignedFieldtypesLabel = new System.Windows.Forms.Label();
            this._lblValueDivider4FieldType = new System.Windows.Forms.Label();
            this._lblValueDivider4Search = new System.Windows.Forms.Label();
            this._lblValueDescriptor = new System.Windows.Forms.Label();
            this._rbNoFullTextSearch = new System.Windows.Forms.RadioButton();
            this._lblFullSearchDescriptor1 = new System.Windows.Forms.Label();
            this._rbKeywordSearch = new System.Windows.Forms.RadioButton();
            this._rbValueSearch = new System.Windows.Forms.RadioButton();
            this._lblFullSearchDescriptor2 = new System.Windows.Forms.Label();
            this._lblFullSearchDescriptor3 = new System.Windows.Forms.Label();
            this._lblFullTextKeywordSearchInfo = new System.Windows.Forms.Label();
            this._lblFullTextSearchInfo = new System.Windows.Forms.Label();
            this._lblVirtualInfo = new System.Windows.Forms.Label();
            this._btnNormalisation = new DevExpress.XtraEditors.SimpleButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.txtInternalFieldName = new System.Windows.Forms.TextBox();
            this._rbInFieldSearch = new System.Windows.Forms.RadioButton();
            this._lblFullSearchDescriptor4 = new System.Windows.Forms.Label();
            this._lblInFieldSearchInfo = new System.Windows.Forms.Label();
            this.btnChooseInTextSearchFields = new DevExpress.XtraEditors.SimpleButton();
            this._lblIgnoreInStatisticIcon = new System.Windows.Forms.Label();
            this.lblMandatoryField = new System.Windows.Forms.Label();
            this.chkRelevantForDecisions = new DevExpress.XtraEditors.CheckEdit();
            this.maxFieldLengthTextBox = new System.Windows.Forms.TextBox();
            this.maxFieldLengthlabel = new System.Windows.Forms.Label();
            this._lblCanBeMultilineInfo = new System.Windows.Forms.Label();
            this.multilineLabel = new System.Windows.Forms.Label();
            this._chkCanBeMultiline = new DevExpress.XtraEditors.CheckEdit();
            this._lblCustomSettingsInfo = new System.Windows.Forms.Label();
            this.lblCustomSettings = new System.Windows.Forms.Label();
            this.cbCustomSettings = new DevExpress.XtraEditors.CheckEdit();
            this.infoGroupingAction = new System.Windows.Forms.Label();
            this.lblGroupingAction = new System.Windows.Forms.Label();
            this.infoIsGroupingField = new System.Windows.Forms.Label();
            this.lblIsGroupingField = new System.Windows.Forms.Label();
            this.cbIsGroupingField = new DevExpress.XtraEditors.CheckEdit();
            this.cboxGroupingAction = new System.Windows.Forms.ComboBox();
            this.infoDoNotShowInTraining = new System.Windows.Forms.Label();
            this.lblDoNotShowInTraining = new System.Windows.Forms.Label();
            this.cbDoNotShowInTraining = new DevExpress.XtraEditors.CheckEdit();
            this.lblDisplayName = new System.Windows.Forms.Label();
            this.chkIsActive = new DevExpress.XtraEditors.CheckEdit();
            this.lblIsActive = new System.Windows.Forms.Label();
            this.lblFieldId = new System.Windows.Forms.Label();
            this.btnConfigValueList = new DevExpress.XtraEditors.SimpleButton();
            this.valueSearchSelectionPanel = new System.Windows.Forms.Panel();
            this.valueConfigPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._cbImportTable = new System.Windows.Forms.ComboBox();
            this.lblImportTable = new System.Windows.Forms.Label();
            this._btnTestValue = new DevExpress.XtraEditors.SimpleButton();
            this.rootConfigPanel = new System.Windows.Forms.Panel();
            this.lblDisplayFormat = new System.Windows.Forms.Label();
            this.lblExportFormat = new System.Windows.Forms.Label();
            this.cbExportFormat = new System.Windows.Forms.ComboBox();
            this.infoUseForRecognition = new System.Windows.Forms.Label();
            this.cbDisplayFormat = new System.Windows.Forms.ComboBox();
            this.chbUseForRecognition = new DevExpress.XtraEditors.CheckEdit();
            this.lblUseForRecognition = new System.Windows.Forms.Label();
            this.ttbDisplayName = new valreza.Translation.UI.TranslationTextBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.infoImportTable = new System.Windows.Forms.Label();
            this.cbShowOnlyUsedFields = new DevExpress.XtraEditors.CheckEdit();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.defaultFormatsButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this._chkIsVirtual.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lstFields)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkRelevantForDecisions.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._chkCanBeMultiline.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbCustomSettings.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbIsGroupingField.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDoNotShowInTraining.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsActive.Properties)).BeginInit();
            this.valueSearchSelectionPanel.SuspendLayout();
            this.valueConfigPanel.SuspendLayout();
            this.rootConfigPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chbUseForRecognition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbShowOnlyUsedFields.Properties)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // isVirtualFieldCaptionLabel
            // 
            this.isVirtualFieldCaptionLabel.AutoSize = true;
            this.isVirtualFieldCaptionLabel.Location = new System.Drawing.Point(11, 105);
            this.isVirtualFieldCaptionLabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.isVirtualFieldCaptionLabel.Name = "isVirtualFieldCaptionLabel";
            this.isVirtualFieldCaptionLabel.Size = new System.Drawing.Size(140, 25);
            this.isVirtualFieldCaptionLabel.TabIndex = 21;
            this.isVirtualFieldCaptionLabel.Text = "Feld ist virtuell:";
            this.isVirtualFieldCaptionLabel.Visible = false;
            // 
            // _chkIsVirtual
            // 
            this._chkIsVirtual.Location = new System.Drawing.Point(198, 100);
            this._chkIsVirtual.Margin = new System.Windows.Forms.Padding(6);
            this._chkIsVirtual.Name = "_chkIsVirtual";
            this._chkIsVirtual.Properties.Caption = "";
            this._chkIsVirtual.Size = new System.Drawing.Size(35, 34);
            this._chkIsVirtual.TabIndex = 20;
            this._chkIsVirtual.CheckedChanged += new System.EventHandler(this.ChkIsVirtualCheckedChanged);
            // 
            // _cbType
            // 
            this._cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbType.FormattingEnabled = true;
            this._cbType.Location = new System.Drawing.Point(317, 118);
            this._cbType.Margin = new System.Windows.Forms.Padding(6);
            this._cbType.Name = "_cbType";
            this._cbType.Size = new System.Drawing.Size(343, 32);
            this._cbType.TabIndex = 19;
            this._cbType.SelectedIndexChanged += new System.EventHandler(this._cbType_SelectedIndexChanged);
            // 
            // baselabel3
            // 
            this.baselabel3.AutoSize = true;
            this.baselabel3.Location = new System.Drawing.Point(17, 124);
            this.baselabel3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.baselabel3.Name = "baselabel3";
            this.baselabel3.Size = new System.Drawing.Size(78, 25);
            this.baselabel3.TabIndex = 18;
            this.baselabel3.Text = "Feldart:";
            // 
            // lblInternalName
            // 
            this.lblInternalName.AutoSize = true;
            this.lblInternalName.Location = new System.Drawing.Point(17, 26);
            this.lblInternalName.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblInternalName.Name = "lblInternalName";
            this.lblInternalName.Size = new System.Drawing.Size(141, 25);
            this.lblInternalName.TabIndex = 14;
            this.lblInternalName.Text = "Interner Name:";
            // 
            // _cmcMain
            // 
            this._cmcMain.AutoSize = true;
            this._cmcMain.CancelEnabled = true;
            this._cmcMain.CopyEnabled = true;
            this._cmcMain.DeleteEnabled = true;
            this._cmcMain.Location = new System.Drawing.Point(0, 0);
            this._cmcMain.Margin = new System.Windows.Forms.Padding(0);
            this._cmcMain.MaximumSize = new System.Drawing.Size(183332, 0);
            this._cmcMain.MinimumSize = new System.Drawing.Size(55, 55);
            this._cmcMain.Name = "_cmcMain";
            this._cmcMain.NewEnabled = true;
            this._cmcMain.ObjectName = "";
            this._cmcMain.SaveEnabled = true;
            this._cmcMain.Size = new System.Drawing.Size(302, 70);
            this._cmcMain.TabIndex = 30;
            // 
            // _lstFields
            // 
            this._lstFields.Cursor = System.Windows.Forms.Cursors.Default;
            this._lstFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lstFields.Location = new System.Drawing.Point(0, 0);
            this._lstFields.Margin = new System.Windows.Forms.Padding(6);
            this._lstFields.Name = "_lstFields";
            this._lstFields.Size = new System.Drawing.Size(366, 1279);
            this._lstFields.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this._lstFields.TabIndex = 31;
            this._lstFields.SelectedIndexChanged += new System.EventHandler(this._lstFields_SelectedIndexChanged);
            this._lstFields.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this._lstFields_PreviewKeyDown);
            // 
            // _lbChosenFieldtypes
            // 
            this._lbChosenFieldtypes.FormattingEnabled = true;
            this._lbChosenFieldtypes.ItemHeight = 24;
            this._lbChosenFieldtypes.Location = new System.Drawing.Point(17, 185);
            this._lbChosenFieldtypes.Margin = new System.Windows.Forms.Padding(6);
            this._lbChosenFieldtypes.Name = "_lbChosenFieldtypes";
            this._lbChosenFieldtypes.Size = new System.Drawing.Size(253, 148);
            this._lbChosenFieldtypes.Sorted = true;
            this._lbChosenFieldtypes.TabIndex = 32;
            // 
            // _btnRemoveFieldtype
            // 
            this._btnRemoveFieldtype.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this._btnRemoveFieldtype.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._btnRemoveFieldtype.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnRemoveFieldtype.ForeColor = System.Drawing.Color.Black;
            this._btnRemoveFieldtype.Image = null;
            this._btnRemoveFieldtype.Location = new System.Drawing.Point(284, 242);
            this._btnRemoveFieldtype.Margin = new System.Windows.Forms.Padding(6);
            this._btnRemoveFieldtype.MaximumSize = new System.Drawing.Size(59, 46);
            this._btnRemoveFieldtype.MinimumSize = new System.Drawing.Size(37, 37);
            this._btnRemoveFieldtype.Name = "_btnRemoveFieldtype";
            this._btnRemoveFieldtype.Size = new System.Drawing.Size(46, 46);
            this._btnRemoveFieldtype.TabIndex = 34;
            this._btnRemoveFieldtype.UseVisualStyleBackColor = false;
            this._btnRemoveFieldtype.Click += new System.EventHandler(this.BtnRemoveFieldtypeClick);
            // 
            // _btnAddFieldtype
            // 
            this._btnAddFieldtype.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this._btnAddFieldtype.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._btnAddFieldtype.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnAddFieldtype.ForeColor = System.Drawing.Color.Black;
            this._btnAddFieldtype.Image = null;
            this._btnAddFieldtype.Location = new System.Drawing.Point(284, 185);
            this._btnAddFieldtype.Margin = new System.Windows.Forms.Padding(6);
            this._btnAddFieldtype.MaximumSize = new System.Drawing.Size(59, 46);
            this._btnAddFieldtype.MinimumSize = new System.Drawing.Size(37, 37);
            this._btnAddFieldtype.Name = "_btnAddFieldtype";
            this._btnAddFieldtype.Size = new System.Drawing.Size(46, 46);
            this._btnAddFieldtype.TabIndex = 35;
            this._btnAddFieldtype.UseVisualStyleBackColor = false;
            this._btnAddFieldtype.Click += new System.EventHandler(this.BtnAddFieldtypeClick);
            // 
            // _lbPossibleFieldtypes
            // 
            this._lbPossibleFieldtypes.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._lbPossibleFieldtypes.FormattingEnabled = true;
            this._lbPossibleFieldtypes.Location = new System.Drawing.Point(341, 185);
            this._lbPossibleFieldtypes.Margin = new System.Windows.Forms.Padding(6);
            this._lbPossibleFieldtypes.Name = "_lbPossibleFieldtypes";
            this._lbPossibleFieldtypes.Size = new System.Drawing.Size(252, 121);
            this._lbPossibleFieldtypes.Sorted = true;
            this._lbPossibleFieldtypes.TabIndex = 33;
            this._lbPossibleFieldtypes.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.LbPossibleFieldtypesDrawItem);
            this._lbPossibleFieldtypes.SelectedIndexChanged += new System.EventHandler(this.LbPossibleFieldtypesSelectedIndexChanged);
            // 
            // assignedFieldtypesLabel
            // 
            this.assignedFieldtypesLabel.AutoSize = true;
            this.assignedFieldtypesLabel.Location = new System.Drawing.Point(11, 155);
            this.assignedFieldtypesLabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.assignedFieldtypesLabel.Name = "assignedFieldtypesLabel";
            this.assignedFieldtypesLabel.Size = new System.Drawing.Size(220, 25);
            this.assignedFieldtypesLabel.TabIndex = 36;
            this.assignedFieldtypesLabel.Text = "Zugeordnete Feldtypen:";
            // 
            // _lblValueDivider4FieldType
            // 
            this._lblValueDivider4FieldType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lblValueDivider4FieldType.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._lblValueDivider4FieldType.Location = new System.Drawing.Point(18, 138);
            this._lblValueDivider4FieldType.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblValueDivider4FieldType.Name = "_lblValueDivider4FieldType";
            this._lblValueDivider4FieldType.Size = new System.Drawing.Size(195, 2);
            this._lblValueDivider4FieldType.TabIndex = 37;
            // 
            // _lblValueDivider4Search
            // 
            this._lblValueDivider4Search.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lblValueDivider4Search.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._lblValueDivider4Search.Location = new System.Drawing.Point(-7, 342);
            this._lblValueDivider4Search.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblValueDivider4Search.Name = "_lblValueDivider4Search";
            this._lblValueDivider4Search.Size = new System.Drawing.Size(1978, 2);
            this._lblValueDivider4Search.TabIndex = 38;
            // 
            // _lblValueDescriptor
            // 
            this._lblValueDescriptor.AutoSize = true;
            this._lblValueDescriptor.Location = new System.Drawing.Point(17, 572);
            this._lblValueDescriptor.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblValueDescriptor.Name = "_lblValueDescriptor";
            this._lblValueDescriptor.Size = new System.Drawing.Size(171, 25);
            this._lblValueDescriptor.TabIndex = 39;
            this._lblValueDescriptor.Text = "Werte/Synonyme:";
            // 
            // _rbNoFullTextSearch
            // 
            this._rbNoFullTextSearch.AutoSize = true;
            this._rbNoFullTextSearch.Checked = true;
            this._rbNoFullTextSearch.Location = new System.Drawing.Point(359, 18);
            this._rbNoFullTextSearch.Margin = new System.Windows.Forms.Padding(6);
            this._rbNoFullTextSearch.Name = "_rbNoFullTextSearch";
            this._rbNoFullTextSearch.Size = new System.Drawing.Size(21, 20);
            this._rbNoFullTextSearch.TabIndex = 47;
            this._rbNoFullTextSearch.TabStop = true;
            this._rbNoFullTextSearch.UseVisualStyleBackColor = true;
            this._rbNoFullTextSearch.CheckedChanged += new System.EventHandler(this.RbNoFullTextSearchCheckedChanged);
            // 
            // _lblFullSearchDescriptor1
            // 
            this._lblFullSearchDescriptor1.AutoSize = true;
            this._lblFullSearchDescriptor1.Location = new System.Drawing.Point(6, 18);
            this._lblFullSearchDescriptor1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblFullSearchDescriptor1.Name = "_lblFullSearchDescriptor1";
            this._lblFullSearchDescriptor1.Size = new System.Drawing.Size(225, 25);
            this._lblFullSearchDescriptor1.TabIndex = 46;
            this._lblFullSearchDescriptor1.Text = "Nicht im Volltext suchen:";
            // 
            // _rbKeywordSearch
            // 
            this._rbKeywordSearch.AutoSize = true;
            this._rbKeywordSearch.Location = new System.Drawing.Point(359, 151);
            this._rbKeywordSearch.Margin = new System.Windows.Forms.Padding(6);
            this._rbKeywordSearch.Name = "_rbKeywordSearch";
            this._rbKeywordSearch.Size = new System.Drawing.Size(21, 20);
            this._rbKeywordSearch.TabIndex = 45;
            this._rbKeywordSearch.UseVisualStyleBackColor = true;
            this._rbKeywordSearch.Visible = false;
            this._rbKeywordSearch.CheckedChanged += new System.EventHandler(this.RbKeywordSearchCheckedChanged);
            // 
            // _rbValueSearch
            // 
            this._rbValueSearch.AutoSize = true;
            this._rbValueSearch.Enabled = false;
            this._rbValueSearch.Location = new System.Drawing.Point(359, 63);
            this._rbValueSearch.Margin = new System.Windows.Forms.Padding(6);
            this._rbValueSearch.Name = "_rbValueSearch";
            this._rbValueSearch.Size = new System.Drawing.Size(21, 20);
            this._rbValueSearch.TabIndex = 44;
            this._rbValueSearch.UseVisualStyleBackColor = true;
            this._rbValueSearch.CheckedChanged += new System.EventHandler(this.RbValueSearchCheckedChanged);
            // 
            // _lblFullSearchDescriptor2
            // 
            this._lblFullSearchDescriptor2.AutoSize = true;
            this._lblFullSearchDescriptor2.Enabled = false;
            this._lblFullSearchDescriptor2.Location = new System.Drawing.Point(6, 63);
            this._lblFullSearchDescriptor2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblFullSearchDescriptor2.Name = "_lblFullSearchDescriptor2";
            this._lblFullSearchDescriptor2.Size = new System.Drawing.Size(218, 25);
            this._lblFullSearchDescriptor2.TabIndex = 41;
            this._lblFullSearchDescriptor2.Text = "Wert in Volltext suchen:";
            // 
            // _lblFullSearchDescriptor3
            // 
            this._lblFullSearchDescriptor3.AutoSize = true;
            this._lblFullSearchDescriptor3.Location = new System.Drawing.Point(6, 151);
            this._lblFullSearchDescriptor3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblFullSearchDescriptor3.Name = "_lblFullSearchDescriptor3";
            this._lblFullSearchDescriptor3.Size = new System.Drawing.Size(324, 25);
            this._lblFullSearchDescriptor3.TabIndex = 40;
            this._lblFullSearchDescriptor3.Text = "Trainierte Regeln in Volltext suchen:";
            this._lblFullSearchDescriptor3.Visible = false;
            // 
            // _lblFullTextKeywordSearchInfo
            // 
            this._lblFullTextKeywordSearchInfo.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._lblFullTextKeywordSearchInfo.Location = new System.Drawing.Point(396, 144);
            this._lblFullTextKeywordSearchInfo.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblFullTextKeywordSearchInfo.Name = "_lblFullTextKeywordSearchInfo";
            this._lblFullTextKeywordSearchInfo.Size = new System.Drawing.Size(39, 39);
            this._lblFullTextKeywordSearchInfo.TabIndex = 43;
            this._lblFullTextKeywordSearchInfo.Visible = false;
            // 
            // _lblFullTextSearchInfo
            // 
            this._lblFullTextSearchInfo.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._lblFullTextSearchInfo.Location = new System.Drawing.Point(396, 55);
            this._lblFullTextSearchInfo.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblFullTextSearchInfo.Name = "_lblFullTextSearchInfo";
            this._lblFullTextSearchInfo.Size = new System.Drawing.Size(39, 39);
            this._lblFullTextSearchInfo.TabIndex = 42;
            // 
            // _lblVirtualInfo
            // 
            this._lblVirtualInfo.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._lblVirtualInfo.Location = new System.Drawing.Point(229, 98);
            this._lblVirtualInfo.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblVirtualInfo.Name = "_lblVirtualInfo";
            this._lblVirtualInfo.Size = new System.Drawing.Size(39, 39);
            this._lblVirtualInfo.TabIndex = 29;
            // 
            // _btnNormalisation
            // 
            this._btnNormalisation.Location = new System.Drawing.Point(308, 6);
            this._btnNormalisation.Margin = new System.Windows.Forms.Padding(6);
            this._btnNormalisation.Name = "_btnNormalisation";
            this._btnNormalisation.Size = new System.Drawing.Size(171, 46);
            this._btnNormalisation.TabIndex = 49;
            this._btnNormalisation.Text = "Normalisierung";
            this._btnNormalisation.Click += new System.EventHandler(this._btnNormalisation_Click);
            // 
            // txtInternalFieldName
            // 
            this.txtInternalFieldName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtInternalFieldName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtInternalFieldName.Location = new System.Drawing.Point(317, 20);
            this.txtInternalFieldName.Margin = new System.Windows.Forms.Padding(6);
            this.txtInternalFieldName.Name = "txtInternalFieldName";
            this.txtInternalFieldName.ReadOnly = true;
            this.txtInternalFieldName.Size = new System.Drawing.Size(583, 29);
            this.txtInternalFieldName.TabIndex = 16;
            this.txtInternalFieldName.Visible = false;
            this.txtInternalFieldName.TextChanged += new System.EventHandler(this.internalFieldNameTextBox_TextChanged);
            // 
            // _rbInFieldSearch
            // 
            this._rbInFieldSearch.AutoSize = true;
            this._rbInFieldSearch.Location = new System.Drawing.Point(359, 107);
            this._rbInFieldSearch.Margin = new System.Windows.Forms.Padding(6);
            this._rbInFieldSearch.Name = "_rbInFieldSearch";
            this._rbInFieldSearch.Size = new System.Drawing.Size(21, 20);
            this._rbInFieldSearch.TabIndex = 50;
            this._rbInFieldSearch.UseVisualStyleBackColor = true;
            this._rbInFieldSearch.CheckedChanged += new System.EventHandler(this._rbInFieldSearch_CheckedChanged);
            // 
            // _lblFullSearchDescriptor4
            // 
            this._lblFullSearchDescriptor4.AutoSize = true;
            this._lblFullSearchDescriptor4.Location = new System.Drawing.Point(6, 107);
            this._lblFullSearchDescriptor4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblFullSearchDescriptor4.Name = "_lblFullSearchDescriptor4";
            this._lblFullSearchDescriptor4.Size = new System.Drawing.Size(246, 25);
            this._lblFullSearchDescriptor4.TabIndex = 51;
            this._lblFullSearchDescriptor4.Text = "Wert in Feldregion suchen:";
            // 
            // _lblInFieldSearchInfo
            // 
            this._lblInFieldSearchInfo.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._lblInFieldSearchInfo.Location = new System.Drawing.Point(396, 100);
            this._lblInFieldSearchInfo.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblInFieldSearchInfo.Name = "_lblInFieldSearchInfo";
            this._lblInFieldSearchInfo.Size = new System.Drawing.Size(39, 39);
            this._lblInFieldSearchInfo.TabIndex = 52;
            // 
            // btnChooseInTextSearchFields
            // 
            this.btnChooseInTextSearchFields.Location = new System.Drawing.Point(446, 96);
            this.btnChooseInTextSearchFields.Margin = new System.Windows.Forms.Padding(6);
            this.btnChooseInTextSearchFields.Name = "btnChooseInTextSearchFields";
            this.btnChooseInTextSearchFields.Size = new System.Drawing.Size(171, 46);
            this.btnChooseInTextSearchFields.TabIndex = 53;
            this.btnChooseInTextSearchFields.Text = "Auswahl";
            this.btnChooseInTextSearchFields.Visible = false;
            this.btnChooseInTextSearchFields.Click += new System.EventHandler(this.btnChooseInTextSearchFields_Click);
            // 
            // _lblIgnoreInStatisticIcon
            // 
            this._lblIgnoreInStatisticIcon.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._lblIgnoreInStatisticIcon.Location = new System.Drawing.Point(697, 9);
            this._lblIgnoreInStatisticIcon.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblIgnoreInStatisticIcon.Name = "_lblIgnoreInStatisticIcon";
            this._lblIgnoreInStatisticIcon.Size = new System.Drawing.Size(39, 39);
            this._lblIgnoreInStatisticIcon.TabIndex = 56;
            // 
            // lblMandatoryField
            // 
            this.lblMandatoryField.AutoSize = true;
            this.lblMandatoryField.Location = new System.Drawing.Point(306, 17);
            this.lblMandatoryField.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblMandatoryField.Name = "lblMandatoryField";
            this.lblMandatoryField.Size = new System.Drawing.Size(101, 25);
            this.lblMandatoryField.TabIndex = 55;
            this.lblMandatoryField.Text = "Pflichtfeld:";
            // 
            // chkRelevantForDecisions
            // 
            this.chkRelevantForDecisions.Location = new System.Drawing.Point(666, 11);
            this.chkRelevantForDecisions.Margin = new System.Windows.Forms.Padding(6);
            this.chkRelevantForDecisions.Name = "chkRelevantForDecisions";
            this.chkRelevantForDecisions.Properties.Caption = "";
            this.chkRelevantForDecisions.Size = new System.Drawing.Size(35, 34);
            this.chkRelevantForDecisions.TabIndex = 54;
            this.chkRelevantForDecisions.CheckedChanged += new System.EventHandler(this.chkIgnoreStatistic_CheckedChanged);
            // 
            // maxFieldLengthTextBox
            // 
            this.maxFieldLengthTextBox.Location = new System.Drawing.Point(801, 118);
            this.maxFieldLengthTextBox.Margin = new System.Windows.Forms.Padding(6);
            this.maxFieldLengthTextBox.Name = "maxFieldLengthTextBox";
            this.maxFieldLengthTextBox.Size = new System.Drawing.Size(99, 29);
            this.maxFieldLengthTextBox.TabIndex = 58;
            this.maxFieldLengthTextBox.Text = "100";
            this.maxFieldLengthTextBox.TextChanged += new System.EventHandler(this.maxFieldLengthTextBox_TextChanged);
            // 
            // maxFieldLengthlabel
            // 
            this.maxFieldLengthlabel.AutoSize = true;
            this.maxFieldLengthlabel.Location = new System.Drawing.Point(675, 124);
            this.maxFieldLengthlabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.maxFieldLengthlabel.Name = "maxFieldLengthlabel";
            this.maxFieldLengthlabel.Size = new System.Drawing.Size(116, 25);
            this.maxFieldLengthlabel.TabIndex = 57;
            this.maxFieldLengthlabel.Text = "Max Länge:";
            // 
            // _lblCanBeMultilineInfo
            // 
            this._lblCanBeMultilineInfo.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._lblCanBeMultilineInfo.Location = new System.Drawing.Point(229, 55);
            this._lblCanBeMultilineInfo.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblCanBeMultilineInfo.Name = "_lblCanBeMultilineInfo";
            this._lblCanBeMultilineInfo.Size = new System.Drawing.Size(39, 39);
            this._lblCanBeMultilineInfo.TabIndex = 61;
            // 
            // multilineLabel
            // 
            this.multilineLabel.AutoSize = true;
            this.multilineLabel.Location = new System.Drawing.Point(11, 63);
            this.multilineLabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.multilineLabel.Name = "multilineLabel";
            this.multilineLabel.Size = new System.Drawing.Size(137, 25);
            this.multilineLabel.TabIndex = 60;
            this.multilineLabel.Text = "Mehrzeiligkeit:";
            // 
            // _chkCanBeMultiline
            // 
            this._chkCanBeMultiline.Location = new System.Drawing.Point(198, 57);
            this._chkCanBeMultiline.Margin = new System.Windows.Forms.Padding(6);
            this._chkCanBeMultiline.Name = "_chkCanBeMultiline";
            this._chkCanBeMultiline.Properties.Caption = "";
            this._chkCanBeMultiline.Size = new System.Drawing.Size(35, 34);
            this._chkCanBeMultiline.TabIndex = 59;
            this._chkCanBeMultiline.CheckedChanged += new System.EventHandler(this.chkMultiline_CheckedChanged);
            // 
            // _lblCustomSettingsInfo
            // 
            this._lblCustomSettingsInfo.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this._lblCustomSettingsInfo.Location = new System.Drawing.Point(697, 55);
            this._lblCustomSettingsInfo.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this._lblCustomSettingsInfo.Name = "_lblCustomSettingsInfo";
            this._lblCustomSettingsInfo.Size = new System.Drawing.Size(39, 39);
            this._lblCustomSettingsInfo.TabIndex = 64;
            // 
            // lblCustomSettings
            // 
            this.lblCustomSettings.AutoSize = true;
            this.lblCustomSettings.Location = new System.Drawing.Point(306, 63);
            this.lblCustomSettings.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblCustomSettings.Name = "lblCustomSettings";
            this.lblCustomSettings.Size = new System.Drawing.Size(260, 25);
            this.lblCustomSettings.TabIndex = 63;
            this.lblCustomSettings.Text = "In autom. Export verwenden:";
            // 
            // cbCustomSettings
            // 
            this.cbCustomSettings.Location = new System.Drawing.Point(666, 57);
            this.cbCustomSettings.Margin = new System.Windows.Forms.Padding(6);
            this.cbCustomSettings.Name = "cbCustomSettings";
            this.cbCustomSettings.Properties.Caption = "";
            this.cbCustomSettings.Size = new System.Drawing.Size(35, 34);
            this.cbCustomSettings.TabIndex = 62;
            this.cbCustomSettings.CheckedChanged += new System.EventHandler(this.cbCustomSettings_CheckedChanged);
            // 
            // infoGroupingAction
            // 
            this.infoGroupingAction.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.infoGroupingAction.Location = new System.Drawing.Point(1082, 55);
            this.infoGroupingAction.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.infoGroupingAction.Name = "infoGroupingAction";
            this.infoGroupingAction.Size = new System.Drawing.Size(39, 39);
            this.infoGroupingAction.TabIndex = 70;
            // 
            // lblGroupingAction
            // 
            this.lblGroupingAction.AutoSize = true;
            this.lblGroupingAction.Location = new System.Drawing.Point(776, 63);
            this.lblGroupingAction.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblGroupingAction.Name = "lblGroupingAction";
            this.lblGroupingAction.Size = new System.Drawing.Size(169, 25);
            this.lblGroupingAction.TabIndex = 69;
            this.lblGroupingAction.Text = "Gruppierte Aktion:";
            // 
            // infoIsGroupingField
            // 
            this.infoIsGroupingField.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.infoIsGroupingField.Location = new System.Drawing.Point(1082, 9);
            this.infoIsGroupingField.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.infoIsGroupingField.Name = "infoIsGroupingField";
            this.infoIsGroupingField.Size = new System.Drawing.Size(39, 39);
            this.infoIsGroupingField.TabIndex = 67;
            // 
            // lblIsGroupingField
            // 
            this.lblIsGroupingField.AutoSize = true;
            this.lblIsGroupingField.Location = new System.Drawing.Point(776, 17);
            this.lblIsGroupingField.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblIsGroupingField.Name = "lblIsGroupingField";
            this.lblIsGroupingField.Size = new System.Drawing.Size(162, 25);
            this.lblIsGroupingField.TabIndex = 66;
            this.lblIsGroupingField.Text = "Gruppiertes Feld:";
            // 
            // cbIsGroupingField
            // 
            this.cbIsGroupingField.Location = new System.Drawing.Point(1051, 11);
            this.cbIsGroupingField.Margin = new System.Windows.Forms.Padding(6);
            this.cbIsGroupingField.Name = "cbIsGroupingField";
            this.cbIsGroupingField.Properties.Caption = "";
            this.cbIsGroupingField.Size = new System.Drawing.Size(35, 34);
            this.cbIsGroupingField.TabIndex = 65;
            this.cbIsGroupingField.CheckedChanged += new System.EventHandler(this.cbIsGroupingField_CheckedChanged);
            // 
            // cboxGroupingAction
            // 
            this.cboxGroupingAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxGroupingAction.FormattingEnabled = true;
            this.cboxGroupingAction.Location = new System.Drawing.Point(950, 55);
            this.cboxGroupingAction.Margin = new System.Windows.Forms.Padding(6);
            this.cboxGroupingAction.Name = "cboxGroupingAction";
            this.cboxGroupingAction.Size = new System.Drawing.Size(118, 32);
            this.cboxGroupingAction.TabIndex = 71;
            this.cboxGroupingAction.SelectedIndexChanged += new System.EventHandler(this.cboxGroupingAction_SelectedIndexChanged);
            // 
            // infoDoNotShowInTraining
            // 
            this.infoDoNotShowInTraining.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.infoDoNotShowInTraining.Location = new System.Drawing.Point(697, 98);
            this.infoDoNotShowInTraining.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.infoDoNotShowInTraining.Name = "infoDoNotShowInTraining";
            this.infoDoNotShowInTraining.Size = new System.Drawing.Size(39, 39);
            this.infoDoNotShowInTraining.TabIndex = 74;
            // 
            // lblDoNotShowInTraining
            // 
            this.lblDoNotShowInTraining.AutoSize = true;
            this.lblDoNotShowInTraining.Location = new System.Drawing.Point(306, 105);
            this.lblDoNotShowInTraining.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblDoNotShowInTraining.Name = "lblDoNotShowInTraining";
            this.lblDoNotShowInTraining.Size = new System.Drawing.Size(250, 25);
            this.lblDoNotShowInTraining.TabIndex = 73;
            this.lblDoNotShowInTraining.Text = "Feld im Training verbergen:";
            // 
            // cbDoNotShowInTraining
            // 
            this.cbDoNotShowInTraining.Location = new System.Drawing.Point(666, 100);
            this.cbDoNotShowInTraining.Margin = new System.Windows.Forms.Padding(6);
            this.cbDoNotShowInTraining.Name = "cbDoNotShowInTraining";
            this.cbDoNotShowInTraining.Properties.Caption = "";
            this.cbDoNotShowInTraining.Size = new System.Drawing.Size(35, 34);
            this.cbDoNotShowInTraining.TabIndex = 72;
            this.cbDoNotShowInTraining.CheckedChanged += new System.EventHandler(this.cbDoNotShowInTraining_CheckedChanged);
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.AutoSize = true;
            this.lblDisplayName.Location = new System.Drawing.Point(17, 74);
            this.lblDisplayName.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.Size = new System.Drawing.Size(139, 25);
            this.lblDisplayName.TabIndex = 76;
            this.lblDisplayName.Text = "Anzeigename:";
            // 
            // chkIsActive
            // 
            this.chkIsActive.Location = new System.Drawing.Point(198, 11);
            this.chkIsActive.Margin = new System.Windows.Forms.Padding(6);
            this.chkIsActive.Name = "chkIsActive";
            this.chkIsActive.Properties.Caption = "";
            this.chkIsActive.Size = new System.Drawing.Size(35, 34);
            this.chkIsActive.TabIndex = 72;
            this.chkIsActive.CheckedChanged += new System.EventHandler(this.chkIsActive_CheckedChanged);
            // 
            // lblIsActive
            // 
            this.lblIsActive.AutoSize = true;
            this.lblIsActive.Location = new System.Drawing.Point(11, 17);
            this.lblIsActive.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblIsActive.Name = "lblIsActive";
            this.lblIsActive.Size = new System.Drawing.Size(61, 25);
            this.lblIsActive.TabIndex = 73;
            this.lblIsActive.Text = "Aktiv:";
            // 
            // lblFieldId
            // 
            this.lblFieldId.AutoSize = true;
            this.lblFieldId.Location = new System.Drawing.Point(915, 26);
            this.lblFieldId.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblFieldId.Name = "lblFieldId";
            this.lblFieldId.Size = new System.Drawing.Size(333, 25);
            this.lblFieldId.TabIndex = 76;
            this.lblFieldId.Text = "FieldId=0 (Only visible for Developer)";
            this.lblFieldId.Visible = false;
            // 
            // btnConfigValueList
            // 
            this.btnConfigValueList.Location = new System.Drawing.Point(6, 218);
            this.btnConfigValueList.Margin = new System.Windows.Forms.Padding(6);
            this.btnConfigValueList.Name = "btnConfigValueList";
            this.btnConfigValueList.Size = new System.Drawing.Size(260, 46);
            this.btnConfigValueList.TabIndex = 77;
            this.btnConfigValueList.Text = "Werteliste konfigurieren";
            this.btnConfigValueList.Visible = false;
            this.btnConfigValueList.Click += new System.EventHandler(this.btnConfigValueList_Click);
            // 
            // valueSearchSelectionPanel
            // 
            this.valueSearchSelectionPanel.Controls.Add(this._lblFullSearchDescriptor1);
            this.valueSearchSelectionPanel.Controls.Add(this.btnChooseInTextSearchFields);
            this.valueSearchSelectionPanel.Controls.Add(this._lblFullSearchDescriptor3);
            this.valueSearchSelectionPanel.Controls.Add(this._lblFullSearchDescriptor2);
            this.valueSearchSelectionPanel.Controls.Add(this._lblFullTextSearchInfo);
            this.valueSearchSelectionPanel.Controls.Add(this._lblFullTextKeywordSearchInfo);
            this.valueSearchSelectionPanel.Controls.Add(this._rbValueSearch);
            this.valueSearchSelectionPanel.Controls.Add(this._rbKeywordSearch);
            this.valueSearchSelectionPanel.Controls.Add(this._rbNoFullTextSearch);
            this.valueSearchSelectionPanel.Controls.Add(this._rbInFieldSearch);
            this.valueSearchSelectionPanel.Controls.Add(this._lblFullSearchDescriptor4);
            this.valueSearchSelectionPanel.Controls.Add(this._lblInFieldSearchInfo);
            this.valueSearchSelectionPanel.Location = new System.Drawing.Point(6, 6);
            this.valueSearchSelectionPanel.Margin = new System.Windows.Forms.Padding(6);
            this.valueSearchSelectionPanel.Name = "valueSearchSelectionPanel";
            this.valueSearchSelectionPanel.Size = new System.Drawing.Size(640, 201);
            this.valueSearchSelectionPanel.TabIndex = 78;
            // 
            // valueConfigPanel
            // 
            this.valueConfigPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.valueConfigPanel.Controls.Add(this.valueSearchSelectionPanel);
            this.valueConfigPanel.Controls.Add(this.btnConfigValueList);
            this.valueConfigPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.valueConfigPanel.Location = new System.Drawing.Point(22, 602);
            this.valueConfigPanel.Margin = new System.Windows.Forms.Padding(6);
            this.valueConfigPanel.Name = "valueConfigPanel";
            this.valueConfigPanel.Size = new System.Drawing.Size(1560, 672);
            this.valueConfigPanel.TabIndex = 79;
            // 
            // _cbImportTable
            // 
            this._cbImportTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbImportTable.FormattingEnabled = true;
            this._cbImportTable.Location = new System.Drawing.Point(317, 168);
            this._cbImportTable.Margin = new System.Windows.Forms.Padding(6);
            this._cbImportTable.Name = "_cbImportTable";
            this._cbImportTable.Size = new System.Drawing.Size(343, 32);
            this._cbImportTable.TabIndex = 82;
            this._cbImportTable.SelectedIndexChanged += new System.EventHandler(this._cbImportTable_SelectedIndexChanged);
            // 
            // lblImportTable
            // 
            this.lblImportTable.AutoSize = true;
            this.lblImportTable.Location = new System.Drawing.Point(17, 174);
            this.lblImportTable.Margin = new System.Windows.Forms.Padding(6, 11, 11, 0);
            this.lblImportTable.Name = "lblImportTable";
            this.lblImportTable.Size = new System.Drawing.Size(129, 25);
            this.lblImportTable.TabIndex = 81;
            this.lblImportTable.Text = "Importtabelle:";
            // 
            // _btnTestValue
            // 
            this._btnTestValue.Location = new System.Drawing.Point(482, 6);
            this._btnTestValue.Margin = new System.Windows.Forms.Padding(6);
            this._btnTestValue.Name = "_btnTestValue";
            this._btnTestValue.Size = new System.Drawing.Size(171, 46);
            this._btnTestValue.TabIndex = 49;
            this._btnTestValue.Text = "Test Format";
            this._btnTestValue.Visible = false;
            this._btnTestValue.Click += new System.EventHandler(this._btnTestValue_Click);
            // 
            // rootConfigPanel
            // 
            this.rootConfigPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rootConfigPanel.Controls.Add(this.lblDisplayFormat);
            this.rootConfigPanel.Controls.Add(this.lblExportFormat);
            this.rootConfigPanel.Controls.Add(this.cbExportFormat);
            this.rootConfigPanel.Controls.Add(this.infoUseForRecognition);
            this.rootConfigPanel.Controls.Add(this.cbDisplayFormat);
            this.rootConfigPanel.Controls.Add(this.chbUseForRecognition);
            this.rootConfigPanel.Controls.Add(this.lblUseForRecognition);
            this.rootConfigPanel.Controls.Add(this.lblIsActive);
            this.rootConfigPanel.Controls.Add(this._chkIsVirtual);
            this.rootConfigPanel.Controls.Add(this.isVirtualFieldCaptionLabel);
            this.rootConfigPanel.Controls.Add(this._lblVirtualInfo);
            this.rootConfigPanel.Controls.Add(this.chkRelevantForDecisions);
            this.rootConfigPanel.Controls.Add(this.infoDoNotShowInTraining);
            this.rootConfigPanel.Controls.Add(this.lblMandatoryField);
            this.rootConfigPanel.Controls.Add(this._lblIgnoreInStatisticIcon);
            this.rootConfigPanel.Controls.Add(this.lblDoNotShowInTraining);
            this.rootConfigPanel.Controls.Add(this._chkCanBeMultiline);
            this.rootConfigPanel.Controls.Add(this._lblValueDivider4Search);
            this.rootConfigPanel.Controls.Add(this.chkIsActive);
            this.rootConfigPanel.Controls.Add(this._lblValueDivider4FieldType);
            this.rootConfigPanel.Controls.Add(this.multilineLabel);
            this.rootConfigPanel.Controls.Add(this.assignedFieldtypesLabel);
            this.rootConfigPanel.Controls.Add(this._lbChosenFieldtypes);
            this.rootConfigPanel.Controls.Add(this.cbDoNotShowInTraining);
            this.rootConfigPanel.Controls.Add(this._btnRemoveFieldtype);
            this.rootConfigPanel.Controls.Add(this._lblCanBeMultilineInfo);
            this.rootConfigPanel.Controls.Add(this._btnAddFieldtype);
            this.rootConfigPanel.Controls.Add(this.cboxGroupingAction);
            this.rootConfigPanel.Controls.Add(this._lbPossibleFieldtypes);
            this.rootConfigPanel.Controls.Add(this.cbCustomSettings);
            this.rootConfigPanel.Controls.Add(this.infoGroupingAction);
            this.rootConfigPanel.Controls.Add(this.lblCustomSettings);
            this.rootConfigPanel.Controls.Add(this.lblGroupingAction);
            this.rootConfigPanel.Controls.Add(this._lblCustomSettingsInfo);
            this.rootConfigPanel.Controls.Add(this.infoIsGroupingField);
            this.rootConfigPanel.Controls.Add(this.cbIsGroupingField);
            this.rootConfigPanel.Controls.Add(this.lblIsGroupingField);
            this.rootConfigPanel.Location = new System.Drawing.Point(6, 218);
            this.rootConfigPanel.Margin = new System.Windows.Forms.Padding(6);
            this.rootConfigPanel.Name = "rootConfigPanel";
            this.rootConfigPanel.Size = new System.Drawing.Size(1576, 349);
            this.rootConfigPanel.TabIndex = 80;
            // 
            // lblDisplayFormat
            // 
            this.lblDisplayFormat.AutoSize = true;
            this.lblDisplayFormat.Location = new System.Drawing.Point(697, 155);
            this.lblDisplayFormat.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblDisplayFormat.Name = "lblDisplayFormat";
            this.lblDisplayFormat.Size = new System.Drawing.Size(144, 25);
            this.lblDisplayFormat.TabIndex = 83;
            this.lblDisplayFormat.Text = "Anzeigeformat:";
            // 
            // lblExportFormat
            // 
            this.lblExportFormat.AutoSize = true;
            this.lblExportFormat.Location = new System.Drawing.Point(697, 244);
            this.lblExportFormat.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblExportFormat.Name = "lblExportFormat";
            this.lblExportFormat.Size = new System.Drawing.Size(128, 25);
            this.lblExportFormat.TabIndex = 85;
            this.lblExportFormat.Text = "Exportformat:";
            // 
            // cbExportFormat
            // 
            this.cbExportFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbExportFormat.FormattingEnabled = true;
            this.cbExportFormat.Location = new System.Drawing.Point(697, 273);
            this.cbExportFormat.Margin = new System.Windows.Forms.Padding(6);
            this.cbExportFormat.Name = "cbExportFormat";
            this.cbExportFormat.Size = new System.Drawing.Size(420, 32);
            this.cbExportFormat.TabIndex = 86;
            // 
            // infoUseForRecognition
            // 
            this.infoUseForRecognition.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.infoUseForRecognition.Location = new System.Drawing.Point(1082, 98);
            this.infoUseForRecognition.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.infoUseForRecognition.Name = "infoUseForRecognition";
            this.infoUseForRecognition.Size = new System.Drawing.Size(39, 39);
            this.infoUseForRecognition.TabIndex = 77;
            // 
            // cbDisplayFormat
            // 
            this.cbDisplayFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDisplayFormat.FormattingEnabled = true;
            this.cbDisplayFormat.Location = new System.Drawing.Point(697, 185);
            this.cbDisplayFormat.Margin = new System.Windows.Forms.Padding(6);
            this.cbDisplayFormat.Name = "cbDisplayFormat";
            this.cbDisplayFormat.Size = new System.Drawing.Size(420, 32);
            this.cbDisplayFormat.TabIndex = 84;
            // 
            // chbUseForRecognition
            // 
            this.chbUseForRecognition.Location = new System.Drawing.Point(1051, 100);
            this.chbUseForRecognition.Margin = new System.Windows.Forms.Padding(6);
            this.chbUseForRecognition.Name = "chbUseForRecognition";
            this.chbUseForRecognition.Properties.Caption = "";
            this.chbUseForRecognition.Size = new System.Drawing.Size(35, 34);
            this.chbUseForRecognition.TabIndex = 76;
            this.chbUseForRecognition.CheckedChanged += new System.EventHandler(this.chbUseForRecognition_CheckedChanged);
            // 
            // lblUseForRecognition
            // 
            this.lblUseForRecognition.AutoSize = true;
            this.lblUseForRecognition.Location = new System.Drawing.Point(776, 105);
            this.lblUseForRecognition.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblUseForRecognition.Name = "lblUseForRecognition";
            this.lblUseForRecognition.Size = new System.Drawing.Size(235, 25);
            this.lblUseForRecognition.TabIndex = 75;
            this.lblUseForRecognition.Text = "In Erkennung verwenden:";
            // 
            // ttbDisplayName
            // 
            this.ttbDisplayName.HideTwoLetterLanguageLabel = true;
            this.ttbDisplayName.Location = new System.Drawing.Point(317, 68);
            this.ttbDisplayName.Margin = new System.Windows.Forms.Padding(7);
            this.ttbDisplayName.MaximumSize = new System.Drawing.Size(1467, 39);
            this.ttbDisplayName.MinimumSize = new System.Drawing.Size(165, 39);
            this.ttbDisplayName.Name = "ttbDisplayName";
            this.ttbDisplayName.Size = new System.Drawing.Size(587, 39);
            this.ttbDisplayName.TabIndex = 75;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 59);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(6);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._lstFields);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.infoImportTable);
            this.splitContainer1.Panel2.Controls.Add(this.lblFieldId);
            this.splitContainer1.Panel2.Controls.Add(this._cbImportTable);
            this.splitContainer1.Panel2.Controls.Add(this.rootConfigPanel);
            this.splitContainer1.Panel2.Controls.Add(this.lblImportTable);
            this.splitContainer1.Panel2.Controls.Add(this.lblInternalName);
            this.splitContainer1.Panel2.Controls.Add(this.valueConfigPanel);
            this.splitContainer1.Panel2.Controls.Add(this.txtInternalFieldName);
            this.splitContainer1.Panel2.Controls.Add(this.lblDisplayName);
            this.splitContainer1.Panel2.Controls.Add(this.baselabel3);
            this.splitContainer1.Panel2.Controls.Add(this.ttbDisplayName);
            this.splitContainer1.Panel2.Controls.Add(this._cbType);
            this.splitContainer1.Panel2.Controls.Add(this.maxFieldLengthTextBox);
            this.splitContainer1.Panel2.Controls.Add(this._lblValueDescriptor);
            this.splitContainer1.Panel2.Controls.Add(this.maxFieldLengthlabel);
            this.splitContainer1.Size = new System.Drawing.Size(1971, 1279);
            this.splitContainer1.SplitterDistance = 366;
            this.splitContainer1.SplitterWidth = 7;
            this.splitContainer1.TabIndex = 81;
            // 
            // infoImportTable
            // 
            this.infoImportTable.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.infoImportTable.Location = new System.Drawing.Point(675, 168);
            this.infoImportTable.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.infoImportTable.Name = "infoImportTable";
            this.infoImportTable.Size = new System.Drawing.Size(39, 39);
            this.infoImportTable.TabIndex = 78;
            // 
            // cbShowOnlyUsedFields
            // 
            this.cbShowOnlyUsedFields.Location = new System.Drawing.Point(491, 6);
            this.cbShowOnlyUsedFields.Margin = new System.Windows.Forms.Padding(6);
            this.cbShowOnlyUsedFields.Name = "cbShowOnlyUsedFields";
            this.cbShowOnlyUsedFields.Properties.Caption = "Nur verwendete Felder anzeigen";
            this.cbShowOnlyUsedFields.Size = new System.Drawing.Size(387, 34);
            this.cbShowOnlyUsedFields.TabIndex = 75;
            this.cbShowOnlyUsedFields.CheckedChanged += new System.EventHandler(this.cbShowOnlyUsedFields_CheckedChanged);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this._cmcMain);
            this.flowLayoutPanel1.Controls.Add(this._btnNormalisation);
            this.flowLayoutPanel1.Controls.Add(this._btnTestValue);
            this.flowLayoutPanel1.Controls.Add(this.cbShowOnlyUsedFields);
            this.flowLayoutPanel1.Controls.Add(this.defaultFormatsButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(6);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1971, 59);
            this.flowLayoutPanel1.TabIndex = 82;
            // 
            // defaultFormatsButton
            // 
            this.defaultFormatsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.defaultFormatsButton.Location = new System.Drawing.Point(900, 6);
            this.defaultFormatsButton.Margin = new System.Windows.Forms.Padding(6);
            this.defaultFormatsButton.Name = "defaultFormatsButton";
            this.defaultFormatsButton.Size = new System.Drawing.Size(221, 46);
            this.defaultFormatsButton.TabIndex = 76;
            this.defaultFormatsButton.Text = "Std. Formate setzen";
            this.defaultFormatsButton.Click += new System.EventHandler(this.defaultFormatsButton_Click);
            // 
            // UcFieldConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(7);
            this.Name = "UcFieldConfig";
            this.Size = new System.Drawing.Size(1971, 1338);
            ((System.ComponentModel.ISupportInitialize)(this._chkIsVirtual.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lstFields)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkRelevantForDecisions.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._chkCanBeMultiline.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbCustomSettings.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbIsGroupingField.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDoNotShowInTraining.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIsActive.Properties)).EndInit();
            this.valueSearchSelectionPanel.ResumeLayout(false);
            this.valueSearchSelectionPanel.PerformLayout();
            this.valueConfigPanel.ResumeLayout(false);
            this.rootConfigPanel.ResumeLayout(false);
            this.rootConfigPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chbUseForRecognition.Properties)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbShowOnlyUsedFields.Properties)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblDisplayFormat;
        private System.Windows.Forms.ComboBox cbDisplayFormat;
        private System.Windows.Forms.Label lblExportFormat;
        private System.Windows.Forms.ComboBox cbExportFormat;
        private System.Windows.Forms.Label isVirtualFieldCaptionLabel;
        private DevExpress.XtraEditors.CheckEdit _chkIsVirtual;
        private System.Windows.Forms.ComboBox _cbType;
        private System.Windows.Forms.Label baselabel3;
        private System.Windows.Forms.Label lblInternalName;
        private System.Windows.Forms.Label _lblVirtualInfo;
        private valreza.AF.Presentation.ContentManagementControl _cmcMain;
        private DevExpress.XtraEditors.ListBoxControl _lstFields;
        private System.Windows.Forms.ListBox _lbChosenFieldtypes;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton _btnRemoveFieldtype;
        private valreza.CaptureThis.Common.Presentation.CaptureThisIconButton _btnAddFieldtype;
        private System.Windows.Forms.ListBox _lbPossibleFieldtypes;
        private System.Windows.Forms.Label assignedFieldtypesLabel;
        private System.Windows.Forms.Label _lblValueDivider4FieldType;
        private System.Windows.Forms.Label _lblValueDivider4Search;
        private System.Windows.Forms.Label _lblValueDescriptor;
        private System.Windows.Forms.RadioButton _rbNoFullTextSearch;
        private System.Windows.Forms.Label _lblFullSearchDescriptor1;
        private System.Windows.Forms.RadioButton _rbKeywordSearch;
        private System.Windows.Forms.RadioButton _rbValueSearch;
        private System.Windows.Forms.Label _lblFullTextKeywordSearchInfo;
        private System.Windows.Forms.Label _lblFullTextSearchInfo;
        private System.Windows.Forms.Label _lblFullSearchDescriptor3;
        private System.Windows.Forms.Label _lblFullSearchDescriptor2;
        private DevExpress.XtraEditors.SimpleButton _btnNormalisation;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TextBox txtInternalFieldName;
        private System.Windows.Forms.RadioButton _rbInFieldSearch;
        private System.Windows.Forms.Label _lblFullSearchDescriptor4;
        private System.Windows.Forms.Label _lblInFieldSearchInfo;
        private DevExpress.XtraEditors.SimpleButton btnChooseInTextSearchFields;
        private System.Windows.Forms.Label _lblIgnoreInStatisticIcon;
        private System.Windows.Forms.Label lblMandatoryField;
        private DevExpress.XtraEditors.CheckEdit chkRelevantForDecisions;
        private System.Windows.Forms.TextBox maxFieldLengthTextBox;
        private System.Windows.Forms.Label maxFieldLengthlabel;
        private System.Windows.Forms.Label _lblCanBeMultilineInfo;
        private System.Windows.Forms.Label multilineLabel;
        private DevExpress.XtraEditors.CheckEdit _chkCanBeMultiline;
        private System.Windows.Forms.Label _lblCustomSettingsInfo;
        private System.Windows.Forms.Label lblCustomSettings;
        private DevExpress.XtraEditors.CheckEdit cbCustomSettings;
        private System.Windows.Forms.Label infoGroupingAction;
        private System.Windows.Forms.Label lblGroupingAction;
        private System.Windows.Forms.Label infoIsGroupingField;
        private System.Windows.Forms.Label lblIsGroupingField;
        private DevExpress.XtraEditors.CheckEdit cbIsGroupingField;
        private System.Windows.Forms.ComboBox cboxGroupingAction;
        private System.Windows.Forms.Label infoDoNotShowInTraining;
        private System.Windows.Forms.Label lblDoNotShowInTraining;
        private DevExpress.XtraEditors.CheckEdit cbDoNotShowInTraining;
        private valreza.Translation.UI.TranslationTextBox ttbDisplayName;
        private System.Windows.Forms.Label lblDisplayName;
        private DevExpress.XtraEditors.CheckEdit chkIsActive;
        private System.Windows.Forms.Label lblIsActive;
        private System.Windows.Forms.Label lblFieldId;
        private DevExpress.XtraEditors.SimpleButton btnConfigValueList;
        private System.Windows.Forms.Panel valueSearchSelectionPanel;
        private System.Windows.Forms.FlowLayoutPanel valueConfigPanel;
        private DevExpress.XtraEditors.SimpleButton _btnTestValue;
        private System.Windows.Forms.Panel rootConfigPanel;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevExpress.XtraEditors.CheckEdit cbShowOnlyUsedFields;
        private DevExpress.XtraEditors.CheckEdit chbUseForRecognition;
        private System.Windows.Forms.Label lblUseForRecognition;
        private System.Windows.Forms.Label infoUseForRecognition;
        private System.Windows.Forms.ComboBox _cbImportTable;
        private System.Windows.Forms.Label lblImportTable;
        private System.Windows.Forms.Label infoImportTable;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private DevExpress.XtraEditors.SimpleButton defaultFormatsButton;
    }
}
