namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
	partial class UseFirstCharsNormalizationStepControl
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		private void InitializeComponent()
		{
			this.lblKeepChars = new System.Windows.Forms.Label();
			this.lblStepTitle = new System.Windows.Forms.Label();
			this.tbUseFirstChar = new System.Windows.Forms.TextBox();
			this.lblUseFirstChar = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblKeepChars
			// 
			this.lblKeepChars.AutoSize = true;
			this.lblKeepChars.Location = new System.Drawing.Point(143, 44);
			this.lblKeepChars.Name = "lblKeepChars";
			this.lblKeepChars.Size = new System.Drawing.Size(102, 13);
			this.lblKeepChars.TabIndex = 59;
			this.lblKeepChars.Text = "Zeichen verwenden";
			// 
			// lblStepTitle
			// 
			this.lblStepTitle.AutoSize = true;
			this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblStepTitle.Location = new System.Drawing.Point(13, 20);
			this.lblStepTitle.Name = "lblStepTitle";
			this.lblStepTitle.Size = new System.Drawing.Size(129, 13);
			this.lblStepTitle.TabIndex = 60;
			this.lblStepTitle.Text = "Erste Zeichen verwenden";
			// 
			// tbUseFirstChar
			// 
			this.tbUseFirstChar.Location = new System.Drawing.Point(73, 41);
			this.tbUseFirstChar.Name = "tbUseFirstChar";
			this.tbUseFirstChar.Size = new System.Drawing.Size(63, 20);
			this.tbUseFirstChar.TabIndex = 57;
			this.tbUseFirstChar.TextChanged += new System.EventHandler(this.tbUseFirstChar_TextChanged);
			// 
			// lblUseFirstChar
			// 
			this.lblUseFirstChar.AutoSize = true;
			this.lblUseFirstChar.Location = new System.Drawing.Point(13, 44);
			this.lblUseFirstChar.Name = "lblUseFirstChar";
			this.lblUseFirstChar.Size = new System.Drawing.Size(55, 13);
			this.lblUseFirstChar.TabIndex = 58;
			this.lblUseFirstChar.Text = "Die ersten";
			// 
			// UseFirstCharsNormalizationStepControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblKeepChars);
			this.Controls.Add(this.lblStepTitle);
			this.Controls.Add(this.tbUseFirstChar);
			this.Controls.Add(this.lblUseFirstChar);
			this.Name = "UseFirstCharsNormalizationStepControl";
			this.Size = new System.Drawing.Size(269, 76);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblKeepChars;
		private System.Windows.Forms.Label lblStepTitle;
		private System.Windows.Forms.TextBox tbUseFirstChar;
		private System.Windows.Forms.Label lblUseFirstChar;
	}
}
