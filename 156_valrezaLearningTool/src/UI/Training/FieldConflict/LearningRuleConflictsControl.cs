/*
 * Shows one rule conflict as a four-column table: fixed captions in row 0 and value labels in row
 * 1, both placed by the constructor. Setting RuleConflictInfo rewrites all four value labels at
 * once. ShowHeadLine and HideHeadLine change only the caption labels, so when these rows are
 * stacked the captions can appear just once.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.ValueObjects.Training.FieldConflict;

namespace valreza.LearningTool.UI.Training.FieldConflict
{
    /// <summary>
    /// One rule of a field conflict as a row: the kind of conflict, the rule's keyword, its
    /// message and the rule's id; the topmost row carries the column headline.
    /// </summary>
    public class LearningRuleConflictsControl : ControlBase
    {
        /// <summary>
        /// Two rows: row 0 holds the captions, row 1 the values. AutoSize lets the table grow when
        /// the message wraps.
        /// </summary>
        private readonly TableLayoutPanel _table = new TableLayoutPanel { Name = "tableLayoutPanel1", Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 2, AutoSize = true };
        private readonly Label[] _headLine =
        {
            new Label { Text = "Konflikt", AutoSize = true, Font = new Font("Arial Rounded MT Bold", 8.25F) },
            new Label { Text = "Schlüsselwort", AutoSize = true, Font = new Font("Arial Rounded MT Bold", 8.25F) },
            new Label { Text = "Hinweis", AutoSize = true, Font = new Font("Arial Rounded MT Bold", 8.25F) },
            new Label { Text = "Regel", AutoSize = true, Font = new Font("Arial Rounded MT Bold", 8.25F) },
        };
        private readonly Label _lblCategory = new Label { Name = "lblCategory", AutoSize = true };
        private readonly Label _lblKeyword = new Label { Name = "lblKeyword", AutoSize = true };
        /// <summary>
        /// Width capped at 400 with height 0, so a long message wraps onto more lines instead of
        /// widening the table; the height is unbounded.
        /// </summary>
        private readonly Label _lblMessage = new Label { Name = "lblMessage", AutoSize = true, MaximumSize = new Size(400, 0) };
        private readonly Label _lblRule = new Label { Name = "lblRule", AutoSize = true };
        private RuleConflictInfo _ruleConflictInfo;

        public LearningRuleConflictsControl()
        {
            AutoSize = true;
            // Widths are 200, 180, the rest and 80. The Percent 100 column (the message) takes
            // whatever the three fixed columns leave over.
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180F));
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
            // Captions go into columns 0 to 3 in array order, so the array must stay in the same
            // order as the value labels added below.
            for (var i = 0; i < _headLine.Length; i++) _table.Controls.Add(_headLine[i], i, 0);
            _table.Controls.Add(_lblCategory, 0, 1);
            _table.Controls.Add(_lblKeyword, 1, 1);
            _table.Controls.Add(_lblMessage, 2, 1);
            _table.Controls.Add(_lblRule, 3, 1);
            Controls.Add(_table);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RuleConflictInfo RuleConflictInfo
        {
            get => _ruleConflictInfo;
            set
            {
                _ruleConflictInfo = value;
                // Prefers the display text, then the ErrorCategory's ToString text, and shows
                // empty text only for a null value.
                _lblCategory.Text = value?.ErrorCategoryDisplayText ?? value?.ErrorCategory.ToString() ?? string.Empty;
                _lblKeyword.Text = value?.Keyword ?? string.Empty;
                _lblMessage.Text = value?.Message ?? string.Empty;
                // For example, a LearningFieldId of 42 shows "#42"; a null value shows nothing.
                _lblRule.Text = value == null ? string.Empty : "#" + value.LearningFieldId;
            }
        }

        public void ShowHeadLine()
        {
            // Only the caption labels change; the value row stays as it is.
            foreach (var label in _headLine) label.Visible = true;
        }

        public void HideHeadLine()
        {
            foreach (var label in _headLine) label.Visible = false;
        }
    }
}
