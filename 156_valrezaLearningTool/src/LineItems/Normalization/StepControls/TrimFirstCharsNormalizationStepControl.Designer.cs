namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    partial class TrimFirstCharsNormalizationStepControl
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
            this.tbCharsToTrim = new System.Windows.Forms.TextBox();
            this.lblStepTitle = new System.Windows.Forms.Label();
            this.lblCharsToTrim = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbCharsToTrim
            // 
            this.tbCharsToTrim.Location = new System.Drawing.Point(15, 57);
            this.tbCharsToTrim.Name = "tbCharsToTrim";
            this.tbCharsToTrim.Size = new System.Drawing.Size(300, 20);
            this.tbCharsToTrim.TabIndex = 56;
            this.tbCharsToTrim.TextChanged += new System.EventHandler(this.tbCharsToTrim_TextChanged);
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.AutoSize = true;
            this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepTitle.Location = new System.Drawing.Point(12, 12);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.Size = new System.Drawing.Size(151, 13);
            this.lblStepTitle.TabIndex = 57;
            this.lblStepTitle.Text = "Führende Zeichen entfernen";
            // 
            // lblCharsToTrim
            // 
            this.lblCharsToTrim.AutoSize = true;
            this.lblCharsToTrim.Location = new System.Drawing.Point(15, 38);
            this.lblCharsToTrim.Name = "lblCharsToTrim";
            this.lblCharsToTrim.Size = new System.Drawing.Size(35, 13);
            this.lblCharsToTrim.TabIndex = 58;
            this.lblCharsToTrim.Text = "Abzuschneidende Zeichen";
            // 
            // TrimFirstCharsNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCharsToTrim);
            this.Controls.Add(this.lblStepTitle);
            this.Controls.Add(this.tbCharsToTrim);
            this.Name = "TrimFirstCharsNormalizationStepControl";
            this.Size = new System.Drawing.Size(360, 120);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox tbCharsToTrim;
        private System.Windows.Forms.Label lblStepTitle;
        private System.Windows.Forms.Label lblCharsToTrim;
    }
}
