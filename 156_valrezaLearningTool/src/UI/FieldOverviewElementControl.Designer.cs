namespace valreza.LearningTool.UI
{
    partial class FieldOverviewElementControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblCountRules = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblFieldName = new System.Windows.Forms.Label();
            this.pnlBtnRemove = new System.Windows.Forms.Panel();
            this.btnRemove = new System.Windows.Forms.Panel();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cleanupRulesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlBtnRemove.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 195F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanel1.Controls.Add(this.lblCountRules, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pnlBtnRemove, 6, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(819, 48);
            this.tableLayoutPanel1.TabIndex = 16;
            this.tableLayoutPanel1.Click += new System.EventHandler(this.FieldOverviewElementControl_Click);
            // 
            // lblCountRules
            // 
            this.lblCountRules.AutoSize = true;
            this.lblCountRules.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCountRules.Font = new System.Drawing.Font("Arial Rounded MT Bold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCountRules.ForeColor = System.Drawing.Color.Red;
            this.lblCountRules.Location = new System.Drawing.Point(207, 0);
            this.lblCountRules.Name = "lblCountRules";
            this.lblCountRules.Padding = new System.Windows.Forms.Padding(0, 0, 47, 0);
            this.lblCountRules.Size = new System.Drawing.Size(94, 48);
            this.lblCountRules.TabIndex = 8;
            this.lblCountRules.Text = "0";
            this.lblCountRules.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblCountRules.Click += new System.EventHandler(this.FieldOverviewElementControl_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblFieldName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(198, 42);
            this.panel1.TabIndex = 0;
            this.panel1.Click += new System.EventHandler(this.FieldOverviewElementControl_Click);
            // 
            // lblFieldName
            // 
            this.lblFieldName.AutoSize = true;
            this.lblFieldName.Font = new System.Drawing.Font("Arial Rounded MT Bold", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFieldName.Location = new System.Drawing.Point(0, 15);
            this.lblFieldName.Name = "lblFieldName";
            this.lblFieldName.Size = new System.Drawing.Size(173, 12);
            this.lblFieldName.TabIndex = 2;
            this.lblFieldName.Text = "Feldname / Dokumenttypname";
            this.lblFieldName.Click += new System.EventHandler(this.FieldOverviewElementControl_Click);
            // 
            // pnlBtnRemove
            // 
            this.pnlBtnRemove.Controls.Add(this.btnRemove);
            this.pnlBtnRemove.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBtnRemove.Location = new System.Drawing.Point(737, 3);
            this.pnlBtnRemove.Name = "pnlBtnRemove";
            this.pnlBtnRemove.Size = new System.Drawing.Size(79, 42);
            this.pnlBtnRemove.TabIndex = 5;
            // 
            // btnRemove
            // 
            this.btnRemove.BackgroundImage = global::valreza.LearningTool.Properties.Resources.ico_del;
            this.btnRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnRemove.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRemove.Location = new System.Drawing.Point(47, 10);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(23, 24);
            this.btnRemove.TabIndex = 17;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cleanupRulesToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(150, 26);
            // 
            // cleanupRulesToolStripMenuItem
            // 
            this.cleanupRulesToolStripMenuItem.Name = "cleanupRulesToolStripMenuItem";
            this.cleanupRulesToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.cleanupRulesToolStripMenuItem.Text = "Cleanup Rules";
            // 
            // FieldOverviewElementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(230)))), ((int)(((byte)(236)))));
            this.Controls.Add(this.tableLayoutPanel1);
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Name = "FieldOverviewElementControl";
            this.Padding = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.Size = new System.Drawing.Size(825, 56);
            this.Click += new System.EventHandler(this.FieldOverviewElementControl_Click);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.pnlBtnRemove.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblFieldName;
        private System.Windows.Forms.Label lblCountRules;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel btnRemove;
        private System.Windows.Forms.Panel pnlBtnRemove;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem cleanupRulesToolStripMenuItem;
    }
}
