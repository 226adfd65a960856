/*
 * Display row for one rule in the rule overviews, with clickable view, edit and delete icons.
 * Initialize fills number, keyword, value and sender from an OverviewRuleData and hides the number
 * and actions; the hosting overview then calls SetFirstControl on the top row of each group and
 * SetLastControl on its bottom row. A click on an icon raises the matching event with this row as
 * sender, so the handler reads RuleData or WorkingObject from the sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.UIClasses;
using valreza.LearningTool.UI.ToolControls.HeaderControls;
using valreza.Translation;

namespace valreza.LearningTool.UI.ToolControls.OverviewControlsNew
{
    /// <summary>
    /// One row of the rule overviews (by field and by sender): the number of the rule group, the
    /// keyword, the value (with its format when the field has one), the sender, and the view, edit
    /// and delete actions, which the overview handles through the Label…Clicked events.
    /// </summary>
    public class RuleOverviewElementControl : ControlBase
    {
        private TableLayoutPanel tableLayoutPanel1;
        private Label lblNumber;
        private Label lblKeyword;
        private Label lblValue;
        private Label lblSender;
        private Label lblView;
        private Label lblEdit;
        private Label lblDelete;
        private Panel pnlSeparator;
        private ToolTip toolTip1;
        private IContainer components = null;

        public RuleOverviewElementControl()
        {
            InitializeComponent();

            // Tooltips and icons are only set at run time; the designer keeps the plain labels.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                toolTip1.SetToolTip(lblDelete, TranslationService.Translate(TranslationKeys.Trainierte_Regel_löschen, "Trainierte Regel löschen"));
                toolTip1.SetToolTip(lblView, TranslationService.Translate(TranslationKeys.Trainierten_Beleg_anzeigen, "Trainiertes Dokument anzeigen"));
                toolTip1.SetToolTip(lblEdit, TranslationService.Translate(TranslationKeys.Trainierte_Regel_anzeigen, "Trainierte Regel anzeigen"));

                // Icons of the current layout, each falling back to its resource.
                if (LayoutContainer.CurrentLayoutContainer != null)
                {
                    // A layout may omit any icon; each missing one falls back to its built-in
                    // resource, and without a layout container no icons are set at all.
                    lblView.Image = LayoutContainer.CurrentLayoutContainer.ViewIcon ?? Properties.Resources.icon_eye;
                    lblEdit.Image = LayoutContainer.CurrentLayoutContainer.EditIcon ?? Properties.Resources.ico_edit;
                    lblDelete.Image = LayoutContainer.CurrentLayoutContainer.TrashIcon ?? Properties.Resources.ico_del;
                }
            }
        }

        /// <summary>
        /// The rule shown in this row; set by Initialize.
        /// </summary>
        public OverviewRuleData RuleData { get; set; }

        /// <summary>
        /// Position of the rule inside its file group (1 for the first rule of the file).
        /// </summary>
        public int GroupIndex { get; set; }

        public IWorkingObject WorkingObject { get; set; }

        /// <summary>
        /// The event arguments carry no data; handlers use the sending row to find the rule.
        /// </summary>
        public event LabelViewClickedEventHandler LabelViewClicked;
        public event LabelEditClickedEventHandler LabelEditClicked;
        public event LabelDeleteClickedEventHandler LabelDeleteClicked;

        public void Initialize(OverviewRuleData ruleData, IWorkingObject workingObject, Field field)
        {
            if (ruleData == null) throw new ArgumentNullException("ruleData");

            RuleData = ruleData;
            WorkingObject = workingObject;

            lblNumber.Text = "#" + ruleData.ListPositionIndex;
            lblKeyword.Text = ruleData.Keyword;

            // Fingerprint rules carry their values in the fingerprint; the tooltip shows all of them.
            string value = ruleData.Fieldvalue;
            // The fingerprint is used only when the field value is blank, and only then is a
            // tooltip set on the value label.
            if (string.IsNullOrWhiteSpace(value) && ruleData.FingerprintValues != null && ruleData.FingerprintValues.Count > 0)
            {
                value = ruleData.FingerprintValueForDisplayShort;
                toolTip1.SetToolTip(lblValue, ruleData.FingerprintValueForDisplay);
            }

            // Fields with a format show the trained format behind the value: "Wert (Format)".
            if (field != null && field.FieldTypes.Any(x => x is FormatFieldType))
            {
                // Any missing link in this chain leaves the value without a format suffix.
                var format = ruleData.LearningField?.FormatMatchResult?.SelectedFormatMatchResult?.Format;
                if (format != null)
                    value = value + " (" + format.DisplayName + ")";
            }
            lblValue.Text = value;

            // Unlike the document type row, a failing sender lookup is not caught here and leaves
            // Initialize with the exception.
            var supplier = OverviewHelper.GetSupplierForRuleData(ruleData);
            lblSender.Text = supplier != null ? supplier.FullName : string.Empty;

            // Until the overview marks the row as first of its group, number and actions stay hidden.
            SetActionsVisible(false);
            pnlSeparator.Visible = false;
        }

        /// <summary>
        /// Marks the row as the first (top) row of its group: it shows the group number and the
        /// view, edit and delete actions.
        /// </summary>
        public void SetFirstControl()
        {
            // A group with a single rule gets both this and SetLastControl on the same row.
            SetActionsVisible(true);
        }

        /// <summary>
        /// Marks the row as the last (bottom) row of its group: a separator line closes the group.
        /// </summary>
        public void SetLastControl()
        {
            pnlSeparator.Visible = true;
        }

        private void SetActionsVisible(bool visible)
        {
            lblNumber.Visible = visible;
            lblView.Visible = visible;
            lblEdit.Visible = visible;
            lblDelete.Visible = visible;
        }

        private void lblView_Click(object sender, EventArgs e)
        {
            // Without a subscriber the click does nothing.
            LabelViewClicked?.Invoke(this, new LabelViewClickedEventArgs());
        }

        private void lblEdit_Click(object sender, EventArgs e)
        {
            LabelEditClicked?.Invoke(this, new LabelEditClickedEventArgs());
        }

        private void lblDelete_Click(object sender, EventArgs e)
        {
            LabelDeleteClicked?.Invoke(this, new LabelDeleteClickedEventArgs());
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
        /// The first seven columns are fixed at 57, 157, 190, 142 and three times 33 pixels, 645 in
        /// all, and the eighth takes the rest. The 2-pixel separator is added after the table, so
        /// it docks to the bottom first and the table fills the 35 pixels above it, giving the
        /// row's 37.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblNumber = new System.Windows.Forms.Label();
            this.lblKeyword = new System.Windows.Forms.Label();
            this.lblValue = new System.Windows.Forms.Label();
            this.lblSender = new System.Windows.Forms.Label();
            this.lblView = new System.Windows.Forms.Label();
            this.lblEdit = new System.Windows.Forms.Label();
            this.lblDelete = new System.Windows.Forms.Label();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 8;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 57F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 157F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 190F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 142F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblNumber, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblKeyword, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblValue, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblSender, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblView, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblEdit, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblDelete, 6, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1055, 35);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblNumber
            // 
            this.lblNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNumber.Name = "lblNumber";
            this.lblNumber.TabIndex = 0;
            this.lblNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblKeyword
            // 
            this.lblKeyword.AutoEllipsis = true;
            this.lblKeyword.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblKeyword.Name = "lblKeyword";
            this.lblKeyword.TabIndex = 1;
            this.lblKeyword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblValue
            // 
            this.lblValue.AutoEllipsis = true;
            this.lblValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblValue.Name = "lblValue";
            this.lblValue.TabIndex = 2;
            this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSender
            // 
            this.lblSender.AutoEllipsis = true;
            this.lblSender.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSender.Name = "lblSender";
            this.lblSender.TabIndex = 3;
            this.lblSender.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblView
            // 
            this.lblView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblView.Name = "lblView";
            this.lblView.TabIndex = 4;
            this.lblView.Click += new System.EventHandler(this.lblView_Click);
            // 
            // lblEdit
            // 
            this.lblEdit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblEdit.Name = "lblEdit";
            this.lblEdit.TabIndex = 5;
            this.lblEdit.Click += new System.EventHandler(this.lblEdit_Click);
            // 
            // lblDelete
            // 
            this.lblDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblDelete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDelete.Name = "lblDelete";
            this.lblDelete.TabIndex = 6;
            this.lblDelete.Click += new System.EventHandler(this.lblDelete_Click);
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(230)))), ((int)(((byte)(236)))));
            this.pnlSeparator.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlSeparator.Name = "pnlSeparator";
            this.pnlSeparator.Size = new System.Drawing.Size(1055, 2);
            this.pnlSeparator.TabIndex = 1;
            // 
            // RuleOverviewElementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.pnlSeparator);
            this.Name = "RuleOverviewElementControl";
            this.Size = new System.Drawing.Size(1055, 37);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
