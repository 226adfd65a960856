namespace valreza.VALDERO
{
    partial class ProfileConfigurationControl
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
            this.headlineLabel = new System.Windows.Forms.Label();
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl();
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO = new valreza.Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl();
            this.SuspendLayout();
            // 
            // headlineLabel
            // 
            this.headlineLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headlineLabel.Location = new System.Drawing.Point(3, 9);
            this.headlineLabel.Name = "headlineLabel";
            this.headlineLabel.Size = new System.Drawing.Size(492, 25);
            this.headlineLabel.TabIndex = 9;
            this.headlineLabel.Text = "VALDERO-XML-Export                                                                                               " +
    "              \r\n";
            // 
            // customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION
            // 
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.AutoSize = true;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.DefaultValue = ".xml";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.Description = "Dateierweiterung für den VALDERO-Export. Standard \'.xml\'";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.DescriptionWidth = new int?(200);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.KeyName = "VALDERO_EXPORT_FILENAME_EXTENSION";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.Location = new System.Drawing.Point(6, 253);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.Name = "customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.Prefix = null;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.Size = new System.Drawing.Size(492, 27);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.TabIndex = 8;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.ToolTip = "Dateierweiterung für den VALDERO-Export. Standard \'.xml\'";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.UseSystemPasswordChar = false;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.Value = "";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.ValueTextBoxAnchorLeftAndRight = true;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION.ValueTextboxWidth = 262;
            // 
            // customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE
            // 
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.AutoSize = true;
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.DefaultValue = false;
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.Description = "Inhalt für das Element \"INVOICETYPE\" über den Unterdokumenttyp setzen";
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.DescriptionWidth = 100;
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.KeyName = "VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE";
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.Location = new System.Drawing.Point(6, 64);
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.Name = "customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE";
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.Prefix = null;
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.ReadOnly = false;
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.Size = new System.Drawing.Size(492, 27);
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.TabIndex = 4;
            this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE.ToolTip = "Inhalt für das Element \"INVOICETYPE\" über den Exportwert des Unterdokumenttyp set" +
    "zen";
            // 
            // customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX
            // 
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.AutoSize = true;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.DefaultValue = "";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.Description = "Postfix für den Dateinamen im Export";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.DescriptionWidth = new int?(200);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.KeyName = "VALDERO_EXPORT_FILENAME_POSTFIX";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.Location = new System.Drawing.Point(6, 226);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.Name = "customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.Prefix = null;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.Size = new System.Drawing.Size(492, 27);
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.TabIndex = 10;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.ToolTip = "Postfix für den Export. z.B. \'_S4I\' für \'Rechnung_S4I.xml\'";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.UseSystemPasswordChar = false;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.Value = "";
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.ValueTextBoxAnchorLeftAndRight = true;
            this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX.ValueTextboxWidth = 262;
            // 
            // customSettingTextControl4VALDERO_InvoiceXmlExport_Path
            // 
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.AutoSize = true;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.DefaultValue = "";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.Description = "VALDERO_InvoiceXmlExport_Path";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.DescriptionWidth = new int?(200);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.KeyName = "VALDERO_InvoiceXmlExport_Path";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.Location = new System.Drawing.Point(6, 199);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.Name = "customSettingTextControl4VALDERO_InvoiceXmlExport_Path";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.Prefix = null;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.Size = new System.Drawing.Size(492, 27);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.TabIndex = 11;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.ToolTip = "Hiermit kann pro Buchungskeis der Export Pfad für den VALDERO-Collector eingestellt ->" +
    " d.h. Produktiv- und Testsystem können je nach Mandant unterschieden werden.";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.UseSystemPasswordChar = false;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.Value = "";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.ValueTextBoxAnchorLeftAndRight = true;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path.ValueTextboxWidth = 262;
            // 
            // customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode
            // 
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.AutoSize = true;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.DefaultValue = "DirectINVOICEControl";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.Description = "Name des Hauptelements im XML-Export";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.DescriptionWidth = new int?(200);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.KeyName = "VALDERO_InvoiceXmlExport_RootNode";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.Location = new System.Drawing.Point(6, 37);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.Name = "customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.Prefix = null;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.Size = new System.Drawing.Size(492, 27);
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.TabIndex = 12;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.ToolTip = "Name des Hauptelements im XML-Export für Rechnungen/Gutschriften";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.UseSystemPasswordChar = false;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.Value = "";
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.ValueTextBoxAnchorLeftAndRight = true;
            this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode.ValueTextboxWidth = 262;
            // 
            // customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo
            // 
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.AutoSize = true;
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.DefaultValue = true;
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.Description = "Gibt an ob Bestellnummern im Export geschrieben werden sollen.";
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.DescriptionWidth = 100;
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.KeyName = "VALDERO_InvoiceXmlExport_WritePurchaseOrderNo";
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.Location = new System.Drawing.Point(6, 91);
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.Name = "customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo";
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.Prefix = null;
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.ReadOnly = false;
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.Size = new System.Drawing.Size(492, 27);
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.TabIndex = 13;
            this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo.ToolTip = "Gibt an ob Bestellnummern im Export geschrieben werden sollen.";
            // 
            // customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty
            // 
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.AutoSize = true;
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.DefaultValue = true;
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.Description = "Verwendet die Buchungstabelle im VALDERO Export wenn die Positionstabelle leer ist.";
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.DescriptionWidth = 100;
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.KeyName = "VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty";
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.Location = new System.Drawing.Point(6, 118);
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.Name = "customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty";
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.Prefix = null;
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.ReadOnly = true;
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.Size = new System.Drawing.Size(492, 27);
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.TabIndex = 14;
            this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty.ToolTip = "Verwendet die Buchungstabelle im VALDERO Export wenn die Positionstabelle leer ist.";
            // 
            // customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES
            // 
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.AutoSize = true;
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.DefaultValue = false;
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.Description = "Aktiviert die MARKER Nodes im Export";
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.DescriptionWidth = 100;
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.KeyName = "VALDERO_XML_EXPORT_ENABLE_MARKER_NODES";
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.Location = new System.Drawing.Point(6, 145);
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.MaximumSize = new System.Drawing.Size(600, 27);
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.Name = "customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES";
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.Prefix = null;
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.ReadOnly = true;
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.Size = new System.Drawing.Size(492, 27);
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.TabIndex = 15;
            this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES.ToolTip = "Aktiviert die MARKER Nodes im Export z.B. für Formale Prüfung";
            // 
            // customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO
            // 
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.AutoSize = true;
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.DefaultValue = "";
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.Description = "\"sideinfo\"-Konfiguration";
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.DescriptionWidth = new int?(200);
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.KeyName = "VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO";
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.Location = new System.Drawing.Point(6, 172);
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.MaximumSize = new System.Drawing.Size(99999, 27);
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.MinimumSize = new System.Drawing.Size(100, 27);
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.Name = "customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO";
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.Prefix = null;
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.Size = new System.Drawing.Size(492, 27);
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.TabIndex = 16;
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.ToolTip = "Legt ein neues ValrezaValderoMapping Objekt für das Schreiben eines Knotens im Data-E" +
    "lement innerhalb einer sideinfo an. z.B.: TargetNode=SourceField;...";
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.UseSystemPasswordChar = false;
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.Value = "";
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.ValueTextBoxAnchorLeftAndRight = true;
            this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO.ValueTextboxWidth = 262;
            // 
            // ProfileConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.headlineLabel);
            this.Controls.Add(this.customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO);
            this.Controls.Add(this.customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES);
            this.Controls.Add(this.customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty);
            this.Controls.Add(this.customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo);
            this.Controls.Add(this.customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode);
            this.Controls.Add(this.customSettingTextControl4VALDERO_InvoiceXmlExport_Path);
            this.Controls.Add(this.customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX);
            this.Controls.Add(this.customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION);
            this.Controls.Add(this.customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE);
            this.Name = "ProfileConfigurationControl";
            this.Size = new System.Drawing.Size(619, 451);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label headlineLabel;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl4VALDERO_EXPORT_FILENAME_EXTENSION;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl4VALDERO_EXPORT_SET_INVOICETYPE_BY_SUBDOCTYPE;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl4VALDERO_EXPORT_FILENAME_POSTFIX;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl4VALDERO_InvoiceXmlExport_Path;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl4VALDERO_InvoiceXmlExport_RootNode;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl4VALDERO_InvoiceXmlExport_WritePurchaseOrderNo;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl4VALDERO_UseAccountingTableIfInvoiceLineItemsAreEmpty;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingCheckBoxControl customSettingCheckBoxControl4VALDERO_XML_EXPORT_ENABLE_MARKER_NODES;
        private Learning.WinForms.ProfileCustomSettings.CustomSettingTextControl customSettingTextControl4VALDERO_XML_EXPORT_FDATA_CONFIG_IN_SIDEINFO;
    }
}
