/*
 * Delegate type for events reporting a selected OCR item.
 */
namespace valreza.LearningTool.UI.FingerprintControls
{
    public delegate void OcritemSelectedEventHandler(object sender, OcritemSelectedEventArgs e);
}
