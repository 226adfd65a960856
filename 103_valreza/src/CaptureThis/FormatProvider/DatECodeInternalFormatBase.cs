using System;
using System.Linq;
using System.Text;
using System.Globalization;
namespace valreza.CaptureThis.FormatProvider
{
    /// <summary>
    /// Class that represents National Car Type-Key Numerics (German:
    /// National Typ-Schlüssel-Nummer").
    /// </summary>
    /// <remarks>
    /// It is the definition of a code authorized by the German employers association
    /// of the insurance companies (German: GDV). The code is cross linked to the
    /// international code defined by Audatex / Information Services Group.
    /// </remarks>
    public class DatECodeInternalFormatBase:IEquatable<DatECodeInternalFormatBase>
    {
        /// <summary>
        /// Converts any integer value to a string representation. It will fill
        /// up the string in front of the value, with the given maximum chracter
        /// count and the provided digit.
        /// </summary>
        /// <param name="value">the value to be converted</param>
        /// <param name="maxLength">the target lenth of the result string</param>
        /// <param name="leadingCharacter">the character to be used to fill up
        ///          the length of the string.</param>
        /// <returns>A string with the target length and the value at the end.</returns>
        public static string ConvertToStringWithLeadingCharacter(int value, int maxLength, char leadingCharacter)
        {
            // Rejected before any padding is computed, so a zero or negative width never yields an
            // empty string.
            if (maxLength < 1) throw new ArgumentException("Cannot convert to zero length string", "maxLength");

            // A value wider than maxLength throws instead of being cut.
            var digitCount = GetDigitCount(value);
            if (digitCount > maxLength) throw new ArgumentException("Number of digits is greater than maxLength", "maxLength");
            var builder = new StringBuilder();

            // Prepends maxLength minus the digit count, e.g. 61 with width 3 and '0' gives "061".
            for (int i = digitCount; i < maxLength; i++)
                builder.Append(leadingCharacter);

            builder.Append(value);


            return builder.ToString();
            
        
        }
        /// <summary>
        /// Converts any integer value to a string representation. It will fill
        /// up the string at the end with the provided digit to the provided length. The
        /// integer value will be placed at the beginning of the string.
        /// </summary>
        /// <param name="value">the value to be converted</param>
        /// <param name="maxLength">the target lenth of the result string</param>
        /// <param name="trailingCharacter">the character to be used to fill up
        ///          the length of the string.</param>
        /// <returns>A string with the target length and the value at the beginning.</returns>
        public static string ConvertToStringWithTrailingCharacter(int value, int maxLength, char trailingCharacter)
        {
            if (maxLength < 1) throw new ArgumentException("Cannot convert to zero length string", "maxLength");

            var digitCount = GetDigitCount(value);
            if (digitCount > maxLength) throw new ArgumentException("Number of digits is greater than maxLength", "maxLength");
            var builder = new StringBuilder();

            builder.Append(value);

                
            // Appends after the value, e.g. 61 with width 4 and '0' gives "6100".
            for (int i = digitCount; i < maxLength; i++)
                builder.Append(trailingCharacter);


            return builder.ToString();


        }

        /// <summary>
        /// Returns the number of digits for an integer value. "0" is regarded as
        /// having one digit.
        /// </summary>
        /// <param name="value">The integer to be analyzed</param>
        /// <returns>One, if <code>value</code> is 0. Otherwise the number of digits
        ///         will be returned.</returns>
        /// <example>
        /// <code>
        /// GetDigitCount(1); // returns 1
        /// GetDigitCount(0); // returns 1
        /// GetDigitCount(1000); // returns 4
        /// GetDigitCount(12000); // returns 5
        /// </code>
        /// </example>
        public static int GetDigitCount(int value)
        {
            // Multiplies a divisor by 10 until it exceeds the value; for 1000 it takes 10, 100,
            // 1000 and 10000, giving 4. The do-while makes 0, and any value below 10 including
            // negatives, count as one digit.
            int count = 0;
            int divisor = 1;

            do
            {
                divisor *= 10;
                count++;
            }
            while (divisor <= value);

            return count;
        }


