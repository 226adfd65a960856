using System;

namespace valreza.Learning.Domain.ValueObjects.SLA
{
    /// <summary>
    /// Business hours of one holiday date; they replace the weekday's hours.
    /// </summary>
    [Serializable]
    public class BankHoliday
    {
        public BankHoliday(DateTime date, TimeSpan beginTime, TimeSpan endTime)
        {
            Date = date;
            BeginTime = beginTime;
            EndTime = endTime;
        }

        public DateTime Date { get; private set; }

        public TimeSpan BeginTime { get; private set; }

        public TimeSpan EndTime { get; private set; }
    }
}
