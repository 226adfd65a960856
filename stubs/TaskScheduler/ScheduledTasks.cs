// Stand-in for the version 1 Task Scheduler library (namespace TaskScheduler: ScheduledTasks, Task and
// its triggers) that the scheduled-task code was written against. It hands on to the served
// TaskScheduler package (Microsoft.Win32.TaskScheduler), which drives the Windows Task Scheduler;
// where that service is absent (Linux), creating ScheduledTasks fails as the package does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Win = Microsoft.Win32.TaskScheduler;

namespace TaskScheduler
{
    [Flags]
    public enum DaysOfTheWeek : short { Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8, Thursday = 16, Friday = 32, Saturday = 64 }

    [Flags]
    public enum MonthsOfTheYear : short { January = 1, February = 2, March = 4, April = 8, May = 16, June = 32, July = 64, August = 128, September = 256, October = 512, November = 1024, December = 2048 }

    public enum WhichWeek : short { FirstWeek = 1, SecondWeek = 2, ThirdWeek = 3, FourthWeek = 4, LastWeek = 5 }

    [Flags]
    public enum TaskFlags { RunOnlyIfLoggedOn = 0x2000 }

    public class ScheduledTasks
    {
        private readonly Win.TaskService service = new Win.TaskService();

        /// <summary>Throws ArgumentException when a task of that name exists.</summary>
        public Task CreateTask(string name)
        {
            if (service.GetTask(name) != null)
                throw new ArgumentException("Task existiert bereits: " + name);
            return new Task(service, name, service.NewTask());
        }

        public void DeleteTask(string name)
        {
            service.RootFolder.DeleteTask(name, false);
        }

        public Task OpenTask(string name)
        {
            var task = service.GetTask(name);
            return task == null ? null : new Task(service, name, task.Definition);
        }

        public string[] GetTaskNames()
        {
            return service.RootFolder.Tasks.Select(t => t.Name).ToArray();
        }
    }

    public class Task : IDisposable
    {
        private readonly Win.TaskService service;
        private readonly Win.TaskDefinition definition;
        private string userName;

        internal Task(Win.TaskService service, string name, Win.TaskDefinition definition)
        {
            this.service = service;
            this.definition = definition;
            Name = name;
            Triggers = definition.Triggers.Select(Trigger.From).Where(t => t != null).ToList();
            userName = definition.Principal.UserId;
        }

        public string Name { get; private set; }
        public List<Trigger> Triggers { get; private set; }
        private Win.ExecAction Action => definition.Actions.OfType<Win.ExecAction>().FirstOrDefault() ?? (Win.ExecAction)definition.Actions.Add(new Win.ExecAction());
        public string ApplicationName { get { return Action.Path; } set { Action.Path = value; } }
        public string Parameters { get { return Action.Arguments; } set { Action.Arguments = value; } }
        public string Comment { get { return definition.RegistrationInfo.Description; } set { definition.RegistrationInfo.Description = value; } }
        public string Creator { get { return definition.RegistrationInfo.Author; } set { definition.RegistrationInfo.Author = value; } }
        public TaskFlags Flags { get; set; }
        public int IdleWaitMinutes { get { return (int)definition.Settings.IdleSettings.IdleDuration.TotalMinutes; } set { definition.Settings.IdleSettings.IdleDuration = TimeSpan.FromMinutes(value); } }
        public int IdleWaitDeadlineMinutes { get { return (int)definition.Settings.IdleSettings.WaitTimeout.TotalMinutes; } set { definition.Settings.IdleSettings.WaitTimeout = TimeSpan.FromMinutes(value); } }
        public TimeSpan MaxRunTime { get { return definition.Settings.ExecutionTimeLimit; } set { definition.Settings.ExecutionTimeLimit = value; } }
        public ProcessPriorityClass Priority { get { return definition.Settings.Priority; } set { definition.Settings.Priority = value; } }

        /// <summary>
        /// Unlike the Windows Task Scheduler 1.0 interface, which stores the password with the
        /// task, this stub ignores the password. Save registers only the account name, using S4U
        /// logon unless RunOnlyIfLoggedOn is set.
        /// </summary>
        public void SetAccountInformation(string accountName, string password)
        {
            userName = accountName;
        }

        public void Save()
        {
            definition.Triggers.Clear();
            foreach (var trigger in Triggers)
                definition.Triggers.Add(trigger.Create());
            var logon = (Flags & TaskFlags.RunOnlyIfLoggedOn) != 0 ? Win.TaskLogonType.InteractiveToken : Win.TaskLogonType.S4U;
            service.RootFolder.RegisterTaskDefinition(Name, definition, Win.TaskCreation.CreateOrUpdate, string.IsNullOrEmpty(userName) ? null : userName, null, logon);
        }

        /// <summary>
        /// In this stub, Close and Dispose release nothing, unlike the version 1 library, whose
        /// Close releases the task object it wraps. A Task here stays usable after either call, and
        /// nothing is written except by Save.
        /// </summary>
        public void Close() { }

