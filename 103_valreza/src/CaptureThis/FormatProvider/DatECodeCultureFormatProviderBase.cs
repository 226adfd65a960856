using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace valreza.CaptureThis.FormatProvider
{
    /// <summary>
    /// Formats a DatE code as five numeric blocks of 2, 3, 3, 3 and 4 digits. Any other argument,
    /// or any non-empty format string, goes to the standard fallback instead.
    /// </summary>
    public class DatECodeCultureFormatProviderBase:IFormatProvider,ICustomFormatter
    {
        /// <summary>
        /// Getter/Setter. If set to true zeros are inserted to each part of the code to have the required number of digits.
        /// </summary>
        public bool TrailZeros
        {
            get;
            set;
        }

        /// <summary>
        /// Getter/Setter. If set to true the code gets longer and each part is frames with whitespace characters.
        /// </summary>
        public bool WhiteSpaceSeperators
        {
            get;
            set;
        }

        #region IFormatProvider Members

        /// <summary>
        /// Returns <c>ICustomFormatter</c> if the give type is the same. Otherwise it will return null.
        /// </summary>
        /// <param name="formatType"><c>ICustomFormatter</c> or another type to be returned if possible.</param>
        /// <returns>Returns <c>ICustomFormatter</c> if the give type is the same. Otherwise it will return null.</returns>
        public object GetFormat(Type formatType)
        {
            // Only a request for ICustomFormatter returns this instance. That is what lets
            // String.Format route its arguments to Format below.
            if (formatType == typeof(ICustomFormatter))
                return this;
            return null;
        }

        #endregion

        #region ICustomFormatter Members


        /// <summary>
        /// Converts <c>DatECodeInternalFormatBase</c> object into the string representation using the provionally defined
        /// rules.
        /// </summary>
        /// <param name="format">The format string. If this parameter is not null or empty, or <c>arg</c> is not a
        /// <c>DatECodeInternalFormatBase</c>, standard conversion rules are applied.
        /// </param>
        /// <param name="arg">If of type <c>DatECodeInternalFormatBase</c> the object is
        /// converted.
        /// </param>
        /// <param name="formatProvider">Has no Effect.</param>
        /// <returns>The string representation of the DatE code. If <c>format</c> is not null or empty, or the parameter
        /// <c>arg</c> is not of type <c>DatECodeInternalFormatBase</c>, standard conversion rules are applied.</returns>
        /// <exception cref="System.FormatException"><c>format</c> is invalid for <c>arg</c>.</exception>
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {

            // A DatE code with a non-empty format string also takes this path. It does not
            // implement IFormattable, so it ends in its parameterless ToString.
            if (!(arg is DatECodeInternalFormatBase)
                || !String.IsNullOrEmpty(format))
            {
                try
                {
                    return HandleOtherFormats(format, arg);
                }
                catch (FormatException e)
                {
                    // The original FormatException is kept as the inner exception.
                    throw new FormatException(String.Format("The format of {0} is invalid", format), e);
                }
            }
            var code = arg as DatECodeInternalFormatBase;

            var builder = new StringBuilder();

            // With TrailZeros each block is left-padded to its width, e.g. 3, 340, 61, 1, 1 become
            // "03 340 061 001 0001". A block wider than its width throws ArgumentException.
            // Without TrailZeros the blocks print unpadded, e.g. "3 34 61 1 1".
            builder.Append(
                TrailZeros
                    ? DatECodeInternalFormatBase.ConvertToStringWithLeadingCharacter(code.BasicCarTypeCode, 2, '0')
                    : code.BasicCarTypeCode.ToString(CultureInfo.CurrentCulture));

            // Separators go only between blocks, so the result never ends in a space.
            if (WhiteSpaceSeperators)
                builder.Append(' ');

            builder.Append(TrailZeros
                                ?
                                    DatECodeInternalFormatBase.ConvertToStringWithLeadingCharacter(
                                        code.ManufacturerCode, 3, '0')
                                :
                                    code.ManufacturerCode.ToString(CultureInfo.CurrentCulture));

            if (WhiteSpaceSeperators)
                builder.Append(' ');

            builder.Append(TrailZeros
                                ?
                                    DatECodeInternalFormatBase.ConvertToStringWithLeadingCharacter(
                                        code.MainTypeCode, 3, '0')
                                :
                                    code.MainTypeCode.ToString(CultureInfo.CurrentCulture));

            if (WhiteSpaceSeperators)
                builder.Append(' ');

            builder.Append(TrailZeros
                                ?
                                    DatECodeInternalFormatBase.ConvertToStringWithLeadingCharacter(
                                        code.SubTypeCode, 3, '0')
                                :
                                    code.SubTypeCode.ToString(CultureInfo.CurrentCulture));

            if (WhiteSpaceSeperators)
                builder.Append(' ');

            builder.Append(TrailZeros
                                 ?
                                    DatECodeInternalFormatBase.ConvertToStringWithLeadingCharacter(
                                        code.IdentificationCode, 4, '0')
                                :
                                    code.IdentificationCode.ToString(CultureInfo.CurrentCulture));
            return builder.ToString();


        }

        /// <summary>
        /// A null argument gives an empty string rather than an exception.
        /// </summary>
        private string HandleOtherFormats(string format, object arg)
        {
            if (arg is IFormattable)
                return ((IFormattable)arg).ToString(format, CultureInfo.CurrentCulture);
            else if (arg != null)
                return arg.ToString();
            else
                return String.Empty;
        }

        #endregion
    }
}
