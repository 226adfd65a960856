namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    partial class WorkflowStationConfigControl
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

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnResetToDefault = new DevExpress.XtraEditors.SimpleButton();
            this.lblWorkflowId = new System.Windows.Forms.Label();
            this.lblWorkflowName = new System.Windows.Forms.Label();
            this.tbxStorage = new System.Windows.Forms.TextBox();
            this.tbxWorkflowId = new System.Windows.Forms.TextBox();
            this.lblStorage = new System.Windows.Forms.Label();
            this.tbxWorkflowName = new System.Windows.Forms.TextBox();
            this.customSettingTextControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnResetToDefault
            // 
            this.btnResetToDefault.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnResetToDefault.Location = new System.Drawing.Point(761, 3);
            this.btnResetToDefault.Name = "btnResetToDefault";
            this.btnResetToDefault.Size = new System.Drawing.Size(185, 23);
            this.btnResetToDefault.TabIndex = 43;
            this.btnResetToDefault.Text = "Standardwerte wiederherstellen";
            this.btnResetToDefault.Click += new System.EventHandler(this.btnResetToDefault_Click);
            // 
            // lblWorkflowId
            // 
            this.lblWorkflowId.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.lblWorkflowId.AutoSize = true;
            this.lblWorkflowId.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblWorkflowId.Location = new System.Drawing.Point(747, 60);
            this.lblWorkflowId.Name = "lblWorkflowId";
            this.lblWorkflowId.Size = new System.Drawing.Size(63, 13);
            this.lblWorkflowId.TabIndex = 41;
            this.lblWorkflowId.Text = "ID Nummer:";
            this.lblWorkflowId.Visible = false;
            // 
            // lblWorkflowName
            // 
            this.lblWorkflowName.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.lblWorkflowName.AutoSize = true;
            this.lblWorkflowName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.lblWorkflowName.Location = new System.Drawing.Point(747, 40);
            this.lblWorkflowName.Name = "lblWorkflowName";
            this.lblWorkflowName.Size = new System.Drawing.Size(38, 13);
            this.lblWorkflowName.TabIndex = 40;
            this.lblWorkflowName.Text = "Name:";
            this.lblWorkflowName.Visible = false;
            // 
            // tbxStorage
            // 
            this.tbxStorage.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.tbxStorage.BackColor = System.Drawing.SystemColors.Window;
            this.tbxStorage.Location = new System.Drawing.Point(203, 3);
            this.tbxStorage.Name = "tbxStorage";
            this.tbxStorage.Size = new System.Drawing.Size(532, 20);
            this.tbxStorage.TabIndex = 42;
            // 
            // tbxWorkflowId
            // 
            this.tbxWorkflowId.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.tbxWorkflowId.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxWorkflowId.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.tbxWorkflowId.Location = new System.Drawing.Point(831, 61);
            this.tbxWorkflowId.Name = "tbxWorkflowId";
            this.tbxWorkflowId.ReadOnly = true;
            this.tbxWorkflowId.Size = new System.Drawing.Size(67, 13);
            this.tbxWorkflowId.TabIndex = 39;
            this.tbxWorkflowId.Text = "1";
            this.tbxWorkflowId.Visible = false;
            // 
            // lblStorage
            // 
            this.lblStorage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblStorage.Location = new System.Drawing.Point(3, 0);
            this.lblStorage.Name = "lblStorage";
            this.lblStorage.Size = new System.Drawing.Size(194, 27);
            this.lblStorage.TabIndex = 37;
            this.lblStorage.Text = "Storageordner:";
            this.lblStorage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbxWorkflowName
            // 
            this.tbxWorkflowName.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.tbxWorkflowName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxWorkflowName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.tbxWorkflowName.Location = new System.Drawing.Point(831, 40);
            this.tbxWorkflowName.Name = "tbxWorkflowName";
            this.tbxWorkflowName.ReadOnly = true;
            this.tbxWorkflowName.Size = new System.Drawing.Size(68, 13);
            this.tbxWorkflowName.TabIndex = 38;
            this.tbxWorkflowName.Text = "Workflow1";
            this.tbxWorkflowName.Visible = false;
            // 
            // customSettingTextControl1
            // 
            this.customSettingTextControl1.AutoSize = true;
            this.customSettingTextControl1.DescriptionWidth = new System.Nullable<int>(203);
            this.tableLayoutPanel1.SetColumnSpan(this.customSettingTextControl1, 2);
            this.customSettingTextControl1.DefaultValue = "3650";
            this.customSettingTextControl1.Description = "Haltedauer in Tagen:";
            this.customSettingTextControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customSettingTextControl1.KeyName = "CLEANUP_DAYS_TO_KEEP";
            this.customSettingTextControl1.Location = new System.Drawing.Point(0, 27);
            this.customSettingTextControl1.Margin = new System.Windows.Forms.Padding(0);
            this.customSettingTextControl1.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl1.Name = "customSettingTextControl1";
            this.customSettingTextControl1.Prefix = null;
            this.customSettingTextControl1.Size = new System.Drawing.Size(738, 27);
            this.customSettingTextControl1.TabIndex = 44;
            this.customSettingTextControl1.ValueTextboxWidth = 35;
            this.customSettingTextControl1.ToolTip = "";

            this.customSettingTextControl1.UseSystemPasswordChar = false;
            this.customSettingTextControl1.Value = "";
            // 
            // customSettingTextControl2
            // 
            this.customSettingTextControl2.AutoSize = true;
            this.customSettingTextControl2.DescriptionWidth = new System.Nullable<int>(203);
            this.tableLayoutPanel1.SetColumnSpan(this.customSettingTextControl2, 2);
            this.customSettingTextControl2.DefaultValue = "20";
            this.customSettingTextControl2.Description = "Haltemenge pro Absender:";
            this.customSettingTextControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.customSettingTextControl2.KeyName = "STATISTIC_FILECOUNT_QUOTA";
            this.customSettingTextControl2.Location = new System.Drawing.Point(0, 54);
            this.customSettingTextControl2.Margin = new System.Windows.Forms.Padding(0);
            this.customSettingTextControl2.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl2.Name = "customSettingTextControl2";
            this.customSettingTextControl2.Prefix = null;
            this.customSettingTextControl2.Size = new System.Drawing.Size(738, 27);
            this.customSettingTextControl2.TabIndex = 45;
            this.customSettingTextControl2.ValueTextboxWidth = 35;
            this.customSettingTextControl2.ToolTip = "";
            this.customSettingTextControl2.UseSystemPasswordChar = false;
            this.customSettingTextControl2.Value = "";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblStorage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.customSettingTextControl1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.customSettingTextControl2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tbxStorage, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(738, 187);
            this.tableLayoutPanel1.TabIndex = 46;
            // 
            // WorkflowStationConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnResetToDefault);
            this.Controls.Add(this.lblWorkflowId);
            this.Controls.Add(this.lblWorkflowName);
            this.Controls.Add(this.tbxWorkflowId);
            this.Controls.Add(this.tbxWorkflowName);
            this.Name = "WorkflowStationConfigControl";
            this.Size = new System.Drawing.Size(949, 193);
            this.Load += new System.EventHandler(this.WorkflowStationConfigControl_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.XtraEditors.SimpleButton btnResetToDefault;
        private System.Windows.Forms.Label lblWorkflowId;
        private System.Windows.Forms.Label lblWorkflowName;
        private System.Windows.Forms.TextBox tbxStorage;
        private System.Windows.Forms.TextBox tbxWorkflowId;
        private System.Windows.Forms.Label lblStorage;
        private System.Windows.Forms.TextBox tbxWorkflowName;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl1;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
