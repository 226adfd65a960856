/*
 * Cleans OCR text for license plate numbers and returns true for any non-empty input, even when
 * the provider is not a LicensePlateNoFormatProvider. The text passes through the base
 * OCR_Normalisation, upper-casing and punctuation removal. If a plate provider cannot parse the
 * result, a leading 1 is dropped, but only when the shortened text then parses.
 */
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.CaptureIntelligence.Services.FormatProvider;
using System;
using valreza.CaptureThis.Common.Extensions;
namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    [Serializable]
    public class SimpleLicensePlateNoNormalizationProvider : OcrNormalizationBase
    {
        /// <summary>
        /// Unlike the HSN list, hyphens and spaces are not listed, so they survive. An em dash is
        /// turned into a hyphen first.
        /// </summary>
        readonly string[] _charsToRemove = new string[] { "#", ".", ",", ":", ";", "'", "\\", "/", "!", "^", "+", "*", "\"", "$", "%", "&", "(", ")", "=", "?", "`", "´", "}", "]", "[", "{", "<", ">" };
        public override bool TryNormalize(string input, Learning.Domain.ValueObjects.CI.IFormatProvider provider, out string output)
        {
            output = null;

            if (!string.IsNullOrEmpty(input))
            {
                LicensePlateNoFormatProvider licensePlateNoFormatProvider = provider as LicensePlateNoFormatProvider;

                input = base.OCR_Normalisation(input);
                input = input.ToUpper();
                input = input.Replace("—", "-");
                foreach (var it in _charsToRemove)
                {
                    input = input.Replace(it, "");
                }

                if (licensePlateNoFormatProvider != null)
                {
                    if(licensePlateNoFormatProvider.Parse(input) == null)
                    {
                        // The leading 1 is only removed when the shortened text parses, so valid
                        // plates starting with 1 stay intact.
                        if(input.StartsWith("1", StringComparison.OrdinalIgnoreCase))
                        {
                            string t = input.Substring(1);
                            if (licensePlateNoFormatProvider.Parse(t) != null)
                            {
                                input = t;
                            }
                        }
                    }
                }

                output = input;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The instance holds no state beyond the fixed character list, so a fresh object is
        /// enough.
        /// </summary>
        public override object Clone()
        {
            SimpleLicensePlateNoNormalizationProvider cloned = new SimpleLicensePlateNoNormalizationProvider();
            return cloned;
        }
    }
}
