using System.Linq;

namespace valreza.CaptureThis.Common.Tools
{
    public static partial class RemoveNotAllowedCharsHelper
    {
        /// <summary>
        /// Behält nur die Zeichen aus allowedChars; null bleibt null.
        /// </summary>
        public static string RemoveNotAllowedChars(this string text, string allowedChars)
        {
            if (text == null) return null;
            return new string(text.Where(allowedChars.Contains).ToArray());
        }
    }
}
