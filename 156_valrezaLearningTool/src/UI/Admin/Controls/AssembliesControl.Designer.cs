namespace valreza.LearningTool.UI.Admin.Controls
{
    partial class AssembliesControl
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ProgressBar progressBarAssembly;
        private DevExpress.XtraEditors.SimpleButton btnLoadArchive;
        private System.Windows.Forms.ListBox lstArchiveLinks;
        private DevExpress.XtraEditors.SimpleButton btnDeleteArchive;
        private System.Windows.Forms.Label lblAssemblies;
        private System.ComponentModel.BackgroundWorker backgroundWorkerAssembly;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel2 = new System.Windows.Forms.Panel();
            this.progressBarAssembly = new System.Windows.Forms.ProgressBar();
            this.btnLoadArchive = new DevExpress.XtraEditors.SimpleButton();
            this.lstArchiveLinks = new System.Windows.Forms.ListBox();
            this.btnDeleteArchive = new DevExpress.XtraEditors.SimpleButton();
            this.lblAssemblies = new System.Windows.Forms.Label();
            this.backgroundWorkerAssembly = new System.ComponentModel.BackgroundWorker();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.progressBarAssembly);
            this.panel2.Controls.Add(this.btnLoadArchive);
            this.panel2.Controls.Add(this.lstArchiveLinks);
            this.panel2.Controls.Add(this.btnDeleteArchive);
            this.panel2.Controls.Add(this.lblAssemblies);
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(333, 226);
            this.panel2.TabIndex = 2;
            // 
            // progressBarAssembly
            // 
            this.progressBarAssembly.Location = new System.Drawing.Point(253, 97);
            this.progressBarAssembly.Name = "progressBarAssembly";
            this.progressBarAssembly.Size = new System.Drawing.Size(75, 23);
            this.progressBarAssembly.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarAssembly.TabIndex = 5;
            this.progressBarAssembly.Visible = false;
            // 
            // btnLoadArchive
            // 
            this.btnLoadArchive.Location = new System.Drawing.Point(253, 68);
            this.btnLoadArchive.Name = "btnLoadArchive";
            this.btnLoadArchive.Size = new System.Drawing.Size(75, 23);
            this.btnLoadArchive.TabIndex = 5;
            this.btnLoadArchive.Text = "hochladen";
            this.btnLoadArchive.Click += new System.EventHandler(this.btnLoadArchive_Click);
            // 
            // lstArchiveLinks
            // 
            this.lstArchiveLinks.FormattingEnabled = true;
            this.lstArchiveLinks.Location = new System.Drawing.Point(3, 28);
            this.lstArchiveLinks.Name = "lstArchiveLinks";
            this.lstArchiveLinks.Size = new System.Drawing.Size(244, 186);
            this.lstArchiveLinks.TabIndex = 2;
            this.lstArchiveLinks.SelectedIndexChanged += new System.EventHandler(this.lstArchiveLinks_SelectedIndexChanged);
            // 
            // btnDeleteArchive
            // 
            this.btnDeleteArchive.Enabled = false;
            this.btnDeleteArchive.Location = new System.Drawing.Point(253, 39);
            this.btnDeleteArchive.Name = "btnDeleteArchive";
            this.btnDeleteArchive.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteArchive.TabIndex = 4;
            this.btnDeleteArchive.Text = "löschen";
            this.btnDeleteArchive.Click += new System.EventHandler(this.btnDeleteArchive_Click);
            // 
            // lblAssemblies
            // 
            this.lblAssemblies.AutoSize = true;
            this.lblAssemblies.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAssemblies.Location = new System.Drawing.Point(3, 11);
            this.lblAssemblies.Name = "lblAssemblies";
            this.lblAssemblies.Size = new System.Drawing.Size(69, 13);
            this.lblAssemblies.TabIndex = 1;
            this.lblAssemblies.Text = "Assemblies";
            // 
            // backgroundWorkerAssembly
            // 
            this.backgroundWorkerAssembly.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerAssembly_DoWork);
            this.backgroundWorkerAssembly.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerAssembly_RunWorkerCompleted);
            // 
            // AssembliesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Name = "AssembliesControl";
            this.Size = new System.Drawing.Size(387, 266);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
