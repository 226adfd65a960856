/*
 * Event signature for a changed line-item table, carrying LineItemDataTableChangedEventArgs.
 */
namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public delegate void LineItemDataTableChangedEventHandler(object sender, LineItemDataTableChangedEventArgs e);
}
