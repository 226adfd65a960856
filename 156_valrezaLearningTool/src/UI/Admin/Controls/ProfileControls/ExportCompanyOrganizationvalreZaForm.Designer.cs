namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    partial class ExportCompanyOrganizationvalreZaForm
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
            this.lblUserInstruction = new System.Windows.Forms.Label();
            this.cbCompanyOrganizationvalreZa = new System.Windows.Forms.ComboBox();
            this.btnExport = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.progExport = new System.Windows.Forms.ProgressBar();
            this.lblProgressStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblUserInstruction
            // 
            this.lblUserInstruction.Location = new System.Drawing.Point(12, 9);
            this.lblUserInstruction.Name = "label1";
            this.lblUserInstruction.Size = new System.Drawing.Size(328, 51);
            this.lblUserInstruction.TabIndex = 0;
            this.lblUserInstruction.Text = "Wähle die Firmen Organisationsebene, deren Daten mit den Daten auf übergeordnete O" +
    "rganisationsebenen exportiert werden soll.";
            // 
            // cbCompanyOrganizationvalreZa
            // 
            this.cbCompanyOrganizationvalreZa.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCompanyOrganizationvalreZa.FormattingEnabled = true;
            this.cbCompanyOrganizationvalreZa.Location = new System.Drawing.Point(15, 56);
            this.cbCompanyOrganizationvalreZa.Name = "cbCompanyOrganizationvalreZa";
            this.cbCompanyOrganizationvalreZa.Size = new System.Drawing.Size(322, 21);
            this.cbCompanyOrganizationvalreZa.TabIndex = 1;
            this.cbCompanyOrganizationvalreZa.SelectedIndexChanged += new System.EventHandler(this.cbCompanyOrganizationvalreZa_SelectedIndexChanged);
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(181, 83);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(75, 23);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "Export";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(262, 83);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // progExport
            // 
            this.progExport.Location = new System.Drawing.Point(17, 121);
            this.progExport.Name = "progExport";
            this.progExport.Size = new System.Drawing.Size(320, 23);
            this.progExport.Step = 1;
            this.progExport.TabIndex = 4;
            // 
            // lblProgressStatus
            // 
            this.lblProgressStatus.AutoSize = true;
            this.lblProgressStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblProgressStatus.Location = new System.Drawing.Point(23, 126);
            this.lblProgressStatus.Name = "lblProgressStatus";
            this.lblProgressStatus.Size = new System.Drawing.Size(35, 13);
            this.lblProgressStatus.TabIndex = 5;
            this.lblProgressStatus.Text = "label2";
            // 
            // ExportCompanyOrganizationvalreZaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(349, 158);
            this.Controls.Add(this.lblProgressStatus);
            this.Controls.Add(this.progExport);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.cbCompanyOrganizationvalreZa);
            this.Controls.Add(this.lblUserInstruction);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportCompanyOrganizationvalreZaForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Firmen Organisationsebenen exportieren";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblUserInstruction;
        private System.Windows.Forms.ComboBox cbCompanyOrganizationvalreZa;
        private DevExpress.XtraEditors.SimpleButton btnExport;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private System.Windows.Forms.ProgressBar progExport;
        private System.Windows.Forms.Label lblProgressStatus;
    }
}
