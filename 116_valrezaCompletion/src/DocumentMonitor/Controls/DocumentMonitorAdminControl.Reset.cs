using System.Linq;
using System.Windows.Forms;
using valreza.Completion.DocumentMonitor.Forms;

namespace valreza.Completion.DocumentMonitor.Controls
{
    public sealed partial class DocumentMonitorAdminControl
    {
        /// <summary>
        /// At logout: closes the open document monitors, so no monitor of the old session stays on the screen.
        /// </summary>
        public static void Reset()
        {
            var monitors = Application.OpenForms.Cast<Form>()
                .Where(f => f is frmTrainingDocumentMonitor || f is frmStandardDocumentMonitor)
                .ToList();
            foreach (var monitor in monitors)
            {
                foreach (var control in monitor.Controls.OfType<DocumentMonitorAdminControl>())
                    control.Close();
                monitor.Close();
            }
        }
    }
}
