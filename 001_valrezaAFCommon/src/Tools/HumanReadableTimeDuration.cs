using System;
using System.Diagnostics;

namespace valreza.AF.Common.Tools
{
    /// <summary>
    /// Dauer als kurzer Text für Log und Anzeige, z. B. "850 ms", "12,5 s", "3 min 20 s", "2 h 5 min", "1 d 4 h".
    /// </summary>
    public static class HumanReadableTimeDuration
    {
        public static string ConvertToHumanReadableTimeDuration(Stopwatch stopwatch)
        {
            return ConvertToHumanReadableTimeDuration(stopwatch.Elapsed);
        }

        /// <summary>
        /// Keine gültige Dauer (negativ, NaN, unendlich oder zu groß) gibt einen leeren Text.
        /// </summary>
        public static string ConvertToHumanReadableTimeDuration(this double seconds)
        {
            if (double.IsNaN(seconds) || seconds < 0 || seconds >= TimeSpan.MaxValue.TotalSeconds)
            {
                return string.Empty;
            }
            return ConvertToHumanReadableTimeDuration(TimeSpan.FromSeconds(seconds));
        }

        public static string ConvertToHumanReadableTimeDuration(this TimeSpan duration)
        {
            if (duration.TotalSeconds < 1)
            {
                return $"{duration.TotalMilliseconds:0} ms";
            }
            if (duration.TotalMinutes < 1)
            {
                return $"{duration.TotalSeconds:0.#} s";
            }
            if (duration.TotalHours < 1)
            {
                return $"{duration.Minutes} min {duration.Seconds} s";
            }
            if (duration.TotalDays < 1)
            {
                return $"{duration.Hours} h {duration.Minutes} min";
            }
            return $"{(int)duration.TotalDays} d {duration.Hours} h";
        }
    }
}
