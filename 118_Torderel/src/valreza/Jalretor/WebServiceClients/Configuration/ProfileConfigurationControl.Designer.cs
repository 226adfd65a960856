#pragma warning disable 1591

namespace valreza.Jalretor.WebServiceClients.Configuration
{
    public partial class ProfileConfigurationControl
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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.contentManagementControl1 = new valreza.AF.Presentation.ContentManagementControl();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.activeDuplicateSearchCheckBoyCOntrol = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.useServiceDate4BookinkPeriodCheckBoxControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.removeSpacesFromInvoiceNumberCheckBoxControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl6 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl5 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this._groupPostingAccountsControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl10 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl9 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl8 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.UseBarcodeAsInternalTransNoCheckBoxControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl7 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl4 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl3 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControlLogin = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControlWorkflowTemplate = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControlStandardClient = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl11 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl3 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl4 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.SuspendLayout();
            // 
            // contentManagementControl1
            // 
            this.contentManagementControl1.CancelEnabled = false;
            this.contentManagementControl1.CopyEnabled = false;
            this.contentManagementControl1.DeleteEnabled = false;
            this.contentManagementControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.contentManagementControl1.Location = new System.Drawing.Point(0, 0);
            this.contentManagementControl1.Name = "contentManagementControl1";
            this.contentManagementControl1.NewEnabled = false;
            this.contentManagementControl1.ObjectName = "";
            this.contentManagementControl1.SaveEnabled = true;
            this.contentManagementControl1.Size = new System.Drawing.Size(442, 10);
            this.contentManagementControl1.TabIndex = 0;
            this.contentManagementControl1.Visible = false;
            this.contentManagementControl1.MenuButtonClicked += new valreza.AF.Presentation.ContentManagementControl.MenuButtonClickedEventHandler(this.contentManagementControl1_MenuButtonClicked);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(372, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(359, 23);
            this.label1.TabIndex = 9;
            this.label1.Text = "Verbindung                                                                   ";
            this.label1.Visible = false;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(372, 138);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(362, 23);
            this.label2.TabIndex = 10;
            this.label2.Text = "Mandanten                                                                   ";
            this.label2.Visible = false;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(7, 249);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(362, 23);
            this.label3.TabIndex = 11;
            this.label3.Text = "Buchungen                                                                                         ";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(7, 51);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(362, 23);
            this.label4.TabIndex = 20;
            this.label4.Text = "Export                                                                                                  ";
            // 
            // activeDuplicateSearchCheckBoyCOntrol
            // 
            this.activeDuplicateSearchCheckBoyCOntrol.AutoSize = true;
            this.activeDuplicateSearchCheckBoyCOntrol.Description = "Duplikatssuche aktivieren";
            this.activeDuplicateSearchCheckBoyCOntrol.KeyName = "ACTIVATE_DUPLICATE_CHECK";
            this.activeDuplicateSearchCheckBoyCOntrol.Location = new System.Drawing.Point(7, 504);
            this.activeDuplicateSearchCheckBoyCOntrol.Name = "activeDuplicateSearchCheckBoyCOntrol";
            this.activeDuplicateSearchCheckBoyCOntrol.Size = new System.Drawing.Size(359, 22);
            this.activeDuplicateSearchCheckBoyCOntrol.TabIndex = 19;
            // 
            // useServiceDate4BookinkPeriodCheckBoxControl
            // 
            this.useServiceDate4BookinkPeriodCheckBoxControl.AutoSize = true;
            this.useServiceDate4BookinkPeriodCheckBoxControl.Description = "Leistungsdatum für die Buchungsperiode verwenden";
            this.useServiceDate4BookinkPeriodCheckBoxControl.KeyName = "ACCOUNTING_USE_SERVICEDATE_4_BOOKINGPERIOD";
            this.useServiceDate4BookinkPeriodCheckBoxControl.Location = new System.Drawing.Point(7, 476);
            this.useServiceDate4BookinkPeriodCheckBoxControl.Name = "useServiceDate4BookinkPeriodCheckBoxControl";
            this.useServiceDate4BookinkPeriodCheckBoxControl.Size = new System.Drawing.Size(359, 22);
            this.useServiceDate4BookinkPeriodCheckBoxControl.TabIndex = 18;
            // 
            // removeSpacesFromInvoiceNumberCheckBoxControl
            // 
            this.removeSpacesFromInvoiceNumberCheckBoxControl.AutoSize = true;
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Description = "Leerzeichen aus der Rechnungsnummer entfernen";
            this.removeSpacesFromInvoiceNumberCheckBoxControl.KeyName = "REMOVE_SPACES_FROM_INVOICENUMBER";
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Location = new System.Drawing.Point(7, 448);
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Name = "removeSpacesFromInvoiceNumberCheckBoxControl";
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Size = new System.Drawing.Size(359, 22);
            this.removeSpacesFromInvoiceNumberCheckBoxControl.TabIndex = 17;
            // 
            // customSettingTextControl6
            // 
            this.customSettingTextControl6.AutoSize = true;
            this.customSettingTextControl6.Description = "Standard Steuersatzschlüssel 0%";
            this.customSettingTextControl6.KeyName = "defaultkey_0,00";
            this.customSettingTextControl6.Location = new System.Drawing.Point(10, 419);
            this.customSettingTextControl6.Name = "customSettingTextControl6";
            this.customSettingTextControl6.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl6.TabIndex = 14;
            this.customSettingTextControl6.TextboxWidth = 80;
            // 
            // customSettingTextControl5
            // 
            this.customSettingTextControl5.AutoSize = true;
            this.customSettingTextControl5.Description = "Standard Steuersatzschlüssel 7%";
            this.customSettingTextControl5.KeyName = "defaultkey_7,00";
            this.customSettingTextControl5.Location = new System.Drawing.Point(10, 390);
            this.customSettingTextControl5.Name = "customSettingTextControl5";
            this.customSettingTextControl5.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl5.TabIndex = 13;
            this.customSettingTextControl5.TextboxWidth = 80;
            // 
            // customSettingTextControl2
            // 
            this.customSettingTextControl2.AutoSize = true;
            this.customSettingTextControl2.Description = "Standard Steuersatzschlüssel 19%";
            this.customSettingTextControl2.KeyName = "defaultkey_19,00";
            this.customSettingTextControl2.Location = new System.Drawing.Point(10, 361);
            this.customSettingTextControl2.Name = "customSettingTextControl2";
            this.customSettingTextControl2.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl2.TabIndex = 12;
            this.customSettingTextControl2.TextboxWidth = 80;
            // 
            // customSettingCheckBoxControl1
            // 
            this.customSettingCheckBoxControl1.AutoSize = true;
            this.customSettingCheckBoxControl1.Description = "Zahlungsbedingungen aktiv";
            this.customSettingCheckBoxControl1.KeyName = "ACCOUNTING_EnablePaymentConditions";
            this.customSettingCheckBoxControl1.Location = new System.Drawing.Point(7, 332);
            this.customSettingCheckBoxControl1.Name = "customSettingCheckBoxControl1";
            this.customSettingCheckBoxControl1.Size = new System.Drawing.Size(359, 22);
            this.customSettingCheckBoxControl1.TabIndex = 4;
            // 
            // customSettingCheckBoxControl2
            // 
            this.customSettingCheckBoxControl2.AutoSize = true;
            this.customSettingCheckBoxControl2.Description = "Automatischer Export";
            this.customSettingCheckBoxControl2.KeyName = "AUTOMATIC_EXPORT_ENABLED";
            this.customSettingCheckBoxControl2.Location = new System.Drawing.Point(7, 168);
            this.customSettingCheckBoxControl2.Name = "customSettingCheckBoxControl2";
            this.customSettingCheckBoxControl2.Size = new System.Drawing.Size(359, 22);
            this.customSettingCheckBoxControl2.TabIndex = 1;
            // 
            // _groupPostingAccountsControl
            // 
            this._groupPostingAccountsControl.AutoSize = true;
            this._groupPostingAccountsControl.Description = "Buchungen pro Sachkonto zusammenfassen";
            this._groupPostingAccountsControl.KeyName = "Jalretor_Group_BookingLines";
            this._groupPostingAccountsControl.Location = new System.Drawing.Point(7, 275);
            this._groupPostingAccountsControl.Name = "_groupPostingAccountsControl";
            this._groupPostingAccountsControl.Size = new System.Drawing.Size(359, 22);
            this._groupPostingAccountsControl.TabIndex = 1;
            // 
            // customSettingTextControl10
            // 
            this.customSettingTextControl10.AutoSize = true;
            this.customSettingTextControl10.Description = "Export Interval";
            this.customSettingTextControl10.KeyName = "TORDEREL_EXPORT_INTERVAL";
            this.customSettingTextControl10.Location = new System.Drawing.Point(10, 141);
            this.customSettingTextControl10.Name = "customSettingTextControl10";
            this.customSettingTextControl10.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl10.TabIndex = 1;
            this.customSettingTextControl10.TextboxWidth = 100;
            // 
            // customSettingTextControl9
            // 
            this.customSettingTextControl9.AutoSize = true;
            this.customSettingTextControl9.Description = "Buchungstext";
            this.customSettingTextControl9.KeyName = "BOOKINGTEXT";
            this.customSettingTextControl9.Location = new System.Drawing.Point(10, 112);
            this.customSettingTextControl9.Name = "customSettingTextControl9";
            this.customSettingTextControl9.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl9.TabIndex = 1;
            this.customSettingTextControl9.TextboxWidth = 100;
            // 
            // customSettingTextControl8
            // 
            this.customSettingTextControl8.AutoSize = true;
            this.customSettingTextControl8.Description = "Exportverzeichnis";
            this.customSettingTextControl8.KeyName = "BUCHUNGSEXPORTDIR";
            this.customSettingTextControl8.Location = new System.Drawing.Point(10, 77);
            this.customSettingTextControl8.Name = "customSettingTextControl8";
            this.customSettingTextControl8.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl8.TabIndex = 1;
            this.customSettingTextControl8.TextboxWidth = 255;
            // 
            // customSettingControl1
            // 
            this.customSettingControl1.AutoSize = true;
            this.customSettingControl1.Description = "Standard Sachkonto";
            this.customSettingControl1.KeyName = "jalretor_default_sachkonto";
            this.customSettingControl1.Location = new System.Drawing.Point(10, 303);
            this.customSettingControl1.Name = "customSettingControl1";
            this.customSettingControl1.Size = new System.Drawing.Size(359, 23);
            this.customSettingControl1.TabIndex = 1;
            this.customSettingControl1.TextboxWidth = 80;
            // 
            // UseBarcodeAsInternalTransNoCheckBoxControl
            // 
            this.UseBarcodeAsInternalTransNoCheckBoxControl.AutoSize = true;
            this.UseBarcodeAsInternalTransNoCheckBoxControl.Description = "Barcode als interne Transaktionsnummer verwenden";
            this.UseBarcodeAsInternalTransNoCheckBoxControl.KeyName = "Jalretor_UseBarcodeAsInternalTransNo";
            this.UseBarcodeAsInternalTransNoCheckBoxControl.Location = new System.Drawing.Point(372, 490);
            this.UseBarcodeAsInternalTransNoCheckBoxControl.Name = "UseBarcodeAsInternalTransNoCheckBoxControl";
            this.UseBarcodeAsInternalTransNoCheckBoxControl.Size = new System.Drawing.Size(359, 22);
            this.UseBarcodeAsInternalTransNoCheckBoxControl.TabIndex = 16;
            this.UseBarcodeAsInternalTransNoCheckBoxControl.Visible = false;
            // 
            // customSettingTextControl7
            // 
            this.customSettingTextControl7.AutoSize = true;
            this.customSettingTextControl7.Description = "Steuersatzschlüssel beim Import auf 0% setzen";
            this.customSettingTextControl7.KeyName = "Jalretor_TaxRateKeyWithTaxRatesToImport";
            this.customSettingTextControl7.Location = new System.Drawing.Point(375, 461);
            this.customSettingTextControl7.Name = "customSettingTextControl7";
            this.customSettingTextControl7.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl7.TabIndex = 15;
            this.customSettingTextControl7.TextboxWidth = 130;
            this.customSettingTextControl7.Visible = false;
            // 
            // customSettingTextControl4
            // 
            this.customSettingTextControl4.AutoSize = true;
            this.customSettingTextControl4.Description = "URL";
            this.customSettingTextControl4.KeyName = "JalretorURLRoot";
            this.customSettingTextControl4.Location = new System.Drawing.Point(375, 109);
            this.customSettingTextControl4.Name = "customSettingTextControl4";
            this.customSettingTextControl4.Size = new System.Drawing.Size(359, 26);
            this.customSettingTextControl4.TabIndex = 8;
            this.customSettingTextControl4.TextboxWidth = 300;
            this.customSettingTextControl4.Visible = false;
            // 
            // customSettingTextControl3
            // 
            this.customSettingTextControl3.AutoSize = true;
            this.customSettingTextControl3.Description = "Windows Login";
            this.customSettingTextControl3.KeyName = "JalretorURLCredentials";
            this.customSettingTextControl3.Location = new System.Drawing.Point(375, 80);
            this.customSettingTextControl3.Name = "customSettingTextControl3";
            this.customSettingTextControl3.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl3.TabIndex = 7;
            this.customSettingTextControl3.TextboxWidth = 270;
            this.customSettingTextControl3.Visible = false;
            // 
            // customSettingTextControlLogin
            // 
            this.customSettingTextControlLogin.AutoSize = true;
            this.customSettingTextControlLogin.Description = "Jalretor Login";
            this.customSettingTextControlLogin.KeyName = "JalretorLogin";
            this.customSettingTextControlLogin.Location = new System.Drawing.Point(375, 51);
            this.customSettingTextControlLogin.Name = "customSettingTextControlLogin";
            this.customSettingTextControlLogin.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControlLogin.TabIndex = 6;
            this.customSettingTextControlLogin.TextboxWidth = 270;
            this.customSettingTextControlLogin.Visible = false;
            // 
            // customSettingTextControl1
            // 
            this.customSettingTextControl1.AutoSize = true;
            this.customSettingTextControl1.Description = "Zu synchronisierende Mandanten";
            this.customSettingTextControl1.KeyName = "JalretorClientNumbersToSync";
            this.customSettingTextControl1.Location = new System.Drawing.Point(375, 197);
            this.customSettingTextControl1.Name = "customSettingTextControl1";
            this.customSettingTextControl1.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl1.TabIndex = 5;
            this.customSettingTextControl1.TextboxWidth = 120;
            this.customSettingTextControl1.Visible = false;
            // 
            // customSettingTextControlWorkflowTemplate
            // 
            this.customSettingTextControlWorkflowTemplate.AutoSize = true;
            this.customSettingTextControlWorkflowTemplate.Description = "Workflow Template";
            this.customSettingTextControlWorkflowTemplate.KeyName = "Jalretor_WorkflowTemplate";
            this.customSettingTextControlWorkflowTemplate.Location = new System.Drawing.Point(375, 345);
            this.customSettingTextControlWorkflowTemplate.Name = "customSettingTextControlWorkflowTemplate";
            this.customSettingTextControlWorkflowTemplate.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControlWorkflowTemplate.TabIndex = 3;
            this.customSettingTextControlWorkflowTemplate.TextboxWidth = 120;
            this.customSettingTextControlWorkflowTemplate.Visible = false;
            // 
            // customSettingTextControlStandardClient
            // 
            this.customSettingTextControlStandardClient.AutoSize = true;
            this.customSettingTextControlStandardClient.Description = "Standard Mandant";
            this.customSettingTextControlStandardClient.KeyName = "DEFAULT_MANDANT_NO";
            this.customSettingTextControlStandardClient.Location = new System.Drawing.Point(375, 168);
            this.customSettingTextControlStandardClient.Name = "customSettingTextControlStandardClient";
            this.customSettingTextControlStandardClient.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControlStandardClient.TabIndex = 2;
            this.customSettingTextControlStandardClient.TextboxWidth = 80;
            this.customSettingTextControlStandardClient.Visible = false;
            // 
            // customSettingTextControl11
            // 
            this.customSettingTextControl11.AutoSize = true;
            this.customSettingTextControl11.Description = "Beraternummer";
            this.customSettingTextControl11.KeyName = "Torderel_TaxBerater";
            this.customSettingTextControl11.Location = new System.Drawing.Point(10, 194);
            this.customSettingTextControl11.Name = "customSettingTextControl11";
            this.customSettingTextControl11.Size = new System.Drawing.Size(359, 23);
            this.customSettingTextControl11.TabIndex = 21;
            this.customSettingTextControl11.TextboxWidth = 100;
            // 
            // customSettingCheckBoxControl3
            // 
            this.customSettingCheckBoxControl3.AutoSize = true;
            this.customSettingCheckBoxControl3.Description = "Torderel Schnittstelle aktiv";
            this.customSettingCheckBoxControl3.KeyName = "CAN_USE_TORDEREL";
            this.customSettingCheckBoxControl3.Location = new System.Drawing.Point(7, 25);
            this.customSettingCheckBoxControl3.Name = "customSettingCheckBoxControl3";
            this.customSettingCheckBoxControl3.Size = new System.Drawing.Size(359, 22);
            this.customSettingCheckBoxControl3.TabIndex = 1;
            // 
            // customSettingCheckBoxControl4
            // 
            this.customSettingCheckBoxControl4.AutoSize = true;
            this.customSettingCheckBoxControl4.Description = "Projektnummer als Kostenstelle exportieren";
            this.customSettingCheckBoxControl4.KeyName = "Torderel_WriteProjectToCostCentre1";
            this.customSettingCheckBoxControl4.Location = new System.Drawing.Point(7, 217);
            this.customSettingCheckBoxControl4.Name = "customSettingCheckBoxControl4";
            this.customSettingCheckBoxControl4.Size = new System.Drawing.Size(359, 22);
            this.customSettingCheckBoxControl4.TabIndex = 22;
            // 
            // ProfileConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.customSettingCheckBoxControl4);
            this.Controls.Add(this.customSettingTextControl11);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.activeDuplicateSearchCheckBoyCOntrol);
            this.Controls.Add(this.useServiceDate4BookinkPeriodCheckBoxControl);
            this.Controls.Add(this.removeSpacesFromInvoiceNumberCheckBoxControl);
            this.Controls.Add(this.customSettingTextControl6);
            this.Controls.Add(this.customSettingTextControl5);
            this.Controls.Add(this.customSettingTextControl2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.customSettingCheckBoxControl1);
            this.Controls.Add(this.customSettingCheckBoxControl3);
            this.Controls.Add(this.customSettingCheckBoxControl2);
            this.Controls.Add(this._groupPostingAccountsControl);
            this.Controls.Add(this.customSettingTextControl10);
            this.Controls.Add(this.customSettingTextControl9);
            this.Controls.Add(this.customSettingTextControl8);
            this.Controls.Add(this.customSettingControl1);
            this.Controls.Add(this.contentManagementControl1);
            this.Controls.Add(this.UseBarcodeAsInternalTransNoCheckBoxControl);
            this.Controls.Add(this.customSettingTextControl7);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.customSettingTextControl4);
            this.Controls.Add(this.customSettingTextControl3);
            this.Controls.Add(this.customSettingTextControlLogin);
            this.Controls.Add(this.customSettingTextControl1);
            this.Controls.Add(this.customSettingTextControlWorkflowTemplate);
            this.Controls.Add(this.customSettingTextControlStandardClient);
            this.Name = "ProfileConfigurationControl";
            this.Size = new System.Drawing.Size(442, 609);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl4;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingControl1;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl9;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl8;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl10;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl _groupPostingAccountsControl;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl2;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl3;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControlLogin;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl1;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControlWorkflowTemplate;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControlStandardClient;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl1;
        private valreza.AF.Presentation.ContentManagementControl contentManagementControl1;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl UseBarcodeAsInternalTransNoCheckBoxControl;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl7;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl6;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl5;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl2;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl removeSpacesFromInvoiceNumberCheckBoxControl;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl useServiceDate4BookinkPeriodCheckBoxControl;
        private System.Windows.Forms.Label label3;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl activeDuplicateSearchCheckBoyCOntrol;
        private System.Windows.Forms.Label label4;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl11;
        private valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl4;
    }
}

#pragma warning restore 1591
