namespace valreza.LearningTool.LineItemSelection
{
    partial class LineItemColumnControl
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.fieldNameLabel = new System.Windows.Forms.Label();
            this.comboBoxField = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.formateBearbeitenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.lblError = new System.Windows.Forms.Label();
            this.errorToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.infoToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // fieldNameLabel
            // 
            this.fieldNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fieldNameLabel.AutoEllipsis = true;
            this.fieldNameLabel.Location = new System.Drawing.Point(2, 1);
            this.fieldNameLabel.Name = "fieldNameLabel";
            this.fieldNameLabel.Size = new System.Drawing.Size(106, 19);
            this.fieldNameLabel.TabIndex = 0;
            this.fieldNameLabel.Text = "Spalte";
            this.fieldNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxField
            // 
            this.comboBoxField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxField.ContextMenuStrip = this.contextMenuStrip;
            this.comboBoxField.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxField.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxField.FormattingEnabled = true;
            this.comboBoxField.Location = new System.Drawing.Point(2, 25);
            this.comboBoxField.Name = "comboBoxField";
            this.comboBoxField.Size = new System.Drawing.Size(106, 21);
            this.comboBoxField.TabIndex = 1;
            this.comboBoxField.DropDown += new System.EventHandler(this.comboBoxField_DropDown);
            this.comboBoxField.SelectedIndexChanged += new System.EventHandler(this.comboBoxField_SelectedIndexChanged);
            this.comboBoxField.SelectionChangeCommitted += new System.EventHandler(this.comboBoxField_SelectionChangeCommitted);
            this.comboBoxField.SelectedValueChanged += new System.EventHandler(this.comboBoxField_SelectedValueChanged);
            this.comboBoxField.TextChanged += new System.EventHandler(this.comboBoxField_TextChanged);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.formateBearbeitenToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip1";
            this.contextMenuStrip.Size = new System.Drawing.Size(187, 26);
            // 
            // formateBearbeitenToolStripMenuItem
            // 
            this.formateBearbeitenToolStripMenuItem.Name = "formateBearbeitenToolStripMenuItem";
            this.formateBearbeitenToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
            this.formateBearbeitenToolStripMenuItem.Text = "Formate bearbeiten...";
            this.formateBearbeitenToolStripMenuItem.Click += new System.EventHandler(this.formateBearbeitenToolStripMenuItem_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.ContextMenuStrip = this.contextMenuStrip;
            this.btnCancel.Image = global::valreza.LearningTool.Properties.Resources.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(110, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(21, 21);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblError
            // 
            this.lblError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblError.ContextMenuStrip = this.contextMenuStrip;
            this.lblError.Image = global::valreza.LearningTool.Properties.Resources.icon_warning;
            this.lblError.Location = new System.Drawing.Point(109, 24);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(21, 21);
            this.lblError.TabIndex = 5;
            // 
            // LineItemColumnControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.comboBoxField);
            this.Controls.Add(this.fieldNameLabel);
            this.Name = "LineItemColumnControl";
            this.Size = new System.Drawing.Size(133, 50);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label fieldNameLabel;
        private System.Windows.Forms.ComboBox comboBoxField;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem formateBearbeitenToolStripMenuItem;
        private System.Windows.Forms.Label lblError;
        private System.Windows.Forms.ToolTip errorToolTip;
        private System.Windows.Forms.ToolTip infoToolTip;
    }
}
