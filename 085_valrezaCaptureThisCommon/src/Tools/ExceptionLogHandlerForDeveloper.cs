using System;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// Shows a developer the logged exceptions that are programming mistakes
    /// (<see cref="ExceptionExtensions.IsDeveloperException"/>): once registered, every logger hands its
    /// entries on to it, and on a developer's PC it writes those errors to the console.
    /// </summary>
    public class ExceptionLogHandlerForDeveloper : LoggerBase
    {
        public static ExceptionLogHandlerForDeveloper Instance { get; } = new ExceptionLogHandlerForDeveloper();

        public void RegisterToLogManager()
        {
            lock (LogManager.CustomLoggers)
            {
                if (!LogManager.CustomLoggers.Contains(this))
                    LogManager.CustomLoggers.Add(this);
            }
        }

        protected override bool IsEnabled(LogLevel level)
        {
            return level >= LogLevel.Error && DebugTools.IsDeveloperPC();
        }

        protected override void Write(LogLevel level, object message, Exception exception)
        {
            if (IsEnabled(level) && exception.IsDeveloperException())
                Console.Error.WriteLine("Developer exception: " + message + Environment.NewLine + exception);
        }
    }
}
