/*
 * Computes working time for SLA deadlines: how much working time lies between two moments, and the
 * clock time at which a given amount of working time is still left before a deadline. Both public
 * calculations walk the calendar days between the two moments. Each day without a business-day
 * entry is skipped. A day's window comes from its bank-holiday entry if one exists, otherwise from
 * its weekday hours, and is clipped to the start and end moments. Business days and bank holidays
 * are loaded into EntityCache the first time they are needed and reused after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices.SLA;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.SLA;
using valreza.Learning.Domain.ValueObjects.SLA;

namespace valreza.Learning.Core.Services.SLA
{
    public class SlaService : ServiceBase.ServiceBase, ISlaService
    {
        /// <summary>
        /// Walks the days backwards from the deadline, adding up working time until the total
        /// reaches tolerance. For example, with a 2h tolerance, a deadline-day window of 9:00–10:00
        /// (1h) and a 9:00–17:00 day before it, the second day gives 1h+8h&gt;=2h and the result is
        /// 16:00 on that day.
        /// </summary>
        public DateTime GetTimeBeforeSlaEnds(DateTime now, DateTime slaEndTime, TimeSpan tolerance)
        {
            if(slaEndTime <= now)
                return DateTime.Now;

            var remainingIncludingTolerance = new TimeSpan();
            InitializeBusinessDays();
            foreach (var day in EachDay(now, slaEndTime).Reverse())
            {
                if (!EntityCache.BusinessDays.ContainsKey(day.DayOfWeek))
                    continue;

                TimeSpan startOnDay;
                TimeSpan endOnDay;
                GetStartAndEndTimeForDay(now, slaEndTime, day, out startOnDay, out endOnDay);
                var durationOnDay = CalculateTimeForDay(startOnDay, endOnDay);
                if (remainingIncludingTolerance.Add(durationOnDay) >= tolerance)
                {
                    // This value is zero or negative, so adding it to endOnDay moves back inside
                    // the day's window (1h-2h = -1h, 17:00 becomes 16:00).
                    var remainingToleranceOnDay = remainingIncludingTolerance.Subtract(tolerance);
                    var slaReachesOn = endOnDay.Add(remainingToleranceOnDay);
                    // Only hours, minutes and seconds are carried over, so any fraction of a
                    // second is dropped.
                    var result = new DateTime(day.Year, day.Month, day.Day, slaReachesOn.Hours, slaReachesOn.Minutes, slaReachesOn.Seconds);
                    return result;
                }
                remainingIncludingTolerance = remainingIncludingTolerance.Add(durationOnDay);
            }

            // Reached when all the working time up to the deadline is less than tolerance.
            return now;
        }

        private void InitializeBusinessDays()
        {
            // Loads only while the cache is empty, so a source with no rows is queried again on
            // every call.
            if (EntityCache.BusinessDays.Count == 0)
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repos = RepositoryFactory.Get<ISlaRepository>(unitOfWork);
                    var businessDays = repos.GetBusinessDays();
                    foreach (var businessDay in businessDays)
                    {
                        EntityCache.BusinessDays.Add(businessDay.Key, businessDay.Value);
                    }
                }
            }
        }

        /// <summary>
        /// If now falls on a later date than slaEndTime, EachDay yields nothing and the result is
        /// zero.
        /// </summary>
        public TimeSpan GetRemainingTime(DateTime now, DateTime slaEndTime)
        {
            var remainingTime = new TimeSpan();
            InitializeBusinessDays();
            foreach (var day in EachDay(now, slaEndTime))
            {
                if (!EntityCache.BusinessDays.ContainsKey(day.DayOfWeek))
                    continue;

                TimeSpan startOnDay;
                TimeSpan endOnDay;
                GetStartAndEndTimeForDay(now, slaEndTime, day, out startOnDay, out endOnDay);

                var durationOnDay = CalculateTimeForDay(startOnDay, endOnDay);
                remainingTime = remainingTime.Add(durationOnDay);
            }

            return remainingTime;
        }

        private void GetStartAndEndTimeForDay(DateTime now, DateTime slaEndTime, DateTime day, out TimeSpan startOnDay, out TimeSpan endOnDay)
        {
            InitializeBankHolidays();

            // Dates from EachDay are at midnight, so they match bank-holiday entries keyed by
            // plain dates.
            if (EntityCache.BankHolidays.ContainsKey(day))
            {
                BankHoliday bh = EntityCache.BankHolidays[day];
                startOnDay = bh.BeginTime;
                endOnDay = bh.EndTime;
            }
            else
            {
                startOnDay = EntityCache.BusinessDays[day.DayOfWeek].BeginTime;
                endOnDay = EntityCache.BusinessDays[day.DayOfWeek].EndTime;
            }

            // Clipping makes the deadline day count only up to the deadline, and the current day
            // count only from now; a window of 8:00–17:00 with now at 15:00 leaves 15:00–17:00.
            if (slaEndTime.Date == day && endOnDay > slaEndTime.TimeOfDay)
            {
                endOnDay = slaEndTime.TimeOfDay;
            }

            if (now.Date == day && startOnDay < now.TimeOfDay)
            {
                startOnDay = now.TimeOfDay;
            }
        }

        private void InitializeBankHolidays()
        {
            if (EntityCache.BankHolidays.Count == 0)
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var repos = RepositoryFactory.Get<ISlaRepository>(unitOfWork);
                    var bankHolidays = repos.GetBankHolidays("NRW");
                    foreach (var bankHoliday in bankHolidays)
                    {
                        EntityCache.BankHolidays.Add(bankHoliday.Key, bankHoliday.Value);
                    }
                }
            }
        }

        private TimeSpan CalculateTimeForDay(TimeSpan startOnDay, TimeSpan endOnDay)
        {
            // An empty or inverted window counts as zero, for example when now is already past the
            // day's end.
            if(startOnDay >= endOnDay)
                return new TimeSpan();
            return endOnDay.Subtract(startOnDay);
        }

        /// <summary>
        /// Yields midnight of each date, both ends included.
        /// </summary>
        public IEnumerable<DateTime> EachDay(DateTime from, DateTime thru)
        {
            for (var day = from.Date; day.Date <= thru.Date; day = day.AddDays(1))
                yield return day;
        }
    }
}
