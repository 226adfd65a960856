namespace valreza.Learning.WinForms.CaptureIntelligence.ODBC
{
    partial class ODBCSettingsControl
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
            this.odbcSettingsListBox = new System.Windows.Forms.ListBox();
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this._odbcSettingControl = new valreza.Learning.WinForms.CaptureIntelligence.ODBC.ODBCSettingControl();
            this.lblODBCSetting = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // odbcSettingsListBox
            // 
            this.odbcSettingsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.odbcSettingsListBox.FormattingEnabled = true;
            this.odbcSettingsListBox.Location = new System.Drawing.Point(3, 29);
            this.odbcSettingsListBox.Name = "odbcSettingsListBox";
            this.odbcSettingsListBox.Size = new System.Drawing.Size(249, 290);
            this.odbcSettingsListBox.TabIndex = 0;
            this.odbcSettingsListBox.SelectedIndexChanged += new System.EventHandler(this.odbcSettingsListBox_SelectedIndexChanged);
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.contentManagementControl1.CancelEnabled = true;
            this.contentManagementControl1.CopyEnabled = true;
            this.contentManagementControl1.DeleteEnabled = true;
            this.contentManagementControl1.Location = new System.Drawing.Point(258, 278);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = true;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(183, 41);
            this.contentManagementControl1.TabIndex = 15;
            this.contentManagementControl1.MenuButtonClicked += new valreza.AF.Presentation.ContentManagementControl.MenuButtonClickedEventHandler(this.contentManagementControl1_MenuButtonClicked);
            // 
            // _odbcSettingControl
            // 
            this._odbcSettingControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._odbcSettingControl.Location = new System.Drawing.Point(258, 3);
            this._odbcSettingControl.Name = "_odbcSettingControl";
            this._odbcSettingControl.ODBCSetting = null;
            this._odbcSettingControl.Size = new System.Drawing.Size(183, 269);
            this._odbcSettingControl.TabIndex = 16;
            // 
            // lblODBCSetting
            // 
            this.lblODBCSetting.AutoSize = true;
            this.lblODBCSetting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblODBCSetting.Location = new System.Drawing.Point(3, 3);
            this.lblODBCSetting.Name = "lblODBCSetting";
            this.lblODBCSetting.Size = new System.Drawing.Size(121, 13);
            this.lblODBCSetting.TabIndex = 17;
            this.lblODBCSetting.Text = "ODBC-Einstellungen";
            // 
            // ODBCSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblODBCSetting);
            this.Controls.Add(this._odbcSettingControl);
            this.Controls.Add(this.contentManagementControl1);
            this.Controls.Add(this.odbcSettingsListBox);
            this.Name = "ODBCSettingsControl";
            this.Size = new System.Drawing.Size(444, 325);
            this.Load += new System.EventHandler(this.ODBCSettingsControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox odbcSettingsListBox;
        private AF.Presentation.ContentManagementControl contentManagementControl1;
        private ODBCSettingControl _odbcSettingControl;
        private System.Windows.Forms.Label lblODBCSetting;
    }
}
