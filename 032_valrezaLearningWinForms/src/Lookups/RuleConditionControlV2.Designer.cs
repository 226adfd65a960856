namespace valreza.Learning.WinForms.Lookups
{
    partial class RuleConditionControlV2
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cbCondition = new System.Windows.Forms.ComboBox();
            this.lblConditionIf = new System.Windows.Forms.Label();
            this.lblCheckType = new System.Windows.Forms.Label();
            this.gcbFields = new valreza.AF.Presentation.Controls.GroupedComboBox.GroupedComboBox();
            this.pnlDelete = new System.Windows.Forms.Panel();
            this.btnMoreOptions = new DevExpress.XtraEditors.SimpleButton();
            this.resolveConflictPanel = new System.Windows.Forms.Panel();
            this.btnResolveConflict = new DevExpress.XtraEditors.SimpleButton();
            this.lblConflict = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.resolveConflictPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbCondition
            // 
            this.cbCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCondition.FormattingEnabled = true;
            this.cbCondition.Location = new System.Drawing.Point(344, 6);
            this.cbCondition.Name = "cbCondition";
            this.cbCondition.Size = new System.Drawing.Size(108, 21);
            this.cbCondition.TabIndex = 1;
            this.cbCondition.SelectedIndexChanged += new System.EventHandler(this.cbCondition_SelectedIndexChanged);
            // 
            // lblConditionIf
            // 
            this.lblConditionIf.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConditionIf.Location = new System.Drawing.Point(3, 6);
            this.lblConditionIf.Name = "lblConditionIf";
            this.lblConditionIf.Size = new System.Drawing.Size(94, 24);
            this.lblConditionIf.TabIndex = 7;
            this.lblConditionIf.Text = "Wenn";
            this.lblConditionIf.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCheckType
            // 
            this.lblCheckType.Location = new System.Drawing.Point(0, 0);
            this.lblCheckType.Name = "lblCheckType";
            this.lblCheckType.Size = new System.Drawing.Size(100, 23);
            this.lblCheckType.TabIndex = 0;
            // 
            // gcbFields
            // 
            this.gcbFields.DataSource = null;
            this.gcbFields.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.gcbFields.DropDownWidth = 340;
            this.gcbFields.FormattingEnabled = true;
            this.gcbFields.Location = new System.Drawing.Point(112, 6);
            this.gcbFields.Name = "gcbFields";
            this.gcbFields.Size = new System.Drawing.Size(210, 21);
            this.gcbFields.TabIndex = 0;
            this.gcbFields.SelectedIndexChanged += new System.EventHandler(this.gcbFields_SelectedIndexChanged);
            // 
            // pnlDelete
            // 
            this.pnlDelete.BackgroundImage = global::valreza.Learning.WinForms.Properties.Resources.CaptureThis_ico_del_small;
            this.pnlDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pnlDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlDelete.Location = new System.Drawing.Point(678, 6);
            this.pnlDelete.Name = "pnlDelete";
            this.pnlDelete.Size = new System.Drawing.Size(20, 20);
            this.pnlDelete.TabIndex = 0;
            this.pnlDelete.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pDelete_Click);
            // 
            // btnMoreOptions
            // 
            this.btnMoreOptions.Location = new System.Drawing.Point(3, 4);
            this.btnMoreOptions.Name = "btnMoreOptions";
            this.btnMoreOptions.Size = new System.Drawing.Size(24, 22);
            this.btnMoreOptions.TabIndex = 5;
            this.btnMoreOptions.TabStop = false;
            this.btnMoreOptions.Text = "...";
            this.btnMoreOptions.Visible = false;
            this.btnMoreOptions.Click += new System.EventHandler(this.btnMoreOptions_Click);
            // 
            // resolveConflictPanel
            // 
            this.resolveConflictPanel.Controls.Add(this.btnResolveConflict);
            this.resolveConflictPanel.Controls.Add(this.lblConflict);
            this.resolveConflictPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resolveConflictPanel.Location = new System.Drawing.Point(0, 0);
            this.resolveConflictPanel.Margin = new System.Windows.Forms.Padding(0);
            this.resolveConflictPanel.Name = "resolveConflictPanel";
            this.resolveConflictPanel.Size = new System.Drawing.Size(720, 68);
            this.resolveConflictPanel.TabIndex = 2;
            this.resolveConflictPanel.Click += new System.EventHandler(this.panelTop1_Click);
            // 
            // btnResolveConflict
            // 
            this.btnResolveConflict.Location = new System.Drawing.Point(3, 3);
            this.btnResolveConflict.Name = "btnResolveConflict";
            this.btnResolveConflict.Size = new System.Drawing.Size(82, 21);
            this.btnResolveConflict.TabIndex = 2;
            this.btnResolveConflict.TabStop = false;
            this.btnResolveConflict.Text = "Konflikt lösen";
            this.btnResolveConflict.Click += new System.EventHandler(this.btnResolveConflict_Click);
            // 
            // lblConflict
            // 
            this.lblConflict.AutoSize = true;
            this.lblConflict.Location = new System.Drawing.Point(7, 8);
            this.lblConflict.Name = "lblConflict";
            this.lblConflict.Size = new System.Drawing.Size(0, 13);
            this.lblConflict.TabIndex = 1;
            this.lblConflict.Click += new System.EventHandler(this.lblConflict_Click);
            // 
            // RuleConditionControlV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.lblConditionIf);
            this.Controls.Add(this.gcbFields);
            this.Controls.Add(this.cbCondition);
            this.Controls.Add(this.pnlDelete);
            this.Controls.Add(this.resolveConflictPanel);
            this.Name = "RuleConditionControlV2";
            this.Size = new System.Drawing.Size(720, 68);
            this.resolveConflictPanel.ResumeLayout(false);
            this.resolveConflictPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox cbCondition;
        private System.Windows.Forms.Panel resolveConflictPanel;
        private System.Windows.Forms.Label lblConflict;
        private DevExpress.XtraEditors.SimpleButton btnResolveConflict;
        private valreza.AF.Presentation.Controls.GroupedComboBox.GroupedComboBox gcbFields;
        private DevExpress.XtraEditors.SimpleButton btnMoreOptions;
        private System.Windows.Forms.Panel pnlDelete;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblConditionIf;
        private System.Windows.Forms.Label lblCheckType;
    }
}
