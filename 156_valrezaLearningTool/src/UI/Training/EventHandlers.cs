/*
 * Delegate type for events reporting a selected training row.
 */
namespace valreza.LearningTool.UI.Training
{
    public delegate void TrRowSelectedEventHandler(object sender, TrRowSelectedEventArgs e);
}
