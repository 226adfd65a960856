/*
 * A value editor whose drop-down items are requested from the condition or action object. Each
 * Initialize overload runs the base setup and then fills the items. Typing and picking both report
 * the current text through ValueChanged.
 */
using System.Windows.Forms;
using Ninject;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// A drop-down of the values that the custom-setting condition or action offers
    /// (GetPossibleValuesForDropDown); a value may also be typed.
    /// </summary>
    public class ComboBoxControl : ValueControlBase
    {
        private readonly ComboBox _comboBox = new ComboBox { Name = "cboValue", Dock = DockStyle.Fill };

        public ComboBoxControl()
        {
            Controls.Add(_comboBox);
            // Raised on every keystroke and on every pick, always with the full current text.
            _comboBox.TextChanged += (sender, e) => OnValueChanged(new ValueChangedEventArgs(_comboBox.Text));
        }

        protected override Control InputControl => _comboBox;

        public override void Initialize(int profileId, int clientId, CustomSetting setting, CustomSettingCondition condition, ICustomSettingCondition conditionObj)
        {
            base.Initialize(profileId, clientId, setting, condition, conditionObj);
            // A null condition object, or a null list, leaves the drop-down empty.
            FillItems(conditionObj?.GetPossibleValuesForDropDown(condition, setting, GetProfile(profileId)));
        }

        public override void Initialize(int profileId, int clientId, CustomSetting setting, CustomSettingAction action, ICustomSettingAction actionObj)
        {
            base.Initialize(profileId, clientId, setting, action, actionObj);
            // Same as for conditions, with the values offered by the action object.
            FillItems(actionObj?.GetPossibleValuesForDropDown(action, setting, GetProfile(profileId)));
        }

        private static Profile GetProfile(int profileId)
        {
            // A profile id of zero or below skips the lookup and passes a null profile to the
            // value query.
            return profileId > 0 ? AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>().GetById(profileId) : null;
        }

        private void FillItems(System.Collections.Generic.List<string> values)
        {
            // The text is saved and restored so that clearing and refilling the items keeps the
            // value already shown or typed.
            var text = _comboBox.Text;
            _comboBox.Items.Clear();
            if (values != null) _comboBox.Items.AddRange(values.ToArray());
            _comboBox.Text = text;
        }
    }
}