        /// <summary>
        /// Getter/setter for the basic car (not core!) type code.
        /// </summary>
        public int BasicCarTypeCode { get; private set; }

        /// <summary>
        /// Getter/setter for the manufacturer code (as defined within the
        /// corss-reference).
        /// </summary>
        public int ManufacturerCode { get; private set; }

        /// <summary>
        /// Getter/setter for the main type code.
        /// </summary>
        public int MainTypeCode { get; private set; }

        /// <summary>
        /// Getter/setter for the sub type code.
        /// </summary>
        public int SubTypeCode { get; private set; }

        /// <summary>
        /// Getter/setter for the identification code.
        /// </summary>
        public int IdentificationCode { get; private set; }


        /// <summary>
        /// Parses a given string to a valid DatE Code object, using a given
        /// format provider.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="formatProvider">The format provider to be used.</param>
        /// <param name="output">Outputs the valid object if successful, <c>null</c>
        /// otherwise.</param>
        /// <returns>Successful(<c>true</c>) only if the input string could be
        ///          tranformed to a valid DatE code.</returns>
        public static bool TryParse(string input, DatECodeCultureFormatProviderBase formatProvider, out DatECodeInternalFormatBase output)
        {
            
            // Stays null on every path that returns false.
            output = null;

            // Input must not be null, since NormalizeInput reads its Length directly.
            input = NormalizeInput(input, formatProvider);

            // Needs at least 15 characters after normalization. Characters after the fifteenth are
            // never read.
            if (input.Length < 15)
                return false;

            // Fixed offsets 2+3+3+3+4 = 15, e.g. "033400610010001" splits into 03, 340, 061, 001
            // and 0001.
            var basicTypeString = input.Substring(0, 2);
            var manufacturerString = input.Substring(2, 3);
            var mainTypeString = input.Substring(5, 3);
            var subTypeString = input.Substring(8, 3);
            var identificationString = input.Substring(11, 4);
            int basicType, manufacturer, mainType, subType, identification;


            // NumberStyles.None accepts digits only, so a block holding a space, sign or separator
            // fails. The && chain stops at the first failing block.
            if (Int32.TryParse(basicTypeString,
                              NumberStyles.None,
                              CultureInfo.CurrentCulture.NumberFormat,
                              out basicType) &&
                Int32.TryParse(manufacturerString,
                              NumberStyles.None,
                              CultureInfo.CurrentCulture.NumberFormat,
                              out manufacturer) &&
                Int32.TryParse(mainTypeString,
                              NumberStyles.None,
                              CultureInfo.CurrentCulture.NumberFormat,
                              out mainType) &&
                Int32.TryParse(subTypeString,
                              NumberStyles.None,
                              CultureInfo.CurrentCulture.NumberFormat,
                              out subType) &&
                Int32.TryParse(identificationString,
                              NumberStyles.None,
                              CultureInfo.CurrentCulture.NumberFormat,
                              out identification))
            {
                // Each block must be positive; a block of zeros such as "000" rejects the whole
                // code.
                if (basicType > 0 &&
                   manufacturer > 0 &&
                   mainType > 0 &&
                   subType > 0 &&
                   identification > 0)
                {
                    output = new DatECodeInternalFormatBase(
                        basicType, manufacturer, mainType, subType, identification);
                    return true;
                }

            }



              


            return false;

        }

        private static string NormalizeInput(string input, DatECodeCultureFormatProviderBase formatProvider)
        {
            // Spaces are stripped only from input longer than 15 characters, e.g. the 19-character
            // "03 340 061 001 0001" becomes "033400610010001". Only the space character is
            // removed.
            if ( input.Length > 15)
            {
                return input.Replace(" ", "");
            
            }

            return input;
        }

