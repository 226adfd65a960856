using System.Collections.Generic;
using valreza.CaptureThis.FormatProvider;

namespace valreza.Learning.Domain.ValueObjects.CI
{
    /// <summary>
    /// A field format of the CI (the [CiFormat] classes of the CI services): matches and parses
    /// OCR text after its normalizations, and gives its plain provider for storage (Translate).
    /// </summary>
    public interface IFormatProvider : IFormatProviderBase
    {
        string InternalName { get; set; }

        bool IsDefault { get; set; }

        FormatResult IsMatch(object input);

        string RunNormalizations(string input, IEnumerable<OcrNormalizationBase> attachedNormalizations);

        bool CompareTo(IFormatProvider other);

        IFormatProviderBase Translate();

        /// <summary>
        /// The [CiFormat] attribute of the format class, null without one.
        /// </summary>
        valreza.CaptureThis.Common.CaptureIntelligence.CiFormatAttribute GetAttribute();

        /// <summary>
        /// False for helper formats that take no part in OCR training.
        /// </summary>
        bool IsFormatForTraining { get; }
    }
}
