/*
 * Clamps and validates dates against a shared, process-wide window. The window is set once to
 * today plus and minus 100 years, and callers can replace it. IsDateTimeInValidRange also requires
 * a year from 1900 up to 2078, the bounds the code's own comment gives for smalldatetime.
 */
using System;

namespace valreza.CaptureThis.Common.Recognition
{
    public static class DateTimeMinMaxHelper
    {
        private static DateTime _minDateTime;
        private static DateTime _maxDateTime;

        static DateTimeMinMaxHelper()
        {
            SetMinAndMaxDateTimeToDefaults();
        }

        public static void SetMinAndMaxDateTimeToDefaults()
        {
            // The window stays fixed at the day it was computed and does not move with the
            // calendar unless this method is called again.
            DateTime now = DateTime.Today;
            //relative wenn Datumswert kleiner als 100 Jahre
            SetMinAndMaxDateTime(now.AddYears(-100), now.AddYears(100));
        }

        public static void SetMinAndMaxDateTime(DateTime minDateTime, DateTime maxDateTime)
        {
            _minDateTime = minDateTime;
            _maxDateTime = maxDateTime;
        }

        /// <summary>
        /// Example with the defaults: a date in the year 1800 is raised to today minus 100 years.
        /// </summary>
        public static DateTime LimitToRange(DateTime dateTime)
        {
            if (dateTime < _minDateTime)
                dateTime = _minDateTime;
            if (dateTime > _maxDateTime)
                dateTime = _maxDateTime;
            return dateTime;
        }

        public static DateTime GetSmalldatetime()
        {
            return new DateTime(1900, 1, 1);
        }


        /// <summary>
        /// pruefen ob <paramref name="dateTime"/> innerhalb mindestens 1900 und höchstens 2079 ist (Grenzen von unserem DB-Attribut smaldatetime)
        /// </summary>
        public static bool IsDateTimeInValidRange(this DateTime dateTime)
        {
            if (dateTime.Year < 1900)
                return false;
            // A date in 2079 fails here even when it lies inside the window.
            if (dateTime.Year >= 2079)
                return false;
            if (dateTime < _minDateTime)
                return false;
            if (dateTime > _maxDateTime)
                return false;

            return true;
        }
    }
}
