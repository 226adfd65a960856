namespace Drasanor.Erfassung
{
    partial class frmLogin
    {
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.lblUser = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblUser.Location = new System.Drawing.Point(12, 15);
            this.lblUser.Size = new System.Drawing.Size(80, 20);
            this.lblUser.Text = "Benutzer";
            this.lblPassword.Location = new System.Drawing.Point(12, 45);
            this.lblPassword.Size = new System.Drawing.Size(80, 20);
            this.lblPassword.Text = "Passwort";
            this.txtUser.Location = new System.Drawing.Point(100, 12);
            this.txtUser.Size = new System.Drawing.Size(180, 20);
            this.txtPassword.Location = new System.Drawing.Point(100, 42);
            this.txtPassword.Size = new System.Drawing.Size(180, 20);
            this.txtPassword.UseSystemPasswordChar = true;
            this.btnOk.Location = new System.Drawing.Point(124, 75);
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(205, 75);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Abbrechen";
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(292, 110);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lblUser, this.lblPassword, this.txtUser, this.txtPassword, this.btnOk, this.btnCancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dublette bestätigen";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
