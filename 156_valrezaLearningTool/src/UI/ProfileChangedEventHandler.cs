/*
 * Delegate type for events reporting a profile change with its arguments.
 */
namespace valreza.LearningTool.UI
{
    public delegate void ProfileChangedEventHandler(object sender, ProfileChangedEventArgs e);
}
