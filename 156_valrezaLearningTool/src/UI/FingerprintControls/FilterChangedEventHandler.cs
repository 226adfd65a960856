/*
 * Delegate type for events reporting a changed filter with its arguments.
 */
namespace valreza.LearningTool.UI.FingerprintControls
{
    public delegate void FilterChangedEventHandler(object sender, FilterChangedEventArgs e);
}
