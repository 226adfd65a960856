/*
 * Edits one text custom setting of a profile. Initialize must come before Load, because Load reads
 * the profile. Load fetches the setting under Prefix + KeyName and only then arms the TextChanged
 * handler. From then on, every change of the text is saved into the profile at once.
 */
using System.Drawing;
using System.Windows.Forms;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Learning.WinForms.ProfileCustomSettings
{
    /// <summary>
    /// A description label and a text box that edit the profile's custom setting Prefix + KeyName;
    /// an unset setting shows DefaultValue. After Load every edit is written into the profile, which
    /// the admin screen stores.
    /// </summary>
    public class CustomSettingTextControl : UserControl, ICustomSettingControl
    {
        private readonly Label _descriptionLabel = new Label { Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft };
        private readonly TextBox _valueTextBox = new TextBox { Dock = DockStyle.Fill };
        private readonly ToolTip _toolTip = new ToolTip();
        private Profile _profile;
        private bool _loaded;

        public CustomSettingTextControl()
        {
            // The filled text box is added before the left-docked label, so the label's strip is
            // laid out first and the text box takes the remaining width.
            Controls.Add(_valueTextBox);
            _valueTextBox.TextChanged += (sender, e) => { if (_loaded) Save(); };
            Controls.Add(_descriptionLabel);
        }

        public string KeyName { get; set; }

        public string Prefix { get; set; }

        public string DefaultValue { get; set; }

        public string Description { get => _descriptionLabel.Text; set => _descriptionLabel.Text = value; }

        /// <summary>
        /// Assigning null keeps the current width.
        /// </summary>
        public int? DescriptionWidth { get => _descriptionLabel.Width; set => _descriptionLabel.Width = value ?? _descriptionLabel.Width; }

        /// <summary>
        /// One tip is set on both the text box and the label, and the getter reads it back from the
        /// text box.
        /// </summary>
        public string ToolTip { get => _toolTip.GetToolTip(_valueTextBox); set { _toolTip.SetToolTip(_valueTextBox, value); _toolTip.SetToolTip(_descriptionLabel, value); } }

        public bool UseSystemPasswordChar { get => _valueTextBox.UseSystemPasswordChar; set => _valueTextBox.UseSystemPasswordChar = value; }

        public string Value { get => _valueTextBox.Text; set => _valueTextBox.Text = value; }

        public bool ValueTextBoxAnchorLeftAndRight { get; set; }

        public int ValueTextboxWidth { get => _valueTextBox.Width; set => _valueTextBox.Width = value; }

        public int TextboxWidth { get => ValueTextboxWidth; set => ValueTextboxWidth = value; }

        public void Initialize(Profile profile) => _profile = profile;

        public void Load()
        {
            // The flag is cleared while the loaded value is assigned, so the TextChanged it raises
            // does not write that value straight back into the profile.
            _loaded = false;
            Value = _profile.GetCustomSettingValue(Prefix + KeyName, DefaultValue);
            _loaded = true;
        }

        public void Save() => _profile.SetCustomSettingValue(Prefix + KeyName, Value);
    }
}
