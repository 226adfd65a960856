/*
 * Shows one fingerprint as a caption/value grid. The constructor builds four rows, and the
 * Fingerprint setter fills the value labels, blanking all of them for null.
 */
using System.ComponentModel;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.Learning.Domain.ValueObjects.Training.SenderConflict;

namespace valreza.LearningTool.UI.Training
{
    /// <summary>
    /// One fingerprint of a sender conflict: the sender and client it belongs to, its keywords
    /// and how many of them must match.
    /// </summary>
    public class FingerprintConflictControl : ControlBase
    {
        /// <summary>
        /// No RowCount is set: each AddRow adds two controls, and with two columns every pair flows
        /// onto a new row.
        /// </summary>
        private readonly TableLayoutPanel _table = new TableLayoutPanel { Name = "tableLayoutPanel1", Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
        private readonly Label _lblSender = new Label { Name = "lblSender", AutoSize = true };
        private readonly Label _lblClient = new Label { Name = "lblClient", AutoSize = true };
        /// <summary>
        /// The 600 px cap makes long keyword lists wrap instead of widening the grid.
        /// </summary>
        private readonly Label _lblKeywords = new Label { Name = "lblKeywords", AutoSize = true, MaximumSize = new System.Drawing.Size(600, 0) };
        private readonly Label _lblMustMatchCount = new Label { Name = "lblMustMatchCount", AutoSize = true };
        private FingerprintConflictEntry _fingerprint;

        public FingerprintConflictControl()
        {
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            AddRow("Absender:", _lblSender);
            AddRow("Mandant:", _lblClient);
            AddRow("Schlüsselwörter:", _lblKeywords);
            AddRow("Mindestanzahl Treffer:", _lblMustMatchCount);
            Controls.Add(_table);
        }

        /// <summary>
        /// The caption is added before the value, so it lands in column 0; swapping these calls
        /// would swap the columns.
        /// </summary>
        private void AddRow(string caption, Label value)
        {
            _table.Controls.Add(new Label { Text = caption, AutoSize = true });
            _table.Controls.Add(value);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FingerprintConflictEntry Fingerprint
        {
            get => _fingerprint;
            set
            {
                _fingerprint = value;
                // For example, SenderName "A", SupplierId 7 and SupplierFingerprintId 3 give "A
                // (#7, Fingerprint #3)".
                _lblSender.Text = value == null ? string.Empty : $"{value.SenderName} (#{value.SupplierId}, Fingerprint #{value.SupplierFingerprintId})";
                _lblClient.Text = value?.ClientName ?? string.Empty;
                _lblKeywords.Text = value?.Keywords ?? string.Empty;
                // MustMatchCount is shown as it stands, with no formatting.
                _lblMustMatchCount.Text = value?.MustMatchCount ?? string.Empty;
            }
        }
    }
}
