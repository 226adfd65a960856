/*
 * Parses and holds a fifteen-digit code split into five numeric parts of widths 2, 3, 3, 3 and 4,
 * and gives it value equality and text output. TryParse removes spaces from over-long input, cuts
 * the first fifteen characters into the five parts, and builds an instance only when every part is
 * plain digits and greater than zero. Equals and GetHashCode both use all five parts, so equal
 * instances hash alike. ToString either joins the parts with spaces or hands the instance to a
 * DatECodeCultureFormatProvider obtained from the given provider.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using valreza.AF.Common.Extensions;

namespace valreza.CaptureIntelligence.Services.FormatProvider
{
    public class DatECodeInternalFormat : IEquatable<DatECodeInternalFormat>
    {
        public int BasicCarTypeCode { get; private set; }

        public int ManufacturerCode { get; private set; }

        public int MainTypeCode { get; private set; }

        public int SubTypeCode { get; private set; }

        public int IdentificationCode { get; private set; }

        /// <summary>
        /// Returns false, with output left null, for null input, for input shorter than fifteen
        /// characters after normalization, for any part that is not digits, and for any part equal
        /// to zero. Characters after the fifteenth are ignored. Example: "01 234 567 890 1234" has
        /// 19 characters, so it loses its spaces to become "012345678901234" and yields 1, 234,
        /// 567, 890 and 1234.
        /// </summary>
        public static bool TryParse(string input, DatECodeCultureFormatProvider formatProvider, out DatECodeInternalFormat output)
        {
            output = null;

            if (input == null)
            {
                return false;
            }

            input = NormalizeInput(input, formatProvider);

            if (input.Length < 15)
            {
                return false;
            }

            var basicCarTypeCodeString = input.Substring(0, 2);
            var manufacturerCodeString = input.Substring(2, 3);
            var mainTypeCodeString = input.Substring(5, 3);
            var subTypeCodeString = input.Substring(8, 3);
            var identificationCodeString = input.Substring(11, 4);

            int basicCarTypeCode, manufacturerCode, mainTypeCode, subTypeCode, identificationCode;
            // NumberStyles.None accepts digits only, so a sign, a space or a separator inside any
            // part makes the whole parse fail.
            if (int.TryParse(basicCarTypeCodeString, NumberStyles.None, CultureInfo.CurrentCulture.NumberFormat, out basicCarTypeCode) &&
                int.TryParse(manufacturerCodeString, NumberStyles.None, CultureInfo.CurrentCulture.NumberFormat, out manufacturerCode) &&
                int.TryParse(mainTypeCodeString, NumberStyles.None, CultureInfo.CurrentCulture.NumberFormat, out mainTypeCode) &&
                int.TryParse(subTypeCodeString, NumberStyles.None, CultureInfo.CurrentCulture.NumberFormat, out subTypeCode) &&
                int.TryParse(identificationCodeString, NumberStyles.None, CultureInfo.CurrentCulture.NumberFormat, out identificationCode))
            {
                if (basicCarTypeCode > 0 && manufacturerCode > 0 && mainTypeCode > 0 && subTypeCode > 0 && identificationCode > 0)
                {
                    output = new DatECodeInternalFormat(basicCarTypeCode, manufacturerCode, mainTypeCode, subTypeCode, identificationCode);
                    return true;
                }
            }

            return false;
        }

        private static string NormalizeInput(string input, DatECodeCultureFormatProvider formatProvider)
        {
            // Spaces are removed only when the input is longer than fifteen characters; a
            // fifteen-character string with spaces keeps them and then fails the digit parse.
            if (input.Length > 15)
            {
                return input.Replace(" ", "");
            }
            return input;
        }

        public DatECodeInternalFormat(int basicCarTypeCode, int manufacturerCode, int mainTypeCode, int subTypecode, int identificationCode)
        {
            this.BasicCarTypeCode = basicCarTypeCode;
            this.ManufacturerCode = manufacturerCode;
            this.MainTypeCode = mainTypeCode;
            this.SubTypeCode = subTypecode;
            this.IdentificationCode = identificationCode;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DatECodeInternalFormat);
        }

        public override int GetHashCode()
        {
            // Combines the five parts by multiplying by 397 and XOR-ing in the next part;
            // unchecked lets the multiplication wrap on overflow instead of throwing in a checked
            // context.
            unchecked
            {
                var result = this.BasicCarTypeCode.GetHashCode();
                result = (result * 397) ^ this.ManufacturerCode.GetHashCode();
                result = (result * 397) ^ this.MainTypeCode.GetHashCode();
                result = (result * 397) ^ this.SubTypeCode.GetHashCode();
                result = (result * 397) ^ this.IdentificationCode.GetHashCode();
                return result;
            }
        }

        public bool Equals(DatECodeInternalFormat other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            return this.BasicCarTypeCode == other.BasicCarTypeCode && this.ManufacturerCode == other.ManufacturerCode && this.MainTypeCode == other.MainTypeCode && this.SubTypeCode == other.SubTypeCode && this.IdentificationCode == other.IdentificationCode;
        }

        public override string ToString()
        {
            // Each part goes through ConvertToStringWithLeadingCharacter with the same width
            // TryParse reads for it and '0', and the five results are separated by single spaces.
            return string.Format("{0} {1} {2} {3} {4}", BasicCarTypeCode.ConvertToStringWithLeadingCharacter(2, '0'), ManufacturerCode.ConvertToStringWithLeadingCharacter(3, '0'), MainTypeCode.ConvertToStringWithLeadingCharacter(3, '0'), SubTypeCode.ConvertToStringWithLeadingCharacter(3, '0'), IdentificationCode.ConvertToStringWithLeadingCharacter(4, '0'));
        }

        public string ToString(IFormatProvider formatProvider)
        {
            // The provider is asked for a DatECodeCultureFormatProvider format; when one comes
            // back, formatting goes to that object's Format with this instance as the argument,
            // otherwise the space-separated ToString() is used.
            var format = formatProvider.GetFormat(typeof(DatECodeCultureFormatProvider));
            
            if (format != null)
            {
                var provider = format as DatECodeCultureFormatProvider;
                return provider.Format(null, this, provider);
            }
            return ToString();
        }

    }
}
