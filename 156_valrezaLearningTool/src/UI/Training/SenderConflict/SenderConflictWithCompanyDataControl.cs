/*
 * Shows a sender conflict against company data. Assigning SenderConflict writes the conflict's
 * keyword into a red label and passes its current fingerprint to the embedded
 * FingerprintConflictControl. Assigning the same instance again does nothing. Any exception raised
 * while updating, including the one raised by assigning null, is passed to HandleException.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.ValueObjects.Training.SenderConflict;

namespace valreza.LearningTool.UI.Training.SenderConflict
{
    public class SenderConflictWithCompanyDataControl : ControlBaseWithServices
    {
        private SenderConflictInfoByClientData _senderConflict = null;
        private Label companyDataLabel;
        private FingerprintConflictControl fingerprintControl;
        private TableLayoutPanel tableLayoutPanel1;
        private Label conflictTypeLabel;
        private FlowLayoutPanel flowLayoutPanel1;
        private IContainer components = null;

        public SenderConflictWithCompanyDataControl()
        {
            InitializeComponent();


            // The themed background and border of the header strip are applied only at runtime,
            // not in the designer.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                LayoutContainer lc = LayoutContainer.CurrentLayoutContainer;
                flowLayoutPanel1.BackColor = lc.AlternatingOddControls;
                flowLayoutPanel1.BorderStyle = BorderStyle.FixedSingle;
            }
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so it is only ever set
        /// from code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SenderConflictInfoByClientData SenderConflict
        {
            get { return _senderConflict; }
            set
            {
                if(_senderConflict != value)
                {
                    _senderConflict = value;
                    OnSenderConflictChanged();
                }
            }
        }
        
        private void OnSenderConflictChanged()
        {
            try
            {
                companyDataLabel.Text = _senderConflict.Keyword;
                companyDataLabel.ForeColor = LayoutContainer.CurrentLayoutContainer.Admin_Red;
                fingerprintControl.Fingerprint = _senderConflict.CurrentFingerprint;
            }
            catch (Exception e)
            {
                HandleException(e);
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A two-row table fills the control. The 20-pixel header row holds the fixed caption and
        /// the keyword label across all three columns. The 80-pixel row holds the fingerprint
        /// control, and the table and control auto-size around it, growing and shrinking with its
        /// content.
        /// </summary>
        private void InitializeComponent()
        {
            companyDataLabel = new Label();
            conflictTypeLabel = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            fingerprintControl = new FingerprintConflictControl();
            flowLayoutPanel1 = new FlowLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // companyDataLabel
            // 
            companyDataLabel.AutoSize = true;
            companyDataLabel.Font = new Font("Arial Rounded MT Bold", 8.25F);
            companyDataLabel.Location = new Point(189, 0);
            companyDataLabel.Name = "companyDataLabel";
            companyDataLabel.Size = new Size(95, 12);
            companyDataLabel.TabIndex = 2;
            companyDataLabel.Text = "<CompanyData>";
            companyDataLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // conflictTypeLabel
            // 
            conflictTypeLabel.AutoSize = true;
            conflictTypeLabel.Font = new Font("Arial Rounded MT Bold", 8.25F);
            conflictTypeLabel.Location = new Point(3, 0);
            conflictTypeLabel.Name = "conflictTypeLabel";
            conflictTypeLabel.Size = new Size(180, 12);
            conflictTypeLabel.TabIndex = 2;
            conflictTypeLabel.Text = "Konflikt mit Firmendaten durch:";
            conflictTypeLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
            tableLayoutPanel1.Controls.Add(fingerprintControl, 0, 1);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
            tableLayoutPanel1.Size = new Size(806, 116);
            tableLayoutPanel1.TabIndex = 36;
            // 
            // fingerprintControl
            // 
            fingerprintControl.AutoSize = true;
            fingerprintControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.SetColumnSpan(fingerprintControl, 3);
            fingerprintControl.Dock = DockStyle.Fill;
            fingerprintControl.Location = new Point(3, 23);
            fingerprintControl.MinimumSize = new Size(800, 80);
            fingerprintControl.Name = "fingerprintControl";
            fingerprintControl.Prefix = null;
            fingerprintControl.Size = new Size(800, 90);
            fingerprintControl.TabIndex = 35;
            // 
            // flowLayoutPanel1
            // 
            tableLayoutPanel1.SetColumnSpan(flowLayoutPanel1, 3);
            flowLayoutPanel1.Controls.Add(conflictTypeLabel);
            flowLayoutPanel1.Controls.Add(companyDataLabel);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.Location = new Point(3, 3);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(800, 14);
            flowLayoutPanel1.TabIndex = 3;
            // 
            // SenderConflictWithCompanyDataControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BorderStyle = BorderStyle.Fixed3D;
            Controls.Add(tableLayoutPanel1);
            MinimumSize = new Size(800, 120);
            Name = "SenderConflictWithCompanyDataControl";
            Size = new Size(806, 116);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
