using System;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.ProcessStatus
{
    /// <summary>
    /// Writes the progress and the remaining time of a <see cref="IRemainingTimeCalculator"/> to the
    /// log, at most once in each interval.
    /// </summary>
    public class RemainingTimeCalculatorPrinter
    {
        private DateTime _lastWrite = DateTime.MinValue;

        public TimeSpan Interval { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Also hands the text to writeText, e.g. a window's progress line.
        /// </summary>
        public bool WriteIfRequired(IRemainingTimeCalculator remainingTimeCalculator, Action<string> writeText, ILog log)
        {
            return WriteIfRequired(remainingTimeCalculator, log, false, writeText);
        }

        public bool WriteIfRequired(IRemainingTimeCalculator remainingTimeCalculator, ILog log, bool writeToConsole = false)
        {
            return WriteIfRequired(remainingTimeCalculator, log, writeToConsole, null);
        }

        private bool WriteIfRequired(IRemainingTimeCalculator remainingTimeCalculator, ILog log, bool writeToConsole, Action<string> writeText)
        {
            var now = DateTime.Now;
            if (now - _lastWrite < Interval) return false;
            _lastWrite = now;

            var remaining = TimeSpan.FromSeconds(Math.Max(0d, remainingTimeCalculator.RemainingTimeForTasksInSeconds()));
            var text = $"{remainingTimeCalculator.CurrentTaskIndex:n0}/{remainingTimeCalculator.CountOfTasks:n0} erledigt, verbleibend ca. {remaining:hh\\:mm\\:ss}";
            log.Info(text);
            writeText?.Invoke(text);
            if (writeToConsole && Environment.UserInteractive)
                Console.WriteLine(text);
            return true;
        }
    }
}
