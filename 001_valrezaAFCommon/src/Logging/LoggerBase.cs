/*
 * Every ILog method funnels into the abstract Write with a LogLevel, so a subclass supplies only
 * Write and IsEnabled. The five enabled properties each ask IsEnabled for their level. Plain and
 * exception calls go straight to Write, while format calls pass through WriteFormat.
 */
using System;

namespace valreza.AF.Common.Logging
{
    /// <summary>
    /// Gemeinsame Basis der Logger: alle Aufrufe laufen über Write(level, message, exception).
    /// Format-Aufrufe werden nur formatiert, wenn der Level aktiv ist.
    /// </summary>
    public abstract class LoggerBase : ILog
    {
        public string ArchiveId { get; set; }
        public string OtherInfo { get; set; }
        public Type TypeToLogFor { get; set; }

        public virtual bool IsDebugEnabled => IsEnabled(LogLevel.Debug);
        public virtual bool IsInfoEnabled => IsEnabled(LogLevel.Info);
        public virtual bool IsWarnEnabled => IsEnabled(LogLevel.Warn);
        public virtual bool IsErrorEnabled => IsEnabled(LogLevel.Error);
        public virtual bool IsFatalEnabled => IsEnabled(LogLevel.Fatal);

        protected abstract bool IsEnabled(LogLevel level);

        protected abstract void Write(LogLevel level, object message, Exception exception);

        /// <summary>
        /// Checks the level before formatting, so a disabled level never runs string.Format. With
        /// null or no args the format text goes out unchanged and its braces are not parsed:
        /// ErrorFormat("{0} failed", "Job") writes "Job failed", while ErrorFormat("Set {x}")
        /// writes "Set {x}" without a FormatException.
        /// </summary>
        private void WriteFormat(LogLevel level, string format, object[] args)
        {
            if (IsEnabled(level))
            {
                Write(level, args == null || args.Length == 0 ? format : string.Format(format, args), null);
            }
        }

        /// <summary>
        /// These calls skip IsEnabled, so filtering is left to Write: ConsoleLogger writes
        /// everything, Log4NetAdapter leaves it to log4net, and MultiLogger checks each child.
        /// </summary>
        public void Debug(object message) => Write(LogLevel.Debug, message, null);
        public void Debug(object message, Exception exception) => Write(LogLevel.Debug, message, exception);
        public void DebugFormat(string format, params object[] args) => WriteFormat(LogLevel.Debug, format, args);
        public void Info(object message) => Write(LogLevel.Info, message, null);
        public void Info(object message, Exception exception) => Write(LogLevel.Info, message, exception);
        public void InfoFormat(string format, params object[] args) => WriteFormat(LogLevel.Info, format, args);
        public void Warn(object message) => Write(LogLevel.Warn, message, null);
        public void Warn(object message, Exception exception) => Write(LogLevel.Warn, message, exception);
        public void WarnFormat(string format, params object[] args) => WriteFormat(LogLevel.Warn, format, args);
        public void Error(object message) => Write(LogLevel.Error, message, null);
        public void Error(object message, Exception exception) => Write(LogLevel.Error, message, exception);
        public void ErrorFormat(string format, params object[] args) => WriteFormat(LogLevel.Error, format, args);
        public void Fatal(object message) => Write(LogLevel.Fatal, message, null);
        public void Fatal(object message, Exception exception) => Write(LogLevel.Fatal, message, exception);
        public void FatalFormat(string format, params object[] args) => WriteFormat(LogLevel.Fatal, format, args);
    }
}
