using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Profiles
{
    /// <summary>
    /// Workflow settings of a profile, per station name (e.g. "input", "system").
    /// </summary>
    [Serializable]
    public class WorkflowConfig
    {
        public Dictionary<string, StationSetting> StationSettings { get; set; } = new Dictionary<string, StationSetting>();

        public void WriteDataTo(WorkflowConfig target)
        {
            target.StationSettings = StationSettings?.ToDictionary(s => s.Key, s => new StationSetting { Settings = new Dictionary<string, string>(s.Value.Settings) });
        }

        /// <summary>
        /// Equal when both hold the same stations with the same settings.
        /// </summary>
        public bool CompareTo(WorkflowConfig other)
        {
            if (other == null || StationSettings?.Count != other.StationSettings?.Count) return false;
            if (StationSettings == null) return true;
            return StationSettings.All(s => other.StationSettings.TryGetValue(s.Key, out var o)
                                            && s.Value.Settings.Count == o.Settings.Count
                                            && s.Value.Settings.All(v => o.Settings.TryGetValue(v.Key, out var ov) && ov == v.Value));
        }
    }

    [Serializable]
    public class StationSetting
    {
        public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();
    }
}
