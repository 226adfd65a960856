namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    partial class ToFormatNomasizationStepControl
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
            this.lblStepTitle = new System.Windows.Forms.Label();
            this.tbFormatToMatch = new System.Windows.Forms.TextBox();
            this.lblFormatToMatch = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.AutoSize = true;
            this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepTitle.Location = new System.Drawing.Point(13, 20);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.Size = new System.Drawing.Size(111, 13);
            this.lblStepTitle.TabIndex = 60;
            this.lblStepTitle.Text = "Format-Normalisierung";
            // 
            // tbFormatToMatch
            // 
            this.tbFormatToMatch.Location = new System.Drawing.Point(73, 41);
            this.tbFormatToMatch.Name = "tbFormatToMatch";
            this.tbFormatToMatch.Size = new System.Drawing.Size(120, 20);
            this.tbFormatToMatch.TabIndex = 57;
            this.tbFormatToMatch.TextChanged += new System.EventHandler(this.tbRegexToMatch_TextChanged);
            // 
            // lblFormatToMatch
            // 
            this.lblFormatToMatch.AutoSize = true;
            this.lblFormatToMatch.Location = new System.Drawing.Point(13, 44);
            this.lblFormatToMatch.Name = "lblFormatToMatch";
            this.lblFormatToMatch.Size = new System.Drawing.Size(39, 13);
            this.lblFormatToMatch.TabIndex = 58;
            this.lblFormatToMatch.Text = "Format";
            // 
            // ToFormatNomasizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblStepTitle);
            this.Controls.Add(this.tbFormatToMatch);
            this.Controls.Add(this.lblFormatToMatch);
            this.Name = "ToFormatNomasizationStepControl";
            this.Size = new System.Drawing.Size(269, 76);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblStepTitle;
        private System.Windows.Forms.TextBox tbFormatToMatch;
        private System.Windows.Forms.Label lblFormatToMatch;
    }
}
