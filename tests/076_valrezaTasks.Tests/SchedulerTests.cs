using System;
using TaskScheduler;
using valreza.Tasks;
using Xunit;

public class SchedulerTests
{
    [Fact]
    public void ScheduleDaysAndMonthsConvertToTheTaskSchedulerFlagsAndBack()
    {
        // Scheduler ORs each value into the scheduler's flags, so flag values (not indexes) are expected.
        Assert.Equal(new[] { 2, 32 }, WeeklySetting.DayToArray(WeeklySetting.DayOfWeek.Montag | WeeklySetting.DayOfWeek.Freitag));
        Assert.Equal(WeeklySetting.DayOfWeek.Sonntag | WeeklySetting.DayOfWeek.Samstag, WeeklySetting.ArrayToDay(DaysOfTheWeek.Sunday | DaysOfTheWeek.Saturday));
        Assert.Equal(new[] { 1, 2048 }, MonthlySetting.MonthToArray(MonthlySetting.MonthOfYear.Januar | MonthlySetting.MonthOfYear.Dezember));
        Assert.Equal(MonthlySetting.MonthOfYear.März | MonthlySetting.MonthOfYear.Oktober, MonthlySetting.ArrayToMonth(MonthsOfTheYear.March | MonthsOfTheYear.October));
        Assert.Empty(WeeklySetting.DayToArray(0));
    }

    [Fact]
    public void TheSchedulerReachesTheWindowsTaskSchedulerWhichThisMachineLacks()
    {
        // The task service of the Task Scheduler package needs Windows; on Linux it refuses to start.
        var e = Assert.Throws<TypeInitializationException>(() => new Scheduler().CreateTask(new valreza.Tasks.Task("SplitThis Eingang", new DailySetting(DateTime.Now, 1) { Profiles = "Eingang" })));
        Assert.Equal("Microsoft.Win32.TaskScheduler.TaskService", e.TypeName);
        Assert.IsType<NotSupportedException>(e.InnerException);
    }
}
