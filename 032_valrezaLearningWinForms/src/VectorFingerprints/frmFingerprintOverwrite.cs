/*
 * Builds a dialog that lists fingerprint names with check boxes, all ticked by Initialize. Its
 * Overwrite and Cancel buttons close it with the matching DialogResult. After it closes,
 * SelectedFingerprints maps the ticked rows back to fingerprint objects by position, so the list
 * items and the stored list must stay in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Fingerprints;

namespace valreza.Learning.WinForms.VectorFingerprints
{
    /// <summary>
    /// Asks which of the imported fingerprints that already stand in the database by name are to
    /// be overwritten; all are ticked at first.
    /// </summary>
    public class frmFingerprintOverwrite : Form
    {
        private readonly CheckedListBox _clbFingerprints = new CheckedListBox { Name = "clbFingerprints", Dock = DockStyle.Fill, CheckOnClick = true };
        /// <summary>
        /// Parallel to the list box items: index i in one is index i in the other.
        /// </summary>
        private List<DmsVectorFingerprintV2> _fingerprints = new List<DmsVectorFingerprintV2>();

        public frmFingerprintOverwrite()
        {
            Text = "Fingerprints überschreiben";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(360, 320);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Name = "btnCancel", Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            var ok = new Button { Name = "btnOk", Text = "Überschreiben", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            // The fill list box is added first, so the label and buttons added later claim the top
            // and bottom edges and the list takes the remaining space.
            Controls.Add(_clbFingerprints);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 30, Text = "Diese Fingerprints sind schon vorhanden. Welche sollen überschrieben werden?" });
            Controls.Add(buttons);
            // Enter triggers Overwrite and Escape triggers Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void Initialize(List<DmsVectorFingerprintV2> fingerprints)
        {
            // A null list becomes empty, so the dialog shows no rows and SelectedFingerprints is
            // empty.
            _fingerprints = fingerprints ?? new List<DmsVectorFingerprintV2>();
            _clbFingerprints.Items.Clear();
            foreach (var fingerprint in _fingerprints) _clbFingerprints.Items.Add(fingerprint.Name, true);
        }

        /// <summary>
        /// The ticked fingerprints.
        /// </summary>
        public List<DmsVectorFingerprintV2> SelectedFingerprints =>
            _clbFingerprints.CheckedIndices.Cast<int>().Select(index => _fingerprints[index]).ToList();
    }
}
