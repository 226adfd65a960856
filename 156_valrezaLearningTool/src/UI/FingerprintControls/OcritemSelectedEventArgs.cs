using System;

namespace valreza.LearningTool.UI.FingerprintControls
{
    /// <summary>
    /// Data of <see cref="OcritemSelectedEventHandler"/>: raised when an OCR item is selected.
    /// </summary>
    public class OcritemSelectedEventArgs : EventArgs
    {
    }
}
