using System;
using NCrontab;

namespace valreza.Workflow.Services.Tasks
{
    /// <summary>
    /// A task's interval as a cron expression ("minute hour day month weekday", or with seconds in
    /// front), worked out by NCrontab.
    /// </summary>
    public static class CronInterval
    {
        /// <summary>
        /// The first time the interval falls due after <paramref name="from"/>; null when the
        /// expression cannot be read or no start is given, so that the task is not run.
        /// </summary>
        public static DateTime? GetNextDate(string intervall, DateTime? from)
        {
            if (string.IsNullOrWhiteSpace(intervall) || !from.HasValue) return null;

            var expression = intervall.Trim();
            var withSeconds = expression.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length == 6;
            var schedule = CrontabSchedule.TryParse(expression, new CrontabSchedule.ParseOptions { IncludingSeconds = withSeconds });
            if (schedule == null) return null;

            return schedule.GetNextOccurrence(from.Value);
        }
    }
}
