using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Base
{
    /// <summary>
    /// The flowing panel of a configured completion layout: its fields and panels stand one after
    /// the other and wrap at its width, on the panel colour of the completion controls.
    /// </summary>
    public class FlowLayoutCompletionControl : FlowLayoutPanel
    {
        public FlowLayoutCompletionControl()
        {
            BackColor = CaptureThis.Common.Presentation.LayoutContainer.CurrentLayoutContainer.DefaultPanelBackground;
        }
    }
}
