/*
 * Holds serializable descriptions of when a task runs. The base class keeps the start date, the
 * mode and a profiles string, and each subclass adds its own schedule data: a day interval,
 * weekday flags with a week interval, or month flags with either day numbers or a week-of-month
 * and weekday. Static helpers split a flags value into its set bit values, or copy bits from the
 * TaskScheduler enums into the local flags enums position by position.
 */
using System;
using System.Collections.Generic;
using TaskScheduler;

namespace valreza.Tasks
{
    #region TaskSetting

    [Serializable]
    public class TaskSetting
    {
        private TaskMode taskMode;
        private DateTime startDate;
        private string profiles;

        public TaskSetting(DateTime startDate, TaskMode taskMode )
        {
            this.startDate = startDate;
            this.taskMode = taskMode;
            // Profiles starts as an empty string, so it is never null unless a caller assigns
            // null.
            this.profiles = "";
        }

        public TaskMode TaskMode
        {
            get { return taskMode; }
            set { taskMode = value; }
        }

        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        public string Profiles
        {
            get { return profiles; }
            set { profiles = value; }
        }
    }
    #endregion

    #region DailySetting
    [Serializable]
    public class DailySetting : TaskSetting
    {
        private int days;

        public DailySetting(DateTime startDate, int daysInterval)
            : base(startDate, TaskMode.Daily)
        {
            // The interval is stored as given, with no range check, so zero or negative values
            // pass through.
            this.days = daysInterval;
        }

        public int Days
        {
            get { return days; }
            set { days = value; }
        }

    }
    #endregion

    #region WeeklySetting
    [Serializable]
    public class WeeklySetting : TaskSetting
    {
        /// <summary>
        /// Each day is one bit, starting with Sonntag at 1, so several days combine with a bitwise
        /// OR into one value.
        /// </summary>
        [Flags]
        public enum DayOfWeek
        {
            Sonntag = 1,
            Montag = 2,
            Dienstag = 4,
            Mittwoch = 8,
            Donnerstag = 16,
            Freitag = 32,
            Samstag = 64 ,
        };

        private DayOfWeek day;
        private int weeks;
        
        public WeeklySetting(DateTime startDate, DayOfWeek day, int weeksInterval)
            : base(startDate, TaskMode.Weekly)
        {
             this.day = day;
             this.weeks = weeksInterval;
        }

        public DayOfWeek Day
        {
            get { return day; }
            set { day = value; }
        }

        public int Weeks
        {
            get { return weeks; }
            set { weeks = value; }
        }

        /// <summary>
        /// Tests bits 2^0 to 2^6 and returns the bit values, not the positions; for example,
        /// Montag|Freitag = 34 gives [2, 32]. Bits above 64 are ignored, and 0 gives an empty
        /// array.
        /// </summary>
        public static int[] DayToArray(DayOfWeek dayOfWeek)
        {
            List<int> listDays = new List<int>();
            for (int i = 0; i < 7; i++)
            {
                DayOfWeek tempDay = (DayOfWeek)((int)Math.Pow(2, i));
                if ((dayOfWeek & tempDay) == tempDay)
                {
                    listDays.Add((int)Math.Pow(2, i));
                }
            }
            return listDays.ToArray();
        }

        /// <summary>
        /// Copies bit i of the TaskScheduler DaysOfTheWeek value to bit i of the local enum for i
        /// from 0 to 6, so both bit layouts must match. Any higher bits are dropped.
        /// </summary>
        public static DayOfWeek ArrayToDay(DaysOfTheWeek days)
        {
            DayOfWeek dayOfWeek = 0;
            for (int i = 0; i < 7; i++)
            {
                DaysOfTheWeek tempDay = (DaysOfTheWeek)((int)Math.Pow(2, i));
                if ((days & tempDay) == tempDay)
                {
                    dayOfWeek |= (DayOfWeek)((int)Math.Pow(2, i));
                }
            }
            return dayOfWeek;
        }
    }
    #endregion

