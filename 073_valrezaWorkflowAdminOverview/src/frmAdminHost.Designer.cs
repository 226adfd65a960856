namespace valreza.Workflow.Admin.Overview
{
    partial class frmAdminHost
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

        #region Vom Windows Form-Designer generierter Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdminHost));
            this.wpfAdminHost = new System.Windows.Forms.Integration.ElementHost();
            this.adminWorkflowView1 = new AdminWorkflowView();
            this.SuspendLayout();
            // 
            // wpfAdminHost
            // 
            this.wpfAdminHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpfAdminHost.Location = new System.Drawing.Point(0, 0);
            this.wpfAdminHost.Name = "wpfAdminHost";
            this.wpfAdminHost.Size = new System.Drawing.Size(1038, 530);
            this.wpfAdminHost.TabIndex = 0;
            this.wpfAdminHost.Text = "AdminHost";
            this.wpfAdminHost.ChildChanged += new System.EventHandler<System.Windows.Forms.Integration.ChildChangedEventArgs>(this.wpfAdminHost_ChildChanged);
            this.wpfAdminHost.Child = this.adminWorkflowView1;
            // 
            // frmAdminHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1038, 530);
            this.Controls.Add(this.wpfAdminHost);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmAdminHost";
            this.Text = "Prozess (Admin Host)";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAdminHost_FormClosing);
            this.Load += new System.EventHandler(this.frmAdminHost_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Integration.ElementHost wpfAdminHost;
        private AdminWorkflowView adminWorkflowView1;
    }
}
