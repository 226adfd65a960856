/*
 * Cleans OCR text for HSN and TSN providers; any other provider, and empty input, gets false and a
 * null output. The text is upper-cased and spaces and punctuation are removed. For HSN only, I, B,
 * O and S are then mapped to digits. Finally, a 1 read after four leading digits is dropped when
 * that leaves seven characters.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.CaptureIntelligence.Services.FormatProvider;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.CaptureThis.Common.Tools;
namespace valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider
{
    [Serializable]
    public class SimpleHsnTsnNormalizationProvider : OcrNormalizationBase
    {
        /// <summary>
        /// Hyphens and underscores are removed here as well.
        /// </summary>
        readonly string[] _charsToRemove = new string[] { "#", ".", ",", ":", ";", "'", "\\", "/", "-", "_", "!", "^", "+", "*", "\"", "$", "%", "&", "(", ")", "=", "?", "`", "´", "}", "]", "[", "{", "<", ">" };

        Dictionary<string, string> _replacements;

        public override bool TryNormalize(string input, Learning.Domain.ValueObjects.CI.IFormatProvider provider, out string output)
        {
            output = null;

            if (!string.IsNullOrEmpty(input))
            {
                // This rebuilds the replacement table on every call, so the shared reference a
                // clone receives is replaced.
                Initialize();
                
                HsnFormatProvider hsnProvider = provider as HsnFormatProvider;
                TsnFormatProvider tsnProvider = provider as TsnFormatProvider;

                if(hsnProvider != null || tsnProvider != null)
                {
                    input = input.ToUpper();
                    input = input.Replace(" ", "");
                    foreach (var it in _charsToRemove)
                    {
                        input = input.Replace(it, "");
                    }
                    if(hsnProvider != null)
                    {
                        foreach (var it in _replacements)
                        {
                            input = input.Replace(it.Key, it.Value);
                        }
                    }

                   
                    // Entferne  1. Zahl wenn eine 4 stellige Buchstabank Kombi und dann eine 1 kommt
                    if (System.Text.RegularExpressions.Regex.IsMatch(input, "^\\d{4}1[A-Z0-9]{3}$"))
                    {
                        // "12341ABC" becomes "1234ABC", because the character at index 4 is cut
                        // out.
                        input = input.Substring(0, 4) + input.Substring(5, 3);
                    }

                    output = input;

                    return true;
                }
            }

            return false;
        }

        public override object Clone()
        {
            SimpleHsnTsnNormalizationProvider cloned = new SimpleHsnTsnNormalizationProvider();
            cloned._replacements = _replacements;
            return cloned;
        }

        /// <summary>
        /// Letters that OCR confuses with digits. The entries are applied in insertion order.
        /// </summary>
        private void Initialize()
        {
            _replacements = new Dictionary<string, string>();
            _replacements.Add("I", "1");
            _replacements.Add("B", "8");
            _replacements.Add("O", "0");
            _replacements.Add("S", "5");
        }
    }
}
