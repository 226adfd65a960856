/*
 * Parses a daily time window from text and tells whether a time of day falls inside it; a window
 * whose start is later than its end wraps past midnight.
 */
using System;
using System.Globalization;

namespace valreza.CaptureThis.Common
{
    /// <summary>
    /// A daily period of time given as "HH:mm-HH:mm" (for example "20:00-06:00" from the /WorkTime
    /// switch). A start after the end spans midnight.
    /// </summary>
    public class PeriodOfTimeSpan
    {
        public PeriodOfTimeSpan(TimeSpan start, TimeSpan end)
        {
            Start = start;
            End = end;
        }

        public TimeSpan Start { get; }

        public TimeSpan End { get; }

        public static PeriodOfTimeSpan FromString(string period)
        {
            if (string.IsNullOrWhiteSpace(period)) throw new ArgumentNullException(nameof(period));

            var parts = period.Split('-');
            // Text with no dash or more than one, such as "08:00" or "8-9-10", is rejected.
            if (parts.Length != 2) throw new FormatException($"Zeitraum '{period}' ist nicht im Format HH:mm-HH:mm");

            return new PeriodOfTimeSpan(ParseTime(parts[0]), ParseTime(parts[1]));
        }

        private static TimeSpan ParseTime(string text)
        {
            // Accepts one- or two-digit hours with optional seconds; hours must be 0 to 23, so
            // "24:00" fails.
            return TimeSpan.ParseExact(text.Trim(), new[] { @"h\:mm", @"hh\:mm", @"h\:mm\:ss", @"hh\:mm\:ss" }, CultureInfo.InvariantCulture);
        }

        public bool IsInRange(TimeSpan timeOfDay)
        {
            if (Start <= End)
                return timeOfDay >= Start && timeOfDay <= End;

            // In the wrapping case both ends are inclusive: for 20:00-06:00, 23:00 and 06:00 are
            // inside and 12:00 is not.
            return timeOfDay >= Start || timeOfDay <= End;
        }

        public override string ToString()
        {
            return $"{Start:hh\\:mm}-{End:hh\\:mm}";
        }
    }
}
