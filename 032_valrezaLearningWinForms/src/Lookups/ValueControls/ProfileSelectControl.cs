/*
 * Lists the active profiles from the profile service in a drop-down and uses the selected
 * profile's id, as text, as the value. Initialize must run before a stored id can be shown.
 */
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// One of the active profiles; the value is the profile's id.
    /// </summary>
    public class ProfileSelectControl : ValueControlBase
    {
        private readonly ComboBox _comboBox = new ComboBox { Name = "cboProfile", Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public ProfileSelectControl()
        {
            Controls.Add(_comboBox);
            _comboBox.SelectedIndexChanged += (sender, e) =>
            {
                // Nothing is raised when the selection is cleared, so listeners keep the last id.
                if (_comboBox.SelectedItem is Profile profile) OnValueChanged(new ValueChangedEventArgs(profile.Id.ToString()));
            };
        }

        protected override Control InputControl => _comboBox;

        public void Initialize()
        {
            var profiles = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetAllActiveProfiles();
            _comboBox.DisplayMember = nameof(Profile.Name);
            _comboBox.Items.Clear();
            // Profiles keep the service's order and are not sorted.
            _comboBox.Items.AddRange(profiles.Cast<object>().ToArray());
        }

        protected override void ShowValue(string value)
        {
            // Matching compares the id as text, so "7" finds the profile with id 7. No match
            // clears the selection, and no value change is raised.
            _comboBox.SelectedItem = _comboBox.Items.Cast<Profile>().FirstOrDefault(profile => profile.Id.ToString() == value);
        }
    }
}
