using System;

namespace valreza.AF.Common.Logging
{
    public static class ILogExtension
    {
        /// <summary>
        /// Provides an extension to determin whether a log level is enabled for the specified logger.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="logLevel">The log level.</param>
        /// <returns><c>true</c> if the specified log level is enabled; otherwise, <c>false</c>.</returns>
        public static bool IsLogLevelEnabled(this ILog logger, LogLevel logLevel)
        {
            // The log level is mapped onto this logger's matching Is...Enabled flag; any level
            // outside the five named ones counts as disabled.
            switch (logLevel)
            {
                case LogLevel.Fatal:
                    return logger.IsFatalEnabled;

                case LogLevel.Error:
                    return logger.IsErrorEnabled;

                case LogLevel.Warn:
                    return logger.IsWarnEnabled;

                case LogLevel.Info:
                    return logger.IsInfoEnabled;

                case LogLevel.Debug:
                    return logger.IsDebugEnabled;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Provides an extension to log a message object for the specified logger as format message).
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="logLevel">The log level.</param>
        /// <param name="message">A Format String containing zero or more format items..</param>
        /// <param name="args">The arguments to use.</param>
        public static void LogFormat(this ILog logger, LogLevel logLevel, string message, params object[] args)
        {
            // Checked first so that disabled levels skip formatting entirely; this also means the
            // default branch below is never reached, since unknown levels already returned false
            // here.
            if (!IsLogLevelEnabled(logger, logLevel))
            {
                return;
            }

            // Each named level goes to the matching Format method of the logger, with message and
            // args passed unchanged.
            switch (logLevel)
            {
                case LogLevel.Fatal:
                    logger.FatalFormat(message, args);
                    break;
                case LogLevel.Error:
                    logger.ErrorFormat(message, args);
                    break;
                case LogLevel.Warn:
                    logger.WarnFormat(message, args);
                    break;
                case LogLevel.Info:
                    logger.InfoFormat(message, args);
                    break;
                case LogLevel.Debug:
                    logger.DebugFormat(message, args);
                    break;
                default:
                    // Unknown levels would fall back to Debug, but the enabled check above already
                    // filters them out.
                    logger.DebugFormat(message, args);
                    break;
            }
        }


        /// <summary>
        /// Logs through the logger, or writes the formatted text to the console when there is no
        /// logger.
        /// </summary>
        public static void LogFormatOrConsole(this ILog logger, LogLevel logLevel, string message, params object[] args)
        {
            if (logger != null)
            {
                logger.LogFormat(logLevel, message, args);
            }
            else
            {
                Console.WriteLine(args == null || args.Length == 0 ? message : string.Format(message, args));
            }
        }

        public static void DebugFormatOrConsole(this ILog logger, string message, params object[] args) => LogFormatOrConsole(logger, LogLevel.Debug, message, args);

        public static void InfoFormatOrConsole(this ILog logger, string message, params object[] args) => LogFormatOrConsole(logger, LogLevel.Info, message, args);

        public static void WarnFormatOrConsole(this ILog logger, string message, params object[] args) => LogFormatOrConsole(logger, LogLevel.Warn, message, args);

        public static void ErrorFormatOrConsole(this ILog logger, string message, params object[] args) => LogFormatOrConsole(logger, LogLevel.Error, message, args);



        /// <summary>
        /// Provides an extension to determin whether a log level is enabled for the specified logger.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="logLevel">The log level.</param>
        /// <returns><c>true</c> if the specified log level is enabled; otherwise, <c>false</c>.</returns>
        public static bool IsLogLevelEnabled(this log4net.ILog logger, LogLevel logLevel) {
            // This overload serves log4net's own ILog, with the same mapping as the ILog overload
            // above; any level outside the five named ones counts as disabled.
            switch (logLevel)
            {
                case LogLevel.Fatal:
                    return logger.IsFatalEnabled;

                case LogLevel.Error:
                    return logger.IsErrorEnabled;

                case LogLevel.Warn:
                    return logger.IsWarnEnabled;

                case LogLevel.Info:
                    return logger.IsInfoEnabled;

                case LogLevel.Debug:
                    return logger.IsDebugEnabled;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Provides an extension to log a message object for the specified logger as format message).
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="logLevel">The log level.</param>
        /// <param name="message">A Format String containing zero or more format items..</param>
        /// <param name="args">The arguments to use.</param>
        public static void LogFormat(this log4net.ILog logger, LogLevel logLevel, string message, params object[] args)
        {
            // Disabled and unknown levels return here before any format work happens, so the
            // default branch below is never reached.
            if (!IsLogLevelEnabled(logger, logLevel))
            {
                return;
            }

            // Each named level is sent to log4net's matching Format method, which does the
            // formatting of message and args.
            switch (logLevel)
            {
                case LogLevel.Fatal:
                    logger.FatalFormat(message, args);
                    break;
                case LogLevel.Error:
                    logger.ErrorFormat(message, args);
                    break;
                case LogLevel.Warn:
                    logger.WarnFormat(message, args);
                    break;
                case LogLevel.Info:
                    logger.InfoFormat(message, args);
                    break;
                case LogLevel.Debug:
                    logger.DebugFormat(message, args);
                    break;
                default:
                    // Kept as a Debug fallback for unknown levels, though the enabled check above
                    // already filters them out.
                    logger.DebugFormat(message, args);
                    break;
            }
        }
    }
}
