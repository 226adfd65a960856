using System;
using valreza.CaptureThis.Common.Presentation;

namespace valreza.LearningTool
{
    /// <summary>
    /// Control of the document type editor for its capture intelligence settings; the editor's
    /// change handler takes its <see cref="DataChangedEventArgs"/>.
    /// </summary>
    public partial class SaveCIControl : ControlBase
    {
        public class DataChangedEventArgs : EventArgs
        {
        }
    }
}
