using System.Linq;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// tries to remove not allowed chars from strings
    /// </summary>
    public static partial class RemoveNotAllowedCharsHelper
    {
        /// <summary>
        /// Only ASCII letters count. Umlauts and other accented letters are removed.
        /// </summary>
        private const string _allowedText = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        private const string _allowedNumbers = "1234567890";

        /// <summary>
        /// removes all chars not inside "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz"
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveNonText(string text)
        {
            return RemoveNotAllowedChars(text, _allowedText);
        }

        /// <summary>
        /// removes all chars not inside "1234567890"
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveNonNumbers(string text)
        {
            return RemoveNotAllowedChars(text, _allowedNumbers);
        }

        /// <summary>
        /// removes all chars not inside 
        /// "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890"
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveNonNumberAndText(string text)
        {
            // Letters and digits together. Digits are not treated specially, so "A-1 b" becomes
            // "A1b".
            return RemoveNotAllowedChars(text, _allowedText + _allowedNumbers);
        }

    }
}
