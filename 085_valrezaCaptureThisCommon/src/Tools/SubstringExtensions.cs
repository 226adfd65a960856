/*
 * Cuts a string to at most maxLength characters for a database column. When a log is passed, it
 * logs the original and the cut value as a warning. Null, short strings and a maxLength of zero or
 * less come back unchanged.
 */
using valreza.AF.Common.Logging;

namespace valreza.CaptureThis.Common.Tools
{
    public static class SubstringExtensions
    {
        public static string Truncate4Datebase(this string originalValue, int maxLength, ILog logForWarn = null)
        {
            if (originalValue != null && originalValue.Length > maxLength && maxLength>0)
            {
                var subString = originalValue.Substring(0, maxLength);
                if (logForWarn != null)
                {
                    logForWarn.WarnFormat("'{0}' was truncated to '{1}'", originalValue, subString);
                }

                return subString;
            }
            else return originalValue;
        }
    }
}
