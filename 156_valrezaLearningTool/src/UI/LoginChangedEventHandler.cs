/*
 * Delegate type for events reporting a login change with its arguments.
 */
namespace valreza.LearningTool.UI
{
    public delegate void LoginChangedEventHandler(object sender, LoginChangedEventArgs e);
}
