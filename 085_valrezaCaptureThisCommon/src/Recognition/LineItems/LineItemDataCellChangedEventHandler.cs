/*
 * Event signature for a changed line-item cell, carrying LineItemDataCellChangedEventArgs.
 */
namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    public delegate void LineItemDataCellChangedEventHandler(object sender, LineItemDataCellChangedEventArgs e);
}
