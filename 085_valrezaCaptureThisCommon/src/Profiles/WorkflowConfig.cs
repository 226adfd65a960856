/*
 * Holds per-station key/value settings and can copy them into another instance or compare two
 * instances by content.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Profiles
{
    /// <summary>
    /// Workflow settings of a profile, per station name (e.g. "input", "system").
    /// </summary>
    [Serializable]
    public class WorkflowConfig
    {
        public Dictionary<string, StationSettings> StationSettings { get; set; } = new Dictionary<string, StationSettings>();

        public void WriteDataTo(WorkflowConfig target)
        {
            // Copies each station's dictionary, so later edits to either side stay apart; null
            // stations copy as null, and a station with null Settings throws.
            target.StationSettings = StationSettings?.ToDictionary(s => s.Key, s => new StationSettings { Settings = new Dictionary<string, string>(s.Value.Settings) });
        }

        /// <summary>
        /// Equal when both hold the same stations with the same settings.
        /// </summary>
        public bool CompareTo(WorkflowConfig other)
        {
            // If both lists are null, the counts are equal and the next line returns true; null
            // against an empty list differs in count and gives false.
            if (other == null || StationSettings?.Count != other.StationSettings?.Count) return false;
            if (StationSettings == null) return true;
            // Station keys are looked up with the dictionary's comparer, and values are compared
            // with string equality.
            return StationSettings.All(s => other.StationSettings.TryGetValue(s.Key, out var o)
                                            && s.Value.Settings.Count == o.Settings.Count
                                            && s.Value.Settings.All(v => o.Settings.TryGetValue(v.Key, out var ov) && ov == v.Value));
        }
    }

    [Serializable]
    public class StationSettings
    {
        public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();
    }
}
