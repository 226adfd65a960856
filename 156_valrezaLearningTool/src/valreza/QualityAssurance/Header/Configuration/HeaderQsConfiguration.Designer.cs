using valreza.AF.Common.Tools;
using valreza.Data.Controls;
using System;
using System.Windows.Forms;

namespace valreza.QualityAssurance.Header.Configuration

{
    partial class HeaderQsConfiguration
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


        private void InitializeComponent()
        {
            this.tlbTableCompletion = new valreza.Data.Controls.TableSelectControl();
            this.tlbTableRecognition = new valreza.Data.Controls.TableSelectControl();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.cscDocType = new valreza.Data.Controls.ColumnSelectControl();
            this.cscCheckOut = new valreza.Data.Controls.ColumnSelectControl();
            this.cscSupplier = new valreza.Data.Controls.ColumnSelectControl();
            this.cscScanDate = new valreza.Data.Controls.ColumnSelectControl();
            this.cscIdName = new valreza.Data.Controls.ColumnSelectControl();
            this.txtSuffix = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dbConnectionControl1 = new valreza.Data.Controls.DBConnectionControl();
            this.columnFieldReationControl1 = new valreza.QualityAssurance.Header.ColumnFieldReactionControl();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPageConnection = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage2 = new DevExpress.XtraTab.XtraTabPage();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtraTabPageConnection.SuspendLayout();
            this.xtraTabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlbTableCompletion
            // 
            this.tlbTableCompletion.Connection = null;
            this.tlbTableCompletion.LabelText = "Tabelle Erfassung aus Produktion";
            this.tlbTableCompletion.Location = new System.Drawing.Point(17, 334);
            this.tlbTableCompletion.MaximumSize = new System.Drawing.Size(1000, 44);
            this.tlbTableCompletion.MinimumSize = new System.Drawing.Size(100, 44);
            this.tlbTableCompletion.Name = "tlbTableCompletion";
            this.tlbTableCompletion.Size = new System.Drawing.Size(333, 44);
            this.tlbTableCompletion.TabIndex = 37;
            this.tlbTableCompletion.TableSelected += new System.EventHandler(this.txtTableCompletion_TextChanged);
            // 
            // tlbTableRecognition
            // 
            this.tlbTableRecognition.Connection = null;
            this.tlbTableRecognition.LabelText = "Tabelle Erkennung aus Produktion";
            this.tlbTableRecognition.Location = new System.Drawing.Point(17, 294);
            this.tlbTableRecognition.MaximumSize = new System.Drawing.Size(1000, 44);
            this.tlbTableRecognition.MinimumSize = new System.Drawing.Size(100, 44);
            this.tlbTableRecognition.Name = "tlbTableRecognition";
            this.tlbTableRecognition.Size = new System.Drawing.Size(333, 44);
            this.tlbTableRecognition.TabIndex = 36;
            this.tlbTableRecognition.TableSelected += new System.EventHandler(this.txtTableRecognition_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(40, 514);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(141, 13);
            this.label3.TabIndex = 50;
            this.label3.Text = "Nur anzeigen wenn (Spalte):";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(407, 515);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(42, 13);
            this.label2.TabIndex = 49;
            this.label2.Text = "= Wert:";
            // 
            // txtValue
            // 
            this.txtValue.Location = new System.Drawing.Point(458, 511);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(124, 20);
            this.txtValue.TabIndex = 48;
            this.txtValue.TextChanged += new System.EventHandler(this.txtValue_TextChanged);
            // 
            // cscDocType
            // 
            this.cscDocType.Connection = null;
            this.cscDocType.LabelText = "";
            this.cscDocType.Location = new System.Drawing.Point(200, 492);
            this.cscDocType.MaximumSize = new System.Drawing.Size(1000, 42);
            this.cscDocType.MinimumSize = new System.Drawing.Size(50, 42);
            this.cscDocType.Name = "cscDocType";
            this.cscDocType.Size = new System.Drawing.Size(185, 42);
            this.cscDocType.TabIndex = 47;
            this.cscDocType.TableName = null;
            this.cscDocType.ColumnSelected += new System.EventHandler(this.cscDocType_ColumnSelected);
            // 
            // cscCheckOut
            // 
            this.cscCheckOut.Connection = null;
            this.cscCheckOut.LabelText = "Spalte Checkout";
            this.cscCheckOut.Location = new System.Drawing.Point(397, 440);
            this.cscCheckOut.MaximumSize = new System.Drawing.Size(1000, 42);
            this.cscCheckOut.MinimumSize = new System.Drawing.Size(50, 42);
            this.cscCheckOut.Name = "cscCheckOut";
            this.cscCheckOut.Size = new System.Drawing.Size(185, 42);
            this.cscCheckOut.TabIndex = 46;
            this.cscCheckOut.TableName = null;
            this.cscCheckOut.ColumnSelected += new System.EventHandler(this.cscCheckOut_ColumnSelected);
            // 
            // cscSupplier
            // 
            this.cscSupplier.Connection = null;
            this.cscSupplier.LabelText = "Spalte Kreditor";
            this.cscSupplier.Location = new System.Drawing.Point(397, 392);
            this.cscSupplier.MaximumSize = new System.Drawing.Size(1000, 42);
            this.cscSupplier.MinimumSize = new System.Drawing.Size(50, 42);
            this.cscSupplier.Name = "cscSupplier";
            this.cscSupplier.Size = new System.Drawing.Size(185, 42);
            this.cscSupplier.TabIndex = 45;
            this.cscSupplier.TableName = null;
            this.cscSupplier.ColumnSelected += new System.EventHandler(this.cscSupplier_ColumnSelected);
            // 
            // cscScanDate
            // 
            this.cscScanDate.Connection = null;
            this.cscScanDate.LabelText = "Spalte Scandatum";
            this.cscScanDate.Location = new System.Drawing.Point(397, 344);
            this.cscScanDate.MaximumSize = new System.Drawing.Size(1000, 42);
            this.cscScanDate.MinimumSize = new System.Drawing.Size(50, 42);
            this.cscScanDate.Name = "cscScanDate";
            this.cscScanDate.Size = new System.Drawing.Size(185, 42);
            this.cscScanDate.TabIndex = 44;
            this.cscScanDate.TableName = null;
            this.cscScanDate.ColumnSelected += new System.EventHandler(this.cscScanDate_ColumnSelected);
            // 
            // cscIdName
            // 
            this.cscIdName.Connection = null;
            this.cscIdName.LabelText = "Spalte Dokumentenname";
            this.cscIdName.Location = new System.Drawing.Point(397, 296);
            this.cscIdName.MaximumSize = new System.Drawing.Size(1000, 42);
            this.cscIdName.MinimumSize = new System.Drawing.Size(50, 42);
            this.cscIdName.Name = "cscIdName";
            this.cscIdName.Size = new System.Drawing.Size(185, 42);
            this.cscIdName.TabIndex = 42;
            this.cscIdName.TableName = null;
            this.cscIdName.ColumnSelected += new System.EventHandler(this.cscIdName_ColumnSelected);
            // 
            // txtSuffix
            // 
            this.txtSuffix.Location = new System.Drawing.Point(212, 392);
            this.txtSuffix.Name = "txtSuffix";
            this.txtSuffix.Size = new System.Drawing.Size(124, 20);
            this.txtSuffix.TabIndex = 40;
            this.txtSuffix.TextChanged += new System.EventHandler(this.txtSuffix_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 395);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(113, 13);
            this.label1.TabIndex = 39;
            this.label1.Text = "Suffix für Valide Spalte";
            // 
            // dbConnectionControl1
            // 
            this.dbConnectionControl1.Catalog = "";
            this.dbConnectionControl1.DbConnection = null;
            this.dbConnectionControl1.IntegratedSecurity = false;
            this.dbConnectionControl1.Location = new System.Drawing.Point(17, 16);
            this.dbConnectionControl1.Name = "dbConnectionControl1";
            this.dbConnectionControl1.OracleEnabled = false;
            this.dbConnectionControl1.Password = "";
            this.dbConnectionControl1.Provider = valreza.Data.DatabaseProvider.MsSql;
            this.dbConnectionControl1.Server = "";
            this.dbConnectionControl1.Size = new System.Drawing.Size(359, 256);
            this.dbConnectionControl1.SubControlsEnabled = false;
            this.dbConnectionControl1.TabIndex = 38;
            this.dbConnectionControl1.User = "";
            this.dbConnectionControl1.VistaDBEnabled = false;
            this.dbConnectionControl1.ChangedDataConnection += new valreza.Data.Controls.DataConnectionChangedEventHandler(this.dbConnectionControl1_ChangedDataConnection);
            // 
            // columnFieldReationControl1
            // 
            this.columnFieldReationControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.columnFieldReationControl1.Location = new System.Drawing.Point(0, 0);
            this.columnFieldReationControl1.Name = "columnFieldReationControl1";
            this.columnFieldReationControl1.Size = new System.Drawing.Size(619, 577);
            this.columnFieldReationControl1.TabIndex = 0;
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtraTabPageConnection;
            this.xtraTabControl1.Size = new System.Drawing.Size(626, 606);
            this.xtraTabControl1.TabIndex = 39;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageConnection,
            this.xtraTabPage2});
            // 
            // xtraTabPageConnection
            // 
            this.xtraTabPageConnection.Controls.Add(this.label3);
            this.xtraTabPageConnection.Controls.Add(this.dbConnectionControl1);
            this.xtraTabPageConnection.Controls.Add(this.label2);
            this.xtraTabPageConnection.Controls.Add(this.tlbTableRecognition);
            this.xtraTabPageConnection.Controls.Add(this.txtValue);
            this.xtraTabPageConnection.Controls.Add(this.tlbTableCompletion);
            this.xtraTabPageConnection.Controls.Add(this.cscDocType);
            this.xtraTabPageConnection.Controls.Add(this.label1);
            this.xtraTabPageConnection.Controls.Add(this.cscCheckOut);
            this.xtraTabPageConnection.Controls.Add(this.txtSuffix);
            this.xtraTabPageConnection.Controls.Add(this.cscSupplier);
            this.xtraTabPageConnection.Controls.Add(this.cscIdName);
            this.xtraTabPageConnection.Controls.Add(this.cscScanDate);
            this.xtraTabPageConnection.Name = "xtraTabPageConnection";
            this.xtraTabPageConnection.Size = new System.Drawing.Size(619, 577);
            this.xtraTabPageConnection.Text = "Verbindung & Allgemeines";
            // 
            // xtraTabPage2
            // 
            this.xtraTabPage2.Controls.Add(this.columnFieldReationControl1);
            this.xtraTabPage2.Name = "xtraTabPage2";
            this.xtraTabPage2.Size = new System.Drawing.Size(619, 577);
            this.xtraTabPage2.Text = "Spalten & Felder";
            // 
            // HeaderQsConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControl1);
            this.Name = "HeaderQsConfiguration";
            this.Size = new System.Drawing.Size(626, 606);
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtraTabPageConnection.ResumeLayout(false);
            this.xtraTabPageConnection.PerformLayout();
            this.xtraTabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

		}

        private valreza.Data.Controls.TableSelectControl tlbTableCompletion;
        private valreza.Data.Controls.TableSelectControl tlbTableRecognition;
        private System.Windows.Forms.TextBox txtSuffix;
        private System.Windows.Forms.Label label1;
        private valreza.Data.Controls.DBConnectionControl dbConnectionControl1;
        private ColumnFieldReactionControl columnFieldReationControl1;
        private valreza.Data.Controls.ColumnSelectControl cscIdName;
        private valreza.Data.Controls.ColumnSelectControl cscSupplier;
        private valreza.Data.Controls.ColumnSelectControl cscScanDate;
        private valreza.Data.Controls.ColumnSelectControl cscCheckOut;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtValue;
        private valreza.Data.Controls.ColumnSelectControl cscDocType;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageConnection;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage2;
    }
}
