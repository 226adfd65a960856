/*
 * Wraps a DocumentMonitorAdminControl that fills it and re-raises the inner control's load
 * requests as its own event, after setting the load mode to Training. As a result, every document
 * chosen here opens for training. The search text, Initialize and Close pass straight through to
 * the inner control.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using valreza.CaptureThis.Common.DocumentMonitor;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Completion.DocumentMonitor.Controls
{
    /// <summary>
    /// The training monitor (frmTrainingDocumentMonitor): the document monitor whose chosen
    /// documents are loaded for training.
    /// </summary>
    public sealed class TrainingDocumentMonitorAdminControl : UserControl, IDocumentMonitorForm
    {
        private readonly DocumentMonitorAdminControl _documentMonitorControl = new DocumentMonitorAdminControl { Dock = DockStyle.Fill };

        public TrainingDocumentMonitorAdminControl()
        {
            Controls.Add(_documentMonitorControl);
            // The handler changes the event args in place and then re-raises them with this
            // control as the sender. Subscribers therefore always see Training, whatever mode the
            // inner control set.
            _documentMonitorControl.LoadDocumentFromMonitor += (sender, e) =>
            {
                e.DocumentLoadMode = DocumentLoadMode.Training;
                LoadDocumentFromMonitor?.Invoke(this, e);
            };
        }

        public event LoadDocumentFromMonitorEventHandler LoadDocumentFromMonitor;

        public string SearchText
        {
            get => _documentMonitorControl.SearchText;
            set => _documentMonitorControl.SearchText = value;
        }

        public void Initialize(Profile profile, StationInitializationContainer initializationContainer, User user, List<int> clientIds = null,
            bool canOpen = false, bool isAdminControl = true, DocumentMonitorFilter documentMonitorFilter = null)
        {
            _documentMonitorControl.Initialize(profile, initializationContainer, user, clientIds, canOpen, isAdminControl, documentMonitorFilter);
        }

        public void Close() => _documentMonitorControl.Close();
    }
}
