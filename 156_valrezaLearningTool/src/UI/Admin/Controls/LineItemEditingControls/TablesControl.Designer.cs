using valreza.LearningTool.UI.Admin.Recognition.Tables;

namespace valreza.LearningTool.UI.Admin.Controls.LineItemEditingControls
{
  partial class TablesControl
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
      this.tablesGroupBox = new System.Windows.Forms.Panel();
      this.btnNormalizeTable = new DevExpress.XtraEditors.SimpleButton();
      this.btnValidateTable = new DevExpress.XtraEditors.SimpleButton();
      this.detailPanel = new System.Windows.Forms.Panel();
      this.infoDoNotShowInTraining = new System.Windows.Forms.Label();
      this.lblDoNotShowInTraining = new DevExpress.XtraEditors.LabelControl();
      this.cbDoNotShowInTraining = new DevExpress.XtraEditors.CheckEdit();
      this.lblFFScriptName = new DevExpress.XtraEditors.LabelControl();
      this.tbFFScriptName = new System.Windows.Forms.TextBox();
      this.ttVirtualTable = new System.Windows.Forms.Label();
      this.lblVirtualTable = new DevExpress.XtraEditors.LabelControl();
      this.cbVirtualTable = new DevExpress.XtraEditors.CheckEdit();
      this.lblInternalName = new DevExpress.XtraEditors.LabelControl();
      this.tbInternalName = new System.Windows.Forms.TextBox();
      this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
      this.translationTextBox1 = new valreza.Translation.UI.TranslationTextBox();
      this.referenceSumColumnLabel = new DevExpress.XtraEditors.LabelControl();
      this.fieldReferenceLabel = new DevExpress.XtraEditors.LabelControl();
      this.referenceSumFieldComboBox = new System.Windows.Forms.ComboBox();
      this.referenceSumColumnComboBox = new System.Windows.Forms.ComboBox();
      this.IgnoreStatisikTooltipIcon = new System.Windows.Forms.Label();
      this.ignoreStatisikLabel = new DevExpress.XtraEditors.LabelControl();
      this.ignoreForStatisticCheckBox = new DevExpress.XtraEditors.CheckEdit();
      this.lblTableName = new DevExpress.XtraEditors.LabelControl();
      this.txtTableName = new System.Windows.Forms.TextBox();
      this.selectedLineItemTypes = new LeftRightSelectionUserControl();
      this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
      this.lstTables = new DevExpress.XtraEditors.ListBoxControl();
      this.tablesGroupBox.SuspendLayout();
      this.detailPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbDoNotShowInTraining.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbVirtualTable.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ignoreForStatisticCheckBox.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstTables)).BeginInit();
      this.SuspendLayout();
      // 
      // tablesGroupBox
      // 
      this.tablesGroupBox.Controls.Add(this.btnNormalizeTable);
      this.tablesGroupBox.Controls.Add(this.btnValidateTable);
      this.tablesGroupBox.Controls.Add(this.detailPanel);
      this.tablesGroupBox.Controls.Add(this.contentManagementControl1);
      this.tablesGroupBox.Controls.Add(this.lstTables);
      this.tablesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tablesGroupBox.Location = new System.Drawing.Point(0, 0);
      this.tablesGroupBox.Name = "tablesGroupBox";
      this.tablesGroupBox.Size = new System.Drawing.Size(877, 633);
      this.tablesGroupBox.TabIndex = 42;
      this.tablesGroupBox.Text = "Tabellenstrukturen";
      // 
      // btnNormalizeTable
      // 
      this.btnNormalizeTable.Location = new System.Drawing.Point(426, 3);
      this.btnNormalizeTable.Name = "btnNormalizeTable";
      this.btnNormalizeTable.Size = new System.Drawing.Size(101, 25);
      this.btnNormalizeTable.TabIndex = 37;
      this.btnNormalizeTable.Text = "Normalisierungen";
      this.btnNormalizeTable.Click += new System.EventHandler(this.btnNormalizeTable_Click);
      // 
      // btnValidateTable
      // 
      this.btnValidateTable.Location = new System.Drawing.Point(319, 3);
      this.btnValidateTable.Name = "btnValidateTable";
      this.btnValidateTable.Size = new System.Drawing.Size(101, 25);
      this.btnValidateTable.TabIndex = 36;
      this.btnValidateTable.Text = "Validierungen";
      this.btnValidateTable.Click += new System.EventHandler(this.btnValidateTable_Click);
      // 
      // detailPanel
      // 
      this.detailPanel.Controls.Add(this.infoDoNotShowInTraining);
      this.detailPanel.Controls.Add(this.lblDoNotShowInTraining);
      this.detailPanel.Controls.Add(this.cbDoNotShowInTraining);
      this.detailPanel.Controls.Add(this.lblFFScriptName);
      this.detailPanel.Controls.Add(this.tbFFScriptName);
      this.detailPanel.Controls.Add(this.ttVirtualTable);
      this.detailPanel.Controls.Add(this.lblVirtualTable);
      this.detailPanel.Controls.Add(this.cbVirtualTable);
      this.detailPanel.Controls.Add(this.lblInternalName);
      this.detailPanel.Controls.Add(this.tbInternalName);
      this.detailPanel.Controls.Add(this.labelControl1);
      this.detailPanel.Controls.Add(this.translationTextBox1);
      this.detailPanel.Controls.Add(this.referenceSumColumnLabel);
      this.detailPanel.Controls.Add(this.fieldReferenceLabel);
      this.detailPanel.Controls.Add(this.referenceSumFieldComboBox);
      this.detailPanel.Controls.Add(this.referenceSumColumnComboBox);
      this.detailPanel.Controls.Add(this.IgnoreStatisikTooltipIcon);
      this.detailPanel.Controls.Add(this.ignoreStatisikLabel);
      this.detailPanel.Controls.Add(this.ignoreForStatisticCheckBox);
      this.detailPanel.Controls.Add(this.lblTableName);
      this.detailPanel.Controls.Add(this.txtTableName);
      this.detailPanel.Controls.Add(this.selectedLineItemTypes);
      this.detailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.detailPanel.Location = new System.Drawing.Point(162, 30);
      this.detailPanel.Name = "detailPanel";
      this.detailPanel.Size = new System.Drawing.Size(715, 603);
      this.detailPanel.TabIndex = 38;
      this.detailPanel.Text = "Tabellenstuktur";
      // 
      // infoDoNotShowInTraining
      // 
      this.infoDoNotShowInTraining.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
      this.infoDoNotShowInTraining.Location = new System.Drawing.Point(542, 84);
      this.infoDoNotShowInTraining.Name = "infoDoNotShowInTraining";
      this.infoDoNotShowInTraining.Size = new System.Drawing.Size(21, 21);
      this.infoDoNotShowInTraining.TabIndex = 77;
      // 
      // lblDoNotShowInTraining
      // 
      this.lblDoNotShowInTraining.Location = new System.Drawing.Point(373, 88);
      this.lblDoNotShowInTraining.Name = "lblDoNotShowInTraining";
      this.lblDoNotShowInTraining.Size = new System.Drawing.Size(141, 13);
      this.lblDoNotShowInTraining.TabIndex = 76;
      this.lblDoNotShowInTraining.Text = "Tabelle im Training verbergen";
      // 
      // cbDoNotShowInTraining
      // 
      this.cbDoNotShowInTraining.Location = new System.Drawing.Point(521, 85);
      this.cbDoNotShowInTraining.Name = "cbDoNotShowInTraining";
      this.cbDoNotShowInTraining.Properties.Caption = "";
      this.cbDoNotShowInTraining.Size = new System.Drawing.Size(15, 19);
      this.cbDoNotShowInTraining.TabIndex = 75;
      this.cbDoNotShowInTraining.CheckedChanged += new System.EventHandler(this.cbDoNotShowInTraining_CheckedChanged);
      // 
      // lblFFScriptName
      // 
      this.lblFFScriptName.Location = new System.Drawing.Point(6, 62);
      this.lblFFScriptName.Name = "lblFFScriptName";
      this.lblFFScriptName.Size = new System.Drawing.Size(111, 13);
      this.lblFFScriptName.TabIndex = 70;
      this.lblFFScriptName.Text = "FF-Skript-Bezeichnung:";
      // 
      // tbFFScriptName
      // 
      this.tbFFScriptName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.tbFFScriptName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
      this.tbFFScriptName.Location = new System.Drawing.Point(154, 59);
      this.tbFFScriptName.MaxLength = 100;
      this.tbFFScriptName.Name = "tbFFScriptName";
      this.tbFFScriptName.Size = new System.Drawing.Size(220, 20);
      this.tbFFScriptName.TabIndex = 69;
      // 
      // ttVirtualTable
      // 
      this.ttVirtualTable.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
      this.ttVirtualTable.Location = new System.Drawing.Point(325, 84);
      this.ttVirtualTable.Name = "ttVirtualTable";
      this.ttVirtualTable.Size = new System.Drawing.Size(21, 21);
      this.ttVirtualTable.TabIndex = 68;
      // 
      // lblVirtualTable
      // 
      this.lblVirtualTable.Location = new System.Drawing.Point(216, 88);
      this.lblVirtualTable.Name = "lblVirtualTable";
      this.lblVirtualTable.Size = new System.Drawing.Size(79, 13);
      this.lblVirtualTable.TabIndex = 67;
      this.lblVirtualTable.Text = "Virtuelle Tabelle:";
      // 
      // cbVirtualTable
      // 
      this.cbVirtualTable.Location = new System.Drawing.Point(304, 85);
      this.cbVirtualTable.Name = "cbVirtualTable";
      this.cbVirtualTable.Properties.Caption = "";
      this.cbVirtualTable.Size = new System.Drawing.Size(15, 19);
      this.cbVirtualTable.TabIndex = 66;
      this.cbVirtualTable.CheckedChanged += new System.EventHandler(this.cbVirtualTable_CheckedChanged);
      // 
      // lblInternalName
      // 
      this.lblInternalName.Location = new System.Drawing.Point(380, 6);
      this.lblInternalName.Name = "lblInternalName";
      this.lblInternalName.Size = new System.Drawing.Size(104, 13);
      this.lblInternalName.TabIndex = 65;
      this.lblInternalName.Text = "Interne-Bezeichnung:";
      // 
      // tbInternalName
      // 
      this.tbInternalName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.tbInternalName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
      this.tbInternalName.Location = new System.Drawing.Point(489, 3);
      this.tbInternalName.MaxLength = 100;
      this.tbInternalName.Name = "tbInternalName";
      this.tbInternalName.Size = new System.Drawing.Size(220, 20);
      this.tbInternalName.TabIndex = 64;
      // 
      // labelControl1
      // 
      this.labelControl1.Location = new System.Drawing.Point(6, 34);
      this.labelControl1.Name = "labelControl1";
      this.labelControl1.Size = new System.Drawing.Size(68, 13);
      this.labelControl1.TabIndex = 63;
      this.labelControl1.Text = "Anzeigename:";
      // 
      // translationTextBox1
      // 
      this.translationTextBox1.HideTwoLetterLanguageLabel = true;
      this.translationTextBox1.Location = new System.Drawing.Point(154, 31);
      this.translationTextBox1.Margin = new System.Windows.Forms.Padding(0);
      this.translationTextBox1.MaximumSize = new System.Drawing.Size(800, 21);
      this.translationTextBox1.MinimumSize = new System.Drawing.Size(90, 21);
      this.translationTextBox1.Name = "translationTextBox1";
      this.translationTextBox1.Size = new System.Drawing.Size(220, 21);
      this.translationTextBox1.TabIndex = 62;
      // 
      // referenceSumColumnLabel
      // 
      this.referenceSumColumnLabel.Location = new System.Drawing.Point(6, 140);
      this.referenceSumColumnLabel.Name = "referenceSumColumnLabel";
      this.referenceSumColumnLabel.Size = new System.Drawing.Size(120, 13);
      this.referenceSumColumnLabel.TabIndex = 61;
      this.referenceSumColumnLabel.Text = "Referenz Summenspalte:";
      // 
      // fieldReferenceLabel
      // 
      this.fieldReferenceLabel.Location = new System.Drawing.Point(6, 113);
      this.fieldReferenceLabel.Name = "fieldReferenceLabel";
      this.fieldReferenceLabel.Size = new System.Drawing.Size(109, 13);
      this.fieldReferenceLabel.TabIndex = 60;
      this.fieldReferenceLabel.Text = "Referenz Summenfeld:";
      // 
      // referenceSumFieldComboBox
      // 
      this.referenceSumFieldComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.referenceSumFieldComboBox.FormattingEnabled = true;
      this.referenceSumFieldComboBox.Location = new System.Drawing.Point(154, 110);
      this.referenceSumFieldComboBox.Name = "referenceSumFieldComboBox";
      this.referenceSumFieldComboBox.Size = new System.Drawing.Size(220, 21);
      this.referenceSumFieldComboBox.TabIndex = 59;
      // 
      // referenceSumColumnComboBox
      // 
      this.referenceSumColumnComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.referenceSumColumnComboBox.FormattingEnabled = true;
      this.referenceSumColumnComboBox.Location = new System.Drawing.Point(154, 137);
      this.referenceSumColumnComboBox.Name = "referenceSumColumnComboBox";
      this.referenceSumColumnComboBox.Size = new System.Drawing.Size(220, 21);
      this.referenceSumColumnComboBox.TabIndex = 59;
      // 
      // IgnoreStatisikTooltipIcon
      // 
      this.IgnoreStatisikTooltipIcon.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
      this.IgnoreStatisikTooltipIcon.Location = new System.Drawing.Point(175, 84);
      this.IgnoreStatisikTooltipIcon.Name = "IgnoreStatisikTooltipIcon";
      this.IgnoreStatisikTooltipIcon.Size = new System.Drawing.Size(21, 21);
      this.IgnoreStatisikTooltipIcon.TabIndex = 58;
      // 
      // ignoreStatisikLabel
      // 
      this.ignoreStatisikLabel.Location = new System.Drawing.Point(6, 88);
      this.ignoreStatisikLabel.Name = "ignoreStatisikLabel";
      this.ignoreStatisikLabel.Size = new System.Drawing.Size(141, 13);
      this.ignoreStatisikLabel.TabIndex = 57;
      this.ignoreStatisikLabel.Text = "Tabelle in Statistik ignorieren:";
      // 
      // ignoreForStatisticCheckBox
      // 
      this.ignoreForStatisticCheckBox.Location = new System.Drawing.Point(154, 85);
      this.ignoreForStatisticCheckBox.Name = "ignoreForStatisticCheckBox";
      this.ignoreForStatisticCheckBox.Properties.Caption = "";
      this.ignoreForStatisticCheckBox.Size = new System.Drawing.Size(15, 19);
      this.ignoreForStatisticCheckBox.TabIndex = 39;
      this.ignoreForStatisticCheckBox.CheckedChanged += new System.EventHandler(this.ignoreForStatisticCheckBox_CheckedChanged);
      // 
      // lblTableName
      // 
      this.lblTableName.Location = new System.Drawing.Point(6, 6);
      this.lblTableName.Name = "lblTableName";
      this.lblTableName.Size = new System.Drawing.Size(31, 13);
      this.lblTableName.TabIndex = 23;
      this.lblTableName.Text = "Name:";
      // 
      // txtTableName
      // 
      this.txtTableName.Location = new System.Drawing.Point(154, 3);
      this.txtTableName.MaxLength = 100;
      this.txtTableName.Name = "txtTableName";
      this.txtTableName.Size = new System.Drawing.Size(220, 20);
      this.txtTableName.TabIndex = 22;
      this.txtTableName.TextChanged += new System.EventHandler(this.txtTableName_TextChanged);
      // 
      // selectedLineItemTypes
      // 
      this.selectedLineItemTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.selectedLineItemTypes.AutoSize = true;
      this.selectedLineItemTypes.IsDirty = false;
      this.selectedLineItemTypes.LeftLabelText = "Ausgewählt";
      this.selectedLineItemTypes.Location = new System.Drawing.Point(6, 164);
      this.selectedLineItemTypes.Name = "selectedLineItemTypes";
      this.selectedLineItemTypes.Prefix = null;
      this.selectedLineItemTypes.RightLabelText = "Verfügbar";
      this.selectedLineItemTypes.Size = new System.Drawing.Size(703, 436);
      this.selectedLineItemTypes.SortingEnabled = true;
      this.selectedLineItemTypes.TabIndex = 38;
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
      this.contentManagementControl1.Size = new System.Drawing.Size(715, 30);
      this.contentManagementControl1.TabIndex = 39;
      this.contentManagementControl1.MenuButtonClicked += new valreza.AF.Presentation.ContentManagementControl.MenuButtonClickedEventHandler(this.contentManagementControl1_MenuButtonClicked);
      // 
      // lstTables
      // 
      this.lstTables.Cursor = System.Windows.Forms.Cursors.Default;
      this.lstTables.Dock = System.Windows.Forms.DockStyle.Left;
      this.lstTables.Location = new System.Drawing.Point(0, 0);
      this.lstTables.Name = "lstTables";
      this.lstTables.Size = new System.Drawing.Size(162, 633);
      this.lstTables.SortOrder = System.Windows.Forms.SortOrder.Ascending;
      this.lstTables.TabIndex = 20;
      this.lstTables.SelectedIndexChanged += new System.EventHandler(this.lstTables_SelectedIndexChanged);
      // 
      // TablesControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tablesGroupBox);
      this.Name = "TablesControl";
      this.Size = new System.Drawing.Size(877, 633);
      this.tablesGroupBox.ResumeLayout(false);
      this.detailPanel.ResumeLayout(false);
      this.detailPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbDoNotShowInTraining.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbVirtualTable.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ignoreForStatisticCheckBox.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.lstTables)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Panel tablesGroupBox;
    private DevExpress.XtraEditors.ListBoxControl lstTables;
    private System.Windows.Forms.Panel detailPanel;
    private DevExpress.XtraEditors.LabelControl lblTableName;
    private DevExpress.XtraEditors.SimpleButton btnNormalizeTable;
    private System.Windows.Forms.TextBox txtTableName;
    private DevExpress.XtraEditors.SimpleButton btnValidateTable;
    private LeftRightSelectionUserControl selectedLineItemTypes;
    private valreza.AF.Presentation.ContentManagementControl contentManagementControl1;
    private DevExpress.XtraEditors.CheckEdit ignoreForStatisticCheckBox;
    private System.Windows.Forms.Label IgnoreStatisikTooltipIcon;
    private DevExpress.XtraEditors.LabelControl ignoreStatisikLabel;
    private System.Windows.Forms.ComboBox referenceSumColumnComboBox;
    private System.Windows.Forms.ComboBox referenceSumFieldComboBox;
    private DevExpress.XtraEditors.LabelControl referenceSumColumnLabel;
    private DevExpress.XtraEditors.LabelControl fieldReferenceLabel;
    private DevExpress.XtraEditors.LabelControl labelControl1;
    private valreza.Translation.UI.TranslationTextBox translationTextBox1;
    private DevExpress.XtraEditors.LabelControl lblInternalName;
    private System.Windows.Forms.TextBox tbInternalName;
    private DevExpress.XtraEditors.LabelControl lblFFScriptName;
    private System.Windows.Forms.TextBox tbFFScriptName;
    private System.Windows.Forms.Label ttVirtualTable;
    private DevExpress.XtraEditors.LabelControl lblVirtualTable;
    private DevExpress.XtraEditors.CheckEdit cbVirtualTable;
    private System.Windows.Forms.Label infoDoNotShowInTraining;
    private DevExpress.XtraEditors.LabelControl lblDoNotShowInTraining;
    private DevExpress.XtraEditors.CheckEdit cbDoNotShowInTraining;
  }
}
