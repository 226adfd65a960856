/*
 * Builds a reusable block with a header row above an elements area. InitializeComponent stacks a
 * seven-column header table over an auto-sizing elements panel inside a top-docked root table. The
 * constructor then translates the rule label and gives it a tooltip. Callers set Header and
 * HasRules and fill ElementsPanel with their own controls.
 */
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Translation;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors;

namespace valreza.LearningTool.UI.ToolControls.OverviewControlsNew
{
    public class MainOverviewHeaderedElementsControl : ControlBaseWithServices
    {
        private TableLayoutPanel pnlHeaders;
        private System.Windows.Forms.Label lblTotalRuleCount;
        private Label lblHeader;
        private Panel pnlIgnoring;
        private Panel pnlElements;
        private TableLayoutPanel pnlRoot;

        private System.ComponentModel.IContainer components = null;

        public MainOverviewHeaderedElementsControl()
        {
            InitializeComponent();

            // In the designer, the rule label keeps its placeholder text and gets no tooltip.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                Translate();
                SetToolTips();
            }
        }

        private void Translate()
        {
            lblTotalRuleCount.Text = TranslationService.Translate(TranslationKeys.Regeln);
        }

        private void SetToolTips()
        {
            // Short 30 ms delays make the tooltip appear almost at once, and ShowAlways shows it
            // even when the form is inactive.
            var toolTip = new ToolTip
            {
                Active = true,
                AutomaticDelay = 30,
                AutoPopDelay = 10000,
                InitialDelay = 30,
                ReshowDelay = 200,
                ShowAlways = true,
            };

            string strRegelAnzahlTooltip = TranslationService.Translate(TranslationKeys.Anzahl_trainierter_Regeln);

            toolTip.SetToolTip(lblTotalRuleCount, strRegelAnzahlTooltip);
        }

        [Browsable(true)]
        public string Header
        {
            get => lblHeader.Text;
            set => lblHeader.Text = value;
        }

        [Browsable(true)]
        public bool HasRules
        {
            // Hiding the label does not collapse its column, because that column has a fixed width
            // of 100 pixels.
            get => lblTotalRuleCount.Visible;
            set => lblTotalRuleCount.Visible = value;
        }

        [Browsable(false)]
        public Panel ElementsPanel
        {
            // Controls added here grow the block, since this panel, the root table and the control
            // all auto-size.
            get => pnlElements;
        }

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
            pnlHeaders = new TableLayoutPanel();
            lblTotalRuleCount = new Label();
            lblHeader = new Label();
            pnlIgnoring = new Panel();
            pnlElements = new Panel();
            pnlRoot = new TableLayoutPanel();
            pnlHeaders.SuspendLayout();
            pnlRoot.SuspendLayout();
            SuspendLayout();

            pnlHeaders.ColumnCount = 7;
            pnlHeaders.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            pnlHeaders.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            pnlHeaders.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
            pnlHeaders.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
            pnlHeaders.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 195F));
            pnlHeaders.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 85F));
            pnlHeaders.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 85F));
            pnlHeaders.Controls.Add(lblTotalRuleCount, 1, 0);
            pnlHeaders.Controls.Add(lblHeader, 0, 0);
            pnlHeaders.Controls.Add(pnlIgnoring, 6, 0);
            pnlHeaders.Dock = DockStyle.Fill;
            pnlHeaders.Location = new Point(0, 3);
            pnlHeaders.Margin = new Padding(0, 3, 0, 3);
            pnlHeaders.Name = "pnlHeaders";
            pnlHeaders.RowCount = 1;
            pnlHeaders.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            pnlHeaders.Size = new Size(802, 28);
            pnlHeaders.TabIndex = 22;
            lblTotalRuleCount.Cursor = Cursors.Default;
            lblTotalRuleCount.Font = new Font("Arial Rounded MT Bold", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblTotalRuleCount.Location = new Point(190, 0);
            lblTotalRuleCount.Name = "lblTotalRuleCount";
            lblTotalRuleCount.Padding = new Padding(1);
            lblTotalRuleCount.Size = new Size(94, 28);
            lblTotalRuleCount.TabIndex = 1;
            lblTotalRuleCount.Text = "Regeln";
            lblTotalRuleCount.TextAlign = ContentAlignment.MiddleLeft;
            lblHeader.Dock = DockStyle.Fill;
            lblHeader.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblHeader.ImageAlign = ContentAlignment.MiddleLeft;
            lblHeader.Location = new Point(3, 0);
            lblHeader.Name = "lblHeader";
            lblHeader.Padding = new Padding(0, 1, 1, 1);
            lblHeader.Size = new Size(181, 28);
            lblHeader.TabIndex = 0;
            lblHeader.Text = "Header";
            lblHeader.TextAlign = ContentAlignment.MiddleLeft;
            pnlIgnoring.Dock = DockStyle.Fill;
            pnlIgnoring.Location = new Point(720, 3);
            pnlIgnoring.Name = "pnlIgnoring";
            pnlIgnoring.Size = new Size(79, 22);
            pnlIgnoring.TabIndex = 5;
            pnlElements.AutoSize = true;
            pnlElements.Dock = DockStyle.Fill;
            pnlElements.Location = new Point(0, 34);
            pnlElements.Margin = new Padding(0);
            pnlElements.MinimumSize = new Size(0, 20);
            pnlElements.Name = "pnlElements";
            pnlElements.Size = new Size(802, 20);
            pnlElements.TabIndex = 24;
            pnlRoot.AutoSize = true;
            pnlRoot.ColumnCount = 1;
            pnlRoot.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            pnlRoot.Controls.Add(pnlHeaders, 0, 0);
            pnlRoot.Controls.Add(pnlElements, 0, 1);
            pnlRoot.Dock = DockStyle.Top;
            pnlRoot.Location = new Point(0, 0);
            pnlRoot.Margin = new Padding(0);
            pnlRoot.Name = "pnlRoot";
            pnlRoot.RowCount = 2;
            pnlRoot.RowStyles.Add(new RowStyle());
            pnlRoot.RowStyles.Add(new RowStyle());
            pnlRoot.Size = new Size(802, 54);
            pnlRoot.TabIndex = 25;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            AutoSize = true;
            Controls.Add(pnlRoot);
            Name = "MainOverviewHeaderedElementsControl";
            Size = new Size(802, 68);
            pnlHeaders.ResumeLayout(false);
            pnlRoot.ResumeLayout(false);
            pnlRoot.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
