using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Domain.ValueObjects.CI;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;
namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    ///     Used for Extraction of VIN-Numbers
    /// </summary>
    [Serializable]
    [CiFormat("Fahrgestellnummer", new[] { LearningFieldType2.String }, "", "Fahrgestellnummerformat")]
    public class VinFormatProvider : FormatProviderBase
    {
        /// <summary>
        ///     ctor
        /// </summary>
        public VinFormatProvider()
        {
            DefaultOcrNormalizations = new List<OcrNormalizationBase>();
            RunDefaultOcrNormalizations = true;
            // Parse depends on this list, since its result comes from the normalizations' output
            // rather than the raw input.
            DefaultOcrNormalizations.Add(new SimpleVinNormalizationProvider());
        }

        /// <summary>
        ///     The name of the format
        /// </summary>
        public override string Name
        {
            // The getter always returns the fixed name, so a value stored through the setter is
            // never read back here.
            get { return "Fahrgestellnummer"; }
            set { base.Name = value; }
        }

        public override object Parse(object input)
        {
            var inputString = input as string;
            if (!string.IsNullOrEmpty(inputString))
            {
                var normalized = "";
                // Each normalization writes to the same variable, so the value kept is the one
                // written by the last entry in the list.
                DefaultOcrNormalizations.ForEach(x => x.TryNormalize(inputString, this, out normalized));

                        // Exactly 17 uppercase letters or digits, so "ABCDEFGH123456789" passes
                        // while a 16-character string or one with lowercase letters fails.
                        if (Regex.IsMatch(normalized, "^[A-Z0-9]{17}$"))
                        {
                            if (!normalized.Contains("I") && !normalized.Contains("O"))
                            {
                                return normalized;
                            }
                        }
            }
        

            return null;
        }

        /// <summary>
        ///     This method does the value - pattern projection
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public override FormatResult IsMatch(object input)
        {
            var match = Parse(input) as string;
            var inputString = input as string;

            // An input that only becomes valid after normalization yields false, because the raw
            // input must equal the parsed value.
            if (!string.IsNullOrEmpty(match) && !string.IsNullOrEmpty(inputString) && inputString.Equals(match))
            {
                return new FormatResult(true, match);
            }
            return new FormatResult(false, null);
        }

        public override object Clone()
        {
            var clone = new VinFormatProvider
            {
                CompletionMask = CompletionMask,
                CultureInfo = CultureInfo,
                Description = Description,
                IsDefault = IsDefault
            };
            clone.Description = Description;
            clone.Lcid = Lcid;
            // Setting Name has no effect on what the clone's getter returns.
            clone.Name = Name;
            clone.RunDefaultOcrNormalizations = RunDefaultOcrNormalizations;
            clone.Sample = Sample;

            return clone;
        }

        /// <summary>
        ///     Converts the InternalObject to its string representation
        /// </summary>
        /// <param name="internalObject"></param>
        /// <returns></returns>
        public override string ToString(object internalObject)
        {
            var input = internalObject as string;
            if (!string.IsNullOrEmpty(input))
            {
                return input;
            }

            return null;
        }

        public override string CreateSampleString(object input)
        {
            var str = input as string;
            if (!string.IsNullOrEmpty(str))
            {
                var result = Parse(str) as string;
                return result;
            }
            return "";
        }

        public override bool CompareTo(IFormatProvider other)
        {
            if (other == null) return false;
            // An exact runtime type match is required, so a subclass instance is never equal to
            // this provider.
            if (other.GetType() != GetType()) return false;
            if (other.Description != Description) return false;
            if (!(other.IsDefault == IsDefault)) return false;
            if (!(other.Lcid == Lcid)) return false;
            if (other.Name != Name) return false;
            if (other.Sample != Sample) return false;
            if (other.CompletionMask != CompletionMask) return false;
            return true;
        }

        public override IFormatProviderBase Translate()
        {
            // Only description, culture id, completion mask and sample carry over to the
            // translated base format.
            var vinFormatProvider = new VinFormatProviderBase()
            {
                Description = Description,
                Lcid = Lcid,
                CompletionMask = CompletionMask,
                Sample = Sample
            };

            return vinFormatProvider;
        }
    }
}
