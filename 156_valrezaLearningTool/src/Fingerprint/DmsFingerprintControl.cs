/*
 * Lists the DMS fingerprints from the fingerprint service, sorted by DMS name. The user can create
 * one through a dialog, or delete the selected one after confirming. Initialize must run before
 * any button is used: it stores the working object, registers this control on it and fills the
 * list. After each action the list is reloaded in full from the service. Any exception from an
 * action goes to HandleException rather than leaving the click handler.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Presentation;
using valreza.LearningTool.Fingerprint;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.LearningTool
{
    /// <summary>
    /// The DMS classification area: the DMS fingerprints (document layouts with their DMS name) of the database,
    /// with creating a new one from the document in training and deleting one.
    /// </summary>
    public class DmsFingerprintControl : ControlBase
    {
        private readonly ListBox _lstDmsFingerprints;
        private readonly Button _btnCreate;
        private readonly Button _btnDelete;
        /// <summary>
        /// Null until Initialize; RefreshList and both click handlers dereference it.
        /// </summary>
        private WorkingObject _workingObject;

        public DmsFingerprintControl()
        {
            _lstDmsFingerprints = new ListBox { Dock = DockStyle.Fill, Name = "lstDmsFingerprints", IntegralHeight = false };
            _btnCreate = new Button { Text = "DMS-Fingerprint anlegen", AutoSize = true, Name = "btnCreate" };
            _btnDelete = new Button { Text = "Löschen", AutoSize = true, Name = "btnDelete" };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(_btnCreate);
            buttons.Controls.Add(_btnDelete);
            Controls.Add(_lstDmsFingerprints);
            Controls.Add(buttons);
            _btnCreate.Click += btnCreate_Click;
            _btnDelete.Click += btnDelete_Click;
        }

        public void Initialize(WorkingObject workingObject)
        {
            _workingObject = workingObject ?? throw new ArgumentNullException(nameof(workingObject));
            // Makes this control reachable by other code that holds the same working object.
            workingObject.DmsFingerprintControl = this;
            RefreshList();
        }

        public void RefreshList()
        {
            var dmsFingerprints = _workingObject.MainManager.DmsFingerprintService.GetDmsFingerprints();
            // Suppresses redrawing while the list is cleared and refilled, so it repaints once.
            _lstDmsFingerprints.BeginUpdate();
            _lstDmsFingerprints.Items.Clear();
            // The items are the DmsFingerprint objects themselves, in ascending DmsName order, so
            // the delete handler can cast SelectedItem back. The text shown is what their ToString
            // returns.
            _lstDmsFingerprints.Items.AddRange(dmsFingerprints.OrderBy(d => d.DmsName).Cast<object>().ToArray());
            _lstDmsFingerprints.EndUpdate();
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            try
            {
                using (var form = new frmCreateDmsFingerprint())
                {
                    form.Initialize(_workingObject);
                    form.ShowDialog(this);
                }
                // Reloads once the dialog has been closed, whatever result it returned.
                RefreshList();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                var dmsFingerprint = _lstDmsFingerprints.SelectedItem as DmsFingerprint;
                // With nothing selected, there is no prompt and no change.
                if (dmsFingerprint == null) return;
                // Only an explicit Yes goes on to delete; the prompt names the fingerprint by its
                // DMS name.
                if (MessageBoxAdapter.Show($"DMS-Fingerprint {dmsFingerprint.DmsName} löschen?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                _workingObject.MainManager.DmsFingerprintService.Delete(dmsFingerprint);
                RefreshList();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
