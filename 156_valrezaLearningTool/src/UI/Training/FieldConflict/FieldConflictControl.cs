/*
 * Shows the rule conflicts recorded for one recognition field. Assigning RuleConflictsForField
 * rebuilds a stack of LearningRuleConflictsControl rows, sets the field name and lists the
 * distinct user hints in a red label. Three icon labels act on the same stored conflict set. View
 * draws the conflicting regions and lines in the viewer, edit selects each conflicting learning
 * field's file in the learning form, and delete removes all rules for the field after a yes/no
 * confirmation and refreshes the field overview. The click handlers read the stored conflict set
 * directly, so they expect a non-null value to have been assigned, and any exception they raise
 * goes to HandleException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.ImageViewer;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Presentation.Layout;
using valreza.CompletionV2.WinForm.Layout;
using valreza.ImageViewer;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Training.FieldConflict;
using valreza.Translation;
using Field = valreza.Learning.Domain.Entities.Recognition.Field;

namespace valreza.LearningTool.UI.Training.FieldConflict
{
    public class FieldConflictControl : ControlBaseWithServices
    {
        ToolTip _toolTip;
        private RuleConflictsForField _ruleConflictsForField = null;
        private Panel contentPanel;
        private TableLayoutPanel tableLayoutPanel1;
        private Label keywordHeadlineLabel;
        private Label fieldNameValueLabel;
        private Label lblView;
        private Label lblDelete;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanelForHints;
        private Label hintLabel;
        private FlowLayoutPanel additionalHintsFlowLayoutPanel;
        private Label lblEdit;
        private IContainer components = null;

        public FieldConflictControl()
        {
            InitializeComponent();


            // Theme colors, icons, tooltips and hiding the additional-hints panel are applied only
            // at runtime, not in the designer or when DebugTools.IsVisualStudio is true.
            // OnRuleConflictsForFieldChanged calls _toolTip, so it relies on this branch having
            // run.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                LayoutContainer lc = LayoutContainer.CurrentLayoutContainer;
                flowLayoutPanel1.BackColor = lc.AlternatingOddControls;
                flowLayoutPanel1.BorderStyle = BorderStyle.FixedSingle;
                lblView.Image = lc.ViewIcon;
                lblEdit.Image = lc.EditIcon;
                lblDelete.Image = lc.DeleteIcon;

                _toolTip = ToolTipFactory.CreateWithDefaultLayout();
                _toolTip.SetToolTip(lblView, TranslationService.Translate(TranslationKeys.Regionen_auf_Dokument_anzeigen));
                _toolTip.SetToolTip(lblEdit, TranslationService.Translate(TranslationKeys.Zu_trainierten_Dokumenten_wechseln));
                _toolTip.SetToolTip(lblDelete, TranslationService.Translate(TranslationKeys.Alle_Regeln_Loeschen));

                additionalHintsFlowLayoutPanel.Visible = false;
            }
        }

        /// <summary>
        /// Only an assignment that differs by != triggers a rebuild. Assigning the same instance
        /// again does nothing, so changes made inside that object are not shown until another
        /// instance or null is set.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RuleConflictsForField RuleConflictsForField
        {
            get { return _ruleConflictsForField; }
            set
            {
                if(_ruleConflictsForField != value)
                {
                    _ruleConflictsForField = value;
                    OnRuleConflictsForFieldChanged();
                }
            }
        }
        
        /// <summary>
        /// Null removes the rows, hides the content panel and empties the hint text, but leaves
        /// fieldNameValueLabel showing the previous field name.
        /// </summary>
        private void OnRuleConflictsForFieldChanged()
        {
            if (_ruleConflictsForField == null)
            {
                contentPanel.Controls.Clear();
                contentPanel.Visible = false;
                hintLabel.Text = string.Empty;
                return;
            }

            // Layout is suspended while the rows are added, so the panel is laid out once at
            // ResumeLayout instead of after every Add.
            contentPanel.SuspendLayout();
            contentPanel.Controls.Clear();
            fieldNameValueLabel.Text = _ruleConflictsForField.Field.DisplayName;
            for (int i = 0; i < _ruleConflictsForField.RuleConflictInfos.Count; i++)
            {
                RuleConflictInfo currentRuleConflictInfo = _ruleConflictsForField.RuleConflictInfos[i];
                LearningRuleConflictsControl learningRuleConflictsControl = new LearningRuleConflictsControl();
                // With DockStyle.Top, a control added later is docked above the earlier ones, so
                // the last RuleConflictInfo ends up at the top of the panel.
                learningRuleConflictsControl.Dock = DockStyle.Top;
                learningRuleConflictsControl.RuleConflictInfo = currentRuleConflictInfo;

                // Only the last entry shows its headline, and that entry sits at the top of the
                // panel. With three conflicts, indices 0 and 1 hide it and index 2 shows it above
                // all the rows.
                if (i < _ruleConflictsForField.RuleConflictInfos.Count - 1)
                {
                    learningRuleConflictsControl.HideHeadLine();
                }
                else
                {
                    learningRuleConflictsControl.ShowHeadLine();
                }

                contentPanel.Controls.Add(learningRuleConflictsControl);
            }
            contentPanel.ResumeLayout();
            contentPanel.Visible = true;

            // Fill Hints Flow Layout control
            
            List<string> distinctHints = _ruleConflictsForField.RuleConflictInfos.Select(x => x.HintForUser).Distinct().ToList();

            // Duplicate hints are dropped and the rest are joined one per line, so hints A, B, A
            // give two lines, A and B. The same text is set as the label's tooltip, which lets the
            // user read it in full.
            var hintAsString = string.Join(Environment.NewLine, distinctHints);
            hintLabel.Text = hintAsString;
            _toolTip.SetToolTip(hintLabel, hintAsString);
            hintLabel.ForeColor = LayoutContainer.CurrentLayoutContainer.Admin_Red;

        }

        /// <summary>
        /// The field's display name fills the {0} placeholder of the translated question. Rules are
        /// deleted only when the user answers Yes.
        /// </summary>
        private void lblDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Field field = _ruleConflictsForField.Field;
                string headline = TranslationService.Translate(TranslationKeys.Loeschen);
                string question = TranslationService.Translate(TranslationKeys.Frage_alle_Regeln_loeschen);
                string questionWithFieldName = string.Format(question, field.DisplayName);
                if (MessageBoxAdapter.Show(questionWithFieldName, headline, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    var currentSession = TrainingSession.Instance;
                    RuleDeleteHelper.DeleteAllRulesForFieldOfCurrentFingerprint(field, currentSession);
                    // Recognition states in the viewer are reset only when the training session
                    // has not disabled recognition on training actions.
                    if (!TrainingSession.Instance.DisableRecognitionOnTrainingAction)
                        WorkingObject.Instance.ViewerControl.ResetAllRecognitionStates();
                    // Marks the field overview for loading, then asks the learning form to refill
                    // it after the deletion.
                    WorkingObject.Instance.MustLoadFieldOverview = true;
                    WorkingObject.Instance.LearningForm.FillFieldOverviewDatas();

                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }

        }

        /// <summary>
        /// Gathers the highlight regions and one line for each conflicting learning field, all in
        /// the same viewer highlight color. Rectangles are drawn on WorkingObject's viewer control,
        /// while lines are drawn through the viewer form's control.
        /// </summary>
        private void lblView_Click(object sender, EventArgs e)
        {
            try
            {
                List<HighlightRegion> highlightRegions = new List<HighlightRegion>();
                List<Linie> lines = new List<Linie>();
                IEnumerable<LearningField> learningFields = _ruleConflictsForField.RuleConflictInfos.Select(x=>x.LearningField);
                foreach (LearningField learningField in learningFields)
                {
                    Color highlightColor = ColorsForCompletion.Highlight4Viewer;
                    List<HighlightRegion> newHighlightRegions = LearningFieldConflictTools.GetHighlightRegionsForLearningField(learningField, highlightColor);
                    Linie newLine = LearningFieldConflictTools.GetLineForLearningField(learningField, highlightColor);
                    lines.Add(newLine);

                    highlightRegions.AddRange(newHighlightRegions);
                }

                // Every region is assigned the page currently open in the viewer control, so the
                // rectangles are drawn on that page.
                foreach (HighlightRegion highlightRegion in highlightRegions)
                {
                    highlightRegion.Page = WorkingObject.Instance.ViewerControl.ValrezaViewerControl.Page;
                }
                WorkingObject.Instance.ViewerControl.ValrezaViewerControl.DrawRectangle(highlightRegions);
                var viewerForm = WorkingObject.Instance.ViewerForm;
                viewerForm.ViewerControl.ValrezaViewerControl.DrawLine(lines, true, true);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Calls SelectFile once per conflicting learning field, in list order, using each field's
        /// FileId.
        /// </summary>
        private void lblEdit_Click(object sender, EventArgs e)
        {
            try
            {
                IEnumerable<LearningField> learningFields = _ruleConflictsForField.RuleConflictInfos.Select(x => x.LearningField);
                foreach (LearningField learningField in learningFields)
                {
                    WorkingObject.Instance.LearningForm.SelectFile(learningField.FileId);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// The components container is released only on managed disposal. Base.Dispose then
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A two-row table docked at the top holds the field-name strip across all five columns.
        /// Below it, the hint area spans the first two columns and the view, edit and delete icons
        /// take the last three 32-pixel columns. contentPanel is added first, so it is docked last
        /// and fills the space between the top table and the bottom additional-hints panel.
        /// </summary>
        private void InitializeComponent()
        {
            contentPanel = new Panel();
            tableLayoutPanel1 = new TableLayoutPanel();
            flowLayoutPanel1 = new FlowLayoutPanel();
            keywordHeadlineLabel = new Label();
            fieldNameValueLabel = new Label();
            lblView = new Label();
            lblDelete = new Label();
            flowLayoutPanelForHints = new FlowLayoutPanel();
            hintLabel = new Label();
            additionalHintsFlowLayoutPanel = new FlowLayoutPanel();
            lblEdit = new Label();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            flowLayoutPanelForHints.SuspendLayout();
            SuspendLayout();
            // 
            // contentPanel
            // 
            contentPanel.Dock = DockStyle.Fill;
            contentPanel.Location = new Point(0, 56);
            contentPanel.Name = "contentPanel";
            contentPanel.Size = new Size(862, 94);
            contentPanel.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 5;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.Controls.Add(lblEdit, 3, 1);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 0);
            tableLayoutPanel1.Controls.Add(lblView, 2, 1);
            tableLayoutPanel1.Controls.Add(lblDelete, 4, 1);
            tableLayoutPanel1.Controls.Add(flowLayoutPanelForHints, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Top;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
            tableLayoutPanel1.Size = new Size(862, 56);
            tableLayoutPanel1.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            tableLayoutPanel1.SetColumnSpan(flowLayoutPanel1, 5);
            flowLayoutPanel1.Controls.Add(keywordHeadlineLabel);
            flowLayoutPanel1.Controls.Add(fieldNameValueLabel);
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel1.Location = new Point(3, 3);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new Size(856, 14);
            flowLayoutPanel1.TabIndex = 0;
            // 
            // keywordHeadlineLabel
            // 
            keywordHeadlineLabel.AutoSize = true;
            keywordHeadlineLabel.Font = new Font("Arial Rounded MT Bold", 8.25F);
            keywordHeadlineLabel.Location = new Point(3, 0);
            keywordHeadlineLabel.Name = "keywordHeadlineLabel";
            keywordHeadlineLabel.Size = new Size(63, 12);
            keywordHeadlineLabel.TabIndex = 39;
            keywordHeadlineLabel.Text = "Feldname:";
            keywordHeadlineLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // fieldNameValueLabel
            // 
            fieldNameValueLabel.AutoSize = true;
            fieldNameValueLabel.Font = new Font("Arial Rounded MT Bold", 8.25F);
            fieldNameValueLabel.Location = new Point(72, 0);
            fieldNameValueLabel.Name = "fieldNameValueLabel";
            fieldNameValueLabel.Size = new Size(72, 12);
            fieldNameValueLabel.TabIndex = 39;
            fieldNameValueLabel.Text = "<Feldname>";
            fieldNameValueLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblView
            // 
            lblView.Cursor = Cursors.Hand;
            lblView.Dock = DockStyle.Fill;
            lblView.Font = new Font("Arial Rounded MT Bold", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblView.ForeColor = Color.Black;
            lblView.Image = Properties.Resources.icon_eye;
            lblView.Location = new Point(769, 20);
            lblView.Name = "lblView";
            lblView.Size = new Size(26, 36);
            lblView.TabIndex = 41;
            lblView.TextAlign = ContentAlignment.MiddleCenter;
            lblView.Click += new EventHandler(lblView_Click);
            // 
            // lblDelete
            // 
            lblDelete.Cursor = Cursors.Hand;
            lblDelete.Dock = DockStyle.Fill;
            lblDelete.Font = new Font("Arial Rounded MT Bold", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblDelete.ForeColor = Color.Red;
            lblDelete.Image = Properties.Resources.ico_del;
            lblDelete.Location = new Point(833, 20);
            lblDelete.Name = "lblDelete";
            lblDelete.Size = new Size(26, 36);
            lblDelete.TabIndex = 40;
            lblDelete.Click += new EventHandler(lblDelete_Click);
            // 
            // flowLayoutPanelForHints
            // 
            tableLayoutPanel1.SetColumnSpan(flowLayoutPanelForHints, 2);
            flowLayoutPanelForHints.Controls.Add(hintLabel);
            flowLayoutPanelForHints.Dock = DockStyle.Fill;
            flowLayoutPanelForHints.Location = new Point(3, 23);
            flowLayoutPanelForHints.Name = "flowLayoutPanelForHints";
            flowLayoutPanelForHints.Size = new Size(760, 30);
            flowLayoutPanelForHints.TabIndex = 42;
            // 
            // hintLabel
            // 
            hintLabel.AutoSize = true;
            hintLabel.Location = new Point(3, 0);
            hintLabel.Name = "hintLabel";
            hintLabel.Size = new Size(56, 13);
            hintLabel.TabIndex = 0;
            hintLabel.Text = "<Hinweis>";
            // 
            // additionalHintsFlowLayoutPanel
            // 
            additionalHintsFlowLayoutPanel.Dock = DockStyle.Bottom;
            additionalHintsFlowLayoutPanel.Location = new Point(0, 150);
            additionalHintsFlowLayoutPanel.Name = "additionalHintsFlowLayoutPanel";
            additionalHintsFlowLayoutPanel.Size = new Size(862, 26);
            additionalHintsFlowLayoutPanel.TabIndex = 3;
            additionalHintsFlowLayoutPanel.Visible = false;
            // 
            // lblEdit
            // 
            lblEdit.Cursor = Cursors.Hand;
            lblEdit.Dock = DockStyle.Fill;
            lblEdit.Font = new Font("Arial Rounded MT Bold", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblEdit.ForeColor = Color.Red;
            lblEdit.Image = Properties.Resources.ico_edit;
            lblEdit.Location = new Point(801, 20);
            lblEdit.Name = "lblEdit";
            lblEdit.Size = new Size(26, 36);
            lblEdit.TabIndex = 43;
            lblEdit.Click += new EventHandler(lblEdit_Click);
            // 
            // FieldConflictControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BorderStyle = BorderStyle.Fixed3D;
            Controls.Add(contentPanel);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(additionalHintsFlowLayoutPanel);
            MinimumSize = new Size(650, 150);
            Name = "FieldConflictControl";
            Size = new Size(862, 176);
            tableLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            flowLayoutPanelForHints.ResumeLayout(false);
            flowLayoutPanelForHints.PerformLayout();
            ResumeLayout(false);
        }
    }
}
