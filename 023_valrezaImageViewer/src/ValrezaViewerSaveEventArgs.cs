using System;
using System.ComponentModel;

namespace valreza.ImageViewer
{
    /// <summary>
    /// Raised before the viewer saves its changed pages; a handler cancels the save with Cancel.
    /// </summary>
    public class ValrezaViewerBeforeSaveEventArgs : CancelEventArgs
    {
    }

    /// <summary>
    /// Raised after the viewer saved its changed pages, or failed to (then with the error message).
    /// </summary>
    public class ValrezaViewerAfterSaveEventArgs : EventArgs
    {
        public bool SaveFailed { get; set; }

        public string ErrorMsg { get; set; }
    }
}
