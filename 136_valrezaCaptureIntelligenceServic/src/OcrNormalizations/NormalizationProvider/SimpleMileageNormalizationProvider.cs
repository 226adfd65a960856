using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.Learning.Domain.ValueObjects.CI;
using System;
using System.Collections.Generic;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    /// <summary>Provides a provider which matches and normalizes Miliage data.</summary>
    [Serializable]
    public class SimpleMileageNormalizationProvider : OcrNormalizationBase
    {
        #region Fields

        /// <summary>
        /// Removed anywhere in the text before trimming, so dot, comma, colon, semicolon and
        /// exclamation mark survive to the trim and replacement steps.
        /// </summary>
        private readonly string[] _charsToRemove = new string[] { "#", "'", "\\", "/", "-", "_", "^", "+", "*", "\"", "$", "%", "&", "(", ")", "=", "?", "`", "´", "}", "]", "[", "{", "<", ">", " " };
        /// <summary>
        /// Set by Initialize from ThousandPointStyle and shared by reference with clones.
        /// </summary>
        private char[] _charsToTrim;
        private Dictionary<string, string> _replacements;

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
            if (string.IsNullOrEmpty(input) == false)
            {
                // Any other provider type, like an empty input, returns false with output null.
                if (provider is MileageFormatProvider mileageFormatProvider)
                {
                    // Replacements run after the trim. For style "." the input "1O.5OO," is
                    // trimmed to "1O.5OO" and then becomes "10.500".
                    Initialize(mileageFormatProvider);
                    // Grossschreiben
                    input = input.ToUpper();
                    // Entfernen von _charsToRemove.
                    foreach (string key in _charsToRemove)
                    {
                        input = input.Replace(key, "");
                    }
                    // Trimmen (_charsToTrim).
                    input = input.Trim(_charsToTrim);
                    // Ersetzungen ausführen.
                    foreach (var replace in _replacements)
                    {
                        input = input.Replace(replace.Key, replace.Value);
                    }
                    output = input;
                    return true;
                }
            }
            return false;
        }

        /// <summary>Clones this instance.</summary>
        /// <returns>A copy of the current instance.</returns>
        public override object Clone()
        {
            // _replacements is not copied; TryNormalize rebuilds it through Initialize before use.
            var clone = new SimpleMileageNormalizationProvider();
            clone._charsToTrim = _charsToTrim;
            return clone;
        }

        private void Initialize(MileageFormatProvider provider)
        {
            // Standard Ersetzungen
            _replacements = new Dictionary<string, string>();
            _replacements.Add("S", "5");
            _replacements.Add("I", "1");
            _replacements.Add("O", "0");

            // An empty style trims all five separators. Style "," leaves the comma untrimmed and
            // maps ";" to ",", while style "." leaves the dot untrimmed and maps ":" and "!" to
            // ".". Any other non-empty style adds no mappings and does not assign _charsToTrim.
            if (string.IsNullOrEmpty(provider.ThousandPointStyle))
            {
                _charsToTrim = new char[] { '.', ',', ':', ';', '!' };
            }
            else
            {
                if (provider.ThousandPointStyle.Equals(","))
                {
                    _charsToTrim = new char[] { '.', ':', '!' };
                    _replacements.Add(";", ",");
                }
                else
                {
                    if (provider.ThousandPointStyle.Equals("."))
                    {
                        _charsToTrim = new char[] { ',', ';' };
                        _replacements.Add(":", ".");
                        _replacements.Add("!", ".");
                    }
                }
            }
        }

        #endregion Methods
    }
}
