/*
 * Event signature for a changed line-item row, carrying LineItemDataRowChangedEventArgs.
 */
namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public delegate void LineItemDataRowChangedEventHandler(object sender, LineItemDataRowChangedEventArgs e);
}
