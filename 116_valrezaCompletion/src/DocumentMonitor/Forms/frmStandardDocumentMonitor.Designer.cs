namespace valreza.Completion.DocumentMonitor.Forms
{
    partial class frmStandardDocumentMonitor
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (!this.DesignMode && !valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
            {
                this.documentMonitorControl.LoadDocumentFromMonitor -= this.LoadDocumentFromMonitorToFormPass;
            }
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmStandardDocumentMonitor));
            this.documentMonitorControl = new valreza.Completion.DocumentMonitor.Controls.DocumentMonitorAdminControl();
            this.SuspendLayout();
            // 
            // documentMonitorControl
            // 
            this.documentMonitorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentMonitorControl.Location = new System.Drawing.Point(0, 0);
            this.documentMonitorControl.MinimumSize = new System.Drawing.Size(836, 353);
            this.documentMonitorControl.Name = "documentMonitorControl";
            this.documentMonitorControl.Size = new System.Drawing.Size(1300, 638);
            this.documentMonitorControl.TabIndex = 0;
            // 
            // StandardDocumentMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1300, 638);
            this.Controls.Add(this.documentMonitorControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1282, 428);
            this.Name = "frmStandardDocumentMonitor";
            this.Text = "Dokument-Monitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.StandardDocumentMonitor_FormClosing);
            this.Load += new System.EventHandler(this.StandardDocumentMonitor_Load);
            this.Shown += new System.EventHandler(this.StandardDocumentMonitor_Shown);
            this.ResumeLayout(false);
        }

        private valreza.Completion.DocumentMonitor.Controls.DocumentMonitorAdminControl documentMonitorControl;
    }
}
