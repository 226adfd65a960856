using System;
using System.Collections.Generic;
using System.Globalization;
using valreza.CaptureThis.FormatProvider;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    /// <summary>
    /// Baisc Car Manufacturer format provider.
    /// </summary>
    [Serializable]
    public class CarManufacturerFormatProviderBase : FormatProviderBase 
    {
        /// <summary>
        /// Compared with case-sensitive equality against upper-cased input, so only entries stored
        /// in upper case can ever match.
        /// </summary>
        private List<string> _allowedValues;

        /// <summary>
        /// Getter/Setter for the allowed values.
        /// </summary>
        public List<string> AllowedValues
        {
            get
            {
                return _allowedValues;
            }
            set
            {
                _allowedValues = value;
            }
        }

        /// <summary>
        ///		Name of the format.
        /// </summary>
        public override string Name
        {
            get
            {
                // Fixed display name; the setter stores a value this getter never returns.
                return "Hersteller";
            }
            set
            {
                base.Name = value;
            }
        }

        /// <summary>
        /// Parses the input object using the allowed values. If valid,
        /// the matching allowed value is returned to be used as internal object for the target property.
        /// If invalid, null is returned.
        /// </summary>
        /// <param name="input">The input to be converted.</param>
        /// <returns>An internal object of valid, null otherwise</returns>
        public override object Parse(object input)
        {
            var t = input as String;

            // Non-string or empty input gives null. AllowedValues must be set, or a non-empty
            // input throws.
            if (!String.IsNullOrEmpty(t))
            {
                // Upper-cases with the current culture.
                t = t.ToUpper();

                for (int i = 0; i < _allowedValues.Count; i++)
                {
                    if (Object.Equals(_allowedValues[i], t))
                    {
                        // Returns the list's own string, the first matching entry.
                        return _allowedValues[i];
                    }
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
            var result = new CarManufacturerFormatProviderBase();
            result.CompletionMask = this.CompletionMask;
            // CultureInfo and the allowed-values list are shared by reference with the clone, so
            // later changes to the list show in both.
            result.CultureInfo = this.CultureInfo;
            result.Lcid = this.Lcid;
            result.Name = this.Name;
            result.Sample = this.Sample;
            result._allowedValues = this._allowedValues;
          

            return result;
        }

        /// <summary>
        /// Converts the internal object into a well known ToString representation, that
        /// can also parsed by the Parse(Object input) method.
        /// </summary>
        /// <param name="internalObject">The internal object, normally returned by the parsing process.</param>
        /// <returns>A string representation of the internal object.</returns>
        public override string ToString(object internalObject)
        {
            var result = internalObject as String;
            if (!String.IsNullOrEmpty(result))
                return result;
            return null;
        }


        /// <summary>
        /// Sample function for the user interface.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public override string CreateSampleString(object input)
        {
            // The same sample whatever the input.
            return "Ford";

                 
        }
    }
}
