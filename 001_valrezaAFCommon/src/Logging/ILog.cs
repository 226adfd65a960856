/*
 * Contract that every logger here implements: a per-level enabled check, plain, exception and
 * format calls for each of five levels, and context values that travel with each entry.
 */
using System;

namespace valreza.AF.Common.Logging
{
    /// <summary>
    /// Logger des Projekts; LogManager.GetLogger liefert einen MultiLogger, der an log4net und
    /// an die CustomLoggers weitergibt.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Context kept on the logger rather than passed with each call. Log4NetAdapter writes both
        /// values into log4net ThreadContext properties on every entry, and MultiLogger copies them
        /// to its children.
        /// </summary>
        string ArchiveId { get; set; }
        string OtherInfo { get; set; }
        Type TypeToLogFor { get; set; }

        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarnEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }

        void Debug(object message);
        void Debug(object message, Exception exception);
        void DebugFormat(string format, params object[] args);
        void Info(object message);
        void Info(object message, Exception exception);
        void InfoFormat(string format, params object[] args);
        void Warn(object message);
        void Warn(object message, Exception exception);
        void WarnFormat(string format, params object[] args);
        void Error(object message);
        void Error(object message, Exception exception);
        void ErrorFormat(string format, params object[] args);
        void Fatal(object message);
        void Fatal(object message, Exception exception);
        void FatalFormat(string format, params object[] args);
    }
}
