/*
 * Delegate type for events reporting a selected field with its arguments.
 */
namespace valreza.LearningTool.UI.Admin.Controls.ProfileControls
{
    public delegate void FieldSelectedEventHandler(object sender, FieldSelctedEventArgs e);
}
