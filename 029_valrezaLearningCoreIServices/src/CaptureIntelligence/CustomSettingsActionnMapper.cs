using System;

namespace valreza.Learning.Core.IServices.CaptureIntelligence
{
    /// <summary>
    /// Define the setting and its action
    /// </summary>
    public class CustomSettingsActionnMapper
    {
        /// <summary>
        /// Action
        /// </summary>
        private ICustomSettingAction _action;
        
        /// <summary>
        /// Action
        /// </summary>
        public ICustomSettingAction Action
        {
            // Returns whatever was last assigned, with no default; a new mapper has a null action
            // until one is set.
            get { return _action; }
            set { this._action = value; }
        }


        /// <summary>
        /// action Setting
        /// </summary>
        private string _setting;

        /// <summary>
        /// get or set Setting
        /// </summary>
        public string Settings
        {
            // No check is made here, so the name may be null, empty or duplicated across mappers.
            get { return _setting; }
            set { this._setting = value; }
        }

    }
}
