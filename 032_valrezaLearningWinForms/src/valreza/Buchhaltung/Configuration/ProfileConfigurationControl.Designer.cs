namespace valreza.Buchhaltung.Configuration
{
    partial class ProfileConfigurationControl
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.defaultTaxKey3AlternativeControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.defaultTaxKey2AlternativeControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.defaultTaxKey1AlternativeControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.maxInvoiceDateCheckBoxCOntrol = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.activeDuplicateSearchCheckBoyCOntrol = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.useServiceDate4BookinkPeriodCheckBoxControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.removeSpacesFromInvoiceNumberCheckBoxControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl7 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.defaultTaxKey3Control = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.defaultTaxKey2Control = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.defaultTaxKey1Control = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl1 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl3 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl4 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl5 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl6 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this._ACCOUNTING_COMPANY_CURRENCYControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.setBookingTextToSenderNameCheckBoxControl = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.accountingTableFieldConfigControl = new valreza.Learning.WinForms.TableFieldConfigControl();
            this.panGridBase = new System.Windows.Forms.Panel();
            this.panGrid = new System.Windows.Forms.Panel();
            this.panGridHeader = new System.Windows.Forms.Panel();
            this.panGridBtnEdit = new System.Windows.Forms.Panel();
            this.btnEdit = new DevExpress.XtraEditors.SimpleButton();
            this.panGridBtnSort = new System.Windows.Forms.Panel();
            this.btnSort = new DevExpress.XtraEditors.SimpleButton();
            this.lblBookingTable = new System.Windows.Forms.Label();
            this.customSettingCheckBoxControl2 = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.panGridBase.SuspendLayout();
            this.panGrid.SuspendLayout();
            this.panGridHeader.SuspendLayout();
            this.panGridBtnEdit.SuspendLayout();
            this.panGridBtnSort.SuspendLayout();
            this.SuspendLayout();
            // 
            // defaultTaxKey3AlternativeControl
            // 
            this.defaultTaxKey3AlternativeControl.AutoSize = true;
            this.defaultTaxKey3AlternativeControl.DefaultValue = null;
            this.defaultTaxKey3AlternativeControl.Description = "Standard Steuerschlüssel 3 Alternative";
            this.defaultTaxKey3AlternativeControl.DescriptionWidth = 240;
            this.defaultTaxKey3AlternativeControl.KeyName = "defaultkey_0,00";
            this.defaultTaxKey3AlternativeControl.Location = new System.Drawing.Point(3, 300);
            this.defaultTaxKey3AlternativeControl.Margin = new System.Windows.Forms.Padding(5);
            this.defaultTaxKey3AlternativeControl.MaximumSize = new System.Drawing.Size(99999, 27);
            this.defaultTaxKey3AlternativeControl.MinimumSize = new System.Drawing.Size(100, 27);
            this.defaultTaxKey3AlternativeControl.Name = "defaultTaxKey3AlternativeControl";
            this.defaultTaxKey3AlternativeControl.Prefix = null;
            this.defaultTaxKey3AlternativeControl.Size = new System.Drawing.Size(359, 27);
            this.defaultTaxKey3AlternativeControl.TabIndex = 24;
            this.defaultTaxKey3AlternativeControl.ToolTip = "";
            this.defaultTaxKey3AlternativeControl.UseSystemPasswordChar = false;
            this.defaultTaxKey3AlternativeControl.Value = "";
            this.defaultTaxKey3AlternativeControl.ValueTextBoxAnchorLeftAndRight = false;
            this.defaultTaxKey3AlternativeControl.ValueTextboxWidth = 35;
            // 
            // defaultTaxKey2AlternativeControl
            // 
            this.defaultTaxKey2AlternativeControl.AutoSize = true;
            this.defaultTaxKey2AlternativeControl.DefaultValue = null;
            this.defaultTaxKey2AlternativeControl.Description = "Standard Steuerschlüssel 2 Alternative";
            this.defaultTaxKey2AlternativeControl.DescriptionWidth = 240;
            this.defaultTaxKey2AlternativeControl.KeyName = "defaultkey_5,00";
            this.defaultTaxKey2AlternativeControl.Location = new System.Drawing.Point(3, 246);
            this.defaultTaxKey2AlternativeControl.Margin = new System.Windows.Forms.Padding(5);
            this.defaultTaxKey2AlternativeControl.MaximumSize = new System.Drawing.Size(99999, 27);
            this.defaultTaxKey2AlternativeControl.MinimumSize = new System.Drawing.Size(100, 27);
            this.defaultTaxKey2AlternativeControl.Name = "defaultTaxKey2AlternativeControl";
            this.defaultTaxKey2AlternativeControl.Prefix = null;
            this.defaultTaxKey2AlternativeControl.Size = new System.Drawing.Size(359, 27);
            this.defaultTaxKey2AlternativeControl.TabIndex = 23;
            this.defaultTaxKey2AlternativeControl.ToolTip = "";
            this.defaultTaxKey2AlternativeControl.UseSystemPasswordChar = false;
            this.defaultTaxKey2AlternativeControl.Value = "";
            this.defaultTaxKey2AlternativeControl.ValueTextBoxAnchorLeftAndRight = false;
            this.defaultTaxKey2AlternativeControl.ValueTextboxWidth = 35;
            // 
            // defaultTaxKey1AlternativeControl
            // 
            this.defaultTaxKey1AlternativeControl.AutoSize = true;
            this.defaultTaxKey1AlternativeControl.DefaultValue = null;
            this.defaultTaxKey1AlternativeControl.Description = "Standard Steuerschlüssel 1 Alternative";
            this.defaultTaxKey1AlternativeControl.DescriptionWidth = 240;
            this.defaultTaxKey1AlternativeControl.KeyName = "defaultkey_16,00";
            this.defaultTaxKey1AlternativeControl.Location = new System.Drawing.Point(3, 192);
            this.defaultTaxKey1AlternativeControl.Margin = new System.Windows.Forms.Padding(5);
            this.defaultTaxKey1AlternativeControl.MaximumSize = new System.Drawing.Size(99999, 27);
            this.defaultTaxKey1AlternativeControl.MinimumSize = new System.Drawing.Size(100, 27);
            this.defaultTaxKey1AlternativeControl.Name = "defaultTaxKey1AlternativeControl";
            this.defaultTaxKey1AlternativeControl.Prefix = null;
            this.defaultTaxKey1AlternativeControl.Size = new System.Drawing.Size(359, 27);
            this.defaultTaxKey1AlternativeControl.TabIndex = 22;
            this.defaultTaxKey1AlternativeControl.ToolTip = "";
            this.defaultTaxKey1AlternativeControl.UseSystemPasswordChar = false;
            this.defaultTaxKey1AlternativeControl.Value = "";
            this.defaultTaxKey1AlternativeControl.ValueTextBoxAnchorLeftAndRight = false;
            this.defaultTaxKey1AlternativeControl.ValueTextboxWidth = 35;
            // 
            // maxInvoiceDateCheckBoxCOntrol
            // 
            this.maxInvoiceDateCheckBoxCOntrol.AutoSize = true;
            this.maxInvoiceDateCheckBoxCOntrol.DefaultValue = null;
            this.maxInvoiceDateCheckBoxCOntrol.Description = "Max. Alter Rechnungsdatum (in Tagen / Standard:90)";
            this.maxInvoiceDateCheckBoxCOntrol.DescriptionWidth = 290;
            this.maxInvoiceDateCheckBoxCOntrol.KeyName = "MAX_INVOICEDATE_AGE_IN_DAYS";
            this.maxInvoiceDateCheckBoxCOntrol.Location = new System.Drawing.Point(340, 30);
            this.maxInvoiceDateCheckBoxCOntrol.Margin = new System.Windows.Forms.Padding(5);
            this.maxInvoiceDateCheckBoxCOntrol.MaximumSize = new System.Drawing.Size(99999, 27);
            this.maxInvoiceDateCheckBoxCOntrol.MinimumSize = new System.Drawing.Size(100, 27);
            this.maxInvoiceDateCheckBoxCOntrol.Name = "maxInvoiceDateCheckBoxCOntrol";
            this.maxInvoiceDateCheckBoxCOntrol.Prefix = null;
            this.maxInvoiceDateCheckBoxCOntrol.Size = new System.Drawing.Size(359, 27);
            this.maxInvoiceDateCheckBoxCOntrol.TabIndex = 20;
            this.maxInvoiceDateCheckBoxCOntrol.ToolTip = "Datumswerte außerhalb dieser Werte werden als falsch gekennzeichnet";
            this.maxInvoiceDateCheckBoxCOntrol.UseSystemPasswordChar = false;
            this.maxInvoiceDateCheckBoxCOntrol.Value = "";
            this.maxInvoiceDateCheckBoxCOntrol.ValueTextBoxAnchorLeftAndRight = false;
            this.maxInvoiceDateCheckBoxCOntrol.ValueTextboxWidth = 35;
            // 
            // activeDuplicateSearchCheckBoyCOntrol
            // 
            this.activeDuplicateSearchCheckBoyCOntrol.AutoSize = true;
            this.activeDuplicateSearchCheckBoyCOntrol.DefaultValue = false;
            this.activeDuplicateSearchCheckBoyCOntrol.Description = "Duplikatssuche aktivieren";
            this.activeDuplicateSearchCheckBoyCOntrol.DescriptionWidth = 100;
            this.activeDuplicateSearchCheckBoyCOntrol.KeyName = "ACTIVATE_DUPLICATE_CHECK";
            this.activeDuplicateSearchCheckBoyCOntrol.Location = new System.Drawing.Point(340, 84);
            this.activeDuplicateSearchCheckBoyCOntrol.Margin = new System.Windows.Forms.Padding(5);
            this.activeDuplicateSearchCheckBoyCOntrol.MaximumSize = new System.Drawing.Size(600, 27);
            this.activeDuplicateSearchCheckBoyCOntrol.MinimumSize = new System.Drawing.Size(100, 27);
            this.activeDuplicateSearchCheckBoyCOntrol.Name = "activeDuplicateSearchCheckBoyCOntrol";
            this.activeDuplicateSearchCheckBoyCOntrol.Prefix = null;
            this.activeDuplicateSearchCheckBoyCOntrol.ReadOnly = true;
            this.activeDuplicateSearchCheckBoyCOntrol.Size = new System.Drawing.Size(359, 27);
            this.activeDuplicateSearchCheckBoyCOntrol.TabIndex = 19;
            this.activeDuplicateSearchCheckBoyCOntrol.ToolTip = "Aktiviert die Duplikatssuche um doppelte Zahlungen und Buchungen zu verhindern";
            // 
            // useServiceDate4BookinkPeriodCheckBoxControl
            // 
            this.useServiceDate4BookinkPeriodCheckBoxControl.AutoSize = true;
            this.useServiceDate4BookinkPeriodCheckBoxControl.DefaultValue = false;
            this.useServiceDate4BookinkPeriodCheckBoxControl.Description = "Leistungsdatum (Start) für die Buchungsperiode verwenden";
            this.useServiceDate4BookinkPeriodCheckBoxControl.DescriptionWidth = 100;
            this.useServiceDate4BookinkPeriodCheckBoxControl.KeyName = "ACCOUNTING_USE_SERVICEDATE_4_BOOKINGPERIOD";
            this.useServiceDate4BookinkPeriodCheckBoxControl.Location = new System.Drawing.Point(340, 111);
            this.useServiceDate4BookinkPeriodCheckBoxControl.Margin = new System.Windows.Forms.Padding(5);
            this.useServiceDate4BookinkPeriodCheckBoxControl.MaximumSize = new System.Drawing.Size(600, 27);
            this.useServiceDate4BookinkPeriodCheckBoxControl.MinimumSize = new System.Drawing.Size(100, 27);
            this.useServiceDate4BookinkPeriodCheckBoxControl.Name = "useServiceDate4BookinkPeriodCheckBoxControl";
            this.useServiceDate4BookinkPeriodCheckBoxControl.Prefix = null;
            this.useServiceDate4BookinkPeriodCheckBoxControl.ReadOnly = true;
            this.useServiceDate4BookinkPeriodCheckBoxControl.Size = new System.Drawing.Size(359, 27);
            this.useServiceDate4BookinkPeriodCheckBoxControl.TabIndex = 18;
            this.useServiceDate4BookinkPeriodCheckBoxControl.ToolTip = "Wenn deaktiviert, wird das Rechnungsdatum als Buchungsperiode verwendet.";
            // 
            // removeSpacesFromInvoiceNumberCheckBoxControl
            // 
            this.removeSpacesFromInvoiceNumberCheckBoxControl.AutoSize = true;
            this.removeSpacesFromInvoiceNumberCheckBoxControl.DefaultValue = false;
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Description = "Leerzeichen aus der Rechnungsnummer entfernen";
            this.removeSpacesFromInvoiceNumberCheckBoxControl.DescriptionWidth = 100;
            this.removeSpacesFromInvoiceNumberCheckBoxControl.KeyName = "REMOVE_SPACES_FROM_INVOICENUMBER";
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Location = new System.Drawing.Point(340, 57);
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Margin = new System.Windows.Forms.Padding(5);
            this.removeSpacesFromInvoiceNumberCheckBoxControl.MaximumSize = new System.Drawing.Size(600, 27);
            this.removeSpacesFromInvoiceNumberCheckBoxControl.MinimumSize = new System.Drawing.Size(100, 27);
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Name = "removeSpacesFromInvoiceNumberCheckBoxControl";
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Prefix = null;
            this.removeSpacesFromInvoiceNumberCheckBoxControl.ReadOnly = true;
            this.removeSpacesFromInvoiceNumberCheckBoxControl.Size = new System.Drawing.Size(359, 27);
            this.removeSpacesFromInvoiceNumberCheckBoxControl.TabIndex = 17;
            this.removeSpacesFromInvoiceNumberCheckBoxControl.ToolTip = "";
            // 
            // customSettingTextControl7
            // 
            this.customSettingTextControl7.AutoSize = true;
            this.customSettingTextControl7.DefaultValue = null;
            this.customSettingTextControl7.Description = "Steuerschlüssel beim Import auf 0% setzen";
            this.customSettingTextControl7.DescriptionWidth = 240;
            this.customSettingTextControl7.KeyName = "Jalretor_TaxRateKeyWithTaxRatesToImport";
            this.customSettingTextControl7.Location = new System.Drawing.Point(3, 327);
            this.customSettingTextControl7.Margin = new System.Windows.Forms.Padding(5);
            this.customSettingTextControl7.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl7.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl7.Name = "customSettingTextControl7";
            this.customSettingTextControl7.Prefix = null;
            this.customSettingTextControl7.Size = new System.Drawing.Size(359, 27);
            this.customSettingTextControl7.TabIndex = 15;
            this.customSettingTextControl7.ToolTip = "";
            this.customSettingTextControl7.UseSystemPasswordChar = false;
            this.customSettingTextControl7.Value = "";
            this.customSettingTextControl7.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl7.ValueTextboxWidth = 80;
            // 
            // defaultTaxKey3Control
            // 
            this.defaultTaxKey3Control.AutoSize = true;
            this.defaultTaxKey3Control.DefaultValue = null;
            this.defaultTaxKey3Control.Description = "Standard Steuerschlüssel 3";
            this.defaultTaxKey3Control.DescriptionWidth = 240;
            this.defaultTaxKey3Control.KeyName = "defaultkey_0,00";
            this.defaultTaxKey3Control.Location = new System.Drawing.Point(3, 273);
            this.defaultTaxKey3Control.Margin = new System.Windows.Forms.Padding(5);
            this.defaultTaxKey3Control.MaximumSize = new System.Drawing.Size(99999, 27);
            this.defaultTaxKey3Control.MinimumSize = new System.Drawing.Size(100, 27);
            this.defaultTaxKey3Control.Name = "defaultTaxKey3Control";
            this.defaultTaxKey3Control.Prefix = null;
            this.defaultTaxKey3Control.Size = new System.Drawing.Size(359, 27);
            this.defaultTaxKey3Control.TabIndex = 14;
            this.defaultTaxKey3Control.ToolTip = "";
            this.defaultTaxKey3Control.UseSystemPasswordChar = false;
            this.defaultTaxKey3Control.Value = "";
            this.defaultTaxKey3Control.ValueTextBoxAnchorLeftAndRight = false;
            this.defaultTaxKey3Control.ValueTextboxWidth = 35;
            // 
            // defaultTaxKey2Control
            // 
            this.defaultTaxKey2Control.AutoSize = true;
            this.defaultTaxKey2Control.DefaultValue = null;
            this.defaultTaxKey2Control.Description = "Standard Steuerschlüssel 2";
            this.defaultTaxKey2Control.DescriptionWidth = 240;
            this.defaultTaxKey2Control.KeyName = "defaultkey_7,00";
            this.defaultTaxKey2Control.Location = new System.Drawing.Point(3, 219);
            this.defaultTaxKey2Control.Margin = new System.Windows.Forms.Padding(5);
            this.defaultTaxKey2Control.MaximumSize = new System.Drawing.Size(99999, 27);
            this.defaultTaxKey2Control.MinimumSize = new System.Drawing.Size(100, 27);
            this.defaultTaxKey2Control.Name = "defaultTaxKey2Control";
            this.defaultTaxKey2Control.Prefix = null;
            this.defaultTaxKey2Control.Size = new System.Drawing.Size(359, 27);
            this.defaultTaxKey2Control.TabIndex = 13;
            this.defaultTaxKey2Control.ToolTip = "";
            this.defaultTaxKey2Control.UseSystemPasswordChar = false;
            this.defaultTaxKey2Control.Value = "";
            this.defaultTaxKey2Control.ValueTextBoxAnchorLeftAndRight = false;
            this.defaultTaxKey2Control.ValueTextboxWidth = 35;
            // 
            // defaultTaxKey1Control
            // 
            this.defaultTaxKey1Control.AutoSize = true;
            this.defaultTaxKey1Control.DefaultValue = null;
            this.defaultTaxKey1Control.Description = "Standard Steuerschlüssel 1";
            this.defaultTaxKey1Control.DescriptionWidth = 240;
            this.defaultTaxKey1Control.KeyName = "defaultkey_19,00";
            this.defaultTaxKey1Control.Location = new System.Drawing.Point(3, 165);
            this.defaultTaxKey1Control.Margin = new System.Windows.Forms.Padding(5);
            this.defaultTaxKey1Control.MaximumSize = new System.Drawing.Size(99999, 27);
            this.defaultTaxKey1Control.MinimumSize = new System.Drawing.Size(100, 27);
            this.defaultTaxKey1Control.Name = "defaultTaxKey1Control";
            this.defaultTaxKey1Control.Prefix = null;
            this.defaultTaxKey1Control.Size = new System.Drawing.Size(359, 27);
            this.defaultTaxKey1Control.TabIndex = 12;
            this.defaultTaxKey1Control.ToolTip = "";
            this.defaultTaxKey1Control.UseSystemPasswordChar = false;
            this.defaultTaxKey1Control.Value = "";
            this.defaultTaxKey1Control.ValueTextBoxAnchorLeftAndRight = false;
            this.defaultTaxKey1Control.ValueTextboxWidth = 35;
            // 
            // customSettingCheckBoxControl1
            // 
            this.customSettingCheckBoxControl1.AutoSize = true;
            this.customSettingCheckBoxControl1.DefaultValue = false;
            this.customSettingCheckBoxControl1.Description = "Zahlungsbedingungen aktiv";
            this.customSettingCheckBoxControl1.DescriptionWidth = 100;
            this.customSettingCheckBoxControl1.KeyName = "ACCOUNTING_EnablePaymentConditions";
            this.customSettingCheckBoxControl1.Location = new System.Drawing.Point(340, 192);
            this.customSettingCheckBoxControl1.Margin = new System.Windows.Forms.Padding(5);
            this.customSettingCheckBoxControl1.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl1.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl1.Name = "customSettingCheckBoxControl1";
            this.customSettingCheckBoxControl1.Prefix = null;
            this.customSettingCheckBoxControl1.ReadOnly = true;
            this.customSettingCheckBoxControl1.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl1.TabIndex = 4;
            this.customSettingCheckBoxControl1.ToolTip = "";
            // 
            // customSettingTextControl1
            // 
            this.customSettingTextControl1.AutoSize = true;
            this.customSettingTextControl1.DefaultValue = null;
            this.customSettingTextControl1.Description = "Standard Steuersatz 3 Alternative";
            this.customSettingTextControl1.DescriptionWidth = 240;
            this.customSettingTextControl1.KeyName = "BaseTaxRate3Alternative";
            this.customSettingTextControl1.Location = new System.Drawing.Point(3, 138);
            this.customSettingTextControl1.Margin = new System.Windows.Forms.Padding(5);
            this.customSettingTextControl1.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl1.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl1.Name = "customSettingTextControl1";
            this.customSettingTextControl1.Prefix = null;
            this.customSettingTextControl1.Size = new System.Drawing.Size(359, 27);
            this.customSettingTextControl1.TabIndex = 30;
            this.customSettingTextControl1.ToolTip = "";
            this.customSettingTextControl1.UseSystemPasswordChar = false;
            this.customSettingTextControl1.Value = "";
            this.customSettingTextControl1.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl1.ValueTextboxWidth = 35;
            // 
            // customSettingTextControl2
            // 
            this.customSettingTextControl2.AutoSize = true;
            this.customSettingTextControl2.DefaultValue = null;
            this.customSettingTextControl2.Description = "Standard Steuersatz 2 Alternative";
            this.customSettingTextControl2.DescriptionWidth = 240;
            this.customSettingTextControl2.KeyName = "BaseTaxRate2Alternative";
            this.customSettingTextControl2.Location = new System.Drawing.Point(3, 84);
            this.customSettingTextControl2.Margin = new System.Windows.Forms.Padding(5);
            this.customSettingTextControl2.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl2.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl2.Name = "customSettingTextControl2";
            this.customSettingTextControl2.Prefix = null;
            this.customSettingTextControl2.Size = new System.Drawing.Size(359, 27);
            this.customSettingTextControl2.TabIndex = 29;
            this.customSettingTextControl2.ToolTip = "";
            this.customSettingTextControl2.UseSystemPasswordChar = false;
            this.customSettingTextControl2.Value = "";
            this.customSettingTextControl2.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl2.ValueTextboxWidth = 35;
            // 
            // customSettingTextControl3
            // 
            this.customSettingTextControl3.AutoSize = true;
            this.customSettingTextControl3.DefaultValue = null;
            this.customSettingTextControl3.Description = "Standard Steuersatz 1 Alternative";
            this.customSettingTextControl3.DescriptionWidth = 240;
            this.customSettingTextControl3.KeyName = "BaseTaxRate1Alternative";
            this.customSettingTextControl3.Location = new System.Drawing.Point(3, 30);
            this.customSettingTextControl3.Margin = new System.Windows.Forms.Padding(5);
            this.customSettingTextControl3.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl3.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl3.Name = "customSettingTextControl3";
            this.customSettingTextControl3.Prefix = null;
            this.customSettingTextControl3.Size = new System.Drawing.Size(359, 27);
            this.customSettingTextControl3.TabIndex = 28;
            this.customSettingTextControl3.ToolTip = "";
            this.customSettingTextControl3.UseSystemPasswordChar = false;
            this.customSettingTextControl3.Value = "";
            this.customSettingTextControl3.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl3.ValueTextboxWidth = 35;
            // 
            // customSettingTextControl4
            // 
            this.customSettingTextControl4.AutoSize = true;
            this.customSettingTextControl4.DefaultValue = null;
            this.customSettingTextControl4.Description = "Standard Steuersatz 3";
            this.customSettingTextControl4.DescriptionWidth = 240;
            this.customSettingTextControl4.KeyName = "BaseTaxRate3";
            this.customSettingTextControl4.Location = new System.Drawing.Point(3, 111);
            this.customSettingTextControl4.Margin = new System.Windows.Forms.Padding(5);
            this.customSettingTextControl4.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl4.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl4.Name = "customSettingTextControl4";
            this.customSettingTextControl4.Prefix = null;
            this.customSettingTextControl4.Size = new System.Drawing.Size(359, 27);
            this.customSettingTextControl4.TabIndex = 27;
            this.customSettingTextControl4.ToolTip = "";
            this.customSettingTextControl4.UseSystemPasswordChar = false;
            this.customSettingTextControl4.Value = "";
            this.customSettingTextControl4.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl4.ValueTextboxWidth = 35;
            // 
            // customSettingTextControl5
            // 
            this.customSettingTextControl5.AutoSize = true;
            this.customSettingTextControl5.DefaultValue = null;
            this.customSettingTextControl5.Description = "Standard Steuersatz 2";
            this.customSettingTextControl5.DescriptionWidth = 240;
            this.customSettingTextControl5.KeyName = "BaseTaxRate2";
            this.customSettingTextControl5.Location = new System.Drawing.Point(3, 57);
            this.customSettingTextControl5.Margin = new System.Windows.Forms.Padding(5);
            this.customSettingTextControl5.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl5.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl5.Name = "customSettingTextControl5";
            this.customSettingTextControl5.Prefix = null;
            this.customSettingTextControl5.Size = new System.Drawing.Size(359, 27);
            this.customSettingTextControl5.TabIndex = 26;
            this.customSettingTextControl5.ToolTip = "";
            this.customSettingTextControl5.UseSystemPasswordChar = false;
            this.customSettingTextControl5.Value = "";
            this.customSettingTextControl5.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl5.ValueTextboxWidth = 35;
            // 
            // customSettingTextControl6
            // 
            this.customSettingTextControl6.AutoSize = true;
            this.customSettingTextControl6.DefaultValue = null;
            this.customSettingTextControl6.Description = "Standard Steuersatz 1";
            this.customSettingTextControl6.DescriptionWidth = 240;
            this.customSettingTextControl6.KeyName = "BaseTaxRate1";
            this.customSettingTextControl6.Location = new System.Drawing.Point(3, 3);
            this.customSettingTextControl6.Margin = new System.Windows.Forms.Padding(5);
            this.customSettingTextControl6.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl6.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl6.Name = "customSettingTextControl6";
            this.customSettingTextControl6.Prefix = null;
            this.customSettingTextControl6.Size = new System.Drawing.Size(359, 27);
            this.customSettingTextControl6.TabIndex = 25;
            this.customSettingTextControl6.ToolTip = "";
            this.customSettingTextControl6.UseSystemPasswordChar = false;
            this.customSettingTextControl6.Value = "";
            this.customSettingTextControl6.ValueTextBoxAnchorLeftAndRight = false;
            this.customSettingTextControl6.ValueTextboxWidth = 35;
            // 
            // _ACCOUNTING_COMPANY_CURRENCYControl
            // 
            this._ACCOUNTING_COMPANY_CURRENCYControl.AutoSize = true;
            this._ACCOUNTING_COMPANY_CURRENCYControl.DefaultValue = null;
            this._ACCOUNTING_COMPANY_CURRENCYControl.Description = "Standard Hauswährung";
            this._ACCOUNTING_COMPANY_CURRENCYControl.DescriptionWidth = 290;
            this._ACCOUNTING_COMPANY_CURRENCYControl.KeyName = "ACCOUNTING_COMPANY_CURRENCY";
            this._ACCOUNTING_COMPANY_CURRENCYControl.Location = new System.Drawing.Point(340, 3);
            this._ACCOUNTING_COMPANY_CURRENCYControl.Margin = new System.Windows.Forms.Padding(5);
            this._ACCOUNTING_COMPANY_CURRENCYControl.MaximumSize = new System.Drawing.Size(99999, 27);
            this._ACCOUNTING_COMPANY_CURRENCYControl.MinimumSize = new System.Drawing.Size(100, 27);
            this._ACCOUNTING_COMPANY_CURRENCYControl.Name = "_ACCOUNTING_COMPANY_CURRENCYControl";
            this._ACCOUNTING_COMPANY_CURRENCYControl.Prefix = null;
            this._ACCOUNTING_COMPANY_CURRENCYControl.Size = new System.Drawing.Size(359, 27);
            this._ACCOUNTING_COMPANY_CURRENCYControl.TabIndex = 31;
            this._ACCOUNTING_COMPANY_CURRENCYControl.ToolTip = "z.B. EUR, USD, GBP, CHF, SEK, NOK ...";
            this._ACCOUNTING_COMPANY_CURRENCYControl.UseSystemPasswordChar = false;
            this._ACCOUNTING_COMPANY_CURRENCYControl.Value = "";
            this._ACCOUNTING_COMPANY_CURRENCYControl.ValueTextBoxAnchorLeftAndRight = false;
            this._ACCOUNTING_COMPANY_CURRENCYControl.ValueTextboxWidth = 35;
            // 
            // setBookingTextToSenderNameCheckBoxControl
            // 
            this.setBookingTextToSenderNameCheckBoxControl.AutoSize = true;
            this.setBookingTextToSenderNameCheckBoxControl.DefaultValue = false;
            this.setBookingTextToSenderNameCheckBoxControl.Description = "Buchungstext mit Absendername befüllen";
            this.setBookingTextToSenderNameCheckBoxControl.DescriptionWidth = 100;
            this.setBookingTextToSenderNameCheckBoxControl.KeyName = "ACCOUNTING_USE_SENDERNAME_FOR_POSTINGTEXT";
            this.setBookingTextToSenderNameCheckBoxControl.Location = new System.Drawing.Point(340, 165);
            this.setBookingTextToSenderNameCheckBoxControl.Margin = new System.Windows.Forms.Padding(5);
            this.setBookingTextToSenderNameCheckBoxControl.MaximumSize = new System.Drawing.Size(600, 27);
            this.setBookingTextToSenderNameCheckBoxControl.MinimumSize = new System.Drawing.Size(100, 27);
            this.setBookingTextToSenderNameCheckBoxControl.Name = "setBookingTextToSenderNameCheckBoxControl";
            this.setBookingTextToSenderNameCheckBoxControl.Prefix = null;
            this.setBookingTextToSenderNameCheckBoxControl.ReadOnly = true;
            this.setBookingTextToSenderNameCheckBoxControl.Size = new System.Drawing.Size(359, 27);
            this.setBookingTextToSenderNameCheckBoxControl.TabIndex = 32;
            this.setBookingTextToSenderNameCheckBoxControl.ToolTip = "";
            // 
            // accountingTableFieldConfigControl
            // 
            this.accountingTableFieldConfigControl.AutoSave = true;
            this.accountingTableFieldConfigControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.accountingTableFieldConfigControl.Location = new System.Drawing.Point(0, 0);
            this.accountingTableFieldConfigControl.Margin = new System.Windows.Forms.Padding(2);
            this.accountingTableFieldConfigControl.Name = "accountingTableFieldConfigControl";
            this.accountingTableFieldConfigControl.Size = new System.Drawing.Size(751, 463);
            this.accountingTableFieldConfigControl.TabIndex = 33;
            // 
            // panGridBase
            // 
            this.panGridBase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panGridBase.Controls.Add(this.panGrid);
            this.panGridBase.Controls.Add(this.panGridHeader);
            this.panGridBase.Location = new System.Drawing.Point(0, 362);
            this.panGridBase.Name = "panGridBase";
            this.panGridBase.Size = new System.Drawing.Size(751, 492);
            this.panGridBase.TabIndex = 34;
            // 
            // panGrid
            // 
            this.panGrid.Controls.Add(this.accountingTableFieldConfigControl);
            this.panGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panGrid.Location = new System.Drawing.Point(0, 29);
            this.panGrid.Name = "panGrid";
            this.panGrid.Size = new System.Drawing.Size(751, 463);
            this.panGrid.TabIndex = 1;
            // 
            // panGridHeader
            // 
            this.panGridHeader.Controls.Add(this.panGridBtnEdit);
            this.panGridHeader.Controls.Add(this.panGridBtnSort);
            this.panGridHeader.Controls.Add(this.lblBookingTable);
            this.panGridHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panGridHeader.Location = new System.Drawing.Point(0, 0);
            this.panGridHeader.Name = "panGridHeader";
            this.panGridHeader.Size = new System.Drawing.Size(751, 29);
            this.panGridHeader.TabIndex = 0;
            // 
            // panGridBtnEdit
            // 
            this.panGridBtnEdit.Controls.Add(this.btnEdit);
            this.panGridBtnEdit.Dock = System.Windows.Forms.DockStyle.Right;
            this.panGridBtnEdit.Location = new System.Drawing.Point(693, 0);
            this.panGridBtnEdit.Name = "panGridBtnEdit";
            this.panGridBtnEdit.Size = new System.Drawing.Size(29, 29);
            this.panGridBtnEdit.TabIndex = 2;
            // 
            // btnEdit
            // 
            this.btnEdit.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnEdit.ImageOptions.Image = global::valreza.Learning.WinForms.Properties.Resources.gear_png;
            this.btnEdit.Location = new System.Drawing.Point(3, 3);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(23, 23);
            this.btnEdit.TabIndex = 36;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // panGridBtnSort
            // 
            this.panGridBtnSort.Controls.Add(this.btnSort);
            this.panGridBtnSort.Dock = System.Windows.Forms.DockStyle.Right;
            this.panGridBtnSort.Location = new System.Drawing.Point(722, 0);
            this.panGridBtnSort.Name = "panGridBtnSort";
            this.panGridBtnSort.Size = new System.Drawing.Size(29, 29);
            this.panGridBtnSort.TabIndex = 1;
            // 
            // btnSort
            // 
            this.btnSort.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnSort.ImageOptions.Image = global::valreza.Learning.WinForms.Properties.Resources.arrow_large_down1;
            this.btnSort.Location = new System.Drawing.Point(3, 3);
            this.btnSort.Name = "btnSort";
            this.btnSort.Size = new System.Drawing.Size(23, 23);
            this.btnSort.TabIndex = 35;
            this.btnSort.Click += new System.EventHandler(this.btnSort_Click);
            // 
            // lblBookingTable
            // 
            this.lblBookingTable.AutoSize = true;
            this.lblBookingTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblBookingTable.Location = new System.Drawing.Point(2, 10);
            this.lblBookingTable.Margin = new System.Windows.Forms.Padding(0);
            this.lblBookingTable.Name = "lblBookingTable";
            this.lblBookingTable.Size = new System.Drawing.Size(101, 13);
            this.lblBookingTable.TabIndex = 0;
            this.lblBookingTable.Text = "Buchungstabelle";
            // 
            // customSettingCheckBoxControl2
            // 
            this.customSettingCheckBoxControl2.AutoSize = true;
            this.customSettingCheckBoxControl2.DefaultValue = false;
            this.customSettingCheckBoxControl2.Description = "Leistungsdatum (Ende) für die Buchungsperiode verwenden";
            this.customSettingCheckBoxControl2.DescriptionWidth = 100;
            this.customSettingCheckBoxControl2.KeyName = "ACCOUNTING_USE_SERVICEDATEEND_4_BOOKINGPERIOD";
            this.customSettingCheckBoxControl2.Location = new System.Drawing.Point(340, 138);
            this.customSettingCheckBoxControl2.Margin = new System.Windows.Forms.Padding(5);
            this.customSettingCheckBoxControl2.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl2.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl2.Name = "customSettingCheckBoxControl2";
            this.customSettingCheckBoxControl2.Prefix = null;
            this.customSettingCheckBoxControl2.ReadOnly = false;
            this.customSettingCheckBoxControl2.Size = new System.Drawing.Size(359, 27);
            this.customSettingCheckBoxControl2.TabIndex = 35;
            this.customSettingCheckBoxControl2.ToolTip = "Wenn deaktiviert, wird das Rechnungsdatum als Buchungsperiode verwendet.";
            // 
            // ProfileConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.customSettingCheckBoxControl2);
            this.Controls.Add(this.setBookingTextToSenderNameCheckBoxControl);
            this.Controls.Add(this._ACCOUNTING_COMPANY_CURRENCYControl);
            this.Controls.Add(this.maxInvoiceDateCheckBoxCOntrol);
            this.Controls.Add(this.activeDuplicateSearchCheckBoyCOntrol);
            this.Controls.Add(this.useServiceDate4BookinkPeriodCheckBoxControl);
            this.Controls.Add(this.removeSpacesFromInvoiceNumberCheckBoxControl);
            this.Controls.Add(this.customSettingCheckBoxControl1);
            this.Controls.Add(this.panGridBase);
            this.Controls.Add(this.customSettingTextControl1);
            this.Controls.Add(this.customSettingTextControl2);
            this.Controls.Add(this.customSettingTextControl3);
            this.Controls.Add(this.customSettingTextControl4);
            this.Controls.Add(this.customSettingTextControl5);
            this.Controls.Add(this.customSettingTextControl6);
            this.Controls.Add(this.defaultTaxKey3AlternativeControl);
            this.Controls.Add(this.defaultTaxKey2AlternativeControl);
            this.Controls.Add(this.defaultTaxKey1AlternativeControl);
            this.Controls.Add(this.customSettingTextControl7);
            this.Controls.Add(this.defaultTaxKey3Control);
            this.Controls.Add(this.defaultTaxKey2Control);
            this.Controls.Add(this.defaultTaxKey1Control);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ProfileConfigurationControl";
            this.Size = new System.Drawing.Size(757, 802);
            this.panGridBase.ResumeLayout(false);
            this.panGrid.ResumeLayout(false);
            this.panGridHeader.ResumeLayout(false);
            this.panGridHeader.PerformLayout();
            this.panGridBtnEdit.ResumeLayout(false);
            this.panGridBtnSort.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl1;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl defaultTaxKey1Control;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl defaultTaxKey2Control;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl defaultTaxKey3Control;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl7;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl removeSpacesFromInvoiceNumberCheckBoxControl;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl useServiceDate4BookinkPeriodCheckBoxControl;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl activeDuplicateSearchCheckBoyCOntrol;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl maxInvoiceDateCheckBoxCOntrol;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl defaultTaxKey3AlternativeControl;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl defaultTaxKey2AlternativeControl;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl defaultTaxKey1AlternativeControl;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl1;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl2;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl3;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl4;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl5;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl6;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl _ACCOUNTING_COMPANY_CURRENCYControl;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl setBookingTextToSenderNameCheckBoxControl;
        private global::valreza.Learning.WinForms.TableFieldConfigControl accountingTableFieldConfigControl;
        private System.Windows.Forms.Panel panGridBase;
        private System.Windows.Forms.Panel panGrid;
        private System.Windows.Forms.Panel panGridHeader;
        private System.Windows.Forms.Panel panGridBtnEdit;
        private DevExpress.XtraEditors.SimpleButton btnEdit;
        private System.Windows.Forms.Panel panGridBtnSort;
        private DevExpress.XtraEditors.SimpleButton btnSort;
        private System.Windows.Forms.Label lblBookingTable;
        private global::valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl2;
    }
}
