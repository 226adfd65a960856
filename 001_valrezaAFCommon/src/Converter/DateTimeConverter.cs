using System;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.Converter
{
    public static class DateTimeConverter
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (DateTimeConverter));


        /// <summary>
        /// Converts an object to datetime if its possible
        /// </summary>
        /// <param name="obj">the object to convert</param>
        /// <param name="silent">true to suppress any error messages</param>
        /// <returns>The datetime or null</returns>
        public static DateTime? ToDateTime(object obj, bool silent = false)
        {
            // MinValue is only the fallback for this overload; a null or DBNull input yields
            // DateTime.MinValue, never null, despite the nullable return type.
            DateTime defaultValue = DateTime.MinValue;
            return ToDateTime(obj, defaultValue, silent);
        }

        /// <summary>
        /// Converts an object to datetime if its possible
        /// </summary>
        /// <param name="obj">the object to convert</param>
        /// <param name="defaultValue">if not able to convert an object the default value will be returned</param>
        /// <param name="silent">true to suppress any error messages</param>
        /// <returns>The datetime</returns>
        public static DateTime ToDateTime(object obj, DateTime defaultValue, bool silent = false)
        {
            DateTime returnValue = defaultValue;
            try
            {
                // Null and DBNull are treated as "no value" and keep the default without
                // attempting conversion or logging.
                if (obj != null && !(obj is DBNull))
                {
                    // Convert.ToDateTime parses strings with the current culture, so "03.04.2024"
                    // can mean different days on different machines.
                    returnValue = Convert.ToDateTime(obj);
                }
            }
            catch (Exception ex)
            {
                // Failures never propagate; the caller always gets the default, and the warning is
                // skipped when silent is true.
                if (!silent) _log.Warn(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Converts an object to datetime if its possible
        /// </summary>
        /// <param name="obj">the object to convert</param>
        /// <param name="defaultValue">if not able to convert an object the default value will be returned</param>
        /// <param name="silent">true to suppress any error messages</param>
        /// <returns>The datetime or null</returns>
        public static DateTime? ToDateTime(object obj, DateTime? defaultValue, bool silent = false)
        {
            DateTime? returnValue = defaultValue;
            try
            {
                // A null default is kept for null or DBNull input, so this overload can return
                // null, unlike the one taking a plain DateTime.
                if (obj != null && !(obj is DBNull))
                {
                    returnValue = Convert.ToDateTime(obj);
                }
            }
            catch (Exception ex)
            {
                if (!silent) _log.Warn(ex);
            }
            return returnValue;
        }
    }
}
