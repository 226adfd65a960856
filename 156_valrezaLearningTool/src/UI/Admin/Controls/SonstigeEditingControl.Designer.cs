namespace valreza.LearningTool.UI.Admin.Controls
{
    partial class SonstigeEditingControl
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.progressBarScript = new System.Windows.Forms.ProgressBar();
            this.btnLoadScript = new DevExpress.XtraEditors.SimpleButton();
            this.btnDeleteScript = new DevExpress.XtraEditors.SimpleButton();
            this.lstScripte = new System.Windows.Forms.ListBox();
            this.lblScripts = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.progressBarAssembly = new System.Windows.Forms.ProgressBar();
            this.btnLoadArchive = new DevExpress.XtraEditors.SimpleButton();
            this.lstArchiveLinks = new System.Windows.Forms.ListBox();
            this.btnDeleteArchive = new DevExpress.XtraEditors.SimpleButton();
            this.lblAssemblies = new System.Windows.Forms.Label();
            this.odbcSettings1 = new valreza.Learning.WinForms.CaptureIntelligence.ODBC.ODBCSettingsControl();
            this.backgroundWorkerScript = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerAssembly = new System.ComponentModel.BackgroundWorker();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.progressBarScript);
            this.panel1.Controls.Add(this.btnLoadScript);
            this.panel1.Controls.Add(this.btnDeleteScript);
            this.panel1.Controls.Add(this.lstScripte);
            this.panel1.Controls.Add(this.lblScripts);
            this.panel1.Location = new System.Drawing.Point(4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(288, 226);
            this.panel1.TabIndex = 0;
            // 
            // progressBarScript
            // 
            this.progressBarScript.Location = new System.Drawing.Point(199, 97);
            this.progressBarScript.Name = "progressBarScript";
            this.progressBarScript.Size = new System.Drawing.Size(75, 23);
            this.progressBarScript.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarScript.TabIndex = 4;
            this.progressBarScript.Visible = false;
            // 
            // btnLoadScript
            // 
            this.btnLoadScript.Location = new System.Drawing.Point(199, 68);
            this.btnLoadScript.Name = "btnLoadScript";
            this.btnLoadScript.Size = new System.Drawing.Size(75, 23);
            this.btnLoadScript.TabIndex = 3;
            this.btnLoadScript.Text = "hochladen";
            this.btnLoadScript.Click += new System.EventHandler(this.btnLoadScript_Click);
            // 
            // btnDeleteScript
            // 
            this.btnDeleteScript.Enabled = false;
            this.btnDeleteScript.Location = new System.Drawing.Point(199, 39);
            this.btnDeleteScript.Name = "btnDeleteScript";
            this.btnDeleteScript.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteScript.TabIndex = 2;
            this.btnDeleteScript.Text = "löschen";
            this.btnDeleteScript.Click += new System.EventHandler(this.btnDeleteScript_Click);
            // 
            // lstScripte
            // 
            this.lstScripte.FormattingEnabled = true;
            this.lstScripte.Location = new System.Drawing.Point(3, 28);
            this.lstScripte.Name = "lstScripte";
            this.lstScripte.Size = new System.Drawing.Size(190, 186);
            this.lstScripte.TabIndex = 1;
            this.lstScripte.SelectedIndexChanged += new System.EventHandler(this.lstScripte_SelectedIndexChanged);
            // 
            // lblScripts
            // 
            this.lblScripts.AutoSize = true;
            this.lblScripts.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblScripts.Location = new System.Drawing.Point(3, 12);
            this.lblScripts.Name = "lblScripts";
            this.lblScripts.Size = new System.Drawing.Size(47, 13);
            this.lblScripts.TabIndex = 0;
            this.lblScripts.Text = "Scripte";
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel2.Controls.Add(this.progressBarAssembly);
            this.panel2.Controls.Add(this.btnLoadArchive);
            this.panel2.Controls.Add(this.lstArchiveLinks);
            this.panel2.Controls.Add(this.btnDeleteArchive);
            this.panel2.Controls.Add(this.lblAssemblies);
            this.panel2.Location = new System.Drawing.Point(298, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(333, 226);
            this.panel2.TabIndex = 1;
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
            // odbcSettings1
            // 
            this.odbcSettings1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.odbcSettings1.Location = new System.Drawing.Point(4, 236);
            this.odbcSettings1.Name = "odbcSettings1";
            this.odbcSettings1.Size = new System.Drawing.Size(627, 337);
            this.odbcSettings1.TabIndex = 2;
            this.odbcSettings1.Visible = false;
            // 
            // backgroundWorkerScript
            // 
            this.backgroundWorkerScript.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerScript_DoWork);
            this.backgroundWorkerScript.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerScript_RunWorkerCompleted);
            // 
            // backgroundWorkerAssembly
            // 
            this.backgroundWorkerAssembly.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerAssembly_DoWork);
            this.backgroundWorkerAssembly.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerAssembly_RunWorkerCompleted);
            // 
            // SonstigeEditingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.odbcSettings1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(634, 576);
            this.Name = "SonstigeEditingControl";
            this.Size = new System.Drawing.Size(634, 576);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblScripts;
        private System.Windows.Forms.Label lblAssemblies;
        private DevExpress.XtraEditors.SimpleButton btnLoadScript;
        private DevExpress.XtraEditors.SimpleButton btnDeleteScript;
        private System.Windows.Forms.ListBox lstScripte;
        private DevExpress.XtraEditors.SimpleButton btnLoadArchive;
        private System.Windows.Forms.ListBox lstArchiveLinks;
        private DevExpress.XtraEditors.SimpleButton btnDeleteArchive;
        private Learning.WinForms.CaptureIntelligence.ODBC.ODBCSettingsControl odbcSettings1;
        private System.ComponentModel.BackgroundWorker backgroundWorkerScript;
        private System.Windows.Forms.ProgressBar progressBarScript;
        private System.ComponentModel.BackgroundWorker backgroundWorkerAssembly;
        private System.Windows.Forms.ProgressBar progressBarAssembly;
    }
}
