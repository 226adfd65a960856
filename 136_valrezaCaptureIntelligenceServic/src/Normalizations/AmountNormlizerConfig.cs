/*
 * Holds a single integer format index in a serializable settings object.
 */
using System;

namespace valreza.CaptureIntelligence.Services.Normalizations
{
    [Serializable]
    public class AmountNormlizerConfig
    {
        public int FormatIndex { get; set; }
    }
}
