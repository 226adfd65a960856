namespace valreza.Database.SupportTool
{
    partial class MainForm
    {
        private System.Windows.Forms.Button restoreBackupButton;
        private System.Windows.Forms.Label connectionStringLabel;
        private System.Windows.Forms.TextBox connectionStringTextBox;
        private System.Windows.Forms.TextBox backupFileTextBox;
        private System.Windows.Forms.Label backupFileLabel;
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

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.restoreBackupButton = new System.Windows.Forms.Button();
            this.connectionStringLabel = new System.Windows.Forms.Label();
            this.connectionStringTextBox = new System.Windows.Forms.TextBox();
            this.backupFileTextBox = new System.Windows.Forms.TextBox();
            this.backupFileLabel = new System.Windows.Forms.Label();
            this.selectBackupFile = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // restoreBackupButton
            // 
            this.restoreBackupButton.Location = new System.Drawing.Point(529, 37);
            this.restoreBackupButton.Name = "restoreBackupButton";
            this.restoreBackupButton.Size = new System.Drawing.Size(107, 26);
            this.restoreBackupButton.TabIndex = 0;
            this.restoreBackupButton.Text = "Wiederherstellen";
            this.restoreBackupButton.UseVisualStyleBackColor = true;
            this.restoreBackupButton.Click += new System.EventHandler(this.restoreBackupButton_Click);
            // 
            // connectionStringLabel
            // 
            this.connectionStringLabel.AutoSize = true;
            this.connectionStringLabel.Location = new System.Drawing.Point(12, 18);
            this.connectionStringLabel.Name = "connectionStringLabel";
            this.connectionStringLabel.Size = new System.Drawing.Size(91, 13);
            this.connectionStringLabel.TabIndex = 1;
            this.connectionStringLabel.Text = "ConnectionString:";
            // 
            // connectionStringTextBox
            // 
            this.connectionStringTextBox.Location = new System.Drawing.Point(109, 15);
            this.connectionStringTextBox.Name = "connectionStringTextBox";
            this.connectionStringTextBox.Size = new System.Drawing.Size(527, 20);
            this.connectionStringTextBox.TabIndex = 2;
            // 
            // backupFileTextBox
            // 
            this.backupFileTextBox.Location = new System.Drawing.Point(109, 41);
            this.backupFileTextBox.Name = "backupFileTextBox";
            this.backupFileTextBox.Size = new System.Drawing.Size(364, 20);
            this.backupFileTextBox.TabIndex = 2;
            // 
            // backupFileLabel
            // 
            this.backupFileLabel.AutoSize = true;
            this.backupFileLabel.Location = new System.Drawing.Point(12, 44);
            this.backupFileLabel.Name = "backupFileLabel";
            this.backupFileLabel.Size = new System.Drawing.Size(47, 13);
            this.backupFileLabel.TabIndex = 1;
            this.backupFileLabel.Text = "Backup:";
            // 
            // selectBackupFile
            // 
            this.selectBackupFile.Location = new System.Drawing.Point(479, 37);
            this.selectBackupFile.Name = "selectBackupFile";
            this.selectBackupFile.Size = new System.Drawing.Size(44, 26);
            this.selectBackupFile.TabIndex = 0;
            this.selectBackupFile.Text = "...";
            this.selectBackupFile.UseVisualStyleBackColor = true;
            this.selectBackupFile.Click += new System.EventHandler(this.selectBackupFile_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(659, 79);
            this.Controls.Add(this.backupFileTextBox);
            this.Controls.Add(this.connectionStringTextBox);
            this.Controls.Add(this.backupFileLabel);
            this.Controls.Add(this.connectionStringLabel);
            this.Controls.Add(this.selectBackupFile);
            this.Controls.Add(this.restoreBackupButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "VALREZA Datenbank Wiederherstellung";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Button selectBackupFile;
    }
}
