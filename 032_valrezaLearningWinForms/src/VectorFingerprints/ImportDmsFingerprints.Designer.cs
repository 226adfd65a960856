using System.Windows.Forms;

namespace valreza.Learning.WinForms.VectorFingerprints
{
    partial class ImportDmsFingerprints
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
            this.btnImportFromFolder = new DevExpress.XtraEditors.SimpleButton();
            this.btnImportParameters = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // btnImportFromFolder
            // 
            this.btnImportFromFolder.Location = new System.Drawing.Point(12, 12);
            this.btnImportFromFolder.Name = "btnImportFromFolder";
            this.btnImportFromFolder.Size = new System.Drawing.Size(212, 43);
            this.btnImportFromFolder.TabIndex = 0;
            this.btnImportFromFolder.Text = "Fingerprints aus Ordner importieren";
            this.btnImportFromFolder.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnImportParameters
            // 
            this.btnImportParameters.Location = new System.Drawing.Point(12, 61);
            this.btnImportParameters.Name = "btnImportParameters";
            this.btnImportParameters.Size = new System.Drawing.Size(212, 45);
            this.btnImportParameters.TabIndex = 1;
            this.btnImportParameters.Text = "Parameter aller Fingerprints überschreiben";
            this.btnImportParameters.Click += new System.EventHandler(this.btnImportParameters_Click_1);
            // 
            // ImportDmsFingerprints
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(231, 117);
            this.Controls.Add(this.btnImportParameters);
            this.Controls.Add(this.btnImportFromFolder);
            this.Name = "ImportDmsFingerprints";
            this.Text = "Fingerprint-Import";
            this.ResumeLayout(false);

        }
        private DevExpress.XtraEditors.SimpleButton btnImportFromFolder;
        private DevExpress.XtraEditors.SimpleButton btnImportParameters;

        #endregion
    }
}
