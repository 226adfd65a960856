/*
 * Delegate signature for handlers of label clicks, receiving the sender and event data.
 */
namespace valreza.LineItemQs
{
    public delegate void LabelClickedEventHandler(object sender, LabelClickedEventArgs e);
}
