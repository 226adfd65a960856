/*
 * Passes ILog calls on to a log4net logger chosen by type, and stamps each entry with this
 * adapter's ArchiveId and OtherInfo.
 */
using System;

namespace valreza.AF.Common.Logging
{
    /// <summary>
    /// ILog über einen log4net-Logger. ArchiveId und OtherInfo werden je Eintrag als
    /// ThreadContext-Properties gesetzt (%property{ArchiveId}, %property{OtherInfo}).
    /// </summary>
    public class Log4NetAdapter : LoggerBase
    {
        private readonly log4net.ILog _log;

        public Log4NetAdapter(Type type, string archiveId, string otherInfo)
        {
            _log = log4net.LogManager.GetLogger(type);
            TypeToLogFor = type;
            ArchiveId = archiveId;
            OtherInfo = otherInfo;
        }

        protected override bool IsEnabled(LogLevel level) => _log.IsLogLevelEnabled(level);

        protected override void Write(LogLevel level, object message, Exception exception)
        {
            // ThreadContext properties belong to the thread, not to the adapter, so they are set
            // on every write; otherwise an entry would carry the values another adapter last left
            // on the thread. They are not cleared afterwards.
            log4net.ThreadContext.Properties["ArchiveId"] = ArchiveId;
            log4net.ThreadContext.Properties["OtherInfo"] = OtherInfo;
            switch (level)
            {
                case LogLevel.Fatal: _log.Fatal(message, exception); break;
                case LogLevel.Error: _log.Error(message, exception); break;
                case LogLevel.Warn: _log.Warn(message, exception); break;
                case LogLevel.Info: _log.Info(message, exception); break;
                // Any level other than the four above goes to log4net's Debug.
                default: _log.Debug(message, exception); break;
            }
        }
    }
}
