/*
 * Contract for controls that can switch between read-only and editable display.
 */
namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    public interface ICanShowAsReadonly
    {
        void ShowAsReadonly(bool showAsReadonly);
    }
}
