/*
 * Validates a 17-character identifier of uppercase letters and digits that contains neither "I"
 * nor "O". It returns the input string itself when it passes and null otherwise.
 * CreateSampleString runs its input through Parse, ToString returns a stored string unchanged, and
 * Clone copies the shared settings into a new instance. CompareTo counts two providers as the same
 * format when runtime type, Lcid, Name, Sample and CompletionMask all match.
 */
namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    #region Using Directives

    using System;
    using System.Text.RegularExpressions;

    using valreza.CaptureThis.FormatProvider;

    #endregion

    [Serializable]
    public class VinFormatProviderBase : FormatProviderBase
    {
        /// <summary>
        /// The getter always returns the fixed text "Fahrgestellnummer". The setter forwards to the
        /// base, but that never changes what this getter returns.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Fahrgestellnummer";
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
                if (Regex.IsMatch(value, "^[A-Z0-9]{17}$"))
                {
                    if (!value.Contains("I") && !value.Contains("O"))
                    {
                        return value;
                    }

                }

            }
            return null;
        }

        public override object Clone()
        {
            var result = new VinFormatProviderBase();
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

        /// <summary>
        /// Empty or non-string input yields an empty string, while a non-empty string that fails
        /// Parse yields null.
        /// </summary>
        public override string CreateSampleString(object input)
        {
            var value = input as string;
            if (!string.IsNullOrEmpty(value))
            {
                var output = Parse(value) as string;
                return output;
            }
            return "";
        }
        public override bool CompareTo(IFormatProviderBase other)
        {
            // Any provider that is not a VinFormatProviderBase casts to null and compares false.
            return CompareTo(other as VinFormatProviderBase);
        }


        public bool CompareTo(VinFormatProviderBase other)
        {
            if (other == null)
                return false;
            if (other.GetType() != GetType())
                return false;
            // CultureInfo and Description are not compared, so providers that differ only in those
            // count as the same format.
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
