using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace valreza.CaptureThis.Common.Presentation
{
	partial class DropDownPickerDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private SimpleButton btnOK;
		private SimpleButton btnCancel;
		private System.Windows.Forms.ComboBox primaryComboBox;

		////
		//// Required methods for Designer support - do not modify
		//// the contents of this method with the code editor.
		////

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			
				this.btnOK = new SimpleButton();
				this.btnCancel = new SimpleButton();
				this.primaryComboBox = new System.Windows.Forms.ComboBox();
				this.SuspendLayout();
			//
			// btnOK
			// -----
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.Location = new System.Drawing.Point(171, 41);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "Übernehmen";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// btnCancel
			// ---------
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(249, 41);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// primaryComboBox
			// ---------------
			this.primaryComboBox.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.primaryComboBox.FormattingEnabled = true;
			this.primaryComboBox.Location = new System.Drawing.Point(12, 12);
			this.primaryComboBox.Name = "primaryComboBox";
			this.primaryComboBox.Size = new System.Drawing.Size(312, 21);
			this.primaryComboBox.TabIndex = 2;
			this.primaryComboBox.SelectedIndexChanged += new System.EventHandler(this.primaryComboBox_SelectedIndexChanged);

			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(336, 76);
			this.Controls.Add( this.primaryComboBox );
			this.Controls.Add( this.btnCancel );
			this.Controls.Add( this.btnOK );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size( 1194, 104 );
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size( 185, 104 );
			this.Name = "DropDownPickerDialog";
			this.Text = "";
			this.Load += new System.EventHandler(this.DropDownPickerDialog_Load);
			this.ResumeLayout( false );
		} 
		#endregion
	}
}
