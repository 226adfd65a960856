using System;
using System.Globalization;
using valreza.CaptureThis.FormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// Parses and formats DatE codes. Each call builds a new DatECodeCultureFormatProviderBase from
    /// TrailZeros and WithSpaces.
    /// </summary>
    [Serializable]
    public class DatECodeFormatProviderBase:FormatProviderBase 
    {
        /// <summary>
        ///		Indicates that blocks are aligned with spaces.
        /// </summary>
        public bool WithSpaces { get; set; }

        /// <summary>
        /// Indicates that blocks are filled up with leading zeros.
        /// </summary>
        public bool TrailZeros { get; set; }



        /// <summary>
        ///		Name of the format.
        /// </summary>
        public override string Name
        {
            get 
            {
                // The name is a sample of the layout chosen by the two flags; the setter stores a
                // value this getter never returns.
                return this.TrailZeros ? (this.WithSpaces ? "03 340 061 001 0001" : "033400610010001") : (this.WithSpaces ? "3 34 61 1 1" : "3346111");
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// Parses the input object to a DatE code. If valid,
        /// the DatE code is returned to be used as internal object for the target property.
        /// If invalid, null is returned.
        /// </summary>
        /// <param name="input">The input to be converted.</param>
        /// <returns>An internal object of valid, null otherwise</returns>
        public override object Parse(object input)
        {
            var t = input as string;

            // Non-string input gives null.
            if (t != null)
            {
                var con = new DatECodeCultureFormatProviderBase
                {
                    TrailZeros = this.TrailZeros,
                    WhiteSpaceSeperators = this.WithSpaces
                };

                DatECodeInternalFormatBase result;
                // Accepted text is 15 digits, or longer text that is 15 digits once spaces are
                // removed, whatever the two flags are set to. Each block must be positive.
                if (DatECodeInternalFormatBase.TryParse(t, con, out result))
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        ///		Clone.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            var res = new DatECodeFormatProviderBase { CompletionMask = this.CompletionMask };

            if (this.CultureInfo != null)
            {                
                // Cloned so the copy holds its own CultureInfo instance.
                res.CultureInfo = (CultureInfo)this.CultureInfo.Clone();
            
            }
            res.Description = this.Description;
            res.Lcid = this.Lcid;
            res.Sample = this.Sample;
            // Name is recomputed from the flags, so copying it has no visible effect.
            res.Name = this.Name;
            res.WithSpaces = this.WithSpaces;
            res.TrailZeros = this.TrailZeros;
           
            return res;
        }

        /// <summary>
        /// Converts the internal object into a well known ToString representation, that
        /// can also parsed by the Parse(Object input) method.
        /// </summary>
        /// <param name="internalObject">The internal object, normally returned by the parsing process.</param>
        /// <returns>A string representation of the internal object.</returns>
        public override string ToString(object internalObject)
        {
            var obj = internalObject as DatECodeInternalFormatBase;
            if (obj != null)
            {
                var con = new DatECodeCultureFormatProviderBase
                {
                    TrailZeros = this.TrailZeros,
                    WhiteSpaceSeperators = this.WithSpaces
                };

                return obj.ToString(con);
            }

            return null;
        }


        /// <summary>
        /// Sample function for the user interface.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public override string CreateSampleString(object input)
        {
            // Only a string that parses as a DatE code yields a sample; anything else gives "".
            if (input == null)
                return "";
            var i = input as string;
            if (i != null)
            {
                var result = this.Parse(input) as DatECodeInternalFormatBase;

                if (result != null)
                {
                    return this.ToString(result);
                }
            }

            return "";

                 
        }
        public override bool CompareTo(IFormatProviderBase other)
        {
            return CompareTo(other as DatECodeFormatProviderBase);
        }


        /// <summary>
        /// Compares this instance to another instance. No additional checks are made, like
        /// types or subtypes. Only direct properties are checked.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public virtual bool CompareTo(DatECodeFormatProviderBase other)
        {
            if (other == null)
                return false;

            // The runtime type must match exactly. WithSpaces and TrailZeros are compared through
            // Name, which is derived from both.
            if (other.GetType() != GetType())
                return false;

            if (other.Description != Description)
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


        /// <summary>
        /// Creates a new DatE code format provider with the given settings.
        /// </summary>
        /// <returns>The new format provider.</returns>
        private DatECodeFormatProviderBase CreateFormat(string description, string sample, bool isDefault, string completionMask, int lcid, bool trailingZeros, bool withSpaces)
        {
            // Name is not set, since the getter derives it from TrailZeros and WithSpaces.
            var target = new DatECodeFormatProviderBase
            {
                Lcid = lcid,
                CompletionMask = completionMask,
                Description = description,
                Sample = sample,
                TrailZeros = trailingZeros,
                WithSpaces = withSpaces
            };


            return target;
        }

    }
}
