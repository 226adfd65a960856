using valreza.Learning.WinForms.ProfileCustomSettings;

namespace valreza.Nornetix.Configuration
{
    partial class WebServiceConfigurationControl
    {
        private System.ComponentModel.IContainer components = null;

        private valreza.AF.Presentation.ContentManagementControl contentManagementControl1;
        private CustomSettingTextControl customSettingTextControl4;
        private System.Windows.Forms.Label lblXtConnector;
        private CustomSettingTextControl customSettingTextControl1;
        private CustomSettingTextControl customSettingTextControl2;
        private CustomSettingCheckBoxControl _cscbWriteEmptyAttributes;
        private CustomSettingTextControl customSettingTextControl3;
        private CustomSettingTextControl customSettingTextControl5;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl1;
        private CustomSettingTextControl customSettingTextControl6;
        private CustomSettingTextControl customSettingTextControl7;
        private CustomSettingTextControl customSettingTextControl8;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl2;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl3;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl4;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl5;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl6;
        private CustomSettingCheckBoxControl customSettingCheckBoxControl7;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this.lblXtConnector = new System.Windows.Forms.Label();
            this.customSettingTextControl4 = new CustomSettingTextControl();
            this.customSettingTextControl1 = new CustomSettingTextControl();
            this.customSettingTextControl2 = new CustomSettingTextControl();
            this._cscbWriteEmptyAttributes = new CustomSettingCheckBoxControl();
            this.customSettingTextControl3 = new CustomSettingTextControl();
            this.customSettingTextControl5 = new CustomSettingTextControl();
            this.customSettingCheckBoxControl1 = new CustomSettingCheckBoxControl();
            this.customSettingTextControl6 = new CustomSettingTextControl();
            this.customSettingTextControl7 = new CustomSettingTextControl();
            this.customSettingTextControl8 = new CustomSettingTextControl();
            this.customSettingCheckBoxControl2 = new CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl3 = new CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl4 = new CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl5 = new CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl6 = new CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl7 = new CustomSettingCheckBoxControl();
            this.SuspendLayout();
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.CancelEnabled = false;
            this.contentManagementControl1.CopyEnabled = false;
            this.contentManagementControl1.DeleteEnabled = false;
            this.contentManagementControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.contentManagementControl1.Location = new System.Drawing.Point(0, 0);
            this.contentManagementControl1.Margin = new System.Windows.Forms.Padding(0);
            this.contentManagementControl1.MaximumSize = new System.Drawing.Size(99999, 0);
            this.contentManagementControl1.MinimumSize = new System.Drawing.Size(150, 30);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = false;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(969, 30);
            this.contentManagementControl1.TabIndex = 0;
            this.contentManagementControl1.Visible = false;
            this.contentManagementControl1.MenuButtonClicked += new valreza.AF.Presentation.ContentManagementControl.MenuButtonClickedEventHandler(this.contentManagementControl1_MenuButtonClicked);
            // 
            // lblXtConnector
            // 
            this.lblXtConnector.Font = new System.Drawing.Font("Tahoma", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, 0);
            this.lblXtConnector.Location = new System.Drawing.Point(7, 24);
            this.lblXtConnector.Name = "lblXtConnector";
            this.lblXtConnector.Size = new System.Drawing.Size(359, 23);
            this.lblXtConnector.TabIndex = 9;
            this.lblXtConnector.Text = "WebService-REST-API                                                                   ";
            // 
            // customSettingTextControl4
            // 
            this.customSettingTextControl4.AutoSize = true;
            this.customSettingTextControl4.DefaultValue = null;
            this.customSettingTextControl4.Description = "URL";
            this.customSettingTextControl4.DescriptionWidth = new int?(150);
            this.customSettingTextControl4.KeyName = "NornetixWebService";
            this.customSettingTextControl4.Location = new System.Drawing.Point(6, 47);
            this.customSettingTextControl4.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl4.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl4.Name = "customSettingTextControl4";
            this.customSettingTextControl4.Prefix = null;
            this.customSettingTextControl4.Size = new System.Drawing.Size(573, 27);
            this.customSettingTextControl4.TabIndex = 8;
            this.customSettingTextControl4.ToolTip = "";
            this.customSettingTextControl4.UseSystemPasswordChar = false;
            this.customSettingTextControl4.Value = "";
            this.customSettingTextControl4.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl4.ValueTextboxWidth = 270;
            // 
            // customSettingTextControl1
            // 
            this.customSettingTextControl1.AutoSize = true;
            this.customSettingTextControl1.DefaultValue = null;
            this.customSettingTextControl1.Description = "Benutzer";
            this.customSettingTextControl1.DescriptionWidth = new int?(150);
            this.customSettingTextControl1.KeyName = "NornetixWebService_Username";
            this.customSettingTextControl1.Location = new System.Drawing.Point(6, 74);
            this.customSettingTextControl1.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl1.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl1.Name = "customSettingTextControl1";
            this.customSettingTextControl1.Prefix = null;
            this.customSettingTextControl1.Size = new System.Drawing.Size(573, 27);
            this.customSettingTextControl1.TabIndex = 10;
            this.customSettingTextControl1.ToolTip = "";
            this.customSettingTextControl1.UseSystemPasswordChar = false;
            this.customSettingTextControl1.Value = "";
            this.customSettingTextControl1.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl1.ValueTextboxWidth = 270;
            // 
            // customSettingTextControl2
            // 
            this.customSettingTextControl2.AutoSize = true;
            this.customSettingTextControl2.DefaultValue = null;
            this.customSettingTextControl2.Description = "Passwort";
            this.customSettingTextControl2.DescriptionWidth = new int?(150);
            this.customSettingTextControl2.KeyName = "NornetixWebService_Password";
            this.customSettingTextControl2.Location = new System.Drawing.Point(6, 101);
            this.customSettingTextControl2.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl2.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl2.Name = "customSettingTextControl2";
            this.customSettingTextControl2.Prefix = null;
            this.customSettingTextControl2.Size = new System.Drawing.Size(573, 27);
            this.customSettingTextControl2.TabIndex = 11;
            this.customSettingTextControl2.ToolTip = "";
            this.customSettingTextControl2.UseSystemPasswordChar = true;
            this.customSettingTextControl2.Value = "";
            this.customSettingTextControl2.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl2.ValueTextboxWidth = 270;
            // 
            // _cscbWriteEmptyAttributes
            // 
            this._cscbWriteEmptyAttributes.AutoSize = true;
            this._cscbWriteEmptyAttributes.DefaultValue = false;
            this._cscbWriteEmptyAttributes.Description = "Ersatzdarstellung exportieren";
            this._cscbWriteEmptyAttributes.DescriptionWidth = 100;
            this._cscbWriteEmptyAttributes.KeyName = "NornetixWebService_SendReplacmentPdf";
            this._cscbWriteEmptyAttributes.Location = new System.Drawing.Point(6, 317);
            this._cscbWriteEmptyAttributes.MaximumSize = new System.Drawing.Size(600, 27);
            this._cscbWriteEmptyAttributes.MinimumSize = new System.Drawing.Size(100, 27);
            this._cscbWriteEmptyAttributes.Name = "_cscbWriteEmptyAttributes";
            this._cscbWriteEmptyAttributes.Prefix = null;
            this._cscbWriteEmptyAttributes.ReadOnly = false;
            this._cscbWriteEmptyAttributes.Size = new System.Drawing.Size(359, 27);
            this._cscbWriteEmptyAttributes.TabIndex = 12;
            this._cscbWriteEmptyAttributes.ToolTip = "";
            // 
            // customSettingTextControl3
            // 
            this.customSettingTextControl3.AutoSize = true;
            this.customSettingTextControl3.DefaultValue = null;
            this.customSettingTextControl3.Description = "OrdnerId (FolderId)";
            this.customSettingTextControl3.DescriptionWidth = new int?(150);
            this.customSettingTextControl3.KeyName = "NornetixWebService_Folder_ID";
            this.customSettingTextControl3.Location = new System.Drawing.Point(6, 155);
            this.customSettingTextControl3.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl3.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl3.Name = "customSettingTextControl3";
            this.customSettingTextControl3.Prefix = null;
            this.customSettingTextControl3.Size = new System.Drawing.Size(573, 27);
            this.customSettingTextControl3.TabIndex = 13;
            this.customSettingTextControl3.ToolTip = "";
            this.customSettingTextControl3.UseSystemPasswordChar = false;
            this.customSettingTextControl3.Value = "";
            this.customSettingTextControl3.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl3.ValueTextboxWidth = 270;
            // 
            // customSettingTextControl5
            // 
            this.customSettingTextControl5.AutoSize = true;
            this.customSettingTextControl5.DefaultValue = null;
            this.customSettingTextControl5.Description = "Dokumentenbereich";
            this.customSettingTextControl5.DescriptionWidth = new int?(150);
            this.customSettingTextControl5.KeyName = "NornetixWebService_DokumentenBereich";
            this.customSettingTextControl5.Location = new System.Drawing.Point(6, 182);
            this.customSettingTextControl5.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl5.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl5.Name = "customSettingTextControl5";
            this.customSettingTextControl5.Prefix = null;
            this.customSettingTextControl5.Size = new System.Drawing.Size(573, 27);
            this.customSettingTextControl5.TabIndex = 14;
            this.customSettingTextControl5.ToolTip = "";
            this.customSettingTextControl5.UseSystemPasswordChar = false;
            this.customSettingTextControl5.Value = "";
            this.customSettingTextControl5.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl5.ValueTextboxWidth = 270;
            // 
            // customSettingCheckBoxControl1
            // 
            this.customSettingCheckBoxControl1.AutoSize = true;
            this.customSettingCheckBoxControl1.DefaultValue = false;
            this.customSettingCheckBoxControl1.Description = "Preprozessflag";
            this.customSettingCheckBoxControl1.DescriptionWidth = 100;
            this.customSettingCheckBoxControl1.KeyName = "NornetixWebService_CIM_Rule_Preprozessflag_Value";
            this.customSettingCheckBoxControl1.Location = new System.Drawing.Point(6, 128);
            this.customSettingCheckBoxControl1.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl1.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl1.Name = "customSettingCheckBoxControl1";
            this.customSettingCheckBoxControl1.Prefix = null;
            this.customSettingCheckBoxControl1.ReadOnly = true;
            this.customSettingCheckBoxControl1.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl1.TabIndex = 15;
            this.customSettingCheckBoxControl1.ToolTip = "";
            // 
            // customSettingTextControl6
            // 
            this.customSettingTextControl6.AutoSize = true;
            this.customSettingTextControl6.DefaultValue = null;
            this.customSettingTextControl6.Description = "Benutzerdefinierte-Exportdateien";
            this.customSettingTextControl6.DescriptionWidth = new int?(150);
            this.customSettingTextControl6.KeyName = "NornetixWebService_CUSTOM_EXPORT_CONFIG_FILES";
            this.customSettingTextControl6.Location = new System.Drawing.Point(6, 236);
            this.customSettingTextControl6.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl6.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl6.Name = "customSettingTextControl6";
            this.customSettingTextControl6.Prefix = null;
            this.customSettingTextControl6.Size = new System.Drawing.Size(573, 27);
            this.customSettingTextControl6.TabIndex = 16;
            this.customSettingTextControl6.ToolTip = "";
            this.customSettingTextControl6.UseSystemPasswordChar = false;
            this.customSettingTextControl6.Value = "";
            this.customSettingTextControl6.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl6.ValueTextboxWidth = 270;
            // 
            // customSettingTextControl7
            // 
            this.customSettingTextControl7.AutoSize = true;
            this.customSettingTextControl7.DefaultValue = null;
            this.customSettingTextControl7.Description = "Instanzname";
            this.customSettingTextControl7.DescriptionWidth = new int?(150);
            this.customSettingTextControl7.KeyName = "NornetixWebService_CustomInstanceName";
            this.customSettingTextControl7.Location = new System.Drawing.Point(6, 209);
            this.customSettingTextControl7.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl7.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl7.Name = "customSettingTextControl7";
            this.customSettingTextControl7.Prefix = null;
            this.customSettingTextControl7.Size = new System.Drawing.Size(573, 27);
            this.customSettingTextControl7.TabIndex = 17;
            this.customSettingTextControl7.ToolTip = "";
            this.customSettingTextControl7.UseSystemPasswordChar = false;
            this.customSettingTextControl7.Value = "";
            this.customSettingTextControl7.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl7.ValueTextboxWidth = 270;
            // 
            // customSettingTextControl8
            // 
            this.customSettingTextControl8.AutoSize = true;
            this.customSettingTextControl8.DefaultValue = null;
            this.customSettingTextControl8.Description = "DebugPath";
            this.customSettingTextControl8.DescriptionWidth = new int?(150);
            this.customSettingTextControl8.KeyName = "NornetixWebService_CustomDebugPath";
            this.customSettingTextControl8.Location = new System.Drawing.Point(6, 290);
            this.customSettingTextControl8.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl8.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl8.Name = "customSettingTextControl8";
            this.customSettingTextControl8.Prefix = null;
            this.customSettingTextControl8.Size = new System.Drawing.Size(573, 27);
            this.customSettingTextControl8.TabIndex = 18;
            this.customSettingTextControl8.ToolTip = "";
            this.customSettingTextControl8.UseSystemPasswordChar = false;
            this.customSettingTextControl8.Value = "";
            this.customSettingTextControl8.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl8.ValueTextboxWidth = 270;
            // 
            // customSettingCheckBoxControl2
            // 
            this.customSettingCheckBoxControl2.AutoSize = true;
            this.customSettingCheckBoxControl2.DefaultValue = false;
            this.customSettingCheckBoxControl2.Description = "Zugferd exportieren";
            this.customSettingCheckBoxControl2.DescriptionWidth = 100;
            this.customSettingCheckBoxControl2.KeyName = "NornetixWebService_ExtractXmlFromZugferd";
            this.customSettingCheckBoxControl2.Location = new System.Drawing.Point(6, 344);
            this.customSettingCheckBoxControl2.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl2.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl2.Name = "customSettingCheckBoxControl2";
            this.customSettingCheckBoxControl2.Prefix = null;
            this.customSettingCheckBoxControl2.ReadOnly = true;
            this.customSettingCheckBoxControl2.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl2.TabIndex = 19;
            this.customSettingCheckBoxControl2.ToolTip = "";
            // 
            // customSettingCheckBoxControl3
            // 
            this.customSettingCheckBoxControl3.AutoSize = true;
            this.customSettingCheckBoxControl3.DefaultValue = false;
            this.customSettingCheckBoxControl3.Description = "xRechnung exportieren";
            this.customSettingCheckBoxControl3.DescriptionWidth = 100;
            this.customSettingCheckBoxControl3.KeyName = "NornetixWebService_ExtractXmlFromXInvoice";
            this.customSettingCheckBoxControl3.Location = new System.Drawing.Point(6, 371);
            this.customSettingCheckBoxControl3.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl3.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl3.Name = "customSettingCheckBoxControl3";
            this.customSettingCheckBoxControl3.Prefix = null;
            this.customSettingCheckBoxControl3.ReadOnly = false;
            this.customSettingCheckBoxControl3.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl3.TabIndex = 20;
            this.customSettingCheckBoxControl3.ToolTip = "";
            // 
            // customSettingCheckBoxControl4
            // 
            this.customSettingCheckBoxControl4.AutoSize = true;
            this.customSettingCheckBoxControl4.DefaultValue = false;
            this.customSettingCheckBoxControl4.Description = "Sonstiges XML exportieren";
            this.customSettingCheckBoxControl4.DescriptionWidth = 100;
            this.customSettingCheckBoxControl4.KeyName = "NornetixWebService_ExtractXmlFromOther";
            this.customSettingCheckBoxControl4.Location = new System.Drawing.Point(6, 398);
            this.customSettingCheckBoxControl4.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl4.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl4.Name = "customSettingCheckBoxControl4";
            this.customSettingCheckBoxControl4.Prefix = null;
            this.customSettingCheckBoxControl4.ReadOnly = true;
            this.customSettingCheckBoxControl4.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl4.TabIndex = 21;
            this.customSettingCheckBoxControl4.ToolTip = "";
            // 
            // customSettingCheckBoxControl5
            // 
            this.customSettingCheckBoxControl5.AutoSize = true;
            this.customSettingCheckBoxControl5.DefaultValue = false;
            this.customSettingCheckBoxControl5.Description = "EML exportieren";
            this.customSettingCheckBoxControl5.DescriptionWidth = 100;
            this.customSettingCheckBoxControl5.KeyName = "NornetixWebService_ExportEml";
            this.customSettingCheckBoxControl5.Location = new System.Drawing.Point(6, 425);
            this.customSettingCheckBoxControl5.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl5.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl5.Name = "customSettingCheckBoxControl5";
            this.customSettingCheckBoxControl5.Prefix = null;
            this.customSettingCheckBoxControl5.ReadOnly = false;
            this.customSettingCheckBoxControl5.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl5.TabIndex = 22;
            this.customSettingCheckBoxControl5.ToolTip = "";
            // 
            // customSettingCheckBoxControl6
            // 
            this.customSettingCheckBoxControl6.AutoSize = true;
            this.customSettingCheckBoxControl6.DefaultValue = false;
            this.customSettingCheckBoxControl6.Description = "Anzeigenamen exportieren";
            this.customSettingCheckBoxControl6.DescriptionWidth = 100;
            this.customSettingCheckBoxControl6.KeyName = "NornetixWebService_SendDisplaynameInFields";
            this.customSettingCheckBoxControl6.Location = new System.Drawing.Point(6, 452);
            this.customSettingCheckBoxControl6.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl6.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl6.Name = "customSettingCheckBoxControl6";
            this.customSettingCheckBoxControl6.Prefix = null;
            this.customSettingCheckBoxControl6.ReadOnly = true;
            this.customSettingCheckBoxControl6.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl6.TabIndex = 23;
            this.customSettingCheckBoxControl6.ToolTip = "";
            // 
            // customSettingCheckBoxControl7
            // 
            this.customSettingCheckBoxControl7.AutoSize = true;
            this.customSettingCheckBoxControl7.DefaultValue = false;
            this.customSettingCheckBoxControl7.Description = "JSON Datei schreiben";
            this.customSettingCheckBoxControl7.DescriptionWidth = 100;
            this.customSettingCheckBoxControl7.KeyName = "NornetixWebService_SaveJsonFile";
            this.customSettingCheckBoxControl7.Location = new System.Drawing.Point(6, 263);
            this.customSettingCheckBoxControl7.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl7.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl7.Name = "customSettingCheckBoxControl7";
            this.customSettingCheckBoxControl7.Prefix = null;
            this.customSettingCheckBoxControl7.ReadOnly = false;
            this.customSettingCheckBoxControl7.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl7.TabIndex = 24;
            this.customSettingCheckBoxControl7.ToolTip = "";
            // 
            // WebServiceConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.customSettingCheckBoxControl7);
            this.Controls.Add(this.customSettingCheckBoxControl6);
            this.Controls.Add(this.customSettingCheckBoxControl5);
            this.Controls.Add(this.customSettingCheckBoxControl4);
            this.Controls.Add(this.customSettingCheckBoxControl3);
            this.Controls.Add(this.customSettingCheckBoxControl2);
            this.Controls.Add(this.customSettingTextControl8);
            this.Controls.Add(this.customSettingTextControl7);
            this.Controls.Add(this.customSettingTextControl6);
            this.Controls.Add(this.customSettingCheckBoxControl1);
            this.Controls.Add(this.customSettingTextControl5);
            this.Controls.Add(this.customSettingTextControl3);
            this.Controls.Add(this._cscbWriteEmptyAttributes);
            this.Controls.Add(this.customSettingTextControl2);
            this.Controls.Add(this.customSettingTextControl1);
            this.Controls.Add(this.lblXtConnector);
            this.Controls.Add(this.customSettingTextControl4);
            this.Controls.Add(this.contentManagementControl1);
            this.Name = "WebServiceConfigurationControl";
            this.Size = new System.Drawing.Size(969, 789);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
