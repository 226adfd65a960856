/*
 * Converts arbitrary values to bool or bool?, with every overload ending in ToBooleanNull. Null,
 * DBNull and empty strings yield the default. Other strings go through BoolNullParser, and
 * non-strings go through Convert.ToBoolean. Any exception is logged as a warning and the default
 * is returned.
 */
using valreza.AF.Common.Logging;
using System;

namespace valreza.AF.Common.Converter
{
    public static class BooleanConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(BooleanConverter));

        /// <summary>
        /// Extension form that falls back to false when the value cannot be converted.
        /// </summary>
        public static bool ToBoolean(this object obj)
        {
            return ToBoolean(obj, false);
        }

        public static bool ToBoolean(object obj, bool defaultValue)
        {
            bool ret = defaultValue;
            bool? val = ToBooleanNull(obj, defaultValue);
            if (val.HasValue)
            {
                ret = val.Value;
            }
            return ret;
        }

        public static bool? ToBooleanNull(object obj, bool? defaultValue)
        {
            bool? ret = defaultValue;

            try
            {
                if ((obj != null) && (!(obj is DBNull)))
                {
                    if (obj is string)
                    {
                        string s = obj as string;
                        if (string.IsNullOrEmpty(s))
                        {
                            ret = defaultValue;
                        }
                        else
                        {
                            // The parser gets a null default, so an unparsable string leaves ret
                            // at the caller's defaultValue.
                            bool? b = valreza.AF.Common.Parser.BoolNullParser.Parse(s, null);
                            if (b.HasValue)
                            {
                                ret = b.Value;
                            }
                        }
                    }
                    else
                    {
                        // Non-convertible objects make Convert.ToBoolean throw, which lands in the
                        // catch below with ret still at defaultValue.
                        ret = Convert.ToBoolean(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }

            return ret;
        }
    }
}
