
/*
 * Delegate types for events when trained line items are inserted, updated or deleted.
 */
namespace valreza.LearningTool.LineItems
{
    public delegate void TrainedLineItemInsertedEventHandler(object sender, TrainedLineItemsInsertedEventArgs e);
    public delegate void TrainedLineItemUpdatedEventHandler(object sender, TrainedLineItemsUpdatedEventArgs e);
    public delegate void TrainedLineItemDeletedEventHandler(object sender, TrainedLineItemsDeletedEventArgs e);
}
