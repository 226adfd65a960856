namespace valreza.Learning.WinForms.CaptureIntelligence.ODBC
{
    partial class ODBCSettingControl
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
            this.connectionStringTextBox = new System.Windows.Forms.TextBox();
            this.descriptionTextBox = new System.Windows.Forms.TextBox();
            this.connectionStringCaption = new System.Windows.Forms.Label();
            this.descriptionCaption = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // connectionStringTextBox
            // 
            this.connectionStringTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.connectionStringTextBox.Location = new System.Drawing.Point(7, 18);
            this.connectionStringTextBox.Name = "connectionStringTextBox";
            this.connectionStringTextBox.Size = new System.Drawing.Size(129, 20);
            this.connectionStringTextBox.TabIndex = 0;
            // 
            // descriptionTextBox
            // 
            this.descriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.descriptionTextBox.Location = new System.Drawing.Point(4, 61);
            this.descriptionTextBox.Multiline = true;
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.Size = new System.Drawing.Size(132, 69);
            this.descriptionTextBox.TabIndex = 1;
            // 
            // connectionStringCaption
            // 
            this.connectionStringCaption.AutoSize = true;
            this.connectionStringCaption.Location = new System.Drawing.Point(4, 0);
            this.connectionStringCaption.Name = "connectionStringCaption";
            this.connectionStringCaption.Size = new System.Drawing.Size(88, 13);
            this.connectionStringCaption.TabIndex = 2;
            this.connectionStringCaption.Text = "ConnectionString";
            // 
            // descriptionCaption
            // 
            this.descriptionCaption.AutoSize = true;
            this.descriptionCaption.Location = new System.Drawing.Point(4, 43);
            this.descriptionCaption.Name = "descriptionCaption";
            this.descriptionCaption.Size = new System.Drawing.Size(72, 13);
            this.descriptionCaption.TabIndex = 3;
            this.descriptionCaption.Text = "Beschreibung";
            // 
            // ODBCSettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.descriptionCaption);
            this.Controls.Add(this.connectionStringCaption);
            this.Controls.Add(this.descriptionTextBox);
            this.Controls.Add(this.connectionStringTextBox);
            this.Name = "ODBCSettingControl";
            this.Size = new System.Drawing.Size(139, 133);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox connectionStringTextBox;
        private System.Windows.Forms.TextBox descriptionTextBox;
        private System.Windows.Forms.Label connectionStringCaption;
        private System.Windows.Forms.Label descriptionCaption;
    }
}
