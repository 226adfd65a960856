/*
 * Accepts a four-digit code, or the first four characters of a seven-character string, as its
 * internal value, which stays a plain string. ToString hands that string back unchanged, and
 * CreateSampleString runs its input through Parse. Clone and CompareTo cover the base properties
 * Lcid, Name, Sample and CompletionMask, and Clone also copies CultureInfo.
 */
using System;
using System.Text.RegularExpressions;
using valreza.CaptureThis.FormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    [Serializable]
    public class HsnFormatProviderBase : FormatProviderBase
    {
        public override string Name
        {
            // The getter ignores whatever was stored through the setter, so Name reads "HSN" on
            // every instance, including clones.
            get { return "HSN"; }
            set { base.Name = value; }
        }

        public override object Parse(object input)
        {
            string inputString = input as string;
            if(!string.IsNullOrEmpty(inputString))
            {
                // A seven-character input is cut to its first four characters before the check, so
                // "1234567" becomes "1234" and is returned. Any other length must itself be
                // exactly four digits, so "12345" yields null.
                if(inputString.Length == 7)
                    inputString = inputString.Substring(0, 4);
                if(Regex.IsMatch(inputString, @"^[0-9]{4}$"))
                {
                    return (inputString);
                }
            }
            return null;
        }

        public override object Clone()
        {
            HsnFormatProviderBase result = new HsnFormatProviderBase();
            result.CompletionMask = this.CompletionMask;
            result.CultureInfo = this.CultureInfo;
            result.Lcid = this.Lcid;
            result.Name = this.Name;
            result.Sample = this.Sample;
            return result;
        }

        public override string ToString(object internalObject)
        {
            string internalString = internalObject as string;
            if (!string.IsNullOrEmpty(internalString))
            {
                return internalString;
            }
            return null;
        }

        public override string CreateSampleString(object input)
        {
            string licensePlateString = input as string;
            if (!string.IsNullOrEmpty(licensePlateString))
            {
                // Unlike the empty-input case, an unparseable string gives null here rather than
                // an empty string.
                string resultString = Parse(licensePlateString) as string;
                return resultString;
            }
            return "";
        }
        public override bool CompareTo(IFormatProviderBase other)
        {
            // A provider of any other type casts to null and so compares as false.
            return CompareTo(other as HsnFormatProviderBase);
        }

        public virtual bool CompareTo(HsnFormatProviderBase other)
        {
            if (other == null) return false;
            if (other.GetType() != GetType()) return false;
            if (other.Lcid != Lcid) return false;
            if (other.Name != Name) return false;
            if (other.Sample != Sample) return false;
            if (other.CompletionMask != CompletionMask) return false;
            return true;
        }
    }
}
