/*
 * Event handler signature passing the sender and DataChangedEventArgs.
 */
namespace valreza.CaptureThis.Common.Presentation
{
    public delegate void DataChangedEventHandler(object sender, DataChangedEventArgs e);
}
