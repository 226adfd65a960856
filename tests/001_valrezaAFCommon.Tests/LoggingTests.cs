using System;
using System.Linq;
using log4net.Appender;
using log4net.Config;
using valreza.AF.Common.Logging;
using Xunit;

// LogManager keeps its custom loggers in one static list, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.AF.Common.Tests
{
    public class LoggingTests
    {
        private class RecordingLogger : ConsoleLogger
        {
            public readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();

            protected override void Write(LogLevel level, object message, Exception exception)
            {
                Lines.Add(level + " " + ArchiveId + " " + message);
            }
        }

        [Fact]
        public void LoggerWritesToLog4NetAndToTheCustomLoggers()
        {
            var memory = new MemoryAppender();
            BasicConfigurator.Configure(memory);
            var custom = new RecordingLogger();
            LogManager.CustomLoggers.Add(custom);
            try
            {
                LogManager.ArchiveId = "A-17";
                ILog log = LogManager.GetLogger(typeof(LoggingTests));
                log.InfoFormat("Dokument {0} gelesen", 3);
                log.LogFormat(LogLevel.Warn, "Seite {0} leer", 2);

                var events = memory.GetEvents();
                var info = events.Single(e => e.RenderedMessage == "Dokument 3 gelesen");
                Assert.Equal("A-17", info.Properties["ArchiveId"]);
                Assert.Equal(typeof(LoggingTests).FullName, info.LoggerName);
                Assert.Contains(events, e => e.Level == log4net.Core.Level.Warn && e.RenderedMessage == "Seite 2 leer");
                Assert.Equal(new[] { "Info A-17 Dokument 3 gelesen", "Warn A-17 Seite 2 leer" }, custom.Lines.Where(l => l.Contains(" gelesen") || l.Contains(" leer")));
            }
            finally
            {
                LogManager.CustomLoggers.Remove(custom);
                LogManager.ArchiveId = null;
            }
        }
    }
}
