/*
 * Pairs a custom-setting action with the settings string that belongs to it, so the UI can handle
 * both as one object; either constructor fills the two properties.
 */
using System;

namespace valreza.Learning.Core.IServices.CaptureIntelligence
{
    /// <summary>
    /// Mapper object for use with UI
    /// </summary>
    public class CustomSettingsActionMapper
    {
        public ICustomSettingAction Action { get; set; }

        public String Settings { get; set; }

        public CustomSettingsActionMapper()
        {

        }

        public CustomSettingsActionMapper(ICustomSettingAction action, string settings)
        {
            Action = action;
            Settings = settings;
        }

        /// <summary>
        /// Produces text such as "Action: X, Settings: Y", with the action shown through its own
        /// ToString.
        /// </summary>
        public override string ToString()
        {
            //only used for debugging purpose
            return String.Format("Action: {0}, Settings: {1}", Action, Settings);
        }
    }
}
