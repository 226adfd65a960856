/*
 * Declares an empty control deriving from ControlBase, adding no members or behavior.
 */
using valreza.CaptureThis.Common.Presentation;

namespace valreza.Completion.DocumentMonitor.Controls
{
    public class DocumentMonitorControl : ControlBase
    {
        public DocumentMonitorControl()
        {
        }
    }
}
