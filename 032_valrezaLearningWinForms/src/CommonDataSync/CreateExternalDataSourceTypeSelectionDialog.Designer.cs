namespace valreza.Learning.WinForms.CommonDataSync
{
    partial class CreateExternalDataSourceTypeSelectionDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rdSqlDataSource = new System.Windows.Forms.RadioButton();
            this.rdCsvDataSource = new System.Windows.Forms.RadioButton();
            this.rdLdapDataSource = new System.Windows.Forms.RadioButton();
            this.btnContinue = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.panButtons = new System.Windows.Forms.Panel();
            this.panRdButtons = new System.Windows.Forms.Panel();
            this.panButtons.SuspendLayout();
            this.panRdButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdSqlDataSource
            // 
            this.rdSqlDataSource.AutoSize = true;
            this.rdSqlDataSource.Location = new System.Drawing.Point(12, 12);
            this.rdSqlDataSource.Name = "rdSqlDataSource";
            this.rdSqlDataSource.Size = new System.Drawing.Size(80, 17);
            this.rdSqlDataSource.TabIndex = 0;
            this.rdSqlDataSource.Text = "SQL-Server";
            this.rdSqlDataSource.UseVisualStyleBackColor = true;
            // 
            // rdCsvDataSource
            // 
            this.rdCsvDataSource.AutoSize = true;
            this.rdCsvDataSource.Location = new System.Drawing.Point(11, 35);
            this.rdCsvDataSource.Name = "rdCsvDataSource";
            this.rdCsvDataSource.Size = new System.Drawing.Size(86, 17);
            this.rdCsvDataSource.TabIndex = 1;
            this.rdCsvDataSource.Text = "CSV-Dateien";
            this.rdCsvDataSource.UseVisualStyleBackColor = true;
            // 
            // rdLdapDataSource
            // 
            this.rdLdapDataSource.AutoSize = true;
            this.rdLdapDataSource.Location = new System.Drawing.Point(11, 58);
            this.rdLdapDataSource.Name = "rdLdapDataSource";
            this.rdLdapDataSource.Size = new System.Drawing.Size(87, 17);
            this.rdLdapDataSource.TabIndex = 2;
            this.rdLdapDataSource.Text = "LDAP-Server";
            this.rdLdapDataSource.UseVisualStyleBackColor = true;
            // 
            // btnContinue
            // 
            this.btnContinue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnContinue.Location = new System.Drawing.Point(56, 6);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(75, 23);
            this.btnContinue.TabIndex = 0;
            this.btnContinue.Text = "Weiter";
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(137, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Abbrechen";
            // 
            // panButtons
            // 
            this.panButtons.Controls.Add(this.btnContinue);
            this.panButtons.Controls.Add(this.btnCancel);
            this.panButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panButtons.Location = new System.Drawing.Point(0, 90);
            this.panButtons.Name = "panButtons";
            this.panButtons.Size = new System.Drawing.Size(224, 36);
            this.panButtons.TabIndex = 1;
            // 
            // panRdButtons
            // 
            this.panRdButtons.Controls.Add(this.rdSqlDataSource);
            this.panRdButtons.Controls.Add(this.rdCsvDataSource);
            this.panRdButtons.Controls.Add(this.rdLdapDataSource);
            this.panRdButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panRdButtons.Location = new System.Drawing.Point(0, 0);
            this.panRdButtons.Name = "panRdButtons";
            this.panRdButtons.Size = new System.Drawing.Size(224, 90);
            this.panRdButtons.TabIndex = 0;
            // 
            // CreateExternalDataSourceTypeSelectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(224, 126);
            this.ControlBox = false;
            this.Controls.Add(this.panRdButtons);
            this.Controls.Add(this.panButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CreateExternalDataSourceTypeSelectionDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Datenquellentyp auswählen";
            this.panButtons.ResumeLayout(false);
            this.panRdButtons.ResumeLayout(false);
            this.panRdButtons.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RadioButton rdSqlDataSource;
        private System.Windows.Forms.RadioButton rdCsvDataSource;
        private System.Windows.Forms.RadioButton rdLdapDataSource;
        private DevExpress.XtraEditors.SimpleButton btnContinue;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.Panel panButtons;
        private System.Windows.Forms.Panel panRdButtons;
    }
}
