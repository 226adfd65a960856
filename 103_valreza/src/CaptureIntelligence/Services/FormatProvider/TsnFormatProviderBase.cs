/*
 * Recognises a three-character code of uppercase letters and digits. It also accepts a
 * seven-character input whose last three characters form such a code. Parse does the validation,
 * CreateSampleString reuses it, and ToString hands a stored string back unchanged. CompareTo
 * treats two providers as the same format when their runtime type, Lcid, Name, Sample and
 * CompletionMask all match.
 */
namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    #region Using Directives

    using System;
    using System.Text.RegularExpressions;

    using valreza.CaptureThis.FormatProvider;

    #endregion

    [Serializable]
    public class TsnFormatProviderBase : FormatProviderBase
    {
        /// <summary>
        /// The getter always returns the fixed text "TSN". A value given to the setter is passed to
        /// the base, but this getter never reads it back.
        /// </summary>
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
            var value = input as string;
            if (!string.IsNullOrEmpty(value))
            {
                // A seven-character input keeps only its last three characters, so "1234AB5"
                // becomes "AB5". Input of any other length reaches the regex unchanged and passes
                // only if it is already three characters long.
                if (value.Length == 7)
                    value = value.Substring(4, 3);
                if (Regex.IsMatch(value, "^[0-9A-Z]{3}$"))
                {
                    return value;
                }

            }
            // Null, empty or non-string input, and anything that fails the pattern, all end here.
            return null;
        }

        public override object Clone()
        {
            var result = new TsnFormatProviderBase();
            result.CompletionMask = CompletionMask;
            result.CultureInfo = CultureInfo;
            result.Lcid = Lcid;
            result.Name = Name;
            result.Sample = Sample;
            return result;
        }

        public override string ToString(object internalObject)
        {
            var value = internalObject as string;
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }

            return null;
        }

        public override string CreateSampleString(object input)
        {
            var value = input as string;
            if (!string.IsNullOrEmpty(value))
            {
                var output = Parse(value) as string;
                return output;
            }
            // Empty or non-string input yields an empty string. A non-empty string that fails
            // Parse yields null instead.
            return "";
        }
        public override bool CompareTo(IFormatProviderBase other)
        {
            // A provider of any other type becomes null after the cast and so compares false.
            return CompareTo(other as TsnFormatProviderBase);
        }


        public virtual bool CompareTo(TsnFormatProviderBase other)
        {
            if (other == null)
                return false;
            if (other.GetType() != GetType())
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

    }
}