        public void Dispose() { }
    }

    /// <summary>The start is kept as a date (BeginDate) and a time of day (StartHour, StartMinute).</summary>
    public abstract class Trigger
    {
        private DateTime beginDate = DateTime.Today;
        public DateTime BeginDate { get { return beginDate; } set { beginDate = value.Date; } }
        public bool Disabled { get; set; }
        public short StartHour { get; protected set; }
        public short StartMinute { get; protected set; }
        protected DateTime Start => BeginDate.AddHours(StartHour).AddMinutes(StartMinute);

        protected abstract Win.Trigger CreateTrigger();

        internal Win.Trigger Create()
        {
            var trigger = CreateTrigger();
            trigger.StartBoundary = Start;
            trigger.Enabled = !Disabled;
            return trigger;
        }

        internal static Trigger From(Win.Trigger trigger)
        {
            var start = trigger.StartBoundary;
            Trigger result;
            if (trigger is Win.DailyTrigger d) result = new DailyTrigger((short)start.Hour, (short)start.Minute, d.DaysInterval);
            else if (trigger is Win.WeeklyTrigger w) result = new WeeklyTrigger((short)start.Hour, (short)start.Minute, (DaysOfTheWeek)w.DaysOfWeek) { WeeksInterval = w.WeeksInterval };
            else if (trigger is Win.MonthlyTrigger m) result = new MonthlyTrigger((short)start.Hour, (short)start.Minute, m.DaysOfMonth, (MonthsOfTheYear)m.MonthsOfYear);
            else if (trigger is Win.MonthlyDOWTrigger dow) result = new MonthlyDOWTrigger((short)start.Hour, (short)start.Minute, (DaysOfTheWeek)dow.DaysOfWeek, (WhichWeek)(Array.IndexOf(new[] { Win.WhichWeek.FirstWeek, Win.WhichWeek.SecondWeek, Win.WhichWeek.ThirdWeek, Win.WhichWeek.FourthWeek, Win.WhichWeek.LastWeek }, dow.WeeksOfMonth) + 1)) { Months = (MonthsOfTheYear)dow.MonthsOfYear };
            else if (trigger is Win.TimeTrigger) result = new RunOnceTrigger(start);
            else return null;
            result.BeginDate = start;
            result.Disabled = !trigger.Enabled;
            return result;
        }
    }

    public class RunOnceTrigger : Trigger
    {
        public RunOnceTrigger(DateTime start) { BeginDate = start; StartHour = (short)start.Hour; StartMinute = (short)start.Minute; }
        protected override Win.Trigger CreateTrigger() { return new Win.TimeTrigger(); }
    }

    public class DailyTrigger : Trigger
    {
        public DailyTrigger(short hour, short minutes, short daysInterval) { StartHour = hour; StartMinute = minutes; DaysInterval = daysInterval; }
        public short DaysInterval { get; set; }
        protected override Win.Trigger CreateTrigger() { return new Win.DailyTrigger(DaysInterval); }
    }

    public class WeeklyTrigger : Trigger
    {
        public WeeklyTrigger(short hour, short minutes, DaysOfTheWeek weekDays) { StartHour = hour; StartMinute = minutes; WeekDays = weekDays; WeeksInterval = 1; }
        public DaysOfTheWeek WeekDays { get; set; }
        public short WeeksInterval { get; set; }
        protected override Win.Trigger CreateTrigger() { return new Win.WeeklyTrigger((Win.DaysOfTheWeek)WeekDays, WeeksInterval); }
    }

    public class MonthlyTrigger : Trigger
    {
        public MonthlyTrigger(short hour, short minutes, int[] days, MonthsOfTheYear months) { StartHour = hour; StartMinute = minutes; Days = days; Months = months; }
        public int[] Days { get; set; }
        public MonthsOfTheYear Months { get; set; }
        protected override Win.Trigger CreateTrigger() { return new Win.MonthlyTrigger { DaysOfMonth = Days, MonthsOfYear = (Win.MonthsOfTheYear)Months }; }
    }

    public class MonthlyDOWTrigger : Trigger
    {
        public MonthlyDOWTrigger(short hour, short minutes, DaysOfTheWeek weekDays, WhichWeek whichWeeks) { StartHour = hour; StartMinute = minutes; WeekDays = weekDays; WhichWeeks = whichWeeks; Months = (MonthsOfTheYear)0xFFF; }
        public DaysOfTheWeek WeekDays { get; set; }
        public WhichWeek WhichWeeks { get; set; }
        public MonthsOfTheYear Months { get; set; }
        protected override Win.Trigger CreateTrigger() { return new Win.MonthlyDOWTrigger((Win.DaysOfTheWeek)WeekDays, (Win.MonthsOfTheYear)Months, (Win.WhichWeek)(1 << ((int)WhichWeeks - 1))); }
    }
}
