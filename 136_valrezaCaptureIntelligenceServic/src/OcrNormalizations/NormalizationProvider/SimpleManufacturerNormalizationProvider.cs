using valreza.Learning.Domain.ValueObjects.CI;
using System;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    /// <summary>Provides a provider which matches and normalizes manufacturer data.</summary>
    [Serializable]
    public class SimpleManufacturerNormalizationProvider : OcrNormalizationBase
    {
        #region Fields

        /// <summary>
        /// None of these characters are ever used: TryNormalize only upper-cases and trims
        /// whitespace, so the manufacturer text keeps any punctuation read by text recognition.
        /// </summary>
        private readonly char[] _charsToTrim = new char[] { '#', '\'', '\\', '/', '-', '_', '^', '+', '*', '"', '$', '%', '&', '=', '?', '`', '´', '}', ']', '[', '{', '<', '>', ' ' };

        #endregion Fields

        #region Methods

        /// <summary>This method may be used to apply a normalization.</summary>
        /// <param name="input">The input string. This is thre original value.</param>
        /// <param name="provider">The provider configuration.</param>
        /// <param name="output">The string containing the normalized value.</param>
        /// <returns>True if the normalization was perfromed otherwise false.</returns>
        public override bool TryNormalize(string input, IFormatProvider provider, out string output)
        {
            output = null;
            // Null or empty input returns false with output null; any other string succeeds, even
            // one that is all whitespace, which yields an empty output.
            if (!string.IsNullOrEmpty(input))
            {
                // Grossschreiben
                input = input.ToUpper();
                // Trimmen.
                input = input.Trim();
                output = input;
                return true;
            }
            return false;
        }

        /// <summary>Clones this instance.</summary>
        /// <returns>A copy of the current instance.</returns>
        public override object Clone()
        {
            // The class keeps no state that TryNormalize reads, so a fresh instance is a full
            // copy.
            var clone = new SimpleManufacturerNormalizationProvider();
            return clone;
        }

        #endregion Methods
    }
}
