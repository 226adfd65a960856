/*
 * Turns raw OCR text into a form for comparison. Blank input becomes an empty string, and without
 * a container only lower-casing is applied. With a container, the first format whose provider
 * matches the text after that format's OCR normalizations returns the provider's own string form
 * at once. Otherwise the text goes through lower-casing, regex replacements, word replacements,
 * special-character removal and space removal, in that order.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    [Serializable]
    public class TextNormalizer
    {
        public string Normalize(string inputText, ITextNormalizationContainer container)
        {
            var result = inputText;

            if (string.IsNullOrWhiteSpace(result))
            {
                return string.Empty;
            }
            if (container == null) return result.ToLower();

            //Check complete match
            if (container.FieldTypes != null)
            {
                foreach (var fieldType in container.FieldTypes)
                {
                    // Field types other than FormatFieldType are skipped; a matching format's
                    // output is returned without any of the later steps.
                    var formatAssignment = fieldType as Entities.CI.FormatFieldType;
                    if (formatAssignment != null)
                    {
                        foreach (var format in formatAssignment.AssignedFormats)
                        {
                            var provider = format.FormatProvider;

                            var normalizationProviders = format.AttachedOcrNormalizations.Select(c => c.NormalizationProvider);
                            var ocrText = provider.RunNormalizations(result, normalizationProviders);

                            var matchResult = provider.IsMatch(ocrText);
                            if (matchResult != null && matchResult.Success)
                            {
                                return provider.ToString(matchResult.InternalResult);
                            }
                        }
                    }
                }
            }

            // Word replacements below use case-sensitive string.Replace after this lower-casing,
            // so keys containing upper-case letters never match.
            result = result.ToLower();

            // Each replacement runs on the previous output, so one pattern can change what a later
            // pattern matches.
            foreach (var replacement in container.RegexReplacementConfiguration.Replacements)
            {
                result = Regex.Replace(result, replacement.Key, replacement.Value, RegexOptions.IgnoreCase);
            }

            if (container.ReplaceWordsConfiguration.ReplacementsIgnoreCase != null)
            {
                foreach (var replacement in container.ReplaceWordsConfiguration.ReplacementsIgnoreCase)
                {
                    result = result.Replace(replacement.Key, replacement.Value);
                }
            }

            if (container.RemoveSpecialChars)
            {
                result = result.RemoveSpecialCharsExceptWhitespaces();
            }

            if (container.IgnoreWhitespace)
            {
                // Only the space character is removed; tabs and line breaks remain.
                result = result.Replace(" ", "");
            }

            return result;
        }
    }
}
