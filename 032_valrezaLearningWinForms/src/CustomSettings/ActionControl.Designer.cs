namespace valreza.Learning.WinForms.CustomSettings {
    partial class ActionControl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.lblOutput = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.cbAction = new System.Windows.Forms.ComboBox();
            this.lblRule = new System.Windows.Forms.Label();
            this.statusAndActionsPanel = new System.Windows.Forms.Panel();
            this.pDelete = new System.Windows.Forms.Panel();
            this.lblConflict = new System.Windows.Forms.Label();
            this.actionSettingControl1 = new valreza.Learning.WinForms.CustomSettings.ActionSettingControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.statusAndActionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblOutput
            // 
            this.lblOutput.AutoSize = true;
            this.lblOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOutput.Location = new System.Drawing.Point(3, 10);
            this.lblOutput.Name = "lblOutput";
            this.lblOutput.Size = new System.Drawing.Size(37, 13);
            this.lblOutput.TabIndex = 2;
            this.lblOutput.Text = "Dann";
            this.lblOutput.Click += new System.EventHandler(this.panelTop1_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 263F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            this.tableLayoutPanel1.Controls.Add(this.bottomPanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.statusAndActionsPanel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.actionSettingControl1, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(775, 34);
            this.tableLayoutPanel1.TabIndex = 9;
            this.tableLayoutPanel1.Click += new System.EventHandler(this.panelTop1_Click);
            this.tableLayoutPanel1.Enter += new System.EventHandler(this.tableLayoutPanel1_Enter);
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.lblOutput);
            this.bottomPanel.Controls.Add(this.cbAction);
            this.bottomPanel.Controls.Add(this.lblRule);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bottomPanel.Location = new System.Drawing.Point(0, 0);
            this.bottomPanel.Margin = new System.Windows.Forms.Padding(0);
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(392, 34);
            this.bottomPanel.TabIndex = 6;
            this.bottomPanel.Click += new System.EventHandler(this.panelTop1_Click);
            // 
            // cbAction
            // 
            this.cbAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAction.FormattingEnabled = true;
            this.cbAction.Location = new System.Drawing.Point(101, 7);
            this.cbAction.Name = "cbAction";
            this.cbAction.Size = new System.Drawing.Size(263, 21);
            this.cbAction.TabIndex = 0;
            this.cbAction.SelectedIndexChanged += new System.EventHandler(this.cbAction_SelectedIndexChanged);
            // 
            // lblRule
            // 
            this.lblRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRule.Location = new System.Drawing.Point(129, 6);
            this.lblRule.Name = "lblRule";
            this.lblRule.Size = new System.Drawing.Size(235, 21);
            this.lblRule.TabIndex = 3;
            this.lblRule.Text = "RegelText";
            this.lblRule.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblRule.Visible = false;
            // 
            // statusAndActionsPanel
            // 
            this.statusAndActionsPanel.AutoSize = true;
            this.statusAndActionsPanel.Controls.Add(this.pDelete);
            this.statusAndActionsPanel.Controls.Add(this.lblConflict);
            this.statusAndActionsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statusAndActionsPanel.Location = new System.Drawing.Point(655, 0);
            this.statusAndActionsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.statusAndActionsPanel.Name = "statusAndActionsPanel";
            this.statusAndActionsPanel.Size = new System.Drawing.Size(32, 34);
            this.statusAndActionsPanel.TabIndex = 8;
            this.statusAndActionsPanel.Click += new System.EventHandler(this.panelTop1_Click);
            // 
            // pDelete
            // 
            this.pDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pDelete.BackColor = System.Drawing.Color.Transparent;
            this.pDelete.BackgroundImage = global::valreza.Learning.WinForms.Properties.Resources.ico_del;
            this.pDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pDelete.Location = new System.Drawing.Point(9, 5);
            this.pDelete.Margin = new System.Windows.Forms.Padding(0);
            this.pDelete.Name = "pDelete";
            this.pDelete.Size = new System.Drawing.Size(16, 24);
            this.pDelete.TabIndex = 1;
            this.pDelete.Click += new System.EventHandler(this.deleteIcon_Click);
            // 
            // lblConflict
            // 
            this.lblConflict.AutoSize = true;
            this.lblConflict.Location = new System.Drawing.Point(6, 8);
            this.lblConflict.Name = "lblConflict";
            this.lblConflict.Size = new System.Drawing.Size(0, 13);
            this.lblConflict.TabIndex = 0;
            // 
            // actionSettingControl1
            // 
            this.actionSettingControl1.ctrl = null;
            this.actionSettingControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.actionSettingControl1.Location = new System.Drawing.Point(395, 3);
            this.actionSettingControl1.Name = "actionSettingControl1";
            this.actionSettingControl1.Size = new System.Drawing.Size(257, 28);
            this.actionSettingControl1.TabIndex = 9;
            // 
            // ActionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ActionControl";
            this.Size = new System.Drawing.Size(775, 34);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.statusAndActionsPanel.ResumeLayout(false);
            this.statusAndActionsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblOutput;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.Panel statusAndActionsPanel;
        private System.Windows.Forms.Label lblConflict;
        private System.Windows.Forms.ComboBox cbAction;
        private System.Windows.Forms.Panel pDelete;
        private ActionSettingControl actionSettingControl1;
        private System.Windows.Forms.Label lblRule;
    }
}
