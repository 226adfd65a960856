using System;
using valreza.AF.Common.Tools;
using valreza.LearningTool.UI.UserAdministration;

namespace valreza.LearningTool.UI.Admin.Controls.Groups
{
    /// <summary>
    /// The admin tab "Benutzer": the user part of <see cref="UserAdministrationControl"/>. The tab
    /// is not initialised by the admin control, so the users are loaded when it is first shown.
    /// </summary>
    public class UserAdminControl : UserAdministrationControl
    {
        public UserAdminControl()
        {
            ShowParts(true, false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode || DebugTools.IsVisualStudio) return;
            try
            {
                Initialize(WorkingObject.Instance);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
    }
}
