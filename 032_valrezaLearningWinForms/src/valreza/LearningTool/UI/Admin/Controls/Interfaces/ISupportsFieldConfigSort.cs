/*
 * Implementers report whether the default view is active and switch between default and sort
 * views.
 */
namespace valreza.LearningTool.UI.Admin.Controls.Interfaces
{
    public interface ISupportsFieldConfigSort
    {
        bool IsDefaultViewActive();
        void ActivateDefaultView();
        void ActivateSortView();
    }
}
