using System.Drawing;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.WinForms.ProfileCustomSettings
{
    /// <summary>
    /// A description label above a multi-line text box that edits the profile's custom setting
    /// Prefix + KeyName (one entry a line); an unset setting shows DefaultValue. After Load every
    /// edit is written into the profile, which the admin screen stores.
    /// </summary>
    public class CustomSettingMultiLineTextControl : UserControl, ICustomSettingControl
    {
        private readonly Label _descriptionLabel = new Label { Dock = DockStyle.Top, AutoSize = true };
        private readonly TextBox _valueTextBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };
        private readonly ToolTip _toolTip = new ToolTip();
        private Profile _profile;
        private bool _loaded;

        public CustomSettingMultiLineTextControl()
        {
            Controls.Add(_valueTextBox);
            _valueTextBox.TextChanged += (sender, e) => { if (_loaded) Save(); };
            Controls.Add(_descriptionLabel);
        }

        public string KeyName { get; set; }

        public string Prefix { get; set; }

        public string DefaultValue { get; set; }

        public string Description { get => _descriptionLabel.Text; set => _descriptionLabel.Text = value; }

        public string ToolTip { get => _toolTip.GetToolTip(_valueTextBox); set { _toolTip.SetToolTip(_valueTextBox, value); _toolTip.SetToolTip(_descriptionLabel, value); } }

        public string Value { get => _valueTextBox.Text; set => _valueTextBox.Text = value; }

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
