using System.ComponentModel;
using System.Windows.Forms;

namespace valreza.AF.Presentation.Controls.GroupedComboBox
{
    /// <summary>
    /// A combo box whose items belong to groups: GroupMember names the item property that holds
    /// the group, and an item of a group is shown under the group's name ("Group - Display").
    /// </summary>
    public class GroupedComboBox : ComboBox
    {
        private string _groupMember = string.Empty;

        [DefaultValue("")]
        public string GroupMember
        {
            get => _groupMember;
            set
            {
                _groupMember = value ?? string.Empty;
                RefreshItems();
            }
        }

        protected override void OnFormat(ListControlConvertEventArgs e)
        {
            base.OnFormat(e);
            var group = GetGroup(e.ListItem);
            if (!string.IsNullOrEmpty(group)) e.Value = group + " - " + e.Value;
        }

        private string GetGroup(object item)
        {
            if (item == null || string.IsNullOrEmpty(_groupMember)) return null;
            return TypeDescriptor.GetProperties(item)[_groupMember]?.GetValue(item)?.ToString();
        }
    }
}
