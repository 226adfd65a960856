/*
 * Logger that fans each entry out to a list of child loggers. It forwards an entry only to
 * children that have its level on, and it reports a level as on when any child has it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.AF.Common.Logging
{
    /// <summary>
    /// Gibt jeden Eintrag an alle enthaltenen Logger weiter (log4net und die CustomLoggers).
    /// ArchiveId, OtherInfo und TypeToLogFor werden an die enthaltenen Logger durchgereicht.
    /// </summary>
    public class MultiLogger : LoggerBase
    {
        private readonly List<ILog> _loggers;

        public MultiLogger(List<ILog> loggers, Type type)
        {
            // A null list becomes an empty one; the logger then reports every level as off and
            // writes nothing.
            _loggers = loggers ?? new List<ILog>();
            TypeToLogFor = type;
        }

        /// <summary>
        /// This is the same list as a read-only view, not a copy.
        /// </summary>
        public IReadOnlyList<ILog> Loggers => _loggers;

        protected override bool IsEnabled(LogLevel level) => _loggers.Any(x => x.IsLogLevelEnabled(level));

        protected override void Write(LogLevel level, object message, Exception exception)
        {
            foreach (var logger in _loggers)
            {
                // Context is copied to every child before its level check, so even a skipped child
                // ends up with this logger's values. A child that is called then writes with this
                // logger's values.
                logger.ArchiveId = ArchiveId;
                logger.OtherInfo = OtherInfo;
                logger.TypeToLogFor = TypeToLogFor;
                if (!logger.IsLogLevelEnabled(level))
                {
                    continue;
                }

                switch (level)
                {
                    case LogLevel.Fatal: logger.Fatal(message, exception); break;
                    case LogLevel.Error: logger.Error(message, exception); break;
                    case LogLevel.Warn: logger.Warn(message, exception); break;
                    case LogLevel.Info: logger.Info(message, exception); break;
                    default: logger.Debug(message, exception); break;
                }
            }
        }
    }
}
