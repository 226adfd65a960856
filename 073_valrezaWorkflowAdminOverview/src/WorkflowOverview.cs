/*
 * Wraps an AdminWorkflowView in a WinForms user control and ties its monitoring to the control's
 * visibility. InitializeMonitoring passes the proxy to the view and sets IsInitialized. When the
 * control becomes visible, monitoring starts on another thread through BeginInvoke on the view's
 * StartMonitoringAsync delegate. When it is hidden, StopMonitoring is called. _isRunning is shared
 * by the UI thread and the callback thread, and either StopMonitoring or EndCallback clears it.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.AF.Common.Logging;

namespace valreza.Workflow.Admin.Overview
{
    /// <summary>
    /// Stellt die aktuellen Vorgangsstati dar.
    /// </summary>
    public partial class WorkflowOverview : UserControl
    {
        private bool _isInitialized = false;
        /// <summary>
        /// Marked volatile because EndCallback writes it on the thread that completes the
        /// asynchronous call, while VisibleChanged reads it on the UI thread.
        /// </summary>
        private volatile bool _isRunning = false;
        private static readonly ILog _log = LogManager.GetLogger(typeof(WorkflowOverview));

        /// <summary>
        /// Ctor
        /// </summary>
        public WorkflowOverview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Kennzeichen ob die Basisinitialisierung erfolgt ist.
        /// </summary>
        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        /// <summary>
        /// Kennzeichen ob die Überwachung läuft.
        /// </summary>
        public bool IsRunning
        {
            get { return _isRunning; }
        }

        /// <summary>
        /// Initialisiert den Remotproxy zur Überwachung
        /// </summary>
        /// <param name="observationproxy"></param>
        public void InitializeMonitoring(IObservationManager observationproxy)
        {
            if (observationproxy == null) throw new ArgumentNullException("observationproxy");
            try
            {
                DebugCTTools.WriteLine4Debug("WorkflowOverview.InitializeMonitoring", true);
                adminWorkflowView1.InitializeMonitoring(observationproxy);
                // Set only after the view accepts the proxy, so if the view throws, IsInitialized
                // stays false; the exception is logged and rethrown.
                _isInitialized = true;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Überwachung des admins asynchron starten.
        /// </summary>
        public void StartMonitoringAsync()
        {
            try
            {
                // Set before BeginInvoke, so a VisibleChanged event that arrives meanwhile sees a
                // run in progress and does not start a second one.
                _isRunning = true;
                DebugCTTools.WriteLine4Debug("WorkflowOverview.StartMonitoringAsync", true);
                // BeginInvoke returns at once and the result is not kept. EndCallback later
                // receives the same IAsyncResult.
                var result = adminWorkflowView1.StartMonitoringAsync.BeginInvoke(EndCallback, null);
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Callback wenn die Überwachung asynchron beendet wurde.
        /// </summary>
        /// <param name="result"></param>
        private void EndCallback(IAsyncResult result)
        {
            try
            {
                DebugCTTools.WriteLine4Debug("WorkflowOverview.EndCallback", true);
                // EndInvoke rethrows any exception from the monitoring run. In that case the next
                // line is skipped and IsRunning stays true until StopMonitoring clears it; the
                // exception is only logged, because no caller waits on this thread.
                adminWorkflowView1.StartMonitoringAsync.EndInvoke(result);
                _isRunning = false;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(ex);
            }
        }

        /// <summary>
        /// Beendent die Überwachung.
        /// </summary>
        public void StopMonitoring()
        {
            try
            {
                DebugCTTools.WriteLine4Debug("WorkflowOverview.StopMonitoring", true);
                adminWorkflowView1.StopMonitoring();
                _isRunning = false;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled) _log.Error(ex);
                throw;
            }
        }

        private void WorkflowOverview_VisibleChanged(object sender, EventArgs e)
        {
            adminWorkflowView1.VisibleToUser = this.Visible;

            // Visible and idle starts monitoring; hidden and running stops it; hidden and idle
            // does nothing. The remaining case, visible while already running, only logs a
            // warning.
            if (this.Visible && !this.IsRunning)
                this.StartMonitoringAsync();
            else if (!this.Visible && this.IsRunning)
                this.StopMonitoring();
            else if (!this.Visible && !this.IsRunning)
                return;
            else
                _log.Warn("Check WorkflowOverview_VisibleChanged");
        }
    }
}
