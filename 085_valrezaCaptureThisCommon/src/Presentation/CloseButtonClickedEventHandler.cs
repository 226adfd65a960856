/*
 * Event handler signature for close-button clicks, carrying CloseButtonClickedEventArgs.
 */
namespace valreza.CaptureThis.Common.Presentation
{
    public delegate void CloseButtonClickedEventHandler(object sender, CloseButtonClickedEventArgs e);
}
