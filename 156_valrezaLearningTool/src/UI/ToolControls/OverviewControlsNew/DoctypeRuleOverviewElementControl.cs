/*
 * Display row for a document type rule in the rule overviews. Initialize fills three labels from
 * an OverviewRuleData: its list number, the rule's values and the name of its sender. Values come
 * from the fingerprint when there are any, otherwise from keyword and field value, and a failing
 * sender lookup is logged and leaves the sender empty instead of breaking the row.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.LearningTool.UI.ToolControls.OverviewControlsNew;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// One row of the document type rule overviews: the number of the rule group, the values of
    /// the document that the rule was trained on (its fingerprint values or keyword) and the sender.
    /// </summary>
    public class DoctypeRuleOverviewElementControl : ControlBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DoctypeRuleOverviewElementControl));

        private TableLayoutPanel tableLayoutPanel1;
        private Label lblNumber;
        private Label lblValues;
        private Label lblSender;
        private ToolTip toolTip1;
        private IContainer components = null;

        public DoctypeRuleOverviewElementControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The rule shown in this row; set by Initialize.
        /// </summary>
        public OverviewRuleData RuleData { get; set; }

        public IWorkingObject WorkingObject { get; set; }

        public EventHandler btnFilter_Click { get; set; }

        public void Initialize(OverviewRuleData ruleData)
        {
            // The rule is required; every label below is read from it.
            if (ruleData == null) throw new ArgumentNullException("ruleData");

            RuleData = ruleData;

            // A ListPositionIndex of 3 shows as "#3".
            lblNumber.Text = "#" + ruleData.ListPositionIndex;

            // A doctype rule is a fingerprint of the document; without fingerprint values the
            // keyword and value of the rule are shown.
            if (ruleData.FingerprintValues != null && ruleData.FingerprintValues.Count > 0)
            {
                // The label shows the short form, cut off with an ellipsis if too wide, and the
                // tooltip the full fingerprint text.
                lblValues.Text = ruleData.FingerprintValueForDisplayShort;
                toolTip1.SetToolTip(lblValues, ruleData.FingerprintValueForDisplay);
            }
            else
            {
                // Keyword "Total" with a blank field value shows "Total"; with field value "12.50"
                // it shows "Total 12.50".
                lblValues.Text = string.IsNullOrWhiteSpace(ruleData.Fieldvalue)
                    ? ruleData.Keyword
                    : ruleData.Keyword + " " + ruleData.Fieldvalue;
            }

            // The sender is only shown; a rule whose sender cannot be found keeps the row.
            try
            {
                var supplier = OverviewHelper.GetSupplierForRuleData(ruleData);
                lblSender.Text = supplier != null ? supplier.FullName : string.Empty;
            }
            catch (Exception ex)
            {
                // The error is logged and the row keeps an empty sender instead of failing.
                _log.Error(ex);
                lblSender.Text = string.Empty;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The number column is 57 pixels, values 490, sender 240, and the fourth column takes the
        /// rest. The 5-pixel top padding plus the 61-pixel table give the row's height of 66.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblNumber = new System.Windows.Forms.Label();
            this.lblValues = new System.Windows.Forms.Label();
            this.lblSender = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 57F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 490F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 240F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblNumber, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblValues, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblSender, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 5);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1055, 61);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblNumber
            // 
            this.lblNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNumber.Name = "lblNumber";
            this.lblNumber.TabIndex = 0;
            this.lblNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblValues
            // 
            this.lblValues.AutoEllipsis = true;
            this.lblValues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblValues.Name = "lblValues";
            this.lblValues.TabIndex = 1;
            this.lblValues.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSender
            // 
            this.lblSender.AutoEllipsis = true;
            this.lblSender.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSender.Name = "lblSender";
            this.lblSender.TabIndex = 2;
            this.lblSender.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DoctypeRuleOverviewElementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DoctypeRuleOverviewElementControl";
            this.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.Size = new System.Drawing.Size(1055, 66);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
