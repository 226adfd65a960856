/*
 * Turns a string into a TimeSpan, either with TimeSpan.Parse when no format is given or by cutting
 * two-digit fields at fixed positions for one of four formats: DD.HH:MM, DD.HH:MM:SS, HH:MM:SS and
 * HH:MM. Format names are matched case-insensitively. Every failure is caught and turned into
 * TimeSpan.Zero, including a length mismatch, an unknown format, a null string or a non-numeric
 * field, so callers can't tell a failed parse from a real zero.
 */
using System;

namespace valreza.CaptureThis.Common.Tools
{
    public static class TimeSpanParser
    {
        public static TimeSpan ParseTimeSpan(string stringValue, string format = "")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(format))
                {
                    var timeSpan = TimeSpan.Parse(stringValue);
                    return timeSpan;
                }
                else
                {
                    var strong_format = format.ToUpper();

                    if (strong_format == "DD.HH:MM")
                    {
                        // The input must be exactly as long as the format. The separator
                        // characters themselves are never checked, so any character at positions 2
                        // and 5 is accepted.
                        if (stringValue.Length != format.Length)
                        {
                            throw new OperationCanceledException("Bitte geben Sie für die Zeitspanne ein gültiges Format an (" + strong_format + ")");
                        }

                        // Example: "02.05:30" reads days 02 from index 0, hours 05 from index 3
                        // and minutes 30 from index 6, giving 2 days 5 hours 30 minutes.
                        int days = int.Parse(stringValue.Substring(0, 2));
                        int hours = int.Parse(stringValue.Substring(3, 2));
                        int minutes = int.Parse(stringValue.Substring(6, 2));

                        // Fields are not range-checked; the constructor folds overflow into larger
                        // units, so hours 30 become 1 day 6 hours.
                        return new TimeSpan(days, hours, minutes, 0);
                    }
                    else
                    {
                        if (strong_format == "DD.HH:MM:SS")
                        {
                            if (stringValue.Length != format.Length)
                            {
                                throw new OperationCanceledException("Bitte geben Sie für die Zeitspanne ein gültiges Format an (" + strong_format + ")");
                            }

                            int days = int.Parse(stringValue.Substring(0, 2));
                            int hours = int.Parse(stringValue.Substring(3, 2));
                            int minutes = int.Parse(stringValue.Substring(6, 2));
                            int seconds = int.Parse(stringValue.Substring(9, 2));

                            return new TimeSpan(days, hours, minutes, seconds);
                        }
                        else
                        {
                            if (strong_format == "HH:MM:SS")
                            {
                                if (stringValue.Length != format.Length)
                                {
                                    throw new OperationCanceledException("Bitte geben Sie für die Zeitspanne ein gültiges Format an (" + strong_format + ")");
                                }

                                int hours = int.Parse(stringValue.Substring(0, 2));
                                int minutes = int.Parse(stringValue.Substring(3, 2));
                                int seconds = int.Parse(stringValue.Substring(6, 2));

                                return new TimeSpan(0, hours, minutes, seconds);
                            }
                            else
                            {
                                if (strong_format == "HH:MM")
                                {
                                    if (stringValue.Length != format.Length)
                                    {
                                        throw new OperationCanceledException("Bitte geben Sie für die Zeitspanne ein gültiges Format an (" + strong_format + ")");
                                    }

                                    int hours = int.Parse(stringValue.Substring(0, 2));
                                    int minutes = int.Parse(stringValue.Substring(3, 2));

                                    return new TimeSpan(0, hours, minutes, 0);
                                }

                                // Any other non-empty format ends up here and, through the catch
                                // below, yields TimeSpan.Zero.
                                throw new NotSupportedException(format);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // The exception is written to the console only in an interactive session;
                // otherwise it is dropped without a trace.
                if (Environment.UserInteractive)  Console.WriteLine(e);
                return TimeSpan.Zero;
            }
        }
    }
}
