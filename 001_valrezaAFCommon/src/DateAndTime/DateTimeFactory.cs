/*
 * Supplies the current local time, UTC time and local date by reading the system clock directly,
 * behind IDateTimeFactory.
 */
using System;

namespace valreza.AF.Common.DateAndTime
{
    /// <summary>
    /// Die Systemuhr.
    /// </summary>
    public class DateTimeFactory : IDateTimeFactory
    {
        public DateTime Now => DateTime.Now;
        public DateTime UtcNow => DateTime.UtcNow;
        public DateTime Today => DateTime.Today;
    }
}
