namespace valreza.LearningTool.UI.CI.Format
{
    partial class FormatEditor
    {
        private DevExpress.XtraEditors.SimpleButton btnSave;
        private System.Windows.Forms.ComboBox cbFormat;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.CheckEdit chkAllFields;
        private System.Windows.Forms.Panel pnlConfig;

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
            this.btnSave = new DevExpress.XtraEditors.SimpleButton();
            this.cbFormat = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkAllFields = new DevExpress.XtraEditors.CheckEdit();
            this.pnlConfig = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(455, 269);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "Übernehmen";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // cbFormat
            // 
            this.cbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFormat.FormattingEnabled = true;
            this.cbFormat.Location = new System.Drawing.Point(15, 21);
            this.cbFormat.Name = "cbFormat";
            this.cbFormat.Size = new System.Drawing.Size(244, 21);
            this.cbFormat.TabIndex = 1;
            this.cbFormat.SelectedIndexChanged += new System.EventHandler(this.cbFormat_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Format";
            // 
            // chkAllFields
            // 
            this.chkAllFields.AutoSize = true;
            this.chkAllFields.Location = new System.Drawing.Point(424, 44);
            this.chkAllFields.Name = "chkAllFields";
            this.chkAllFields.Size = new System.Drawing.Size(128, 30);
            this.chkAllFields.TabIndex = 4;
            this.chkAllFields.Text = "Für alle Felder dieses \r\nTyps übernehmen";
            this.chkAllFields.Visible = false;
            this.chkAllFields.CheckedChanged += new System.EventHandler(this.chkAllFields_CheckedChanged);
            // 
            // pnlConfig
            // 
            this.pnlConfig.Location = new System.Drawing.Point(15, 47);
            this.pnlConfig.Name = "pnlConfig";
            this.pnlConfig.Size = new System.Drawing.Size(398, 245);
            this.pnlConfig.TabIndex = 5;
            // 
            // FormatEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlConfig);
            this.Controls.Add(this.chkAllFields);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbFormat);
            this.Controls.Add(this.btnSave);
            this.Name = "FormatEditor";
            this.Size = new System.Drawing.Size(562, 297);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
