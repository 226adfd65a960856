using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Profiles
{
    /// <summary>
    /// Repeated factual checks of a profile: after each time span since the document's creation
    /// the check is run again.
    /// </summary>
    [Serializable]
    public class FactualCheckSettings
    {
        public bool MultipleFactualChecksEnabled { get; set; }

        public List<FactualCheckTimeSpanSetting> TimeSpanSettings { get; set; } = new List<FactualCheckTimeSpanSetting>();

        /// <summary>
        /// Repeated checks switched off, no time spans.
        /// </summary>
        public static FactualCheckSettings CreateDefault()
        {
            return new FactualCheckSettings();
        }

        /// <summary>
        /// Keeps one setting per time span.
        /// </summary>
        public void Distinct()
        {
            TimeSpanSettings = TimeSpanSettings.GroupBy(s => s.TimeSpan).Select(g => g.First()).ToList();
        }
    }

    [Serializable]
    public class FactualCheckTimeSpanSetting
    {
        public TimeSpan TimeSpan { get; set; }

        /// <summary>
        /// Row matching searches only the active rows of the value lists while this setting applies.
        /// </summary>
        public bool SearchOnlyInActiveData { get; set; }
    }
}