        /// <summary>
        /// Constructor for this class.
        /// </summary>
        /// <param name="basicCarTypeCode">Basic car type code.</param>
        /// <param name="manufacturerCode">Car manufacturer code.</param>
        /// <param name="mainTypeCode">Main type code.</param>
        /// <param name="subTypecode">Sub type code.</param>
        /// <param name="identificationCode">Identification code.</param>
        public DatECodeInternalFormatBase(int basicCarTypeCode, int manufacturerCode, int mainTypeCode, int subTypecode, int identificationCode)
        {
            // Values are stored without range checks; only TryParse requires positive blocks.
            this.BasicCarTypeCode = basicCarTypeCode;
            this.ManufacturerCode = manufacturerCode;
            this.MainTypeCode = mainTypeCode;
            this.SubTypeCode = subTypecode;
            this.IdentificationCode = identificationCode;
                
        }

       

        /// <summary>
        /// Compares this and an object.
        /// </summary>
        /// <param name="obj">Any Object.</param>
        /// <returns>True, if both objects are of type 
        ///          <c>DatECodeInternalFormatBase</c> and all
        ///          their internal objects are equal.</returns>
        public override bool Equals(object obj)
        {
            // Any object that is not a DatE code becomes null and compares unequal.
            return Equals(obj as DatECodeInternalFormatBase);
        }

        /// <summary>
        /// Returns the hashcode composed of the 5 subtypes.
        /// </summary>
        /// <returns>A hashode for this object.</returns>
        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap instead of throwing in a checked build. The
            // five fields combine in the same order Equals compares them.
            unchecked
            {
                var result = BasicCarTypeCode.GetHashCode();
                result = (result * 397) ^ ManufacturerCode.GetHashCode();
                result = (result * 397) ^ MainTypeCode.GetHashCode();
                result = (result * 397) ^ SubTypeCode.GetHashCode();
                result = (result * 397) ^ IdentificationCode.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// Compares this and an object.
        /// </summary>
        /// <param name="other">Any Object.</param>
        /// <returns>True, if both objects are of type 
        ///          <c>DatECodeInternalFormatBase</c> and all
        ///          their internal objects are equal.</returns>
        public bool Equals(DatECodeInternalFormatBase other)
        {
            if (ReferenceEquals(this, other))
                return true;

            // No == operator is defined on this type, so this is a reference check and does not
            // recurse into Equals.
            if (other == null)
                return false;

            return
                this.BasicCarTypeCode == other.BasicCarTypeCode &&
                this.ManufacturerCode == other.ManufacturerCode &&
                this.MainTypeCode == other.MainTypeCode &&
                this.SubTypeCode == other.SubTypeCode &&
                this.IdentificationCode == other.IdentificationCode;
        }

        /// <summary>
        /// Converts this object into a well known string representation
        /// (with whitespaces).
        /// </summary>
        /// <returns>A string representation, like "03 340 061 001 0001".</returns>
        public override string ToString()
        {
            // Always padded and spaced, whatever a provider is set to. A field wider than its
            // block, e.g. IdentificationCode 12345, throws ArgumentException.
            return
                String.Format("{0} {1} {2} {3} {4}",
                              ConvertToStringWithLeadingCharacter(this.BasicCarTypeCode, 2, '0'),
                              ConvertToStringWithLeadingCharacter(this.ManufacturerCode, 3, '0'),
                              ConvertToStringWithLeadingCharacter(this.MainTypeCode, 3, '0'),
                              ConvertToStringWithLeadingCharacter(this.SubTypeCode, 3, '0'),
                              ConvertToStringWithLeadingCharacter(this.IdentificationCode, 4, '0')
                              );

        }

        /// <summary>
        /// Coverts this object to the representation defined by the
        /// provided format provider.
        /// </summary>
        /// <param name="formatProvider">The format provider, that also defines
        ///        the formatting rules.</param>
        /// <returns>A string representation of this object. If the format provider
        ///          is not compatible with this object, the standard string
        ///          representation is used.</returns>
        public string ToString(IFormatProvider formatProvider)
        {
            // A null formatProvider throws here. When GetFormat returns null for this type, the
            // padded, spaced ToString() form is returned.
            var result = formatProvider.GetFormat(typeof (DatECodeCultureFormatProviderBase));
            if (result != null)
            {
                var provider = result as DatECodeCultureFormatProviderBase;
                return provider.Format(null, this, provider);

            }

            return ToString();
        }

    }

}
