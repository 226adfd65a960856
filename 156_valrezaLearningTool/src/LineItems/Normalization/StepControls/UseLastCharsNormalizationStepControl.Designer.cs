namespace valreza.LearningTool.LineItems.Normalization.StepControls
{
	partial class UseLastCharsNormalizationStepControl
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
			this.lblUseLastChar = new System.Windows.Forms.Label();
			this.tbUseLastChar = new System.Windows.Forms.TextBox();
			this.lblSteptitle = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblKeepChars
			// 
			this.lblKeepChars.AutoSize = true;
			this.lblKeepChars.Location = new System.Drawing.Point(142, 36);
			this.lblKeepChars.Name = "lblKeepChars";
			this.lblKeepChars.Size = new System.Drawing.Size(90, 13);
			this.lblKeepChars.TabIndex = 53;
			this.lblKeepChars.Text = "Zeichen verwenden";
			// 
			// lblUseLastChar
			// 
			this.lblUseLastChar.AutoSize = true;
			this.lblUseLastChar.Location = new System.Drawing.Point(12, 36);
			this.lblUseLastChar.Name = "lblUseLastChar";
			this.lblUseLastChar.Size = new System.Drawing.Size(57, 13);
			this.lblUseLastChar.TabIndex = 50;
			this.lblUseLastChar.Text = "Die letzten";
			// 
			// tbUseLastChar
			// 
			this.tbUseLastChar.Location = new System.Drawing.Point(72, 33);
			this.tbUseLastChar.Name = "tbUseLastChar";
			this.tbUseLastChar.Size = new System.Drawing.Size(63, 20);
			this.tbUseLastChar.TabIndex = 49;
			this.tbUseLastChar.TextChanged += new System.EventHandler(this.tbUseLastChar_TextChanged);
			// 
			// lblSteptitle
			// 
			this.lblSteptitle.AutoSize = true;
			this.lblSteptitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSteptitle.Location = new System.Drawing.Point(12, 12);
			this.lblSteptitle.Name = "lblSteptitle";
			this.lblSteptitle.Size = new System.Drawing.Size(91, 13);
			this.lblSteptitle.TabIndex = 56;
			this.lblSteptitle.Text = "Letzte Zeichen verwenden";
			// 
			// UseLastCharsNormalizationStepControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblSteptitle);
			this.Controls.Add(this.lblUseLastChar);
			this.Controls.Add(this.lblKeepChars);
			this.Controls.Add(this.tbUseLastChar);
			this.Name = "UseLastCharsNormalizationStepControl";
			this.Size = new System.Drawing.Size(360, 72);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label lblKeepChars;
		private System.Windows.Forms.Label lblUseLastChar;
		private System.Windows.Forms.TextBox tbUseLastChar;
		private System.Windows.Forms.Label lblSteptitle;
	}
}
