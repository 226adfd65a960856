namespace valreza.LearningTool.LineItems.V2
{
    partial class LineItemListControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.actionsPanel = new System.Windows.Forms.Panel();
            this.cbTables = new System.Windows.Forms.ComboBox();
            this.lblTable = new System.Windows.Forms.Label();
            this.btnMoreOptions = new DevExpress.XtraEditors.SimpleButton();
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this.dgRules = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.showInformationTablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.actionsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRules)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // actionsPanel
            // 
            this.actionsPanel.Controls.Add(this.cbTables);
            this.actionsPanel.Controls.Add(this.lblTable);
            this.actionsPanel.Controls.Add(this.btnMoreOptions);
            this.actionsPanel.Controls.Add(this.contentManagementControl1);
            this.actionsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.actionsPanel.Location = new System.Drawing.Point(0, 0);
            this.actionsPanel.Name = "actionsPanel";
            this.actionsPanel.Size = new System.Drawing.Size(730, 30);
            this.actionsPanel.TabIndex = 0;
            // 
            // cbTables
            // 
            this.cbTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTables.FormattingEnabled = true;
            this.cbTables.Location = new System.Drawing.Point(210, 4);
            this.cbTables.Name = "cbTables";
            this.cbTables.Size = new System.Drawing.Size(130, 21);
            this.cbTables.TabIndex = 4;
            this.cbTables.SelectedIndexChanged += new System.EventHandler(this.cbTables_SelectedIndexChanged);
            // 
            // lblTable
            // 
            this.lblTable.AutoSize = true;
            this.lblTable.Location = new System.Drawing.Point(162, 8);
            this.lblTable.Name = "lblTable";
            this.lblTable.Size = new System.Drawing.Size(45, 13);
            this.lblTable.TabIndex = 3;
            this.lblTable.Text = "Tabelle:";
            // 
            // btnMoreOptions
            // 
            this.btnMoreOptions.Location = new System.Drawing.Point(346, 4);
            this.btnMoreOptions.Name = "btnMoreOptions";
            this.btnMoreOptions.Size = new System.Drawing.Size(22, 22);
            this.btnMoreOptions.TabIndex = 1;
            this.btnMoreOptions.Text = "...";
            this.btnMoreOptions.Visible = false;
            this.btnMoreOptions.Click += new System.EventHandler(this.btnMoreOptions_Click);
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.CancelEnabled = true;
            this.contentManagementControl1.CopyEnabled = true;
            this.contentManagementControl1.DeleteEnabled = true;
            this.contentManagementControl1.Location = new System.Drawing.Point(0, -2);
            this.contentManagementControl1.MinimumSize = new System.Drawing.Size(150, 30);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = true;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(191, 41);
            this.contentManagementControl1.TabIndex = 0;
            // 
            // dgRules
            // 
            this.dgRules.AllowUserToAddRows = false;
            this.dgRules.AllowUserToDeleteRows = false;
            this.dgRules.AllowUserToResizeRows = false;
            this.dgRules.BackgroundColor = System.Drawing.Color.White;
            this.dgRules.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgRules.Location = new System.Drawing.Point(0, 0);
            this.dgRules.MinimumSize = new System.Drawing.Size(650, 100);
            this.dgRules.MultiSelect = false;
            this.dgRules.Name = "dgRules";
            this.dgRules.RowHeadersVisible = false;
            this.dgRules.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgRules.Size = new System.Drawing.Size(730, 100);
            this.dgRules.TabIndex = 3;
            this.dgRules.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgRules_CellClick);
            this.dgRules.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgRules_CellMouseUp);
            this.dgRules.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgRules_CellValueChanged);
            this.dgRules.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgRules_RowEnter);
            this.dgRules.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgRules_KeyDown);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showInformationTablesToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(194, 48);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 30);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dgRules);
            this.splitContainer1.Panel1MinSize = 75;
            this.splitContainer1.Panel2MinSize = 135;
            this.splitContainer1.Size = new System.Drawing.Size(730, 270);
            this.splitContainer1.SplitterDistance = 100;
            this.splitContainer1.TabIndex = 6;
            // 
            // showInformationTablesToolStripMenuItem
            // 
            this.showInformationTablesToolStripMenuItem.Name = "showInformationTablesToolStripMenuItem";
            this.showInformationTablesToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.showInformationTablesToolStripMenuItem.Text = "Weitere Informationen";
            this.showInformationTablesToolStripMenuItem.Click += new System.EventHandler(this.showInformationTablesToolStripMenuItem_Click);
            // 
            // LineItemListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.actionsPanel);
            this.MinimumSize = new System.Drawing.Size(730, 300);
            this.Name = "LineItemListControl";
            this.Size = new System.Drawing.Size(730, 300);
            this.actionsPanel.ResumeLayout(false);
            this.actionsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRules)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel actionsPanel;
        private valreza.AF.Presentation.ContentManagementControl contentManagementControl1;
        private System.Windows.Forms.DataGridView dgRules;
        private DevExpress.XtraEditors.SimpleButton btnMoreOptions;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ComboBox cbTables;
        private System.Windows.Forms.Label lblTable;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripMenuItem showInformationTablesToolStripMenuItem;
    }
}
