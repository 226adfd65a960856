using System;
using System.Drawing;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.WinForms.Lookups.ValueControls
{
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

    /// <summary>
    /// The value a value control holds after a change: the text as shown, the internal value (the
    /// key of a picked value-list or address row, else the text) and the client of a picked row.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(string text, string internalValue = null, int clientId = -1)
        {
            Text = text;
            InternalValue = internalValue ?? text;
            ClientId = clientId;
        }

        public string Text { get; }

        public string InternalValue { get; }

        public int ClientId { get; }
    }

    /// <summary>
    /// The input of a condition, action or output value in the rule and custom-setting editors;
    /// <see cref="ValueControlCreator"/> picks the control for the field or setting.
    /// </summary>
    public interface IValueControl
    {
        Field Field { get; set; }

        CheckType CheckType { get; set; }

        void Initialize(int profileId, int clientId);

        void Initialize(int profileId, int clientId, CustomSetting setting, CustomSettingCondition condition, ICustomSettingCondition conditionObj);

        void Initialize(int profileId, int clientId, CustomSetting setting, CustomSettingAction action, ICustomSettingAction actionObj);

        /// <summary>
        /// Shows the value; with raiseValueChanged the change is reported as if the user made it.
        /// </summary>
        void SetValue(string value, CheckType checkType, bool raiseValueChanged);

        /// <summary>
        /// Marks the input as being in conflict with another rule.
        /// </summary>
        void SetConflict(bool conflict);

        void FocusInputControl();

        event ValueChangedEventHandler ValueChanged;

        // the placing members of the control itself
        Point Location { get; set; }
        int Top { get; set; }
        int Left { get; set; }
        int TabIndex { get; set; }
        bool Visible { get; set; }
    }
}
