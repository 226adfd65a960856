using System;

namespace valreza.CaptureThis.Common.Lookup
{
    /// <summary>
    /// Serialized, and the values are implicit. Append new members only.
    /// </summary>
    [Serializable]
    public enum ConditionType
    {
        None,
        Field,
        Document,
        CustomCheck
    }
}
