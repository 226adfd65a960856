namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    partial class FingerprintParameterSelectionControl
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
            this.lbFingerprintName = new System.Windows.Forms.Label();
            this.cmbParam = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbFingerprintName
            // 
            this.lbFingerprintName.AutoSize = true;
            this.lbFingerprintName.Location = new System.Drawing.Point(3, 6);
            this.lbFingerprintName.Name = "lbFingerprintName";
            this.lbFingerprintName.Size = new System.Drawing.Size(35, 13);
            this.lbFingerprintName.TabIndex = 0;
            this.lbFingerprintName.Text = "empty";
            // 
            // cmbParam
            // 
            this.cmbParam.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cmbParam.FormattingEnabled = true;
            this.cmbParam.Location = new System.Drawing.Point(177, 3);
            this.cmbParam.Name = "cmbParam";
            this.cmbParam.Size = new System.Drawing.Size(289, 21);
            this.cmbParam.TabIndex = 1;
            this.cmbParam.SelectedIndexChanged += new System.EventHandler(this.cmbParam_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lbFingerprintName);
            this.panel1.Controls.Add(this.cmbParam);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(471, 29);
            this.panel1.TabIndex = 2;
            // 
            // FingerprintParameterSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "FingerprintParameterSelectionControl";
            this.Size = new System.Drawing.Size(471, 29);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lbFingerprintName;
        private System.Windows.Forms.ComboBox cmbParam;
        private System.Windows.Forms.Panel panel1;
    }
}
