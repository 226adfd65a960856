/*
 * Shows one sender conflict: a header strip with a caption and the conflicting keyword, above the
 * sender's fingerprint and the other sender's. The constructor docks the children and colours the
 * strip only at run time. The SenderConflict setter passes the keyword to the label and each
 * fingerprint to its FingerprintConflictControl.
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
    /// <summary>
    /// A sender conflict between two fingerprints: the keyword both match on, and the sender's
    /// fingerprint beside the other sender's.
    /// </summary>
    public class SenderConflictBetweenFingerprintsControl : ControlBaseWithServices
    {
        private SenderConflictInfoByFingerprint _senderConflict;
        private readonly Label _conflictTypeLabel = new Label { Name = "conflictTypeLabel", AutoSize = true, Font = new Font("Arial Rounded MT Bold", 8.25F), Text = "Konflikt mit anderem Absender durch:" };
        /// <summary>
        /// Shows the "&lt;Keyword&gt;" placeholder until SenderConflict is set.
        /// </summary>
        private readonly Label _keywordLabel = new Label { Name = "keywordLabel", AutoSize = true, Font = new Font("Arial Rounded MT Bold", 8.25F), Text = "<Keyword>" };
        private readonly FlowLayoutPanel _flowLayoutPanel1 = new FlowLayoutPanel { Name = "flowLayoutPanel1", Dock = DockStyle.Top, AutoSize = true };
        private readonly FingerprintConflictControl _currentFingerprintControl = new FingerprintConflictControl { Name = "currentFingerprintControl", Dock = DockStyle.Top, AutoSize = true };
        private readonly FingerprintConflictControl _otherFingerprintControl = new FingerprintConflictControl { Name = "otherFingerprintControl", Dock = DockStyle.Top, AutoSize = true };

        public SenderConflictBetweenFingerprintsControl()
        {
            AutoSize = true;
            BorderStyle = BorderStyle.Fixed3D;
            MinimumSize = new Size(800, 120);
            _flowLayoutPanel1.Controls.Add(_conflictTypeLabel);
            _flowLayoutPanel1.Controls.Add(_keywordLabel);
            // Top-docked controls stack with the last added on top. From top to bottom this gives
            // the header strip, the current fingerprint and then the other fingerprint.
            Controls.Add(_otherFingerprintControl);
            Controls.Add(_currentFingerprintControl);
            Controls.Add(_flowLayoutPanel1);
            // LayoutContainer.CurrentLayoutContainer is read only when both checks are false;
            // otherwise the strip keeps its default colour and has no border.
            if (!DesignMode && !DebugTools.IsVisualStudio)
            {
                LayoutContainer lc = LayoutContainer.CurrentLayoutContainer;
                _flowLayoutPanel1.BackColor = lc.AlternatingOddControls;
                _flowLayoutPanel1.BorderStyle = BorderStyle.FixedSingle;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SenderConflictInfoByFingerprint SenderConflict
        {
            get { return _senderConflict; }
            set
            {
                // When == reports the value unchanged, nothing is redrawn. Changing the same
                // object and assigning it again therefore shows no change.
                if (_senderConflict == value) return;
                _senderConflict = value;
                try
                {
                    _keywordLabel.Text = value?.Keyword ?? string.Empty;
                    // The keyword colour is applied again on every change, including to null.
                    _keywordLabel.ForeColor = LayoutContainer.CurrentLayoutContainer.Admin_Red;
                    _currentFingerprintControl.Fingerprint = value?.CurrentFingerprint;
                    _otherFingerprintControl.Fingerprint = value?.OtherFingerprint;
                }
                catch (Exception e)
                {
                    // Exceptions go to HandleException and are not thrown to the caller. The new
                    // value is already stored, so setting it again returns early.
                    HandleException(e);
                }
            }
        }
    }
}
