/*
 * Handles a three-character code of digits and uppercase letters, which input may also deliver as
 * a seven-character string ending in the code. Parse extracts and checks the code, IsMatch and
 * CreateSampleString build on Parse, and Translate converts the provider to a
 * TsnFormatProviderBase. The constructor registers the HSN/TSN OCR normalization and switches
 * default normalizations on.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;
using Recognition = valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    [Serializable]
    [CiFormat("TSN", new[] { CaptureThis.Common.Recognition.LearningFieldType2.HsnTsn }, "^(\\d)*", "TSN Format")]
    public class TsnFormatProvider : FormatProviderBase
    {
        public TsnFormatProvider()
        {
            DefaultOcrNormalizations = new List<OcrNormalizationBase>();
            RunDefaultOcrNormalizations = true;
            DefaultOcrNormalizations.Add(new OcrNormalizations.NormalizationProvider.SimpleHsnTsnNormalizationProvider());
        }

        // The getter returns "TSN" whatever was set; the setter writes base.Name, which this class
        // does not read.
        public override string Name
        {
            get
            {
                return "TSN";
            }
            set
            {
                base.Name = value;
            }
        }

        public override object Parse(object input)
        {
            var inputString = input as string;
            if (!string.IsNullOrEmpty(inputString))
            {
                // A seven-character input keeps only its last three characters, so "1234ABC" gives
                // "ABC"; any other input must already be exactly three characters. The check is
                // case-sensitive, so "abc" fails.
                if (inputString.Length == 7)
                    inputString = inputString.Substring(4, 3);

                if (Regex.IsMatch(inputString, "^[0-9A-Z]{3}$"))
                {
                    return inputString;
                }
            }

            return null;
        }

        // Repeats the seven-character cut and compares it with Parse's result, which is that same
        // cut text whenever Parse succeeds. A match is therefore reported exactly when Parse
        // returns a code.
        public override FormatResult IsMatch(object input)
        {
            var inputString = input as string;
            if (!string.IsNullOrEmpty(inputString))
            {
                var parseResult = Parse(input) as string;
                if (!string.IsNullOrEmpty(parseResult))
                {
                    if (inputString.Length == 7) //NON-NLS
                        inputString = inputString.Substring(4, 3);

                    if (parseResult.Equals(inputString))
                    {
                        return new FormatResult(true, parseResult);
                    }
                }
            }
            return new FormatResult(false, null);
        }


        // Copies only the listed properties, while the constructor supplies fresh normalizations;
        // Name receives "TSN" from the getter.
        public override object Clone()
        {
            var returnValue = new TsnFormatProvider
            {
                CompletionMask = CompletionMask,
                CultureInfo = CultureInfo,
                Description = Description,
                IsDefault = IsDefault,
                Lcid = Lcid,
                Name = Name,
                Sample = Sample,
            };
            return returnValue;
        }

        public override string ToString(object internalObject)
        {
            var valueString = internalObject as string;
            if (!string.IsNullOrEmpty(valueString))
            {
                return valueString;
            }
            return null;
        }


        // Empty or non-string input gives "", while a non-empty string that is not a code gives
        // null from Parse.
        public override string CreateSampleString(object input)
        {
            var valueString = input as string;
            if (!string.IsNullOrEmpty(valueString))
            {
                var parseResult = Parse(valueString) as string;
                return parseResult;
            }
            return "";
        }


        // Requires the exact same runtime type and then compares six properties; CultureInfo is
        // not compared.
        public override bool CompareTo(IFormatProvider other)
        {
            if (other == null)
                return false;

            if (other.GetType() != GetType())
                return false;

            if (other.Description != Description)
                return false;

            if (other.IsDefault != IsDefault)
                return false;

            if (other.Lcid != Lcid)
                return false;

            if (other.Name != Name)
                return false;

            if (other.Sample != Sample)
                return false;

            if (other.CompletionMask != CompletionMask)
                return false;

            return true;

        }

        // Carries over the descriptive and locale properties to the new provider; IsDefault is not
        // copied.
        public override IFormatProviderBase Translate()
        {
            var newFormat = new TsnFormatProviderBase
            {
                Description = Description,
                CompletionMask = CompletionMask,
                CultureInfo = CultureInfo,
                Lcid = Lcid,
                Name = Name,
                Sample = Sample
            };

            return newFormat;
        }
    }
}
