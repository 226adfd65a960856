namespace valreza.Learning.WinForms.DocumentMonitor
{
    partial class DocumentMonitorAdminControl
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
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this.customInfoField1CustomSettingTextControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customInfoField2CustomSettingTextControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customInfoField3CustomSettingTextControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.lblCustomInfoField = new System.Windows.Forms.Label();
            this._useInternalDB = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl3 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.SuspendLayout();
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.CancelEnabled = false;
            this.contentManagementControl1.CopyEnabled = false;
            this.contentManagementControl1.DeleteEnabled = false;
            this.contentManagementControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.contentManagementControl1.Location = new System.Drawing.Point(0, 0);
            this.contentManagementControl1.MinimumSize = new System.Drawing.Size(150, 30);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = false;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(741, 30);
            this.contentManagementControl1.TabIndex = 0;
            this.contentManagementControl1.Visible = false;
            this.contentManagementControl1.MenuButtonClicked += new valreza.AF.Presentation.ContentManagementControl.MenuButtonClickedEventHandler(this.contentManagementControl1_MenuButtonClicked);
            // 
            // customInfoField1CustomSettingTextControl
            // 
            this.customInfoField1CustomSettingTextControl.AutoSize = true;
            this.customInfoField1CustomSettingTextControl.Description = "CustomInfoField1";
            this.customInfoField1CustomSettingTextControl.KeyName = "DOCUMENTMONITOR_DISPLAYNAME_FOR_CUSTOMINFOFIELD1";
            this.customInfoField1CustomSettingTextControl.Location = new System.Drawing.Point(10, 87);
            this.customInfoField1CustomSettingTextControl.Name = "customInfoField1CustomSettingTextControl";
            this.customInfoField1CustomSettingTextControl.Size = new System.Drawing.Size(360, 24);
            this.customInfoField1CustomSettingTextControl.TabIndex = 28;
            this.customInfoField1CustomSettingTextControl.TextboxWidth = 240;
            this.customInfoField1CustomSettingTextControl.UseSystemPasswordChar = false;
            // 
            // customInfoField2CustomSettingTextControl
            // 
            this.customInfoField2CustomSettingTextControl.AutoSize = true;
            this.customInfoField2CustomSettingTextControl.Description = "CustomInfoField2";
            this.customInfoField2CustomSettingTextControl.KeyName = "DOCUMENTMONITOR_DISPLAYNAME_FOR_CUSTOMINFOFIELD2";
            this.customInfoField2CustomSettingTextControl.Location = new System.Drawing.Point(10, 117);
            this.customInfoField2CustomSettingTextControl.Name = "customInfoField2CustomSettingTextControl";
            this.customInfoField2CustomSettingTextControl.Size = new System.Drawing.Size(360, 24);
            this.customInfoField2CustomSettingTextControl.TabIndex = 32;
            this.customInfoField2CustomSettingTextControl.TextboxWidth = 240;
            this.customInfoField2CustomSettingTextControl.UseSystemPasswordChar = false;
            // 
            // customInfoField3CustomSettingTextControl
            // 
            this.customInfoField3CustomSettingTextControl.AutoSize = true;
            this.customInfoField3CustomSettingTextControl.Description = "CustomInfoField3";
            this.customInfoField3CustomSettingTextControl.KeyName = "DOCUMENTMONITOR_DISPLAYNAME_FOR_CUSTOMINFOFIELD3";
            this.customInfoField3CustomSettingTextControl.Location = new System.Drawing.Point(10, 147);
            this.customInfoField3CustomSettingTextControl.Name = "customInfoField3CustomSettingTextControl";
            this.customInfoField3CustomSettingTextControl.Size = new System.Drawing.Size(360, 24);
            this.customInfoField3CustomSettingTextControl.TabIndex = 33;
            this.customInfoField3CustomSettingTextControl.TextboxWidth = 240;
            this.customInfoField3CustomSettingTextControl.UseSystemPasswordChar = false;
            // 
            // lblCustomInfoField
            // 
            this.lblCustomInfoField.Font = new System.Drawing.Font("Tahoma", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCustomInfoField.Location = new System.Drawing.Point(3, 33);
            this.lblCustomInfoField.Name = "lblCustomInfoField";
            this.lblCustomInfoField.Size = new System.Drawing.Size(367, 23);
            this.lblCustomInfoField.TabIndex = 31;
            this.lblCustomInfoField.Text = "CustomInfoField Bezeichner";
            // 
            // _useInternalDB
            // 
            this._useInternalDB.AutoSize = true;
            this._useInternalDB.DefaultValue = false;
            this._useInternalDB.Description = "Dokumentmonitor um Feldinformationen erweitern";
            this._useInternalDB.KeyName = "DOCUMENTMONITOR_ENABLE_CUSTOMINFOFIELDS";
            this._useInternalDB.Location = new System.Drawing.Point(7, 59);
            this._useInternalDB.Name = "_useInternalDB";
            this._useInternalDB.Size = new System.Drawing.Size(363, 22);
            this._useInternalDB.TabIndex = 34;
            // 
            // customSettingTextControl1
            // 
            this.customSettingTextControl1.AutoSize = true;
            this.customSettingTextControl1.Description = "InternalName1";
            this.customSettingTextControl1.KeyName = "DOCUMENTMONITOR_INTERNALNAME_FOR_CUSTOMINFOFIELD1";
            this.customSettingTextControl1.Location = new System.Drawing.Point(376, 87);
            this.customSettingTextControl1.Name = "customSettingTextControl1";
            this.customSettingTextControl1.Size = new System.Drawing.Size(360, 24);
            this.customSettingTextControl1.TabIndex = 35;
            this.customSettingTextControl1.TextboxWidth = 240;
            this.customSettingTextControl1.UseSystemPasswordChar = false;
            // 
            // customSettingTextControl2
            // 
            this.customSettingTextControl2.AutoSize = true;
            this.customSettingTextControl2.Description = "InternalName2";
            this.customSettingTextControl2.KeyName = "DOCUMENTMONITOR_INTERNALNAME_FOR_CUSTOMINFOFIELD2";
            this.customSettingTextControl2.Location = new System.Drawing.Point(376, 117);
            this.customSettingTextControl2.Name = "customSettingTextControl2";
            this.customSettingTextControl2.Size = new System.Drawing.Size(360, 24);
            this.customSettingTextControl2.TabIndex = 36;
            this.customSettingTextControl2.TextboxWidth = 240;
            this.customSettingTextControl2.UseSystemPasswordChar = false;
            // 
            // customSettingTextControl3
            // 
            this.customSettingTextControl3.AutoSize = true;
            this.customSettingTextControl3.Description = "InternalName3";
            this.customSettingTextControl3.KeyName = "DOCUMENTMONITOR_INTERNALNAME_FOR_CUSTOMINFOFIELD3";
            this.customSettingTextControl3.Location = new System.Drawing.Point(376, 147);
            this.customSettingTextControl3.Name = "customSettingTextControl3";
            this.customSettingTextControl3.Size = new System.Drawing.Size(360, 24);
            this.customSettingTextControl3.TabIndex = 37;
            this.customSettingTextControl3.TextboxWidth = 240;
            this.customSettingTextControl3.UseSystemPasswordChar = false;
            // 
            // DocumentMonitorAdminControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.customSettingTextControl1);
            this.Controls.Add(this.customSettingTextControl2);
            this.Controls.Add(this.customSettingTextControl3);
            this.Controls.Add(this._useInternalDB);
            this.Controls.Add(this.lblCustomInfoField);
            this.Controls.Add(this.customInfoField1CustomSettingTextControl);
            this.Controls.Add(this.customInfoField2CustomSettingTextControl);
            this.Controls.Add(this.customInfoField3CustomSettingTextControl);
            this.Controls.Add(this.contentManagementControl1);
            this.Name = "DocumentMonitorAdminControl";
            this.Size = new System.Drawing.Size(741, 184);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private valreza.AF.Presentation.ContentManagementControl contentManagementControl1;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customInfoField1CustomSettingTextControl;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customInfoField2CustomSettingTextControl;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customInfoField3CustomSettingTextControl;
        private System.Windows.Forms.Label lblCustomInfoField;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl _useInternalDB;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl1;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl2;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl3;
    }
}
