/*
 * Applies a configurable chain of text transformations. Normalize(string, string) splits a step
 * list such as "Trim;ReadUntilDelimiter:-" on semicolons and commas and passes the steps to the
 * array overload. That overload applies each step in order to the running text through the
 * TextNormalizer helpers. Steps that need a delimiter read it from the text after ':' or '=' in
 * the step. Any failure is logged and the original input is returned, so a chain either completes
 * fully or has no effect.
 */
using valreza.AF.Common.Logging;

using System;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    public class NormalizationForTextByConfigurationString
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(NormalizationForTextByConfigurationString));

        public static class TextNormalizer
        {
            /// <summary>
            /// Returns the text before the first occurrence; if the delimiter is absent, the whole
            /// input comes back unchanged, and the same holds for ReadAfterDelimiter.
            /// </summary>
            public static string ReadUntilDelimiter(string input, string delimiter)
            {
                int delimiterIndex = input.IndexOf(delimiter);

                if (delimiterIndex >= 0)
                {
                    return input.Substring(0, delimiterIndex);
                }
                else return input;
            }

            public static string ReadAfterDelimiter(string input, string delimiter)
            {
                int delimiterIndex = input.IndexOf(delimiter);

                if (delimiterIndex >= 0)
                {
                    return input.Substring(delimiterIndex + delimiter.Length);
                }
                else return input;
            }

            public static string ToUpperCase(string input)
            {
                return input.ToUpper();
            }

            public static string ToLowerCase(string input)
            {
                return input.ToLower();
            }

            public static string RemoveWhitespace(string input)
            {
                // Only the space character is removed; tabs and line breaks stay in the text.
                return input.Replace(" ", "");
            }

            public static string TrimStart(string input)
            {
                return input.TrimStart();
            }

            public static string TrimEnd(string input)
            {
                return input.TrimEnd();
            }

            public static string Trim(string input)
            {
                return input.Trim();
            }
        }

        public string Normalize(string textInput, string normalisationSteps)
        {
            // Because ';' and ',' separate steps, neither can appear as a delimiter parameter. A
            // null step string throws here, outside the error handling.
            string[] split = normalisationSteps.Split(new char[] { ';', ','}, StringSplitOptions.RemoveEmptyEntries);

            return Normalize(textInput, split);
        }

        public string Normalize(string textInput, string[] normalisationSteps)
        {
            string retVal;

            try
            {
                // Null input is treated as empty text for the steps, but on failure the original
                // null is returned.
                var input = textInput ?? "";

                foreach (string step in normalisationSteps)
                {
                    // Steps are matched by case-sensitive substring; delimiter steps are tested
                    // first, so a parameter containing another step name, e.g.
                    // "ReadUntilDelimiter:Trim", is still read as a delimiter.
                    if (step.Contains("ReadUntilDelimiter"))
                    {
                        var delimiter = GetParameter(step.Replace("ReadUntilDelimiter", ""));
                        input = TextNormalizer.ReadUntilDelimiter(input, delimiter);
                    }
                    else if (step.Contains("ReadAfterDelimiter"))
                    {
                        var delimiter = GetParameter(step.Replace("ReadAfterDelimiter", ""));
                        input = TextNormalizer.ReadAfterDelimiter(input, delimiter);
                    }
                    else if (step.Contains("ToUpperCase"))
                    {
                        input = TextNormalizer.ToUpperCase(input);
                    }
                    else if (step.Contains("ToLowerCase"))
                    {
                        input = TextNormalizer.ToLowerCase(input);
                    }
                    else if (step.Contains("RemoveWhitespace"))
                    {
                        input = TextNormalizer.RemoveWhitespace(input);
                    }
                    else if (step.Contains("TrimStart"))
                    {
                        input = TextNormalizer.TrimStart(input);
                    }
                    else if (step.Contains("TrimEnd"))
                    {
                        input = TextNormalizer.TrimEnd(input);
                    }
                    else if (step.Contains("Trim"))
                    {
                        input = TextNormalizer.Trim(input);
                    }
                    else
                    {
                        // An unknown step aborts the whole chain through the catch below, which
                        // returns the untouched input.
                        throw new NotSupportedException(step);
                    }
                }
                
                retVal = input;

            }
            catch (Exception ex)
            {
                _log.Error(ex);
                retVal = textInput;
            }

            return retVal;
        }

        /// <summary>
        /// Example: "ReadUntilDelimiter:-" reaches here as ":-", splits into "" and "-", and yields
        /// "-". A step without ':' or '=' has no second element and throws
        /// IndexOutOfRangeException, so Normalize returns the original text.
        /// </summary>
        private static string GetParameter(string normalisationStep)
        {
            var normalizationParameter = normalisationStep.Split(':', '=');
            var retVal = normalizationParameter[1];
            return retVal;
        }
    }
}
