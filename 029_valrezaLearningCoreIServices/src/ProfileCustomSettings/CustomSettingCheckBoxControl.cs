using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.WinForms.ProfileCustomSettings
{
    /// <summary>
    /// A check box that edits the profile's boolean custom setting Prefix + KeyName; an unset
    /// setting shows DefaultValue. After Load every edit is written into the profile, which the
    /// admin screen stores.
    /// </summary>
    public class CustomSettingCheckBoxControl : UserControl, ICustomSettingControl
    {
        private readonly CheckBox _checkBox = new CheckBox { Dock = DockStyle.Fill };
        private readonly ToolTip _toolTip = new ToolTip();
        private Profile _profile;
        private bool _loaded;

        public CustomSettingCheckBoxControl()
        {
            Controls.Add(_checkBox);
            _checkBox.CheckedChanged += (sender, e) => { if (_loaded) Save(); };
        }

        public string KeyName { get; set; }

        public string Prefix { get; set; }

        public bool DefaultValue { get; set; }

        public string Description { get => _checkBox.Text; set => _checkBox.Text = value; }

        public int? DescriptionWidth { get; set; }

        public string ToolTip { get => _toolTip.GetToolTip(_checkBox); set => _toolTip.SetToolTip(_checkBox, value); }

        public bool ReadOnly { get => !_checkBox.Enabled; set => _checkBox.Enabled = !value; }

        public bool Value { get => _checkBox.Checked; set => _checkBox.Checked = value; }

        public void Initialize(Profile profile) => _profile = profile;

        public void Load()
        {
            _loaded = false;
            Value = _profile.GetCustomSettingValue(Prefix + KeyName, DefaultValue);
            _loaded = true;
        }

        public void Save() => _profile.SetCustomSettingValue(Prefix + KeyName, Value);
    }
}
