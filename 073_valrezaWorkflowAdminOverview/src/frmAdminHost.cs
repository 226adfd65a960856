/*
 * Main window that hosts an AdminWorkflowView directly, without the WorkflowOverview wrapper. On
 * Load it builds an observation proxy, marks the view visible, initializes monitoring and starts
 * it; on FormClosing it marks the view hidden and stops monitoring. Errors in either handler are
 * shown in a message box and not rethrown, so the form still opens and still closes.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common;
using valreza.Workflow.Admin;
using System;
using System.Windows.Forms.Integration;

namespace valreza.Workflow.Admin.Overview
{
    public partial class frmAdminHost : System.Windows.Forms.Form
    {
        public frmAdminHost()
        {
            InitializeComponent();      
        }

        private void frmAdminHost_Load(object sender, EventArgs e)
        {
            try
            {               
                IObservationManager proxy = new ObservationProxyImpl(null);
                adminWorkflowView1.VisibleToUser = true;
                adminWorkflowView1.InitializeMonitoring(proxy);
                // The delegate is invoked directly on the UI thread, not through BeginInvoke, so
                // Load waits until the call returns.
                adminWorkflowView1.StartMonitoringAsync();
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show(ex.ToString(), ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void frmAdminHost_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {// Stop der Überwachung
            try
            {
                adminWorkflowView1.VisibleToUser = false;
                // VisibleToUser is cleared before StopMonitoring, the reverse of the order used in
                // Load.
                adminWorkflowView1.StopMonitoring();
            }
            catch (Exception ex)
            {
                MessageBoxAdapter.Show(ex.ToString(), ex.Message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        private void wpfAdminHost_ChildChanged(object sender, ChildChangedEventArgs e)
        {

        }
    }
}
