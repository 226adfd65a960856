using valreza.CaptureThis.Common;

namespace valreza.CompletionV2.WinForm.Base
{
    /// <summary>
    /// Base of the completion controls that show a line-item grid; it tracks how far the control
    /// has been set up.
    /// </summary>
    public class CompletionGridControlBase : CompletionControlBase
    {
        public InitializationState InitializationState { get; protected set; }
    }
}
