/*
 * Leaves the input unchanged: TryNormalize ignores the provider and always succeeds. Clone returns
 * a new instance because the class holds no state.
 */
using valreza.Learning.Domain.ValueObjects.CI;
using System;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    [Serializable]
    public class SimpleDATECodeNormalizationProvider : OcrNormalizationBase
    {
        public override bool TryNormalize(string input, IFormatProvider provider, out string output)
        {
            output = input;
            return true;
        }

        public override object Clone()
        {
            return new SimpleDATECodeNormalizationProvider();
        }
    }
}
