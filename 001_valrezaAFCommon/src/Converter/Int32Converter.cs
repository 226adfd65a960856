/*
 * Converts arbitrary values to nullable ints, returning a default when the input is null, DBNull,
 * blank text or not convertible. Conversion failures are logged as warnings unless silent is true.
 */
using System;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.Converter
{
    public static class Int32Converter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Int32Converter));

        #region Methods (2) 

        // Public Methods (2) 

        public static int? ToInt32(object obj, bool silent = false)
        {
            // The default is 0, so null or unconvertible input yields 0 rather than null.
            int? defaultValue = 0;
            return ToInt32(obj, defaultValue, silent);
        }

        public static int? ToInt32(object obj, int? defaultValue, bool silent = false)
        {
            int? returnValue = defaultValue;
            try
            {
                if (obj != null && !(obj is DBNull))
                {
                    if (obj is string)
                    {
                        var asString = obj as string;
                        // Blank strings are filtered first, because Convert.ToInt32 rejects empty
                        // or whitespace text with an exception.
                        if (string.IsNullOrWhiteSpace(asString))
                        {
                            returnValue = defaultValue;
                        }
                        else
                        {
                            // Text must be an integer in the current culture. "1.5" or
                            // out-of-range text throws and falls back to the default.
                            returnValue = Convert.ToInt32(obj);
                        }
                    }
                    else
                    {
                        // Non-string numbers are rounded to nearest even, e.g. 2.5 gives 2 and 3.5
                        // gives 4. Overflow throws and falls back to the default.
                        returnValue = Convert.ToInt32(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed either way. silent only controls whether it is
                // logged.
                if (!silent) _log.Warn(ex);
            }
            return returnValue;
        }

        #endregion Methods 
    }
}
