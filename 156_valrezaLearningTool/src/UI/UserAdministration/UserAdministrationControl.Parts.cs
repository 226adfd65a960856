namespace valreza.LearningTool.UI.UserAdministration
{
    public partial class UserAdministrationControl
    {
        /// <summary>
        /// Shows the user part, the group part or both; the admin tabs "Benutzer" and
        /// "Benutzergruppen" each show one part (the shown part moves to the top).
        /// </summary>
        protected void ShowParts(bool users, bool groups)
        {
            usercontrolPanel.Visible = users;
            usergroupcontrolPanel.Visible = groups;
            if (groups && !users) usergroupcontrolPanel.Location = usercontrolPanel.Location;
        }
    }
}
