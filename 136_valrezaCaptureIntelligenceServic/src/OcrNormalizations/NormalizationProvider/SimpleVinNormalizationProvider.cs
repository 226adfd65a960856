using valreza.Learning.Domain.ValueObjects.CI;
using System;
using System.Collections.Generic;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    /// <summary>Provides a provider which matches and normalizes VIN data.</summary>
    [Serializable]
    public class SimpleVinNormalizationProvider : OcrNormalizationBase
    {
        #region Fields

        /// <summary>
        /// Unlike mileage, separators such as '.', ',' and ':' are removed too, because a VIN holds
        /// only letters and digits.
        /// </summary>
        private readonly string[] _charsToRemove = new string[] { "#", ".", ",", ":", ";", "'", "\\", "/", "-", "_", "!", "^", "+", "*", "\"", "$", "%", "&", "(", ")", "=", "?", "`", "´", "}", "]", "[", "{", "<", ">", " " };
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
                // Standard Ersetzungen.
                Initialize();
                // Grossschreiben.
                input = input.ToUpper();
                // Ersetzungen ausführen.
                foreach (var replace in _replacements)
                {
                    // Replacements run before removal here; the order does not matter for these
                    // keys because none of them is in _charsToRemove.
                    input = input.Replace(replace.Key, replace.Value);
                }
                // Entfernen von _charsToRemove.
                foreach (string key in _charsToRemove)
                {
                    input = input.Replace(key, "");
                }
                // Wenn nach allem noch immer zuviele Zeichen übrig sind ...
                while (input.Length > 17)
                {
                    // ... ersetze VV durch W ...
                    if (input.Contains("VV"))
                        input = input.Replace("VV", "W");
                    else
                    {
                        // Keine weitere Normalisierung möglich.
                        break;
                    }
                }
                output = input;
                return true;
            }
            return false;
        }

        /// <summary>Clones this instance.</summary>
        /// <returns>A copy of the current instance.</returns>
        public override object Clone()
        {
            var clone = new SimpleVinNormalizationProvider();
            // The dictionary is shared by reference, but TryNormalize replaces it through
            // Initialize before each use.
            clone._replacements = _replacements;
            return clone;
        }

        public void Initialize()
        {
            // Standard Ersetzungen
            _replacements = new Dictionary<string, string>();
            _replacements.Add("I", "1");
            _replacements.Add("O", "0");
        }

        #endregion Methods
    }
}
