/*
 * Dialog that lists senders as check items. Initialize sorts them by FullName and keeps that
 * sorted list, so each list index stays tied to the same Supplier. GetSelectedSenders maps the
 * checked indices back to those Suppliers. OK and Cancel close the dialog with their DialogResult,
 * and the "Alle" box checks or clears every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Suppliers;

namespace valreza.LearningTool.UI.Training
{
    /// <summary>
    /// Lets the user choose the senders whose training is exported or imported; all are chosen
    /// at first.
    /// </summary>
    public class SenderSelectionForm : valreza.CaptureThis.Common.Presentation.FormBaseWithServices
    {
        /// <summary>
        /// CheckOnClick toggles an item with one click instead of first selecting it.
        /// </summary>
        private readonly CheckedListBox _lstSenders = new CheckedListBox { Name = "lstSenders", Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly FlowLayoutPanel _pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button _btnOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button _btnCancel = new Button { Name = "btnCancel", Text = "Abbrechen", DialogResult = DialogResult.Cancel };
        private readonly CheckBox _chkAll = new CheckBox { Name = "chkAll", Text = "Alle", Checked = true, AutoSize = true };
        /// <summary>
        /// Runs parallel to the list items: item i shows _senders[i].FullName, which is why
        /// Initialize rebuilds both together.
        /// </summary>
        private List<Supplier> _senders = new List<Supplier>();

        public SenderSelectionForm()
        {
            Width = 500;
            Height = 500;
            StartPosition = FormStartPosition.CenterParent;
            // Right-to-left flow puts Cancel, added first, at the right edge, then OK, then the
            // "Alle" box.
            _pnlButtons.Controls.Add(_btnCancel);
            _pnlButtons.Controls.Add(_btnOk);
            _pnlButtons.Controls.Add(_chkAll);
            Controls.Add(_lstSenders);
            Controls.Add(_pnlButtons);
            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
            _chkAll.CheckedChanged += (sender, e) =>
            {
                // Sets every item to the box's state. Checking single items does not change the
                // box, and Initialize checks all items without touching it.
                for (var i = 0; i < _lstSenders.Items.Count; i++) _lstSenders.SetItemChecked(i, _chkAll.Checked);
            };
        }

        /// <param name="senders">the senders to choose from</param>
        /// <param name="forExport">true for the export, false for the import</param>
        public void Initialize(IEnumerable<Supplier> senders, bool forExport)
        {
            Text = forExport ? "Absender für den Export wählen" : "Absender für den Import wählen";
            // A null sequence gives an empty list.
            _senders = (senders ?? Enumerable.Empty<Supplier>()).OrderBy(s => s.FullName).ToList();
            _lstSenders.Items.Clear();
            foreach (var sender in _senders) _lstSenders.Items.Add(sender.FullName, true);
        }

        public IEnumerable<Supplier> GetSelectedSenders()
        {
            // Checked indices index _senders, so the result comes in FullName order and is taken
            // as a list at the time of the call.
            return _lstSenders.CheckedIndices.Cast<int>().Select(i => _senders[i]).ToList();
        }
    }
}
