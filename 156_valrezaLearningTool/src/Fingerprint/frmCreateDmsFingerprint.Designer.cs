namespace valreza.LearningTool.Fingerprint
{
	partial class frmCreateDmsFingerprint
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

		#region Vom Windows Form-Designer generierter Code

		private void InitializeComponent()
		{
			this.btnCreate = new DevExpress.XtraEditors.SimpleButton();
			this.txtDmsName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnCreate
			// 
			this.btnCreate.Location = new System.Drawing.Point(12, 38);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.Size = new System.Drawing.Size(100, 23);
			this.btnCreate.TabIndex = 0;
			this.btnCreate.Text = "erstellen";
			this.btnCreate.Click += new System.EventHandler(this.button1_Click);
			// 
			// txtDmsName
			// 
			this.txtDmsName.Location = new System.Drawing.Point(12, 12);
			this.txtDmsName.Name = "txtDmsName";
			this.txtDmsName.Size = new System.Drawing.Size(100, 20);
			this.txtDmsName.TabIndex = 1;
			// 
			// frmCreateDmsFingerprint
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(216, 66);
			this.Controls.Add(this.txtDmsName);
			this.Controls.Add(this.btnCreate);
			this.Name = "frmCreateDmsFingerprint";
			this.Text = "DMS Fingerprint erstellen";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private DevExpress.XtraEditors.SimpleButton btnCreate;
		private System.Windows.Forms.TextBox txtDmsName;
	}
}
