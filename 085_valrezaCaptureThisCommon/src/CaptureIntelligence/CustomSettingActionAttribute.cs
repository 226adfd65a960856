using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// One per action class of the custom settings; the action editor reads it like
    /// CustomSettingConditionAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CustomSettingActionAttribute : Attribute
    {
        public string Text { get; set; }

        public string ConfigurationControlTypeName { get; set; }

        public CustomSettingControlType CustomSettingControlType { get; set; }

        public CustomSettingActionAttribute(string text, string configurationControlTypeName, CustomSettingControlType controlType)
        {
            Text = text;
            ConfigurationControlTypeName = configurationControlTypeName;
            CustomSettingControlType = controlType;
        }
    }
}
