using System;

namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// What the custom settings decided: the reaction and the next workflow step (-1: none).
    /// </summary>
    [Serializable]
    public class CustomSettingReaction
    {
        public int NextStep { get; set; }
        public CustomSettingReactionType ReactionType { get; set; }
        public bool NoCustomSettingRulesDefined { get; set; }
    }
}
