/*
 * Delegate type for events reporting a selected entity with its arguments.
 */
namespace valreza.LearningTool.UI.CI.Regexes
{
    public delegate void EntitySelectedEventHandler(object sender, EntitySelectedEventArgs e);
}
