namespace valreza.Completion.DocumentMonitor.Forms
{
    partial class frmTrainingDocumentMonitor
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
            // unbind documentMonitorControl from Form
            if (!base.DesignMode && !valreza.AF.Common.Tools.DebugTools.IsVisualStudio)
                documentMonitorControl.LoadDocumentFromMonitor -= LoadDocumentFromMonitorToFormPass;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmStandardDocumentMonitor));
            this.documentMonitorControl = new valreza.Completion.DocumentMonitor.Controls.TrainingDocumentMonitorAdminControl();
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
            // frmTrainingDocumentMonitor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1300, 638);
            this.Controls.Add(this.documentMonitorControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(1282, 428);
            this.Name = "frmStandardDocumentMonitor";
            this.Text = "Beleg-Monitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.StandardDocumentMonitor_FormClosing);
            this.Load += new System.EventHandler(this.StandardDocumentMonitor_Load);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
