/*
 * An empty serializable class with no members and no base type.
 */
using System;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    [Serializable]
    public class CustomNormalizationProvider
    {
    }
}
