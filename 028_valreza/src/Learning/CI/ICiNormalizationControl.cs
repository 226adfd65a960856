/*
 * Control contract initialized with a working object and an OcrNormalization.
 */
using valreza.Learning.Domain.Entities.CI;

namespace valreza.Learning.CI
{
    public interface ICiNormalizationControl
    {
        void Initialize(object workingObject, OcrNormalization normalization);
    }
}
