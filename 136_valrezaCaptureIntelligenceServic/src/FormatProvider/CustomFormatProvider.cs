/*
 * Declares an empty serializable class with no members or behavior.
 */
namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    using System;

    [Serializable]
    public class CustomFormatProvider
    {
    }
}
