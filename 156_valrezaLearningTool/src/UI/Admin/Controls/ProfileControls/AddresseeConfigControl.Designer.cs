namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    partial class AddresseeConfigControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.gpAddresseeeData = new System.Windows.Forms.GroupBox();
            this.gpPersonalAccount = new System.Windows.Forms.GroupBox();
            this.chkCreditors = new DevExpress.XtraEditors.CheckEdit();
            this.chkDebitors = new DevExpress.XtraEditors.CheckEdit();
            this.chkCompany = new DevExpress.XtraEditors.CheckEdit();
            this.gpAddresseeeData.SuspendLayout();
            this.gpPersonalAccount.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpAddresseeeData
            // 
            this.gpAddresseeeData.Controls.Add(this.gpPersonalAccount);
            this.gpAddresseeeData.Controls.Add(this.chkCompany);
            this.gpAddresseeeData.Location = new System.Drawing.Point(3, 3);
            this.gpAddresseeeData.Name = "gpAddresseeeData";
            this.gpAddresseeeData.Size = new System.Drawing.Size(151, 141);
            this.gpAddresseeeData.TabIndex = 52;
            this.gpAddresseeeData.TabStop = false;
            this.gpAddresseeeData.Text = "Adressat";
            // 
            // gpPersonalAccount
            // 
            this.gpPersonalAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.gpPersonalAccount.Controls.Add(this.chkCreditors);
            this.gpPersonalAccount.Controls.Add(this.chkDebitors);
            this.gpPersonalAccount.Location = new System.Drawing.Point(6, 46);
            this.gpPersonalAccount.Name = "gpPersonalAccount";
            this.gpPersonalAccount.Size = new System.Drawing.Size(139, 84);
            this.gpPersonalAccount.TabIndex = 27;
            this.gpPersonalAccount.TabStop = false;
            this.gpPersonalAccount.Text = "Personenkonten";
            // 
            // chkCreditors
            // 
            this.chkCreditors.AutoSize = true;
            this.chkCreditors.Location = new System.Drawing.Point(6, 27);
            this.chkCreditors.Name = "chkCreditors";
            this.chkCreditors.Size = new System.Drawing.Size(74, 17);
            this.chkCreditors.TabIndex = 25;
            this.chkCreditors.Text = "Kreditoren";
            this.chkCreditors.CheckedChanged += new System.EventHandler(this.chkCreditors_CheckedChanged);
            // 
            // chkDebitors
            // 
            this.chkDebitors.AutoSize = true;
            this.chkDebitors.Location = new System.Drawing.Point(6, 50);
            this.chkDebitors.Name = "chkDebitors";
            this.chkDebitors.Size = new System.Drawing.Size(72, 17);
            this.chkDebitors.TabIndex = 26;
            this.chkDebitors.Text = "Debitoren";
            this.chkDebitors.CheckedChanged += new System.EventHandler(this.chkDebitors_CheckedChanged);
            // 
            // chkCompany
            // 
            this.chkCompany.AutoSize = true;
            this.chkCompany.Location = new System.Drawing.Point(6, 23);
            this.chkCompany.Name = "chkCompany";
            this.chkCompany.Size = new System.Drawing.Size(57, 17);
            this.chkCompany.TabIndex = 24;
            this.chkCompany.Text = "Firmen";
            this.chkCompany.CheckedChanged += new System.EventHandler(this.chkCompany_CheckedChanged);
            // 
            // AddresseeConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gpAddresseeeData);
            this.Name = "AddresseeConfigControl";
            this.Size = new System.Drawing.Size(182, 192);
            this.gpAddresseeeData.ResumeLayout(false);
            this.gpAddresseeeData.PerformLayout();
            this.gpPersonalAccount.ResumeLayout(false);
            this.gpPersonalAccount.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gpAddresseeeData;
        private System.Windows.Forms.GroupBox gpPersonalAccount;
        private global::DevExpress.XtraEditors.CheckEdit chkCreditors;
        private global::DevExpress.XtraEditors.CheckEdit chkDebitors;
        private global::DevExpress.XtraEditors.CheckEdit chkCompany;
    }
}
