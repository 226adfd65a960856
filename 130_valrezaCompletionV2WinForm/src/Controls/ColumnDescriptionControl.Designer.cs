namespace valreza.CompletionV2.WinForm.Controls
{
  partial class ColumnDescriptionControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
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
      this.lblType = new System.Windows.Forms.Label();
      this.cbType = new System.Windows.Forms.ComboBox();
      this.lblDel = new System.Windows.Forms.Label();
      this.ignoreCaseCheckBox = new DevExpress.XtraEditors.CheckEdit();
      this.displaynameTextBox = new valreza.Translation.UI.TranslationTextBox();
      this.displaynameLabel = new System.Windows.Forms.Label();
      this.columnSelectControl1 = new valreza.Data.Controls.ColumnSelectControl();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.showValueInTextCheckBox = new DevExpress.XtraEditors.CheckEdit();
      this.showInSearchCheckBox = new DevExpress.XtraEditors.CheckEdit();
      this.internalColumnNameLabel = new System.Windows.Forms.Label();
      this.txtInternalColumnName = new System.Windows.Forms.TextBox();
      this.cbFieldtypes = new System.Windows.Forms.ComboBox();
      this.lblFieldtype = new System.Windows.Forms.Label();
      this.chkUseForRecognition = new DevExpress.XtraEditors.CheckEdit();
      this.useForExportCheckbox = new DevExpress.XtraEditors.CheckEdit();
      this.txtTargetField = new System.Windows.Forms.TextBox();
      this.lblTargetField = new System.Windows.Forms.Label();
      this.lblSourceField = new System.Windows.Forms.Label();
      this.txtfilterFieldName = new System.Windows.Forms.TextBox();
      this.useForGroupCheckbox = new DevExpress.XtraEditors.CheckEdit();
      this.includeNullValueInSearchCheckbox = new DevExpress.XtraEditors.CheckEdit();
      this.lblLinkedField = new System.Windows.Forms.Label();
      this.txtLinkedField = new System.Windows.Forms.TextBox();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.panel2 = new System.Windows.Forms.Panel();
      this.flowLayoutPanel1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblType
      // 
      this.lblType.AutoSize = true;
      this.lblType.Location = new System.Drawing.Point(406, 0);
      this.lblType.Name = "lblType";
      this.lblType.Size = new System.Drawing.Size(25, 13);
      this.lblType.TabIndex = 1;
      this.lblType.Text = "Typ";
      this.lblType.Click += new System.EventHandler(this.lblType_Click);
      // 
      // cbType
      // 
      this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbType.DropDownWidth = 170;
      this.cbType.FormattingEnabled = true;
      this.cbType.Location = new System.Drawing.Point(406, 15);
      this.cbType.Name = "cbType";
      this.cbType.Size = new System.Drawing.Size(110, 21);
      this.cbType.TabIndex = 2;
      this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
      // 
      // lblDel
      // 
      this.lblDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.lblDel.Cursor = System.Windows.Forms.Cursors.Hand;
      this.lblDel.Image = global::valreza.CompletionV2.WinForm.Properties.Resources.ico_del;
      this.lblDel.Location = new System.Drawing.Point(623, 7);
      this.lblDel.Name = "lblDel";
      this.lblDel.Size = new System.Drawing.Size(24, 26);
      this.lblDel.TabIndex = 5;
      this.lblDel.Click += new System.EventHandler(this.lblDel_Click);
      // 
      // ignoreCaseCheckBox
      // 
      this.ignoreCaseCheckBox.AutoSize = true;
      this.ignoreCaseCheckBox.Checked = true;
      this.ignoreCaseCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.ignoreCaseCheckBox.Location = new System.Drawing.Point(155, 3);
      this.ignoreCaseCheckBox.Name = "ignoreCaseCheckBox";
      this.ignoreCaseCheckBox.Size = new System.Drawing.Size(181, 17);
      this.ignoreCaseCheckBox.TabIndex = 6;
      this.ignoreCaseCheckBox.Text = "Groß-/Kleinschreibung ignorieren";
      this.toolTip1.SetToolTip(this.ignoreCaseCheckBox, "Soll beim Vergleich Groß/Kleinschreibung ignoriert werden!?");
      // 
      // displaynameTextBox
      // 
      this.displaynameTextBox.HideTwoLetterLanguageLabel = true;
      this.displaynameTextBox.Location = new System.Drawing.Point(241, 16);
      this.displaynameTextBox.Margin = new System.Windows.Forms.Padding(0);
      this.displaynameTextBox.MaximumSize = new System.Drawing.Size(800, 21);
      this.displaynameTextBox.MinimumSize = new System.Drawing.Size(90, 21);
      this.displaynameTextBox.Name = "displaynameTextBox";
      this.displaynameTextBox.Size = new System.Drawing.Size(151, 21);
      this.displaynameTextBox.TabIndex = 7;
      this.displaynameTextBox.TextChanged += new System.EventHandler(this.displaynameTextBox_TextChanged);
      // 
      // displaynameLabel
      // 
      this.displaynameLabel.AutoSize = true;
      this.displaynameLabel.Location = new System.Drawing.Point(238, 0);
      this.displaynameLabel.Name = "displaynameLabel";
      this.displaynameLabel.Size = new System.Drawing.Size(71, 13);
      this.displaynameLabel.TabIndex = 8;
      this.displaynameLabel.Text = "Anzeigename";
      // 
      // columnSelectControl1
      // 
      this.columnSelectControl1.Connection = null;
      this.columnSelectControl1.LabelText = "Spalte";
      this.columnSelectControl1.Location = new System.Drawing.Point(3, -2);
      this.columnSelectControl1.MaximumSize = new System.Drawing.Size(1000, 42);
      this.columnSelectControl1.MinimumSize = new System.Drawing.Size(50, 42);
      this.columnSelectControl1.Name = "columnSelectControl1";
      this.columnSelectControl1.Size = new System.Drawing.Size(110, 42);
      this.columnSelectControl1.TabIndex = 0;
      this.columnSelectControl1.TableName = null;
      this.columnSelectControl1.ColumnSelected += new System.EventHandler(this.columnSelectControl1_ColumnSelected);
      // 
      // showValueInTextCheckBox
      // 
      this.showValueInTextCheckBox.AutoSize = true;
      this.showValueInTextCheckBox.Checked = true;
      this.showValueInTextCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.showValueInTextCheckBox.Location = new System.Drawing.Point(190, 26);
      this.showValueInTextCheckBox.Name = "showValueInTextCheckBox";
      this.showValueInTextCheckBox.Size = new System.Drawing.Size(107, 17);
      this.showValueInTextCheckBox.TabIndex = 6;
      this.showValueInTextCheckBox.Text = "Im Text anzeigen";
      // 
      // showInSearchCheckBox
      // 
      this.showInSearchCheckBox.AutoSize = true;
      this.showInSearchCheckBox.Checked = true;
      this.showInSearchCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.showInSearchCheckBox.Location = new System.Drawing.Point(342, 3);
      this.showInSearchCheckBox.Name = "showInSearchCheckBox";
      this.showInSearchCheckBox.Size = new System.Drawing.Size(115, 17);
      this.showInSearchCheckBox.TabIndex = 6;
      this.showInSearchCheckBox.Text = "In Suche anzeigen";
      // 
      // internalColumnNameLabel
      // 
      this.internalColumnNameLabel.AutoSize = true;
      this.internalColumnNameLabel.Location = new System.Drawing.Point(3, 0);
      this.internalColumnNameLabel.Name = "internalColumnNameLabel";
      this.internalColumnNameLabel.Size = new System.Drawing.Size(69, 13);
      this.internalColumnNameLabel.TabIndex = 10;
      this.internalColumnNameLabel.Text = "Spaltenname";
      // 
      // txtInternalColumnName
      // 
      this.txtInternalColumnName.Location = new System.Drawing.Point(3, 16);
      this.txtInternalColumnName.Name = "txtInternalColumnName";
      this.txtInternalColumnName.Size = new System.Drawing.Size(110, 20);
      this.txtInternalColumnName.TabIndex = 9;
      this.txtInternalColumnName.TextChanged += new System.EventHandler(this.txtInternalColumnName_TextChanged);
      // 
      // cbFieldtypes
      // 
      this.cbFieldtypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbFieldtypes.FormattingEnabled = true;
      this.cbFieldtypes.Location = new System.Drawing.Point(525, 15);
      this.cbFieldtypes.Name = "cbFieldtypes";
      this.cbFieldtypes.Size = new System.Drawing.Size(110, 21);
      this.cbFieldtypes.TabIndex = 11;
      this.cbFieldtypes.SelectedIndexChanged += new System.EventHandler(this.cbFieldtypes_SelectedIndexChanged);
      // 
      // lblFieldtype
      // 
      this.lblFieldtype.AutoSize = true;
      this.lblFieldtype.Location = new System.Drawing.Point(523, 0);
      this.lblFieldtype.Name = "lblFieldtype";
      this.lblFieldtype.Size = new System.Drawing.Size(41, 13);
      this.lblFieldtype.TabIndex = 12;
      this.lblFieldtype.Text = "Feldtyp";
      // 
      // chkUseForRecognition
      // 
      this.chkUseForRecognition.AutoSize = true;
      this.chkUseForRecognition.Checked = true;
      this.chkUseForRecognition.CheckState = System.Windows.Forms.CheckState.Indeterminate;
      this.chkUseForRecognition.Location = new System.Drawing.Point(3, 3);
      this.chkUseForRecognition.Name = "chkUseForRecognition";
      this.chkUseForRecognition.Size = new System.Drawing.Size(146, 17);
      this.chkUseForRecognition.TabIndex = 13;
      this.chkUseForRecognition.Text = "In Erkennung verwenden";
      this.chkUseForRecognition.Properties.AllowGrayed = true;
      // 
      // useForExportCheckbox
      // 
      this.useForExportCheckbox.AutoSize = true;
      this.useForExportCheckbox.Checked = true;
      this.useForExportCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
      this.useForExportCheckbox.Location = new System.Drawing.Point(303, 26);
      this.useForExportCheckbox.Name = "useForExportCheckbox";
      this.useForExportCheckbox.Size = new System.Drawing.Size(126, 17);
      this.useForExportCheckbox.TabIndex = 14;
      this.useForExportCheckbox.Text = "Im Export verwenden";
      // 
      // txtTargetField
      // 
      this.txtTargetField.Location = new System.Drawing.Point(122, 16);
      this.txtTargetField.Name = "txtTargetField";
      this.txtTargetField.Size = new System.Drawing.Size(110, 20);
      this.txtTargetField.TabIndex = 15;
      // 
      // lblTargetField
      // 
      this.lblTargetField.AutoSize = true;
      this.lblTargetField.Location = new System.Drawing.Point(120, 0);
      this.lblTargetField.Name = "lblTargetField";
      this.lblTargetField.Size = new System.Drawing.Size(114, 13);
      this.lblTargetField.TabIndex = 16;
      this.lblTargetField.Text = "Zu befüllendes Zielfeld";
      // 
      // lblSourceField
      // 
      this.lblSourceField.AutoSize = true;
      this.lblSourceField.Location = new System.Drawing.Point(3, 0);
      this.lblSourceField.Name = "lblSourceField";
      this.lblSourceField.Size = new System.Drawing.Size(96, 13);
      this.lblSourceField.TabIndex = 17;
      this.lblSourceField.Text = "Filterndes Quellfeld";
      // 
      // txtfilterFieldName
      // 
      this.txtfilterFieldName.Location = new System.Drawing.Point(3, 16);
      this.txtfilterFieldName.Name = "txtfilterFieldName";
      this.txtfilterFieldName.Size = new System.Drawing.Size(110, 20);
      this.txtfilterFieldName.TabIndex = 15;
      // 
      // useForGroupCheckbox
      // 
      this.useForGroupCheckbox.AutoSize = true;
      this.useForGroupCheckbox.Location = new System.Drawing.Point(463, 3);
      this.useForGroupCheckbox.Name = "useForGroupCheckbox";
      this.useForGroupCheckbox.Size = new System.Drawing.Size(158, 17);
      this.useForGroupCheckbox.TabIndex = 18;
      this.useForGroupCheckbox.Text = "Für Gruppierung verwenden";
      // 
      // includeNullValueInSearchCheckbox
      // 
      this.includeNullValueInSearchCheckbox.AutoSize = true;
      this.includeNullValueInSearchCheckbox.Location = new System.Drawing.Point(3, 26);
      this.includeNullValueInSearchCheckbox.Name = "includeNullValueInSearchCheckbox";
      this.includeNullValueInSearchCheckbox.Size = new System.Drawing.Size(181, 17);
      this.includeNullValueInSearchCheckbox.TabIndex = 19;
      this.includeNullValueInSearchCheckbox.Text = "Null-Werte in Suche einbeziehen";
      // 
      // lblLinkedField
      // 
      this.lblLinkedField.AutoSize = true;
      this.lblLinkedField.Location = new System.Drawing.Point(119, 0);
      this.lblLinkedField.Name = "lblLinkedField";
      this.lblLinkedField.Size = new System.Drawing.Size(87, 13);
      this.lblLinkedField.TabIndex = 21;
      this.lblLinkedField.Text = "Verknüpftes Feld";
      // 
      // txtLinkedField
      // 
      this.txtLinkedField.Location = new System.Drawing.Point(122, 16);
      this.txtLinkedField.Name = "txtLinkedField";
      this.txtLinkedField.Size = new System.Drawing.Size(110, 20);
      this.txtLinkedField.TabIndex = 20;
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Controls.Add(this.chkUseForRecognition);
      this.flowLayoutPanel1.Controls.Add(this.ignoreCaseCheckBox);
      this.flowLayoutPanel1.Controls.Add(this.showInSearchCheckBox);
      this.flowLayoutPanel1.Controls.Add(this.useForGroupCheckbox);
      this.flowLayoutPanel1.Controls.Add(this.includeNullValueInSearchCheckbox);
      this.flowLayoutPanel1.Controls.Add(this.showValueInTextCheckBox);
      this.flowLayoutPanel1.Controls.Add(this.useForExportCheckbox);
      this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 49);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(650, 52);
      this.flowLayoutPanel1.TabIndex = 22;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.lblSourceField);
      this.panel1.Controls.Add(this.txtTargetField);
      this.panel1.Controls.Add(this.txtfilterFieldName);
      this.panel1.Controls.Add(this.lblTargetField);
      this.panel1.Controls.Add(this.lblDel);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel1.Location = new System.Drawing.Point(0, 101);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(650, 41);
      this.panel1.TabIndex = 23;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.internalColumnNameLabel);
      this.panel2.Controls.Add(this.columnSelectControl1);
      this.panel2.Controls.Add(this.lblType);
      this.panel2.Controls.Add(this.lblLinkedField);
      this.panel2.Controls.Add(this.cbType);
      this.panel2.Controls.Add(this.txtLinkedField);
      this.panel2.Controls.Add(this.displaynameTextBox);
      this.panel2.Controls.Add(this.lblFieldtype);
      this.panel2.Controls.Add(this.displaynameLabel);
      this.panel2.Controls.Add(this.cbFieldtypes);
      this.panel2.Controls.Add(this.txtInternalColumnName);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel2.Location = new System.Drawing.Point(0, 0);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(650, 49);
      this.panel2.TabIndex = 24;
      // 
      // ColumnDescriptionControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Controls.Add(this.flowLayoutPanel1);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.panel1);
      this.MinimumSize = new System.Drawing.Size(400, 95);
      this.Name = "ColumnDescriptionControl";
      this.Size = new System.Drawing.Size(650, 142);
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
    private System.Windows.Forms.Label lblType;
    private System.Windows.Forms.ComboBox cbType;
    private System.Windows.Forms.Label lblDel;
    private DevExpress.XtraEditors.CheckEdit ignoreCaseCheckBox;
    private valreza.Translation.UI.TranslationTextBox displaynameTextBox;
    private System.Windows.Forms.Label displaynameLabel;
    private valreza.Data.Controls.ColumnSelectControl columnSelectControl1;
    private System.Windows.Forms.ToolTip toolTip1;
    private DevExpress.XtraEditors.CheckEdit showValueInTextCheckBox;
    private DevExpress.XtraEditors.CheckEdit showInSearchCheckBox;
    private System.Windows.Forms.Label internalColumnNameLabel;
    private System.Windows.Forms.TextBox txtInternalColumnName;
    private System.Windows.Forms.ComboBox cbFieldtypes;
    private System.Windows.Forms.Label lblFieldtype;
    private DevExpress.XtraEditors.CheckEdit chkUseForRecognition;
    private DevExpress.XtraEditors.CheckEdit useForExportCheckbox;
    private System.Windows.Forms.TextBox txtTargetField;
    private System.Windows.Forms.Label lblTargetField;
    private System.Windows.Forms.Label lblSourceField;
    private System.Windows.Forms.TextBox txtfilterFieldName;
    private DevExpress.XtraEditors.CheckEdit useForGroupCheckbox;
    private DevExpress.XtraEditors.CheckEdit includeNullValueInSearchCheckbox;
    private System.Windows.Forms.Label lblLinkedField;
    private System.Windows.Forms.TextBox txtLinkedField;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Panel panel2;
  }
}
