namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    partial class FingerprintParameterMultiSelectionControl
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
            this.SuspendLayout();
            // 
            // FingerprintParameterMultiSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(518, 417);
            this.ResumeLayout(false);
        }
    }
}
