/*
 * Tests the static logging helpers of LoggingInstaller against a private log4net repository with a
 * memory appender, while the console is redirected to a StringWriter. Every message goes both to
 * the console and to a logger. LogDebug called without a logger still reaches the one passed
 * earlier. A logger that throws is caught, and its exception text is written to the console.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Xunit;

namespace valreza.Installer.Logging.Tests
{
    public class LoggingInstallerTests
    {
        /// <summary>
        /// A log whose Error throws, used to show that LogError catches failures of the logger.
        /// </summary>
        private sealed class ThrowingLog : LogImpl
        {
            public ThrowingLog(ILogger logger) : base(logger) { }
            public override void Error(object message) => throw new InvalidOperationException("logger broken");
        }

        [Fact]
        public void Log_WritesConsoleAndLogger_KeepsLastLogger_AndNeverThrows()
        {
            // A repository with a random name keeps these events apart from any other log4net
            // setup in the process.
            var repository = LogManager.CreateRepository(Guid.NewGuid().ToString());
            var appender = new MemoryAppender();
            BasicConfigurator.Configure(repository, appender);
            var log = LogManager.GetLogger(repository.Name, "Installer");
            var console = new StringWriter();
            var original = Console.Out;
            Console.SetOut(console);
            try
            {
                LoggingInstaller.LogInfo("Download gestartet", log);
                LoggingInstaller.LogDebug("ohne Logger");
                LoggingInstaller.LogError("Fehler", new ThrowingLog(log.Logger));
            }
            finally { Console.SetOut(original); }

            // "Fehler" is missing from the appender because the throwing log never passed it on.
            Assert.Equal(new[] { "Download gestartet", "ohne Logger" }, appender.GetEvents().Select(e => e.RenderedMessage));
            Assert.Contains("Download gestartet", console.ToString());
            Assert.Contains("Fehler", console.ToString());
            Assert.Contains("logger broken", console.ToString());
        }
    }
}
