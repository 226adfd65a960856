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
        Low,
        EXPIRED,
        EXPIRES_SOON,

        // the stages of the sender recognition (030): Automatic takes only automatic results, Expert all
        Automatic = High,
        ExpertAutomatic = Medium,
        Expert = Low
    }
}
