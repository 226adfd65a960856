namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    partial class OnlyDigitsNormalizationStepControl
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
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.cbUseStandardCharReplacements = new DevExpress.XtraEditors.CheckEdit();
            this.lblReplacementToolitp = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(12, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(0, 13);
            this.lblTitle.TabIndex = 0;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(12, 36);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(0, 13);
            this.lblDescription.TabIndex = 0;
            // 
            // cbUseStandardCharReplacements
            // 
            this.cbUseStandardCharReplacements.AutoSize = true;
            this.cbUseStandardCharReplacements.Location = new System.Drawing.Point(18, 54);
            this.cbUseStandardCharReplacements.Name = "cbUseStandardCharReplacements";
            this.cbUseStandardCharReplacements.Size = new System.Drawing.Size(222, 18);
            this.cbUseStandardCharReplacements.TabIndex = 2;
            this.cbUseStandardCharReplacements.Text = "Standard Zeichenersetzungen anwenden";
            // 
            // lblReplacementToolitp
            // 
            this.lblReplacementToolitp.Image = global::valreza.LearningTool.Properties.Resources._109_AllAnnotations_Info_16x16_72;
            this.lblReplacementToolitp.Location = new System.Drawing.Point(243, 53);
            this.lblReplacementToolitp.Name = "lblReplacementToolitp";
            this.lblReplacementToolitp.Size = new System.Drawing.Size(21, 21);
            this.lblReplacementToolitp.TabIndex = 63;
            // 
            // OnlyDigitsNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblReplacementToolitp);
            this.Controls.Add(this.cbUseStandardCharReplacements);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblDescription);
            this.Name = "OnlyDigitsNormalizationStepControl";
            this.Size = new System.Drawing.Size(360, 96);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblDescription;
        private DevExpress.XtraEditors.CheckEdit cbUseStandardCharReplacements;
        private System.Windows.Forms.Label lblReplacementToolitp;
    }
}
