using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Controls;

namespace valreza.Nornetix.Completion.Controls
{
    public sealed partial class LineItemDataControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.sumPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.grossTotalDiffControl = new SumDiffControl();
            this.netTotalSumDiffControl = new SumDiffControl();
            this.net1DiffControl = new SumDiffControl();
            this.net2DiffControl = new SumDiffControl();
            this.sumDiffControl8 = new SumDiffControl();
            this.vat7SumDiffControl = new SumDiffControl();
            this.expendituresSumDiffControl = new SumDiffControl();
            this.usedPartsSumDiffControl = new SumDiffControl();
            this.sumGoodwillSumDiffControl = new SumDiffControl();
            this.sumDiscountSumDiffControl = new SumDiffControl();
            this.sumPartsSumDiffControl = new SumDiffControl();
            this.sumWagesSumDiffControl = new SumDiffControl();
            this.totalAvisGrossBeforeCashDiscountSumDiffControl = new SumDiffControl();
            this.lohnverteilungGroupBox = new System.Windows.Forms.GroupBox();
            this.lvLohnFieldControl = new SumFieldControl();
            this.lvTeileFieldControl = new SumFieldControl();
            this.lvLackierungFieldControl = new SumFieldControl();
            this.lvNebenkostenFieldControl = new SumFieldControl();
            this.lineItemDataGridView = new CompletionDataGridView();
            this.lineItemBorderPanel = new System.Windows.Forms.Panel();
            this.sumPanel.SuspendLayout();
            this.lohnverteilungGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lineItemDataGridView)).BeginInit();
            this.lineItemBorderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // sumPanel
            // 
            this.sumPanel.AutoScroll = true;
            this.sumPanel.AutoSize = true;
            this.sumPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.sumPanel.Controls.Add(this.grossTotalDiffControl);
            this.sumPanel.Controls.Add(this.netTotalSumDiffControl);
            this.sumPanel.Controls.Add(this.net1DiffControl);
            this.sumPanel.Controls.Add(this.net2DiffControl);
            this.sumPanel.Controls.Add(this.sumDiffControl8);
            this.sumPanel.Controls.Add(this.vat7SumDiffControl);
            this.sumPanel.Controls.Add(this.expendituresSumDiffControl);
            this.sumPanel.Controls.Add(this.usedPartsSumDiffControl);
            this.sumPanel.Controls.Add(this.sumGoodwillSumDiffControl);
            this.sumPanel.Controls.Add(this.sumDiscountSumDiffControl);
            this.sumPanel.Controls.Add(this.sumPartsSumDiffControl);
            this.sumPanel.Controls.Add(this.sumWagesSumDiffControl);
            this.sumPanel.Controls.Add(this.totalAvisGrossBeforeCashDiscountSumDiffControl);
            this.sumPanel.Controls.Add(this.lohnverteilungGroupBox);
            this.sumPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sumPanel.Location = new System.Drawing.Point(0, 220);
            this.sumPanel.Name = "sumPanel";
            this.sumPanel.Size = new System.Drawing.Size(826, 411);
            this.sumPanel.TabIndex = 26;
            // 
            // grossTotalDiffControl
            // 
            this.grossTotalDiffControl.Caption = "Brutto";
            this.grossTotalDiffControl.FindOcrItem = false;
            this.grossTotalDiffControl.IgnoreInitializationFromFields = false;
            this.grossTotalDiffControl.InternalNameOfField = null;
            this.grossTotalDiffControl.Location = new System.Drawing.Point(3, 3);
            this.grossTotalDiffControl.ManualEdited = false;
            this.grossTotalDiffControl.Name = "grossTotalDiffControl";
            this.grossTotalDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.grossTotalDiffControl.RefName = "GrossTotal";
            this.grossTotalDiffControl.Size = new System.Drawing.Size(141, 94);
            this.grossTotalDiffControl.TabIndex = 42;
            this.grossTotalDiffControl.TabStop = false;
            this.grossTotalDiffControl.Visible = false;
            // 
            // netTotalSumDiffControl
            // 
            this.netTotalSumDiffControl.Caption = "Netto";
            this.netTotalSumDiffControl.FindOcrItem = false;
            this.netTotalSumDiffControl.IgnoreInitializationFromFields = false;
            this.netTotalSumDiffControl.InternalNameOfField = null;
            this.netTotalSumDiffControl.Location = new System.Drawing.Point(150, 3);
            this.netTotalSumDiffControl.ManualEdited = false;
            this.netTotalSumDiffControl.Name = "netTotalSumDiffControl";
            this.netTotalSumDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.netTotalSumDiffControl.RefName = "NetTotal";
            this.netTotalSumDiffControl.Size = new System.Drawing.Size(141, 94);
            this.netTotalSumDiffControl.TabIndex = 34;
            this.netTotalSumDiffControl.TabStop = false;
            this.netTotalSumDiffControl.Visible = false;
            // 
            // net1DiffControl
            // 
            this.net1DiffControl.Caption = "Netto 19%";
            this.net1DiffControl.FindOcrItem = false;
            this.net1DiffControl.IgnoreInitializationFromFields = false;
            this.net1DiffControl.InternalNameOfField = null;
            this.net1DiffControl.Location = new System.Drawing.Point(297, 3);
            this.net1DiffControl.ManualEdited = false;
            this.net1DiffControl.Name = "net1DiffControl";
            this.net1DiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.net1DiffControl.RefName = "Net19";
            this.net1DiffControl.Size = new System.Drawing.Size(141, 94);
            this.net1DiffControl.TabIndex = 39;
            this.net1DiffControl.TabStop = false;
            this.net1DiffControl.Visible = false;
            // 
            // net2DiffControl
            // 
            this.net2DiffControl.Caption = "Netto 7%";
            this.net2DiffControl.FindOcrItem = false;
            this.net2DiffControl.IgnoreInitializationFromFields = false;
            this.net2DiffControl.InternalNameOfField = null;
            this.net2DiffControl.Location = new System.Drawing.Point(444, 3);
            this.net2DiffControl.ManualEdited = false;
            this.net2DiffControl.Name = "net2DiffControl";
            this.net2DiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.net2DiffControl.RefName = "Net7";
            this.net2DiffControl.Size = new System.Drawing.Size(141, 94);
            this.net2DiffControl.TabIndex = 40;
            this.net2DiffControl.TabStop = false;
            this.net2DiffControl.Visible = false;
            // 
            // sumDiffControl8
            // 
            this.sumDiffControl8.Caption = "19%";
            this.sumDiffControl8.FindOcrItem = false;
            this.sumDiffControl8.IgnoreInitializationFromFields = false;
            this.sumDiffControl8.InternalNameOfField = null;
            this.sumDiffControl8.Location = new System.Drawing.Point(591, 3);
            this.sumDiffControl8.ManualEdited = false;
            this.sumDiffControl8.Name = "sumDiffControl8";
            this.sumDiffControl8.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.sumDiffControl8.RefName = "Vat19";
            this.sumDiffControl8.Size = new System.Drawing.Size(141, 94);
            this.sumDiffControl8.TabIndex = 37;
            this.sumDiffControl8.TabStop = false;
            this.sumDiffControl8.Visible = false;
            // 
            // vat7SumDiffControl
            // 
            this.vat7SumDiffControl.Caption = "7%";
            this.vat7SumDiffControl.FindOcrItem = false;
            this.vat7SumDiffControl.IgnoreInitializationFromFields = false;
            this.vat7SumDiffControl.InternalNameOfField = null;
            this.vat7SumDiffControl.Location = new System.Drawing.Point(3, 103);
            this.vat7SumDiffControl.ManualEdited = false;
            this.vat7SumDiffControl.Name = "vat7SumDiffControl";
            this.vat7SumDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.vat7SumDiffControl.RefName = "Vat7";
            this.vat7SumDiffControl.Size = new System.Drawing.Size(141, 94);
            this.vat7SumDiffControl.TabIndex = 38;
            this.vat7SumDiffControl.TabStop = false;
            this.vat7SumDiffControl.Visible = false;
            // 
            // expendituresSumDiffControl
            // 
            this.expendituresSumDiffControl.Caption = "Auslagen";
            this.expendituresSumDiffControl.FindOcrItem = false;
            this.expendituresSumDiffControl.IgnoreInitializationFromFields = false;
            this.expendituresSumDiffControl.InternalNameOfField = null;
            this.expendituresSumDiffControl.Location = new System.Drawing.Point(150, 103);
            this.expendituresSumDiffControl.ManualEdited = false;
            this.expendituresSumDiffControl.Name = "expendituresSumDiffControl";
            this.expendituresSumDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.expendituresSumDiffControl.RefName = "Expenditures";
            this.expendituresSumDiffControl.Size = new System.Drawing.Size(141, 94);
            this.expendituresSumDiffControl.TabIndex = 36;
            this.expendituresSumDiffControl.TabStop = false;
            this.expendituresSumDiffControl.Visible = false;
            // 
            // usedPartsSumDiffControl
            // 
            this.usedPartsSumDiffControl.Caption = "Altteile";
            this.usedPartsSumDiffControl.FindOcrItem = false;
            this.usedPartsSumDiffControl.IgnoreInitializationFromFields = false;
            this.usedPartsSumDiffControl.InternalNameOfField = null;
            this.usedPartsSumDiffControl.Location = new System.Drawing.Point(297, 103);
            this.usedPartsSumDiffControl.ManualEdited = false;
            this.usedPartsSumDiffControl.Name = "usedPartsSumDiffControl";
            this.usedPartsSumDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.usedPartsSumDiffControl.RefName = "UsedPartTax";
            this.usedPartsSumDiffControl.Size = new System.Drawing.Size(141, 94);
            this.usedPartsSumDiffControl.TabIndex = 35;
            this.usedPartsSumDiffControl.TabStop = false;
            this.usedPartsSumDiffControl.Visible = false;
            // 
            // sumGoodwillSumDiffControl
            // 
            this.sumGoodwillSumDiffControl.Caption = "Kulanz";
            this.sumGoodwillSumDiffControl.FindOcrItem = false;
            this.sumGoodwillSumDiffControl.IgnoreInitializationFromFields = false;
            this.sumGoodwillSumDiffControl.InternalNameOfField = null;
            this.sumGoodwillSumDiffControl.Location = new System.Drawing.Point(444, 103);
            this.sumGoodwillSumDiffControl.ManualEdited = false;
            this.sumGoodwillSumDiffControl.Name = "sumGoodwillSumDiffControl";
            this.sumGoodwillSumDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.sumGoodwillSumDiffControl.RefName = "SumGoodwill";
            this.sumGoodwillSumDiffControl.Size = new System.Drawing.Size(141, 94);
            this.sumGoodwillSumDiffControl.TabIndex = 33;
            this.sumGoodwillSumDiffControl.TabStop = false;
            this.sumGoodwillSumDiffControl.Visible = false;
            // 
            // sumDiscountSumDiffControl
            // 
            this.sumDiscountSumDiffControl.Caption = "Rabatt";
            this.sumDiscountSumDiffControl.FindOcrItem = false;
            this.sumDiscountSumDiffControl.IgnoreInitializationFromFields = false;
            this.sumDiscountSumDiffControl.InternalNameOfField = null;
            this.sumDiscountSumDiffControl.Location = new System.Drawing.Point(591, 103);
            this.sumDiscountSumDiffControl.ManualEdited = false;
            this.sumDiscountSumDiffControl.Name = "sumDiscountSumDiffControl";
            this.sumDiscountSumDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.sumDiscountSumDiffControl.RefName = "SumDiscount";
            this.sumDiscountSumDiffControl.Size = new System.Drawing.Size(141, 94);
            this.sumDiscountSumDiffControl.TabIndex = 32;
            this.sumDiscountSumDiffControl.TabStop = false;
            this.sumDiscountSumDiffControl.Visible = false;
            // 
            // sumPartsSumDiffControl
            // 
            this.sumPartsSumDiffControl.Caption = "Teile";
            this.sumPartsSumDiffControl.FindOcrItem = false;
            this.sumPartsSumDiffControl.IgnoreInitializationFromFields = false;
            this.sumPartsSumDiffControl.InternalNameOfField = null;
            this.sumPartsSumDiffControl.Location = new System.Drawing.Point(3, 203);
            this.sumPartsSumDiffControl.ManualEdited = false;
            this.sumPartsSumDiffControl.Name = "sumPartsSumDiffControl";
            this.sumPartsSumDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.sumPartsSumDiffControl.RefName = "SumParts";
            this.sumPartsSumDiffControl.Size = new System.Drawing.Size(141, 94);
            this.sumPartsSumDiffControl.TabIndex = 31;
            this.sumPartsSumDiffControl.TabStop = false;
            this.sumPartsSumDiffControl.Visible = false;
            // 
            // sumWagesSumDiffControl
            // 
            this.sumWagesSumDiffControl.Caption = "Lohn";
            this.sumWagesSumDiffControl.FindOcrItem = false;
            this.sumWagesSumDiffControl.IgnoreInitializationFromFields = false;
            this.sumWagesSumDiffControl.InternalNameOfField = null;
            this.sumWagesSumDiffControl.Location = new System.Drawing.Point(150, 203);
            this.sumWagesSumDiffControl.ManualEdited = false;
            this.sumWagesSumDiffControl.Name = "sumWagesSumDiffControl";
            this.sumWagesSumDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.sumWagesSumDiffControl.RefName = "SumWages";
            this.sumWagesSumDiffControl.Size = new System.Drawing.Size(141, 94);
            this.sumWagesSumDiffControl.TabIndex = 30;
            this.sumWagesSumDiffControl.TabStop = false;
            this.sumWagesSumDiffControl.Visible = false;
            // 
            // totalAvisGrossBeforeCashDiscountSumDiffControl
            // 
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.Caption = "Gesamtbetrag vor Abzügen";
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.FindOcrItem = false;
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.IgnoreInitializationFromFields = false;
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.InternalNameOfField = "TotalAvisGrossBeforeCashDiscount";
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.Location = new System.Drawing.Point(297, 203);
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.ManualEdited = false;
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.Name = "totalAvisGrossBeforeCashDiscountSumDiffControl";
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.Padding = new System.Windows.Forms.Padding(0, 0, 6, 0);
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.RefName = "TotalAvisGrossBeforeCashDiscount";
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.Size = new System.Drawing.Size(141, 94);
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.TabIndex = 43;
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.TabStop = false;
            this.totalAvisGrossBeforeCashDiscountSumDiffControl.Visible = false;
            // 
            // lohnverteilungGroupBox
            // 
            this.lohnverteilungGroupBox.Controls.Add(this.lvLohnFieldControl);
            this.lohnverteilungGroupBox.Controls.Add(this.lvTeileFieldControl);
            this.lohnverteilungGroupBox.Controls.Add(this.lvLackierungFieldControl);
            this.lohnverteilungGroupBox.Controls.Add(this.lvNebenkostenFieldControl);
            this.lohnverteilungGroupBox.Location = new System.Drawing.Point(444, 203);
            this.lohnverteilungGroupBox.Name = "lohnverteilungGroupBox";
            this.lohnverteilungGroupBox.Size = new System.Drawing.Size(153, 116);
            this.lohnverteilungGroupBox.TabIndex = 41;
            this.lohnverteilungGroupBox.TabStop = false;
            this.lohnverteilungGroupBox.Text = "Lohnverteilung";
            this.lohnverteilungGroupBox.Visible = false;
            // 
            // lvLohnFieldControl
            // 
            this.lvLohnFieldControl.Caption = "Lohn";
            this.lvLohnFieldControl.Location = new System.Drawing.Point(6, 19);
            this.lvLohnFieldControl.Name = "lvLohnFieldControl";
            this.lvLohnFieldControl.ReadOnly = true;
            this.lvLohnFieldControl.RefName = "WageSumWages";
            this.lvLohnFieldControl.Size = new System.Drawing.Size(141, 22);
            this.lvLohnFieldControl.TabIndex = 19;
            this.lvLohnFieldControl.TabStop = false;
            // 
            // lvTeileFieldControl
            // 
            this.lvTeileFieldControl.Caption = "Teile";
            this.lvTeileFieldControl.Location = new System.Drawing.Point(6, 41);
            this.lvTeileFieldControl.Name = "lvTeileFieldControl";
            this.lvTeileFieldControl.ReadOnly = true;
            this.lvTeileFieldControl.RefName = "WageSumParts";
            this.lvTeileFieldControl.Size = new System.Drawing.Size(141, 22);
            this.lvTeileFieldControl.TabIndex = 20;
            this.lvTeileFieldControl.TabStop = false;
            // 
            // lvLackierungFieldControl
            // 
            this.lvLackierungFieldControl.Caption = "Lackierung";
            this.lvLackierungFieldControl.Location = new System.Drawing.Point(6, 63);
            this.lvLackierungFieldControl.Name = "lvLackierungFieldControl";
            this.lvLackierungFieldControl.ReadOnly = true;
            this.lvLackierungFieldControl.RefName = "WageSumPaint";
            this.lvLackierungFieldControl.Size = new System.Drawing.Size(141, 22);
            this.lvLackierungFieldControl.TabIndex = 21;
            this.lvLackierungFieldControl.TabStop = false;
            // 
            // lvNebenkostenFieldControl
            // 
            this.lvNebenkostenFieldControl.Caption = "Nebenkost.";
            this.lvNebenkostenFieldControl.Location = new System.Drawing.Point(6, 85);
            this.lvNebenkostenFieldControl.Name = "lvNebenkostenFieldControl";
            this.lvNebenkostenFieldControl.ReadOnly = true;
            this.lvNebenkostenFieldControl.RefName = "WageSumAdditionalCosts";
            this.lvNebenkostenFieldControl.Size = new System.Drawing.Size(141, 22);
            this.lvNebenkostenFieldControl.TabIndex = 22;
            this.lvNebenkostenFieldControl.TabStop = false;
            // 
            // lineItemDataGridView
            // 
            this.lineItemDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lineItemDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.lineItemDataGridView.CurrentCompletionCell = null;
            this.lineItemDataGridView.FirstColumnToSelect = 0;
            this.lineItemDataGridView.LineItemTableId = -1;
            this.lineItemDataGridView.Location = new System.Drawing.Point(3, 3);
            this.lineItemDataGridView.LocationIsFixed = false;
            this.lineItemDataGridView.Name = "lineItemDataGridView";
            this.lineItemDataGridView.NeedsValidation = false;
            this.lineItemDataGridView.NeedsValidationEventsEnabled = true;
            this.lineItemDataGridView.Size = new System.Drawing.Size(820, 214);
            this.lineItemDataGridView.SkipSelectNextCellOnLookupEntry = false;
            this.lineItemDataGridView.TabIndex = 3;
            this.lineItemDataGridView.ValueChangedValidationEnabled = false;
            this.lineItemDataGridView.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.lineItemDataGridView_ColumnWidthChanged);
            // 
            // lineItemBorderPanel
            // 
            this.lineItemBorderPanel.Controls.Add(this.lineItemDataGridView);
            this.lineItemBorderPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.lineItemBorderPanel.Location = new System.Drawing.Point(0, 0);
            this.lineItemBorderPanel.Name = "lineItemBorderPanel";
            this.lineItemBorderPanel.Size = new System.Drawing.Size(826, 220);
            this.lineItemBorderPanel.TabIndex = 27;
            // 
            // LineItemDataControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sumPanel);
            this.Controls.Add(this.lineItemBorderPanel);
            this.MinimumSize = new System.Drawing.Size(600, 333);
            this.Name = "LineItemDataControl";
            this.Size = new System.Drawing.Size(826, 631);
            this.Load += new System.EventHandler(this.LineItemDataControl_Load);
            this.Enter += new System.EventHandler(this.LineItemDataControl_Enter);
            this.Leave += new System.EventHandler(this.LineItemDataControl_Leave);
            this.sumPanel.ResumeLayout(false);
            this.lohnverteilungGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lineItemDataGridView)).EndInit();
            this.lineItemBorderPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CompletionDataGridView lineItemDataGridView;
        private SumFieldControl lvNebenkostenFieldControl;
        private SumFieldControl lvLackierungFieldControl;
        private SumFieldControl lvTeileFieldControl;
        private SumFieldControl lvLohnFieldControl;
        private System.Windows.Forms.FlowLayoutPanel sumPanel;
        private SumDiffControl net2DiffControl;
        private SumDiffControl net1DiffControl;
        private SumDiffControl vat7SumDiffControl;
        private SumDiffControl sumDiffControl8;
        private SumDiffControl expendituresSumDiffControl;
        private SumDiffControl usedPartsSumDiffControl;
        private SumDiffControl netTotalSumDiffControl;
        private SumDiffControl sumGoodwillSumDiffControl;
        private SumDiffControl sumDiscountSumDiffControl;
        private SumDiffControl sumPartsSumDiffControl;
        private SumDiffControl sumWagesSumDiffControl;
        private System.Windows.Forms.GroupBox lohnverteilungGroupBox;
        private System.Windows.Forms.Panel lineItemBorderPanel;
        private SumDiffControl grossTotalDiffControl;
        private SumDiffControl totalAvisGrossBeforeCashDiscountSumDiffControl;
    }
}
