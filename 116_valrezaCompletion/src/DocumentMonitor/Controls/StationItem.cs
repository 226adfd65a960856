/*
 * A WinForms menu item that also carries an integer station id.
 */
using System.Windows.Forms;

namespace valreza.Completion.DocumentMonitor.Controls
{
    class StationItem : ToolStripMenuItem
    {
        /// <summary>
        /// Zero until assigned.
        /// </summary>
        public int StationId { get; set; }
    }
}
