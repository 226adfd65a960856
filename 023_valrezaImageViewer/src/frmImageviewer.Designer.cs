namespace valreza.ImageViewer {

    partial class frmImageviewer {

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmImageviewer));
            this.valrezaViewer = new ValrezaViewer();
            this.SuspendLayout();
            // 
            // valrezaViewer
            // 
            this.valrezaViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.valrezaViewer.Location = new System.Drawing.Point(0, 0);
            this.valrezaViewer.Margin = new System.Windows.Forms.Padding(2);
            this.valrezaViewer.Name = "valrezaViewer";
            this.valrezaViewer.Size = new System.Drawing.Size(951, 733);
            this.valrezaViewer.TabIndex = 0;
            this.valrezaViewer.ReportItems += new valreza.AF.Common.ImageViewer.ReportOCRItemEventHandler(this.valrezaViewer1_ReportOCRItem);
            // 
            // frmImageviewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(951, 733);
            this.ControlBox = false;
            this.Controls.Add(this.valrezaViewer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmImageviewer";
            this.Text = "Imageviewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmImageviewer_FormClosing);
            this.Load += new System.EventHandler(this.frmImageviewer_Load);
            this.ResumeLayout(false);

        }
    }
}
