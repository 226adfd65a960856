/*
 * Parses and formats five-part codes (basic car type, manufacturer, main type, sub type,
 * identification) in one of four layouts. The layout depends on whether parts are zero-padded and
 * whether they are separated by spaces. Parse and ToString both pass the provider's TrailZeros and
 * WithSpaces flags to a DatECodeCultureFormatProvider, so a provider writes codes in the same
 * layout it reads them. Name is derived from the two flags, and Clone, Translate and CompareTo
 * copy or compare the provider's settings.
 */
namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    using valreza.AF.Common.Extensions;
    using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
    using valreza.CaptureThis.Common.CaptureIntelligence;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.FormatProvider;
    using valreza.Learning.Domain.Entities.CI;
    using valreza.Learning.Domain.ValueObjects.CI;

    using IFormatProvider = valreza.Learning.Domain.ValueObjects.CI.IFormatProvider;

    [Serializable]
    [CiFormat("DAT-E-Code", new[] { LearningFieldType2.DatECode }, "", "DAT-E-Code-Format")]
    public class DatECodeFormatProvider : FormatProviderBase
    {
        public bool WithSpaces { get; set; }

        // The setter is private and the constructor sets the value to true. Code outside this
        // class therefore always gets a zero-padding provider; only Clone and CreateFormat can
        // copy a different value in.
        public bool TrailZeros { get; private set; }

        public DatECodeFormatProvider()
        {
            DefaultOcrNormalizations = new List<OcrNormalizationBase>();
            RunDefaultOcrNormalizations = true;
            DefaultOcrNormalizations.Add(new SimpleDATECodeNormalizationProvider());

            TrailZeros = true;
        }

        // Returns one of four fixed sample strings chosen by the two flags; for example,
        // TrailZeros true with WithSpaces false gives "033400610010001". The setter stores
        // base.Name, which this getter ignores.
        public override string Name
        {
            get
            {
                return this.TrailZeros
                           ? this.WithSpaces ? "03 340 061 001 0001" : "033400610010001"
                           : this.WithSpaces ? "3 34 61 1 1" : "3346111";
            }
            set
            {
                base.Name = value;
            }
        }

        // The culture provider is built fresh on each call from the current flags. Non-string
        // input, or a string that TryParse rejects, gives null.
        public override object Parse(object input)
        {
            var val = input as string;
            if (val != null)
            {
                var info = new DatECodeCultureFormatProvider
                {
                    TrailZeros = this.TrailZeros,
                    WhiteSpaceSeperators = this.WithSpaces
                };
                DatECodeInternalFormat ded;
                if (DatECodeInternalFormat.TryParse(val, info, out ded))
                {
                    return ded;
                }
            }
            return null;
        }

        public override FormatResult IsMatch(object input)
        {
            // Unlike Parse, this rejects null with ArgumentNullException. Other non-string values
            // and unparsable strings give a non-match.
            if (input == null)
                throw new ArgumentNullException("input");
            var val = input as string;
            if (val != null)
            {
                var info = this.Parse(input) as DatECodeInternalFormat;
                if (info != null)
                {
                    return new FormatResult(true, info);
                }
            }
            return new FormatResult(false, null);
        }

        public override object Clone()
        {
            // CultureInfo is copied with CultureInfo.Clone, so the clone gets its own culture
            // object. TrailZeros is set directly, which the private setter allows inside this
            // class.
            var retVal = new DatECodeFormatProvider { CompletionMask = this.CompletionMask, };
            if (this.CultureInfo != null)
            {
                retVal.CultureInfo = (CultureInfo)this.CultureInfo.Clone();
            }
            retVal.Description = this.Description;
            retVal.IsDefault = this.IsDefault;
            retVal.Lcid = this.Lcid;
            retVal.Sample = this.Sample;
            retVal.Name = this.Name;
            retVal.WithSpaces = this.WithSpaces;
            retVal.TrailZeros = this.TrailZeros;
            return retVal;

        }

        public override string ToString(object internalObject)
        {
            var val = internalObject as DatECodeInternalFormat;
            if (val != null)
            {
                var info = new DatECodeCultureFormatProvider
                {
                    TrailZeros = this.TrailZeros,
                    WhiteSpaceSeperators = this.WithSpaces
                };
                return val.ToString(info);
            }
            return null;
        }

        // Parses the string with the current flags and formats it back in the same layout, so the
        // sample shows the provider's normalized form. Null, non-string or unparsable input gives
        // an empty string.
        public override string CreateSampleString(object input)
        {
            if (input == null)
                return "";
            var val = input as string;
            if (val != null)
            {
                var dat = this.Parse(input) as DatECodeInternalFormat;
                if (dat != null)
                {
                    return this.ToString(dat);
                }
            }
            return "";
        }

        // WithSpaces, TrailZeros and CultureInfo are not compared directly.
        public override bool CompareTo(IFormatProvider other)
        {
            if (other == null)
                return false;
            if (other.GetType() != this.GetType())
                return false;
            if (other.Description != this.Description)
                return false;
            if (other.IsDefault != this.IsDefault)
                return false;
            if (other.Lcid != this.Lcid)
                return false;
            if (other.Name != this.Name)
                return false;
            if (other.Sample != this.Sample)
                return false;
            if (other.CompletionMask != this.CompletionMask)
                return false;
            return true;
        }

        // Builds a provider from explicit settings, including a TrailZeros value that only code
        // inside this class can set.
        private DatECodeFormatProvider CreateFormat(string description, string sample, bool isDefault, string completionMask, int lcid, bool trailingZeros, bool withSpaces)
        {
            var format = new DatECodeFormatProvider
            {
                Lcid = lcid,
                CompletionMask = completionMask,
                Description = description,
                Sample = sample,
                IsDefault = isDefault,
                TrailZeros = trailingZeros,
                WithSpaces = withSpaces,
            };
            return format;

        }

        public override IFormatProviderBase Translate()
        {
            // The culture is cloned, as in Clone, and null stays null. Both layout flags are
            // carried over.
            var format = new DatECodeFormatProviderBase
            {
                Description = Description,
                CompletionMask = CompletionMask,
                CultureInfo = CultureInfo != null ? (CultureInfo)CultureInfo.Clone() : null,
                Lcid = Lcid,
                Sample = Sample,
                Name = Name,
                TrailZeros = TrailZeros,
                WithSpaces = WithSpaces
            };
            return format;

        }
    }
    /// <summary>
    /// Uses the .NET custom formatting pair. GetFormat returns this object when asked for an
    /// ICustomFormatter, so a composite format call given this provider sends each argument through
    /// Format. Any other requested type gets null.
    /// </summary>
    public class DatECodeCultureFormatProvider : System.IFormatProvider, ICustomFormatter
    {
        public bool TrailZeros { get; set; }
        public bool WhiteSpaceSeperators { get; set; }
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }

            return null;
        }
        public string Format(string format, object arg, System.IFormatProvider formatProvider)
        {
            // A non-empty format string, or an argument that is not a DatECodeInternalFormat, is
            // first run through HandleOtherFormats. This is done only so that a FormatException is
            // rethrown with the format named in its message; the result is discarded. For a
            // DatECodeInternalFormat the format string is not used afterward.
            if (!(arg is DatECodeInternalFormat) || !string.IsNullOrEmpty(format))
            {
                try
                {
                    HandleOtherFormats(format, arg);
                }
                catch (FormatException e)
                {
                    throw new FormatException(string.Format("The format of {0} is invalid", format), e);
                }
            }
            var ded = arg as DatECodeInternalFormat;
            if (ded == null)
                return HandleOtherFormats(format, arg);
            // Parts are written in a fixed order: basic type, manufacturer, main type, sub type,
            // identification. When WhiteSpaceSeperators is set, one space follows each of the
            // first four. With TrailZeros, the widths passed with '0' are 2, 3, 3, 3 and 4.
            // Without it, each part is written in the current culture; for example, parts 3, 34,
            // 61, 1 and 1 give "3 34 61 1 1" with spaces and "3346111" without.
            var sb = new StringBuilder();
            sb.Append(TrailZeros ? ded.BasicCarTypeCode.ConvertToStringWithLeadingCharacter(2, '0') : ded.BasicCarTypeCode.ToString(CultureInfo.CurrentCulture));
            if (this.WhiteSpaceSeperators)
                sb.Append(' ');
            sb.Append(TrailZeros ? ded.ManufacturerCode.ConvertToStringWithLeadingCharacter(3, '0') : ded.ManufacturerCode.ToString(CultureInfo.CurrentCulture));
            if (this.WhiteSpaceSeperators)
                sb.Append(' ');
            sb.Append(TrailZeros ? ded.MainTypeCode.ConvertToStringWithLeadingCharacter(3, '0') : ded.MainTypeCode.ToString(CultureInfo.CurrentCulture));
            if (this.WhiteSpaceSeperators)
                sb.Append(' ');
            sb.Append(TrailZeros ? ded.SubTypeCode.ConvertToStringWithLeadingCharacter(3, '0') : ded.SubTypeCode.ToString(CultureInfo.CurrentCulture));
            if (this.WhiteSpaceSeperators)
                sb.Append(' ');
            sb.Append(TrailZeros ? ded.IdentificationCode.ConvertToStringWithLeadingCharacter(4, '0') : ded.IdentificationCode.ToString(CultureInfo.CurrentCulture));
            return sb.ToString();
        }

        private string HandleOtherFormats(string format, object arg)
        {
            // This is the fallback for anything else. IFormattable arguments are formatted with
            // the format string and the current culture, other objects use their own ToString, and
            // null gives an empty string.
            if (arg is IFormattable)
                return ((IFormattable)arg).ToString(format, CultureInfo.CurrentCulture);
            else if (arg != null)
                return arg.ToString();
            else
                return string.Empty;
        }
    }
}
