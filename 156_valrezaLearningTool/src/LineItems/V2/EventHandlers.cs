/*
 * Delegate type for events reporting a changed trained line item.
 */
namespace valreza.LearningTool.LineItems.V2
{
    public delegate void TrainedLineItemChangedEventHandler(object sender, TrainedLineItemChangedEventArgs e);
}
