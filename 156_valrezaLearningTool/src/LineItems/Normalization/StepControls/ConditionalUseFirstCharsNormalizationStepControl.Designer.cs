namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
    partial class ConditionalUseFirstCharsNormalizationStepControl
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
            this.lblKeepChars = new System.Windows.Forms.Label();
            this.lblStepTitle = new System.Windows.Forms.Label();
            this.tbUseFirstChar = new System.Windows.Forms.TextBox();
            this.lblUseFirstChar = new System.Windows.Forms.Label();
            this.normalizationStepConditionsControl = new NormalizationStepConditionsControl();
            this.pnlNormalizationParameter = new System.Windows.Forms.Panel();
            this.pnlNormalizationParameter.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblKeepChars
            // 
            this.lblKeepChars.AutoSize = true;
            this.lblKeepChars.Location = new System.Drawing.Point(139, 38);
            this.lblKeepChars.Name = "lblKeepChars";
            this.lblKeepChars.Size = new System.Drawing.Size(102, 13);
            this.lblKeepChars.TabIndex = 59;
            this.lblKeepChars.Text = "Zeichen verwenden";
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.AutoSize = true;
            this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepTitle.Location = new System.Drawing.Point(10, 19);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.Size = new System.Drawing.Size(129, 13);
            this.lblStepTitle.TabIndex = 60;
            this.lblStepTitle.Text = "Erste Zeichen verwenden";
            // 
            // tbUseFirstChar
            // 
            this.tbUseFirstChar.Location = new System.Drawing.Point(70, 35);
            this.tbUseFirstChar.Name = "tbUseFirstChar";
            this.tbUseFirstChar.Size = new System.Drawing.Size(63, 20);
            this.tbUseFirstChar.TabIndex = 57;
            this.tbUseFirstChar.TextChanged += new System.EventHandler(this.tbUseFirstChar_TextChanged);
            // 
            // lblUseFirstChar
            // 
            this.lblUseFirstChar.AutoSize = true;
            this.lblUseFirstChar.Location = new System.Drawing.Point(10, 38);
            this.lblUseFirstChar.Name = "lblUseFirstChar";
            this.lblUseFirstChar.Size = new System.Drawing.Size(55, 13);
            this.lblUseFirstChar.TabIndex = 58;
            this.lblUseFirstChar.Text = "Die ersten";
            // 
            // normalizationStepConditionsControl
            // 
            this.normalizationStepConditionsControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.normalizationStepConditionsControl.AutoSize = true;
            this.normalizationStepConditionsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.normalizationStepConditionsControl.Location = new System.Drawing.Point(3, 3);
            this.normalizationStepConditionsControl.MinimumSize = new System.Drawing.Size(510, 60);
            this.normalizationStepConditionsControl.Name = "normalizationStepConditionsControl";
            this.normalizationStepConditionsControl.Size = new System.Drawing.Size(510, 91);
            this.normalizationStepConditionsControl.TabIndex = 61;
            // 
            // pnlNormalizationParameter
            // 
            this.pnlNormalizationParameter.AutoSize = true;
            this.pnlNormalizationParameter.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlNormalizationParameter.Controls.Add(this.tbUseFirstChar);
            this.pnlNormalizationParameter.Controls.Add(this.lblUseFirstChar);
            this.pnlNormalizationParameter.Controls.Add(this.lblKeepChars);
            this.pnlNormalizationParameter.Controls.Add(this.lblStepTitle);
            this.pnlNormalizationParameter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlNormalizationParameter.Location = new System.Drawing.Point(0, 112);
            this.pnlNormalizationParameter.MinimumSize = new System.Drawing.Size(510, 60);
            this.pnlNormalizationParameter.Name = "pnlNormalizationParameter";
            this.pnlNormalizationParameter.Size = new System.Drawing.Size(533, 60);
            this.pnlNormalizationParameter.TabIndex = 62;
            // 
            // ConditionalUseFirstCharsNormalizationStepControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScroll = true;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.pnlNormalizationParameter);
            this.Controls.Add(this.normalizationStepConditionsControl);
            this.MinimumSize = new System.Drawing.Size(0, 172);
            this.Name = "ConditionalUseFirstCharsNormalizationStepControl";
            this.Size = new System.Drawing.Size(533, 172);
            this.pnlNormalizationParameter.ResumeLayout(false);
            this.pnlNormalizationParameter.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblKeepChars;
        private System.Windows.Forms.Label lblStepTitle;
        private System.Windows.Forms.TextBox tbUseFirstChar;
        private System.Windows.Forms.Label lblUseFirstChar;
        private NormalizationStepConditionsControl normalizationStepConditionsControl;
        private System.Windows.Forms.Panel pnlNormalizationParameter;
    }
}
