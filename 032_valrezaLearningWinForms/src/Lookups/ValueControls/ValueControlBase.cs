using System.Drawing;
using System.Windows.Forms;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    /// <summary>
    /// What the value controls share: the profile and client they work for, the field, the check
    /// type, the ValueChanged event and the conflict colour of their input control.
    /// </summary>
    public class ValueControlBase : UserControl, IValueControl
    {
        private static readonly Color ConflictColor = Color.MistyRose;
        private bool _raiseEvents = true;

        public ValueControlBase()
        {
            Height = 24;
        }

        public virtual Field Field { get; set; }

        public CheckType CheckType { get; set; }

        public int ProfileId { get; set; }

        public int ClientId { get; set; } = -1;

        public event ValueChangedEventHandler ValueChanged;

        /// <summary>
        /// The control the user types or picks in; it takes the focus and the conflict colour.
        /// </summary>
        protected virtual Control InputControl => this;

        public virtual void Initialize(int profileId, int clientId)
        {
            ProfileId = profileId;
            ClientId = clientId;
        }

        public virtual void Initialize(int profileId, int clientId, CustomSetting setting, CustomSettingCondition condition, ICustomSettingCondition conditionObj)
        {
            Initialize(profileId, clientId);
        }

        public virtual void Initialize(int profileId, int clientId, CustomSetting setting, CustomSettingAction action, ICustomSettingAction actionObj)
        {
            Initialize(profileId, clientId);
        }

        public void SetValue(string value, CheckType checkType, bool raiseValueChanged)
        {
            CheckType = checkType;
            _raiseEvents = raiseValueChanged;
            try
            {
                ShowValue(value ?? string.Empty);
            }
            finally
            {
                _raiseEvents = true;
            }
            if (raiseValueChanged) OnValueChanged(new ValueChangedEventArgs(value ?? string.Empty));
        }

        /// <summary>
        /// Puts the value into the input control; changes made here are not reported.
        /// </summary>
        protected virtual void ShowValue(string value)
        {
            InputControl.Text = value;
        }

        public void SetConflict(bool conflict)
        {
            InputControl.BackColor = conflict ? ConflictColor : SystemColors.Window;
        }

        public void FocusInputControl()
        {
            InputControl.Focus();
        }

        /// <summary>
        /// Reports a change of the user; changes while a value is set from code stay silent.
        /// </summary>
        protected void OnValueChanged(ValueChangedEventArgs e)
        {
            if (_raiseEvents) ValueChanged?.Invoke(this, e);
        }
    }
}
