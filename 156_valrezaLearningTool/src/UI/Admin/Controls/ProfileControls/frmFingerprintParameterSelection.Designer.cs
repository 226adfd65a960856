namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    partial class frmFingerprintParameterSelection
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFingerprintParameterSelection));
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.fingerprintParameterMultiSelectionControl1 = new valreza.LearningTool.UI.Admin.Controls.ProfileControls.FingerprintParameterMultiSelectionControl();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(168, 488);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(332, 488);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // fingerprintParameterMultiSelectionControl1
            // 
            this.fingerprintParameterMultiSelectionControl1.AutoScroll = true;
            this.fingerprintParameterMultiSelectionControl1.Location = new System.Drawing.Point(13, 13);
            this.fingerprintParameterMultiSelectionControl1.Name = "fingerprintParameterMultiSelectionControl1";
            this.fingerprintParameterMultiSelectionControl1.Size = new System.Drawing.Size(518, 417);
            this.fingerprintParameterMultiSelectionControl1.TabIndex = 2;
            // 
            // frmFingerprintParameterSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(602, 536);
            this.Controls.Add(this.fingerprintParameterMultiSelectionControl1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Name = "frmFingerprintParameterSelection";
            this.Text = "Fingerprint Parameter zuweisen";
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private FingerprintParameterMultiSelectionControl fingerprintParameterMultiSelectionControl1;
    }
}
