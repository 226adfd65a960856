/*
 * Recognises a four-digit code, also accepting a seven-character input whose first four characters
 * are that code, and writes it back as plain text. Parse does the checking, and IsMatch and
 * CreateSampleString build on it. ToString passes strings through unchanged. Clone and Translate
 * copy the settings to a new HsnFormatProvider or to an HsnFormatProviderBase, and CompareTo tests
 * two instances field by field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.CI;
using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    [Serializable]
    [CiFormat("HSN", new[] {LearningFieldType2.HsnTsn}, "", "HSN Format")]
    public class HsnFormatProvider : FormatProviderBase
    {
        #region ctor

        public HsnFormatProvider()
        {
            RunDefaultOcrNormalizations = true;

            // Replaces the inherited default list with a single SimpleHsnTsnNormalizationProvider.
            // RunNormalizations in the base class applies it before any attached normalizations.
            DefaultOcrNormalizations = new List<OcrNormalizationBase>
                                       {
                                           new SimpleHsnTsnNormalizationProvider()
                                       };

        }

        #endregion

        #region properties

        public override string Name
        {
            // Always yields "HSN". A value given to the setter is stored in the base class, but
            // this getter ignores it, so the base logic that derives a name from Sample never runs
            // for this type.
            get { return "HSN"; }
            set { base.Name = value; }
        }

        #endregion

        #region methods

        public override object Parse(object input)
        {
            var inputString = input as string;
            if (!string.IsNullOrEmpty(inputString))
            {
                // A seven-character input is cut to its first four characters before the digit
                // check, so "0603ABC" gives "0603". Input of any other length must already be
                // exactly four digits, so "12345" or "06a3" yield null.
                if (inputString.Length == 7)
                    inputString = inputString.Substring(0, 4);

                if (Regex.IsMatch(inputString, @"^[0-9]{4}$"))
                {
                    return inputString;
                }
            }

            return null;
        }

        public override FormatResult IsMatch(object input)
        {
            var inputString = input as string;
            if (!string.IsNullOrEmpty(inputString))
            {
                // Parse already truncates and validates, so a non-null value always equals the
                // truncated input and the result is a match carrying that four-digit string.
                // Non-strings and empty strings never match.
                var value = Parse(input) as string;
                if (!string.IsNullOrEmpty(value))
                {
                    if (inputString.Length == 7)
                        inputString = inputString.Substring(0, 4);

                    if (value.Equals(inputString))
                    {
                        return new FormatResult(true, value, null);
                    }
                }
            }
            return new FormatResult(false, null, null);
        }

        public override object Clone()
        {
            // Lcid is assigned after CultureInfo. When Lcid is above 1000, its setter replaces the
            // copied culture with a new CultureInfo built from that number.
            var clone = new HsnFormatProvider
                        {
                            CompletionMask = CompletionMask,
                            CultureInfo = CultureInfo,
                            Description = Description,
                            IsDefault = IsDefault,
                            Lcid = Lcid,
                            Name = Name,
                            Sample = Sample
                        };

            return clone;
        }

        public override string ToString(object internalObject)
        {
            var inputString = internalObject as string;
            if (!string.IsNullOrEmpty(inputString))
            {
                return inputString;
            }

            return null;
        }

        public override string CreateSampleString(object input)
        {
            var inputString = input as string;
            if (!string.IsNullOrEmpty(inputString))
            {
                // A non-empty string that is not a valid code yields null here, not an empty
                // string.
                var value = Parse(inputString) as string;
                return value;
            }

            return "";
        }


        public override bool CompareTo(IFormatProvider other)
        {
            if (other == null)
                return false;

            // Exact runtime type equality is required, so an instance of a subclass never compares
            // equal. InternalName, ValueListId and ParentFormatId take no part in the comparison.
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

        public override IFormatProviderBase Translate()
        {
            // Copies the description, completion mask, culture, Lcid, Name and Sample. IsDefault
            // is not among the copied values.
            IFormatProviderBase result = new HsnFormatProviderBase
                                         {
                                             Description = Description,
                                             CompletionMask = CompletionMask,
                                             CultureInfo = CultureInfo,
                                             Lcid = Lcid,
                                             Name = Name,
                                             Sample = Sample
                                         };
            return result;
        }

        #endregion
    }
}
