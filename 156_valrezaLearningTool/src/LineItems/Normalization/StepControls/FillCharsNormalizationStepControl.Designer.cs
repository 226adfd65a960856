namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    partial class FillCharsNormalizationStepControl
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
            this.lblTextLength = new System.Windows.Forms.Label();
            this.tbTextLength = new System.Windows.Forms.TextBox();
            this.tbFillChar = new System.Windows.Forms.TextBox();
            this.lblFillChar = new System.Windows.Forms.Label();
            this.cbPaddingDirection = new System.Windows.Forms.ComboBox();
            this.lblPaddingDirection = new System.Windows.Forms.Label();
            this.lblStepTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.AutoSize = true;
            this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepTitle.Location = new System.Drawing.Point(12, 12);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.Size = new System.Drawing.Size(120, 13);
            this.lblStepTitle.TabIndex = 45;
            this.lblStepTitle.Text = "Zeichen auffüllen";
            // 
            // lblTextLength
            // 
            this.lblTextLength.AutoSize = true;
            this.lblTextLength.Location = new System.Drawing.Point(18, 48);
            this.lblTextLength.Name = "lblTextLength";
            this.lblTextLength.Size = new System.Drawing.Size(90, 20);
            this.lblTextLength.TabIndex = 0;
            this.lblTextLength.Text = "Textlänge";
            // 
            // tbTextLength
            // 
            this.tbTextLength.Location = new System.Drawing.Point(120, 48);
            this.tbTextLength.Name = "tbTextLength";
            this.tbTextLength.Size = new System.Drawing.Size(100, 20);
            this.tbTextLength.TabIndex = 2;
            // 
            // lblFillChar
            // 
            this.lblFillChar.AutoSize = true;
            this.lblFillChar.Location = new System.Drawing.Point(18, 72);
            this.lblFillChar.Name = "lblFillChar";
            this.lblFillChar.Size = new System.Drawing.Size(90, 20);
            this.lblFillChar.TabIndex = 4;
            this.lblFillChar.Text = "Füllzeichen";
            // 
            // tbFillChar
            // 
            this.tbFillChar.Location = new System.Drawing.Point(120, 72);
            this.tbFillChar.Name = "tbFillChar";
            this.tbFillChar.Size = new System.Drawing.Size(100, 20);
            this.tbFillChar.TabIndex = 3;
            // 
            // lblPaddingDirection
            // 
            this.lblPaddingDirection.AutoSize = true;
            this.lblPaddingDirection.Location = new System.Drawing.Point(18, 98);
            this.lblPaddingDirection.Name = "lblPaddingDirection";
            this.lblPaddingDirection.Size = new System.Drawing.Size(90, 20);
            this.lblPaddingDirection.TabIndex = 6;
            this.lblPaddingDirection.Text = "Auffüllrichtung";
            // 
            // cbPaddingDirection
            // 
            this.cbPaddingDirection.FormattingEnabled = true;
            this.cbPaddingDirection.Location = new System.Drawing.Point(120, 96);
            this.cbPaddingDirection.Name = "cbPaddingDirection";
            this.cbPaddingDirection.Size = new System.Drawing.Size(100, 20);
            this.cbPaddingDirection.TabIndex = 5;
            // 
            // FillCharsNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblStepTitle);
            this.Controls.Add(this.lblPaddingDirection);
            this.Controls.Add(this.cbPaddingDirection);
            this.Controls.Add(this.lblFillChar);
            this.Controls.Add(this.tbFillChar);
            this.Controls.Add(this.tbTextLength);
            this.Controls.Add(this.lblTextLength);
            this.Name = "FillCharsNormalizationStepControl";
            this.Size = new System.Drawing.Size(325, 159);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblTextLength;
        private System.Windows.Forms.TextBox tbTextLength;
        private System.Windows.Forms.Label lblFillChar;
        private System.Windows.Forms.TextBox tbFillChar;
        private System.Windows.Forms.Label lblPaddingDirection;
        private System.Windows.Forms.ComboBox cbPaddingDirection;
        private System.Windows.Forms.Label lblStepTitle;
    }
}
