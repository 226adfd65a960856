using System.Diagnostics;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.Tools
{
    public static class StopwatchLogExtension
    {
        /// <summary>
        /// Schreibt den Text mit der gemessenen Zeit; die Stufe richtet sich nach der ersten Schwelle (ms), die erreicht ist, sonst Debug.
        /// </summary>
        public static void WriteToLogger(this Stopwatch stopwatch, ILog log, string text, long millisecondsForFatal = 60000, long millisecondsForError = 30000,
            long millisecondsForWarn = 15000, long millisecondsForInfo = 1000)
        {
            var elapsed = stopwatch.ElapsedMilliseconds;
            var message = $"{text} ({elapsed} ms)";
            if (elapsed >= millisecondsForFatal) log.Fatal(message);
            else if (elapsed >= millisecondsForError) log.Error(message);
            else if (elapsed >= millisecondsForWarn) log.Warn(message);
            else if (elapsed >= millisecondsForInfo) log.Info(message);
            else log.Debug(message);
        }

        /// <summary>
        /// Die Stufe für die gemessene Zeit: ab 5 min Fatal, ab 60 s Error, ab 15 s Warn, ab 1 s Info, sonst Debug.
        /// </summary>
        public static LogLevel GetLogLevelForElapsedMilliseconds(this Stopwatch stopwatch)
        {
            var elapsed = stopwatch.ElapsedMilliseconds;
            if (elapsed >= 300000) return LogLevel.Fatal;
            if (elapsed >= 60000) return LogLevel.Error;
            if (elapsed >= 15000) return LogLevel.Warn;
            if (elapsed >= 1000) return LogLevel.Info;
            return LogLevel.Debug;
        }
    }
}
