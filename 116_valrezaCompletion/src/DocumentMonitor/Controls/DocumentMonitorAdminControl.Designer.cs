namespace valreza.Completion.DocumentMonitor.Controls
{
    partial class DocumentMonitorAdminControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgFiles = new System.Windows.Forms.DataGridView();
            this.panelTop = new System.Windows.Forms.FlowLayoutPanel();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgFiles)).BeginInit();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // dgFiles: one column a Documents column; key columns ("__…") stay hidden
            this.dgFiles.AllowUserToAddRows = false;
            this.dgFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgFiles.Name = "dgFiles";
            this.dgFiles.Columns.Add(new System.Windows.Forms.DataGridViewCheckBoxColumn { Name = _documentSelectColumnName, HeaderText = "" });
            foreach (var name in new[] { _archiveIdColumnName, _barcodeColumnName, _workingStepColumnName, _clientIdColumnName, _senderNumberColumnName, _senderNameColumnName,
                _assignedUserColumnName, _documentInputTypeColumnName, _documentInputTypeKeyColumnName, _personalAccountColumnName, _personalAccountKeyColumnName,
                _companyOrganizationvalreZa2ColumnName, _companyOrganizationvalreZa2KeyColumnName, _companyOrganizationvalreZa3ColumnName, _companyOrganizationvalreZa3KeyColumnName,
                _companyOrganizationvalreZa4ColumnName, _companyOrganizationvalreZa4KeyColumnName, _companyOrganizationvalreZa5ColumnName, _companyOrganizationvalreZa5KeyColumnName,
                _companyOrganizationvalreZa6ColumnName, _companyOrganizationvalreZa6KeyColumnName, _companyOrganizationvalreZa7ColumnName, _companyOrganizationvalreZa7KeyColumnName,
                _documentIssueColumnName })
            {
                this.dgFiles.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn { Name = name, HeaderText = name, ReadOnly = true, Visible = !name.StartsWith("__") });
            }
            this.dgFiles.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dgFiles_MouseDoubleClick);
            this.dgFiles.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgFiles_CellMouseMove);
            // panelTop
            this.panelTop.AutoSize = true;
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Controls.Add(this.txtSearch);
            this.panelTop.Controls.Add(this.btnRefresh);
            this.panelTop.Controls.Add(this.btnOpen);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Width = 250;
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Text = "Aktualisieren";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Text = "Öffnen";
            this.btnOpen.Visible = false;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // DocumentMonitorAdminControl
            this.Controls.Add(this.dgFiles);
            this.Controls.Add(this.panelTop);
            this.Name = "DocumentMonitorAdminControl";
            this.Size = new System.Drawing.Size(1300, 638);
            ((System.ComponentModel.ISupportInitialize)(this.dgFiles)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridView dgFiles;
        private System.Windows.Forms.FlowLayoutPanel panelTop;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnOpen;
    }
}
