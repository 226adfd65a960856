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
    }
}
