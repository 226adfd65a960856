using System;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Parser;

namespace valreza.AF.Common.Converter
{
    public static class DecimalConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (DecimalConverter));

        /// <summary>
        /// Converts an object to decimal if its possibel
        /// </summary>
        /// <param name="obj">the object to convert</param>
        /// <param name="silent">True to suppress any error messages</param>
        /// <returns>null if not able to convert, otherwisse decimal</returns>
        public static decimal? ToDecimal(object obj, bool silent = false)
        {
            // The default here is 0, not null, so empty, null and unparsable input are
            // indistinguishable from a real zero.
            decimal? defaultValue = 0.0M;
            return ToDecimal(obj, defaultValue, silent);
        }

        /// <summary>
        /// Converts an object to decimal if its possibel
        /// </summary>
        /// <param name="obj">the object to convert</param>
        /// <param name="defaultValue">if not able to convert an object the default value will be returned</param>
        /// <param name="silent">True to suppress any error messages</param>
        /// <returns>null if not able to convert, otherwisse decimal</returns>
        public static decimal? ToDecimal(object obj, decimal? defaultValue, bool silent = false)
        {
            decimal? returnValue = defaultValue;
            try
            {
                if (obj != null && !(obj is DBNull))
                {
                    if (obj is string)
                    {
                        var asString = obj as string;
                        // Whitespace-only strings keep the default instead of going to the parser,
                        // so "  " gives the default rather than a logged failure.
                        if (string.IsNullOrWhiteSpace(asString))
                        {
                            returnValue = defaultValue;
                        }
                        else
                        {
                            // The cast to object selects the object overload of
                            // DecimalNullParser.Parse for strings as well.
                            returnValue = DecimalNullParser.Parse((object)asString);
                        }
                    }
                    else
                    {
                        returnValue = DecimalNullParser.Parse(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse failures are swallowed; the default is returned and only logged unless
                // silent is true.
                if (!silent) _log.Warn(ex);
            }
            return returnValue;
        }
    }
}
