/*
 * Delegate type for events requesting element sorting with its arguments.
 */
namespace valreza.LearningTool.UI
{
    public delegate void SortElementsEventHandler(object sender, SortElementsEventArgs e);
}
