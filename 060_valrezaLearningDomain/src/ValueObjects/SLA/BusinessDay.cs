/*
 * Stores one weekday with its begin and end times, fixed by the constructor and read-only from
 * outside through private setters.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects.SLA
{
    /// <summary>
    /// Business hours of one weekday.
    /// </summary>
    [Serializable]
    public class BusinessDay
    {
        /// <summary>
        /// Stores the values as given, with no check that endTime lies after beginTime.
        /// </summary>
        public BusinessDay(DayOfWeek dayOfWeek, TimeSpan beginTime, TimeSpan endTime)
        {
            DayOfWeek = dayOfWeek;
            BeginTime = beginTime;
            EndTime = endTime;
        }

        public DayOfWeek DayOfWeek { get; private set; }

        public TimeSpan BeginTime { get; private set; }

        public TimeSpan EndTime { get; private set; }
    }
}