    #region MonthlySetting
    [Serializable]
    public class MonthlySetting : TaskSetting
    {


        /// <summary>
        /// The months use twelve bits, from Januar = 1 up to Dezember = 2048.
        /// </summary>
        [Flags]
        public enum MonthOfYear
        {
            Januar = 1,
            Februar = 2,
            März = 4,
            April = 8,
            Mai = 16,
            Juni = 32,
            Juli = 64,
            August = 128,
            September = 256,
            Oktober = 512,
            November = 1024,
            Dezember = 2048,
        };

        /// <summary>
        /// Only Erster is set explicitly; the rest count on from it, so Letzter is 5 and the
        /// default value 0 matches no named member.
        /// </summary>
        public enum WhichWeek
        {
            Erster = 1,
            Zweiter,
            Dritter,
            Vierter,
            Letzter
        };

        /// <summary>
        /// Each constructor fills only its own fields. With the day-number form, week and dayOfWeek
        /// stay 0; with the week form, days stays null.
        /// </summary>
        int[] days;
        MonthOfYear months;
        WhichWeek week;
        WeeklySetting.DayOfWeek dayOfWeek;

        public MonthlySetting(DateTime startDate, MonthOfYear months, int[] days)
            : base(startDate, TaskMode.Monthly)
        {
            this.months = months;
            this.days = days;
        }

        public MonthlySetting(DateTime startDate, MonthOfYear months, WhichWeek week, WeeklySetting.DayOfWeek dayOfWeek)
            : base(startDate, TaskMode.Monthly)
        {
            this.months = months;
            this.week = week;
            this.dayOfWeek = dayOfWeek;
        }

        public int[] Days
        {
            get { return days; }
            set { days = value; }
        }

        public MonthOfYear Months 
        {
            get { return months; }
            set { months = value; }
        }

        public WhichWeek Week 
        {
            get { return week; }
            set { week = value; }
        }

        public WeeklySetting.DayOfWeek DayOfWeek 
        {
            get { return dayOfWeek; }
            set { dayOfWeek = value; }
        }

        /// <summary>
        /// Works like DayToArray over twelve bits; for example, Januar|März = 5 gives [1, 4].
        /// </summary>
        public static int[] MonthToArray(MonthOfYear monthOfYear )
        {
            List<int> listMonth = new List<int>();
            for (int i = 0; i < 12; i++)
            {
                MonthOfYear tempMonth = (MonthOfYear)((int)Math.Pow(2, i));
                if ((monthOfYear & tempMonth) == tempMonth)
                {
                    listMonth.Add((int)Math.Pow(2, i));
                }
            }
            return listMonth.ToArray();
        }

        /// <summary>
        /// Copies the twelve low bits of the TaskScheduler value into the same positions of
        /// MonthOfYear, so both enums must use one bit per month in calendar order.
        /// </summary>
        public static MonthOfYear ArrayToMonth(MonthsOfTheYear monthsOfTheYear )
        {
            MonthOfYear monthOfYear = 0;
            for (int i = 0; i < 12; i++)
            {
                MonthsOfTheYear tempMonth = (MonthsOfTheYear)((int)Math.Pow(2, i));
                if ((monthsOfTheYear & tempMonth) == tempMonth)
                {
                    monthOfYear |= (MonthOfYear)((int)Math.Pow(2, i));
                }
            }
            return monthOfYear;
        }

    }
    #endregion

    [Serializable]
    public enum TaskMode
    {
        /// <summary>
        /// Single is 0, the default value, and it has no subclass here; it can only be set through
        /// the base constructor or the setter.
        /// </summary>
        Single,
        Daily,
        Weekly,
        Monthly,
    }

    /// <summary>
    /// The values are powers of two, but the enum has no Flags attribute.
    /// </summary>
    public enum TaskStatus
    {
        Added = 1,
        Started = 2,
        Stopped = 4,
    }
}
