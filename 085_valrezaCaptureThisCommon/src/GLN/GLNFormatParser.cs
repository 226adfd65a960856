using System.Linq;

namespace valreza.CaptureThis.Common.GLN
{
    /// <summary>
    /// Brings a GLN/ILN (global location number, 13 digits) into one form: only its digits,
    /// padded with leading zeros to 13 (value lists often lose them). A value without digits
    /// gives an empty string, one of zeros only gives <see cref="EmptyGLN"/>.
    /// </summary>
    public class GLNFormatParser
    {
        public const int GLNLength = 13;

        public static readonly string EmptyGLN = new string('0', GLNLength);

        public string Parse(string value)
        {
            var digits = new string((value ?? "").Where(char.IsDigit).ToArray());
            return digits.Length == 0 ? "" : digits.PadLeft(GLNLength, '0');
        }
    }
}
