/*
 * Removes every case-sensitive 'Nr', trims the listed punctuation and spaces from both ends, then
 * drops the remaining spaces. For example, ' Nr. 12 34/' becomes '1234'. Null input throws.
 */
using System;

namespace valreza.Validation.Core.Validations
{
    public static class SimpleTextNormalizer
    {
        public static string Normalize(string text)
        {
            // Remove special Characters
            var normalizedText = text.Replace("Nr", "")
                .Trim(new[] { '/', '\\', ' ', '-', ',', '.', ':', ';', '(', ')', '[', ']', '{', '}' })
                .Replace(" ", "");

            return normalizedText;
        }

    }
}
