using System;

namespace valreza.Learning.Core.IServices.CaptureIntelligence
{
    /// <summary>
    /// Mapper object for use with UI
    /// </summary>
    public class CustomSettingsConditionMapper
    {
        public ICustomSettingCondition Condition { get; set; }

        /// <summary>
        /// that should be written to mapper (not saved in database)
        /// </summary>
        public String Settings { get; set; }

        public CustomSettingsConditionMapper()
        {

        }
    }
}
