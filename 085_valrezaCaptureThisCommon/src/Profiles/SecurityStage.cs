using System;

namespace valreza.CaptureThis.Common.Profiles
{
    /// <summary>
    /// Serialized with implicit values. High is 0.
    /// </summary>
    [Serializable]
    public enum SecurityStage
    {
        High,
        Medium,
        Low
    }
}
