using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// At most one per condition class; CustomSettingConditionType reads Text and Tooltip from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CustomSettingConditionAttribute : Attribute
    {
        /// <summary>
        /// Beschreibung der Bedingung. Z.b. Exakter String-Vergleich
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// Name des UserControls, das mit dieser Bedingung verbunden ist.
        /// </summary>
        public string ConfigurationControlTypeName { get; set; }

        public CustomSettingControlType CustomSettingControlType { get; set; }

        public string Tooltip { get; set; }

        /// <summary>
        /// Tooltip is the last argument but is assigned first; order has no effect.
        /// </summary>
        public CustomSettingConditionAttribute(string text, string configurationControlTypeName = "", CustomSettingControlType controlType = CustomSettingControlType.None, string tooltip = null, string explanation = null, string description = null)
        {
            // the CI conditions (136) name the tooltip explanation or description
            Tooltip = tooltip ?? explanation ?? description;
            Text = text;
            ConfigurationControlTypeName = configurationControlTypeName;
            CustomSettingControlType = controlType;
        }
    }
}
