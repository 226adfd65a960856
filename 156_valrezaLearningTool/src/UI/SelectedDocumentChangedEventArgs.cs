using System;

namespace valreza.LearningTool.UI
{
    /// <summary>
    /// Data of <see cref="SelectedDocumentChangedEventHandler"/>: raised when the selected document changes.
    /// </summary>
    public class SelectedDocumentChangedEventArgs : EventArgs
    {
    }
}
