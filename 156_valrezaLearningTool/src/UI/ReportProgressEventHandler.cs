/*
 * Delegate type for events reporting progress with its arguments.
 */
using System.Security.Permissions;

namespace valreza.LearningTool.UI
{
    public delegate void ReportProgressEventHandler(object sender, ReportProgressEventArgs e);
}
