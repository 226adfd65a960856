namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    partial class TrimCharsAfterSeperationCharsNormalizationStepControl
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
            this.lblSeperationChars = new System.Windows.Forms.Label();
            this.tbSeperationChars = new System.Windows.Forms.TextBox();
            this.tbCharsToTrim = new System.Windows.Forms.TextBox();
            this.lblCharsToTrim = new System.Windows.Forms.Label();
            this.lblStepTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblSeperationChars
            // 
            this.lblSeperationChars.AutoSize = true;
            this.lblSeperationChars.Location = new System.Drawing.Point(18, 42);
            this.lblSeperationChars.Margin = new System.Windows.Forms.Padding(0);
            this.lblSeperationChars.Name = "lblSeperationChars";
            this.lblSeperationChars.Size = new System.Drawing.Size(125, 13);
            this.lblSeperationChars.TabIndex = 39;
            this.lblSeperationChars.Text = "Trennzeichen";
            // 
            // tbSeperationChars
            // 
            this.tbSeperationChars.Location = new System.Drawing.Point(18, 58);
            this.tbSeperationChars.Name = "tbSeperationChars";
            this.tbSeperationChars.Size = new System.Drawing.Size(114, 20);
            this.tbSeperationChars.TabIndex = 40;
            // 
            // lblCharsToTrim
            // 
            this.lblCharsToTrim.AutoSize = true;
            this.lblCharsToTrim.Location = new System.Drawing.Point(18, 88);
            this.lblCharsToTrim.Name = "lblCharsToTrim";
            this.lblCharsToTrim.Size = new System.Drawing.Size(99, 13);
            this.lblCharsToTrim.TabIndex = 43;
            this.lblCharsToTrim.Text = "Zu entfernende Zeichen";
            // 
            // tbCharsToTrim
            // 
            this.tbCharsToTrim.Location = new System.Drawing.Point(18, 105);
            this.tbCharsToTrim.Name = "tbCharsToTrim";
            this.tbCharsToTrim.Size = new System.Drawing.Size(113, 20);
            this.tbCharsToTrim.TabIndex = 41;
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.AutoSize = true;
            this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepTitle.Location = new System.Drawing.Point(12, 12);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.Size = new System.Drawing.Size(126, 13);
            this.lblStepTitle.TabIndex = 45;
            this.lblStepTitle.Text = "Zeichen explizit ersetzen";
            // 
            // TrimCharsAfterSeperationCharsNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblStepTitle);
            this.Controls.Add(this.lblCharsToTrim);
            this.Controls.Add(this.tbCharsToTrim);
            this.Controls.Add(this.lblSeperationChars);
            this.Controls.Add(this.tbSeperationChars);
            this.Name = "ReplaceCharsNormalizationStepControl";
            this.Size = new System.Drawing.Size(443, 196);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblSeperationChars;
        private System.Windows.Forms.TextBox tbSeperationChars;
        private System.Windows.Forms.TextBox tbCharsToTrim;
        private System.Windows.Forms.Label lblCharsToTrim;
        private System.Windows.Forms.Label lblStepTitle;
    }
}
