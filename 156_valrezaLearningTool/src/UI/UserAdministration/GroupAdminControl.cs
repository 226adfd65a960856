using valreza.LearningTool.UI.UserAdministration;

namespace valreza.LearningTool.UI.Admin.Controls.Groups
{
    /// <summary>
    /// The admin tab "Benutzergruppen": the group part of <see cref="UserAdministrationControl"/>,
    /// reloaded each time the tab is selected.
    /// </summary>
    public class GroupAdminControl : UserAdministrationControl
    {
        public GroupAdminControl()
        {
            ShowParts(false, true);
        }

        public void RefreshDataOnSelectTab()
        {
            Initialize(WorkingObject.Instance);
        }
    }
}
