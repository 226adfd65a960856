using System;
using System.Collections.Generic;
using valreza.CaptureThis.FormatProvider;

namespace valreza.Learning.Domain.ValueObjects.CI
{
    /// <summary>
    /// Prüfung eines Texts gegen ein Format: erst die OCR-Normalisierungen des Formats, dann Parse des Format-Providers.
    /// </summary>
    public static class FormatProviderExtensions
    {
        /// <summary>
        /// Die Normalisierungen laufen der Reihe nach; jede, die den Text normalisiert, gibt ihr Ergebnis an die nächste weiter.
        /// </summary>
        public static string RunNormalizations(this IFormatProviderBase provider, string text, IEnumerable<OcrNormalizationBase> normalizations)
        {
            if (provider is IFormatProvider format) return format.RunNormalizations(text, normalizations);
            foreach (var normalization in normalizations ?? new OcrNormalizationBase[0])
            {
                if (normalization != null && normalization.TryNormalize(text, null, out string output))
                {
                    text = output;
                }
            }
            return text;
        }

        /// <summary>
        /// Erfolgreich, wenn der Provider den Text in einen Wert umwandelt; ein Text, den er nicht lesen kann, ist kein Treffer.
        /// </summary>
        public static FormatResult IsMatch(this IFormatProviderBase provider, string text)
        {
            if (provider is IFormatProvider format) return format.IsMatch(text);
            try
            {
                var value = provider.Parse(text);
                return new FormatResult(value != null, value);
            }
            catch (FormatException)
            {
                return new FormatResult(false, null);
            }
        }
    }
}
