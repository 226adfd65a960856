/*
 * Signature for handlers that receive the new learning action through
 * LearningRangeChangedEventArgs.
 */
namespace valreza.LearningTool
{
    public delegate void LearningRangeChangedEventHandler(object sender, LearningRangeChangedEventArgs e);
}
