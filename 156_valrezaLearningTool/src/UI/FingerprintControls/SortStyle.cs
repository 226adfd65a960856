/*
 * Sort direction choice: ascending or descending.
 */
namespace valreza.LearningTool.UI.FingerprintControls
{
    public enum SortStyle
    {
        Ascending,
        Descending
    }
}
