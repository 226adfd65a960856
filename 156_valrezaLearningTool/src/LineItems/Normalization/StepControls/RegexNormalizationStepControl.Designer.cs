namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    partial class RegexNormalizationStepControl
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
            this.tbRegexToMatch = new System.Windows.Forms.TextBox();
            this.lblRegexToMatch = new System.Windows.Forms.Label();
            this.examplesLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.AutoSize = true;
            this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepTitle.Location = new System.Drawing.Point(13, 20);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.Size = new System.Drawing.Size(68, 13);
            this.lblStepTitle.TabIndex = 60;
            this.lblStepTitle.Text = "Regex treffer";
            // 
            // tbRegexToMatch
            // 
            this.tbRegexToMatch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbRegexToMatch.Location = new System.Drawing.Point(73, 41);
            this.tbRegexToMatch.Name = "tbRegexToMatch";
            this.tbRegexToMatch.Size = new System.Drawing.Size(380, 20);
            this.tbRegexToMatch.TabIndex = 57;
            this.tbRegexToMatch.TextChanged += new System.EventHandler(this.tbRegexToMatch_TextChanged);
            // 
            // lblRegexToMatch
            // 
            this.lblRegexToMatch.AutoSize = true;
            this.lblRegexToMatch.Location = new System.Drawing.Point(13, 44);
            this.lblRegexToMatch.Name = "lblRegexToMatch";
            this.lblRegexToMatch.Size = new System.Drawing.Size(38, 13);
            this.lblRegexToMatch.TabIndex = 58;
            this.lblRegexToMatch.Text = "Regex";
            // 
            // examplesLabel
            // 
            this.examplesLabel.AutoSize = true;
            this.examplesLabel.Location = new System.Drawing.Point(13, 77);
            this.examplesLabel.Name = "examplesLabel";
            this.examplesLabel.Size = new System.Drawing.Size(191, 39);
            this.examplesLabel.TabIndex = 61;
            this.examplesLabel.Text = "DOCUMENT: \"Order:BE1234567DEF\"\r\nRegex: \"(BE)([0-9]{7})\" \r\nRESULT: \"BE1234567\"";
            // 
            // RegexNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.examplesLabel);
            this.Controls.Add(this.lblStepTitle);
            this.Controls.Add(this.tbRegexToMatch);
            this.Controls.Add(this.lblRegexToMatch);
            this.Name = "RegexNormalizationStepControl";
            this.Size = new System.Drawing.Size(469, 135);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblStepTitle;
        private System.Windows.Forms.TextBox tbRegexToMatch;
        private System.Windows.Forms.Label lblRegexToMatch;
        private System.Windows.Forms.Label examplesLabel;
    }
}
