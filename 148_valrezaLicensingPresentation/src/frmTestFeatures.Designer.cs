namespace valreza.Licensing.Presentation
{
    partial class frmTestFeatures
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

        private void InitializeComponent()
        {
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.Bit1 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit2 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit3 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit4 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit5 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit6 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit7 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit8 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit10 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit11 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit9 = new DevExpress.XtraEditors.CheckEdit();
            this.Bit12 = new DevExpress.XtraEditors.CheckEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.kreditorTraining = new DevExpress.XtraEditors.CheckEdit();
            this.DMSTraining = new DevExpress.XtraEditors.CheckEdit();
            this.Positionsdaten = new DevExpress.XtraEditors.CheckEdit();
            this.LookupTraining = new DevExpress.XtraEditors.CheckEdit();
            this.Reports = new DevExpress.XtraEditors.CheckEdit();
            this.Workflow = new DevExpress.XtraEditors.CheckEdit();
            this.Dokumenttyp = new DevExpress.XtraEditors.CheckEdit();
            this.Vollversion = new DevExpress.XtraEditors.CheckEdit();
            this.Erfassung = new DevExpress.XtraEditors.CheckEdit();
            this.Erkennung = new DevExpress.XtraEditors.CheckEdit();
            this.SDK = new DevExpress.XtraEditors.CheckEdit();
            this.SalesVersionFeature = new DevExpress.XtraEditors.CheckEdit();
            this.DevideDocumentCountBy10 = new DevExpress.XtraEditors.CheckEdit();
            this.FileBasedAccounting = new DevExpress.XtraEditors.CheckEdit();
            this.Demo = new DevExpress.XtraEditors.CheckEdit();
            this.Downgrade = new DevExpress.XtraEditors.CheckEdit();
            this.Upgrade = new DevExpress.XtraEditors.CheckEdit();
            this.Projektlizenz = new DevExpress.XtraEditors.CheckEdit();
            this.Monatslizenz = new DevExpress.XtraEditors.CheckEdit();
            this.Jahreslizenz = new DevExpress.XtraEditors.CheckEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new System.Drawing.Point(97, 12);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(200, 20);
            this.dateTimePicker1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "ExpirationDate:";
            // 
            // Bit1
            // 
            this.Bit1.AutoSize = true;
            this.Bit1.Location = new System.Drawing.Point(12, 69);
            this.Bit1.Name = "Bit1";
            this.Bit1.Size = new System.Drawing.Size(44, 17);
            this.Bit1.TabIndex = 2;
            this.Bit1.Text = "Bit1";
            // 
            // Bit2
            // 
            this.Bit2.AutoSize = true;
            this.Bit2.Location = new System.Drawing.Point(12, 92);
            this.Bit2.Name = "Bit2";
            this.Bit2.Size = new System.Drawing.Size(44, 17);
            this.Bit2.TabIndex = 3;
            this.Bit2.Text = "Bit2";
            // 
            // Bit3
            // 
            this.Bit3.AutoSize = true;
            this.Bit3.Location = new System.Drawing.Point(12, 115);
            this.Bit3.Name = "Bit3";
            this.Bit3.Size = new System.Drawing.Size(44, 17);
            this.Bit3.TabIndex = 4;
            this.Bit3.Text = "Bit3";
            // 
            // Bit4
            // 
            this.Bit4.AutoSize = true;
            this.Bit4.Location = new System.Drawing.Point(12, 138);
            this.Bit4.Name = "Bit4";
            this.Bit4.Size = new System.Drawing.Size(44, 17);
            this.Bit4.TabIndex = 5;
            this.Bit4.Text = "Bit4";
            // 
            // Bit5
            // 
            this.Bit5.AutoSize = true;
            this.Bit5.Location = new System.Drawing.Point(146, 69);
            this.Bit5.Name = "Bit5";
            this.Bit5.Size = new System.Drawing.Size(44, 17);
            this.Bit5.TabIndex = 6;
            this.Bit5.Text = "Bit5";
            // 
            // Bit6
            // 
            this.Bit6.AutoSize = true;
            this.Bit6.Location = new System.Drawing.Point(146, 92);
            this.Bit6.Name = "Bit6";
            this.Bit6.Size = new System.Drawing.Size(44, 17);
            this.Bit6.TabIndex = 7;
            this.Bit6.Text = "Bit6";
            // 
            // Bit7
            // 
            this.Bit7.AutoSize = true;
            this.Bit7.Location = new System.Drawing.Point(146, 115);
            this.Bit7.Name = "Bit7";
            this.Bit7.Size = new System.Drawing.Size(44, 17);
            this.Bit7.TabIndex = 8;
            this.Bit7.Text = "Bit7";
            // 
            // Bit8
            // 
            this.Bit8.AutoSize = true;
            this.Bit8.Location = new System.Drawing.Point(146, 138);
            this.Bit8.Name = "Bit8";
            this.Bit8.Size = new System.Drawing.Size(44, 17);
            this.Bit8.TabIndex = 9;
            this.Bit8.Text = "Bit8";
            // 
            // Bit10
            // 
            this.Bit10.AutoSize = true;
            this.Bit10.Location = new System.Drawing.Point(146, 323);
            this.Bit10.Name = "Bit10";
            this.Bit10.Size = new System.Drawing.Size(50, 17);
            this.Bit10.TabIndex = 10;
            this.Bit10.Text = "Bit10";
            // 
            // Bit11
            // 
            this.Bit11.AutoSize = true;
            this.Bit11.Location = new System.Drawing.Point(146, 346);
            this.Bit11.Name = "Bit11";
            this.Bit11.Size = new System.Drawing.Size(50, 17);
            this.Bit11.TabIndex = 11;
            this.Bit11.Text = "Bit11";
            // 
            // Bit9
            // 
            this.Bit9.AutoSize = true;
            this.Bit9.Location = new System.Drawing.Point(146, 300);
            this.Bit9.Name = "Bit9";
            this.Bit9.Size = new System.Drawing.Size(44, 17);
            this.Bit9.TabIndex = 12;
            this.Bit9.Text = "Bit9";
            // 
            // Bit12
            // 
            this.Bit12.AutoSize = true;
            this.Bit12.Location = new System.Drawing.Point(146, 369);
            this.Bit12.Name = "Bit12";
            this.Bit12.Size = new System.Drawing.Size(50, 17);
            this.Bit12.TabIndex = 13;
            this.Bit12.Text = "Bit12";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 14;
            this.label2.Text = "Features:";
            // 
            // kreditorTraining
            // 
            this.kreditorTraining.AutoSize = true;
            this.kreditorTraining.Location = new System.Drawing.Point(12, 174);
            this.kreditorTraining.Name = "kreditorTraining";
            this.kreditorTraining.Size = new System.Drawing.Size(100, 17);
            this.kreditorTraining.TabIndex = 15;
            this.kreditorTraining.Text = "KreditorTraining";
            // 
            // DMSTraining
            // 
            this.DMSTraining.AutoSize = true;
            this.DMSTraining.Location = new System.Drawing.Point(12, 197);
            this.DMSTraining.Name = "DMSTraining";
            this.DMSTraining.Size = new System.Drawing.Size(91, 17);
            this.DMSTraining.TabIndex = 16;
            this.DMSTraining.Text = "DMS-Training";
            // 
            // Positionsdaten
            // 
            this.Positionsdaten.AutoSize = true;
            this.Positionsdaten.Location = new System.Drawing.Point(146, 174);
            this.Positionsdaten.Name = "Positionsdaten";
            this.Positionsdaten.Size = new System.Drawing.Size(95, 17);
            this.Positionsdaten.TabIndex = 18;
            this.Positionsdaten.Text = "Positionsdaten";
            // 
            // LookupTraining
            // 
            this.LookupTraining.AutoSize = true;
            this.LookupTraining.Location = new System.Drawing.Point(12, 247);
            this.LookupTraining.Name = "LookupTraining";
            this.LookupTraining.Size = new System.Drawing.Size(103, 17);
            this.LookupTraining.TabIndex = 17;
            this.LookupTraining.Text = "Lookup-Training";
            // 
            // Reports
            // 
            this.Reports.AutoSize = true;
            this.Reports.Location = new System.Drawing.Point(12, 222);
            this.Reports.Name = "Reports";
            this.Reports.Size = new System.Drawing.Size(63, 17);
            this.Reports.TabIndex = 19;
            this.Reports.Text = "Reports";
            // 
            // Workflow
            // 
            this.Workflow.AutoSize = true;
            this.Workflow.Location = new System.Drawing.Point(12, 369);
            this.Workflow.Name = "Workflow";
            this.Workflow.Size = new System.Drawing.Size(71, 17);
            this.Workflow.TabIndex = 24;
            this.Workflow.Text = "Workflow";
            // 
            // Dokumenttyp
            // 
            this.Dokumenttyp.AutoSize = true;
            this.Dokumenttyp.Location = new System.Drawing.Point(12, 346);
            this.Dokumenttyp.Name = "Dokumenttyp";
            this.Dokumenttyp.Size = new System.Drawing.Size(89, 17);
            this.Dokumenttyp.TabIndex = 23;
            this.Dokumenttyp.Text = "Dokumenttyp";
            // 
            // Vollversion
            // 
            this.Vollversion.AutoSize = true;
            this.Vollversion.Location = new System.Drawing.Point(146, 201);
            this.Vollversion.Name = "Vollversion";
            this.Vollversion.Size = new System.Drawing.Size(77, 17);
            this.Vollversion.TabIndex = 22;
            this.Vollversion.Text = "Vollversion";
            // 
            // Erfassung
            // 
            this.Erfassung.AutoSize = true;
            this.Erfassung.Location = new System.Drawing.Point(12, 300);
            this.Erfassung.Name = "Erfassung";
            this.Erfassung.Size = new System.Drawing.Size(73, 17);
            this.Erfassung.TabIndex = 21;
            this.Erfassung.Text = "Erfassung";
            // 
            // Erkennung
            // 
            this.Erkennung.AutoSize = true;
            this.Erkennung.Location = new System.Drawing.Point(12, 323);
            this.Erkennung.Name = "Erkennung";
            this.Erkennung.Size = new System.Drawing.Size(78, 17);
            this.Erkennung.TabIndex = 20;
            this.Erkennung.Text = "Erkennung";
            // 
            // SDK
            // 
            this.SDK.AutoSize = true;
            this.SDK.Location = new System.Drawing.Point(146, 404);
            this.SDK.Name = "SDK";
            this.SDK.Size = new System.Drawing.Size(48, 17);
            this.SDK.TabIndex = 29;
            this.SDK.Text = "SDK";
            // 
            // SalesVersionFeature
            // 
            this.SalesVersionFeature.AutoSize = true;
            this.SalesVersionFeature.Location = new System.Drawing.Point(12, 477);
            this.SalesVersionFeature.Name = "SalesVersionFeature";
            this.SalesVersionFeature.Size = new System.Drawing.Size(126, 17);
            this.SalesVersionFeature.TabIndex = 28;
            this.SalesVersionFeature.Text = "FileDirector / Vertrieb";
            // 
            // DevideDocumentCountBy10
            // 
            this.DevideDocumentCountBy10.AutoSize = true;
            this.DevideDocumentCountBy10.Location = new System.Drawing.Point(12, 451);
            this.DevideDocumentCountBy10.Name = "DevideDocumentCountBy10";
            this.DevideDocumentCountBy10.Size = new System.Drawing.Size(74, 17);
            this.DevideDocumentCountBy10.TabIndex = 27;
            this.DevideDocumentCountBy10.Text = "Docs / 10";
            // 
            // FileBasedAccounting
            // 
            this.FileBasedAccounting.AutoSize = true;
            this.FileBasedAccounting.Location = new System.Drawing.Point(12, 428);
            this.FileBasedAccounting.Name = "FileBasedAccounting";
            this.FileBasedAccounting.Size = new System.Drawing.Size(82, 17);
            this.FileBasedAccounting.TabIndex = 26;
            this.FileBasedAccounting.Text = "Dateibasiert";
            // 
            // Demo
            // 
            this.Demo.AutoSize = true;
            this.Demo.Location = new System.Drawing.Point(12, 404);
            this.Demo.Name = "Demo";
            this.Demo.Size = new System.Drawing.Size(75, 17);
            this.Demo.TabIndex = 25;
            this.Demo.Text = "Demo / IP";
            // 
            // Downgrade
            // 
            this.Downgrade.AutoSize = true;
            this.Downgrade.Location = new System.Drawing.Point(146, 250);
            this.Downgrade.Name = "Downgrade";
            this.Downgrade.Size = new System.Drawing.Size(81, 17);
            this.Downgrade.TabIndex = 34;
            this.Downgrade.Text = "Downgrade";
            // 
            // Upgrade
            // 
            this.Upgrade.AutoSize = true;
            this.Upgrade.Location = new System.Drawing.Point(146, 228);
            this.Upgrade.Name = "Upgrade";
            this.Upgrade.Size = new System.Drawing.Size(67, 17);
            this.Upgrade.TabIndex = 33;
            this.Upgrade.Text = "Upgrade";
            // 
            // Projektlizenz
            // 
            this.Projektlizenz.AutoSize = true;
            this.Projektlizenz.Location = new System.Drawing.Point(146, 476);
            this.Projektlizenz.Name = "Projektlizenz";
            this.Projektlizenz.Size = new System.Drawing.Size(134, 17);
            this.Projektlizenz.TabIndex = 32;
            this.Projektlizenz.Text = "Projektlizenz / Nornetix";
            // 
            // Monatslizenz
            // 
            this.Monatslizenz.AutoSize = true;
            this.Monatslizenz.Location = new System.Drawing.Point(146, 453);
            this.Monatslizenz.Name = "Monatslizenz";
            this.Monatslizenz.Size = new System.Drawing.Size(124, 17);
            this.Monatslizenz.TabIndex = 31;
            this.Monatslizenz.Text = "Monatslizenz / Miete";
            // 
            // Jahreslizenz
            // 
            this.Jahreslizenz.AutoSize = true;
            this.Jahreslizenz.Location = new System.Drawing.Point(146, 430);
            this.Jahreslizenz.Name = "Jahreslizenz";
            this.Jahreslizenz.Size = new System.Drawing.Size(116, 17);
            this.Jahreslizenz.TabIndex = 30;
            this.Jahreslizenz.Text = "Jahreslizenz / Kauf";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(11, 500);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 35;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmTestFeatures
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(306, 531);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.Downgrade);
            this.Controls.Add(this.Upgrade);
            this.Controls.Add(this.Projektlizenz);
            this.Controls.Add(this.Monatslizenz);
            this.Controls.Add(this.Jahreslizenz);
            this.Controls.Add(this.SDK);
            this.Controls.Add(this.SalesVersionFeature);
            this.Controls.Add(this.DevideDocumentCountBy10);
            this.Controls.Add(this.FileBasedAccounting);
            this.Controls.Add(this.Demo);
            this.Controls.Add(this.Workflow);
            this.Controls.Add(this.Dokumenttyp);
            this.Controls.Add(this.Vollversion);
            this.Controls.Add(this.Erfassung);
            this.Controls.Add(this.Erkennung);
            this.Controls.Add(this.Reports);
            this.Controls.Add(this.Positionsdaten);
            this.Controls.Add(this.LookupTraining);
            this.Controls.Add(this.DMSTraining);
            this.Controls.Add(this.kreditorTraining);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Bit12);
            this.Controls.Add(this.Bit9);
            this.Controls.Add(this.Bit11);
            this.Controls.Add(this.Bit10);
            this.Controls.Add(this.Bit8);
            this.Controls.Add(this.Bit7);
            this.Controls.Add(this.Bit6);
            this.Controls.Add(this.Bit5);
            this.Controls.Add(this.Bit4);
            this.Controls.Add(this.Bit3);
            this.Controls.Add(this.Bit2);
            this.Controls.Add(this.Bit1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dateTimePicker1);
            this.Name = "frmTestFeatures";
            this.Text = "Testfeatures freischalten";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.CheckEdit Bit1;
        private DevExpress.XtraEditors.CheckEdit Bit2;
        private DevExpress.XtraEditors.CheckEdit Bit3;
        private DevExpress.XtraEditors.CheckEdit Bit4;
        private DevExpress.XtraEditors.CheckEdit Bit5;
        private DevExpress.XtraEditors.CheckEdit Bit6;
        private DevExpress.XtraEditors.CheckEdit Bit7;
        private DevExpress.XtraEditors.CheckEdit Bit8;
        private DevExpress.XtraEditors.CheckEdit Bit10;
        private DevExpress.XtraEditors.CheckEdit Bit11;
        private DevExpress.XtraEditors.CheckEdit Bit9;
        private DevExpress.XtraEditors.CheckEdit Bit12;
        private System.Windows.Forms.Label label2;
        private DevExpress.XtraEditors.CheckEdit kreditorTraining;
        private DevExpress.XtraEditors.CheckEdit DMSTraining;
        private DevExpress.XtraEditors.CheckEdit Positionsdaten;
        private DevExpress.XtraEditors.CheckEdit LookupTraining;
        private DevExpress.XtraEditors.CheckEdit Reports;
        private DevExpress.XtraEditors.CheckEdit Workflow;
        private DevExpress.XtraEditors.CheckEdit Dokumenttyp;
        private DevExpress.XtraEditors.CheckEdit Vollversion;
        private DevExpress.XtraEditors.CheckEdit Erfassung;
        private DevExpress.XtraEditors.CheckEdit Erkennung;
        private DevExpress.XtraEditors.CheckEdit SDK;
        private DevExpress.XtraEditors.CheckEdit SalesVersionFeature;
        private DevExpress.XtraEditors.CheckEdit DevideDocumentCountBy10;
        private DevExpress.XtraEditors.CheckEdit FileBasedAccounting;
        private DevExpress.XtraEditors.CheckEdit Demo;
        private DevExpress.XtraEditors.CheckEdit Downgrade;
        private DevExpress.XtraEditors.CheckEdit Upgrade;
        private DevExpress.XtraEditors.CheckEdit Projektlizenz;
        private DevExpress.XtraEditors.CheckEdit Monatslizenz;
        private DevExpress.XtraEditors.CheckEdit Jahreslizenz;
        private DevExpress.XtraEditors.SimpleButton btnOK;
    }
}
