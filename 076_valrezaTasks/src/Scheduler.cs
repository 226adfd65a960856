/*
 * Connects the application's own Task and TaskSetting objects to scheduled tasks managed through
 * the TaskScheduler wrapper. CreateTask and SaveTask turn a setting into one trigger through
 * GetTrigger. LoadTasks reads tasks back and rebuilds their settings through
 * GetSettingFromTrigger, keeping only tasks whose Creator matches the value CreateTask writes.
 * Started or stopped state lives only in the Disabled flag of the first trigger. All methods share
 * the single ScheduledTasks instance built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using TaskScheduler;

namespace valreza.Tasks
{
    public class Scheduler
    {
        private ScheduledTasks tasks;
        /// <summary>
        /// The scheduled program every created task runs; the task's profiles become its
        /// command-line parameters.
        /// </summary>
        private string fileName = Application.StartupPath + @"\valreza.BarcodeTaskRecognizer.exe";

        public Scheduler()
        {
            tasks = new ScheduledTasks();
        }

        public bool CreateTask(Task task)
        {
            if (task == null)
                return false;
            
            TaskScheduler.Task t = null;
            try
            {
                try
                {
                    // An ArgumentException from creation is handled by deleting the task of that
                    // name and creating it again, so an existing entry with the same name is
                    // replaced.
                    t = tasks.CreateTask(task.Name);
                }
                catch (ArgumentException)
                {
                    tasks.DeleteTask(task.Name);
                    t = tasks.CreateTask(task.Name);
                }
                t.ApplicationName = fileName;
                t.Parameters = task.Setting.Profiles;
                // Creator must stay equal to the string GetTask checks, or LoadTasks will no
                // longer list tasks made here.
                t.Comment = "SplitThis! Aufgabe";
                t.Creator = "SplitThis!";
                
                // With a non-empty user name, the task is bound to the current account with a null
                // password and flagged to run only while that user is logged on; with an empty
                // name only the account is set.
                string userName = Environment.UserName;
                if (userName == "")
                    t.SetAccountInformation(userName, null);
                else if (userName == Environment.UserName)
                {
                    t.Flags = TaskFlags.RunOnlyIfLoggedOn;
                    t.SetAccountInformation(userName, null);
                }

                // The run waits for 10 idle minutes with a 20-minute deadline, is capped at one
                // hour and runs at high priority.
                t.IdleWaitDeadlineMinutes = 20;
                t.IdleWaitMinutes = 10;
                t.MaxRunTime = new TimeSpan(1, 0, 0);
                t.Priority = ProcessPriorityClass.High;
                // GetTrigger always returns a disabled trigger, so a new task stays stopped until
                // StartTask is called.
                t.Triggers.Add(GetTrigger(task.Setting));
                t.Save();
                return true;
            }
            catch (System.UnauthorizedAccessException)
            {
                // Cleanup deletes the partly created task and disposes it, ignoring any error. The
                // user is then told in German to restart with administrator rights, and false is
                // returned. Exceptions other than UnauthorizedAccessException are not caught.
                try
                {
                    DeleteTask(task.Name);
                    if (t != null) t.Dispose();
                }
                catch { }
                String err = Environment.NewLine + "Sollten Sie Windows 7 oder Windows Vista nutzen, oder nicht als Administrator angemeldet sein, starten Sie das Programm bitte unter Administrator Rechten.";
                MessageBox.Show("Sie verfügen nicht über die nötigen Berechtigungen um einen Task zu erstellen" + err, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        public void DeleteTask(string taskName)
        {
            tasks.DeleteTask(taskName);
        }

        public bool StartTask(string taskName)
        {
            return SetTaskStatus(taskName, true);
        }

        public bool StopTask(string taskName)
        {
            return SetTaskStatus(taskName, false);
        }

        private bool SetTaskStatus(string taskName, bool enable)
        {
            TaskScheduler.Task task = tasks.OpenTask(taskName);
            if (task != null)
            {
                // Reports whether the state really flips. StartTask on a disabled trigger gives
                // true == true, so changed is true; on an enabled one it gives false == true, so
                // changed is false. The task is saved either way.
                bool changed = (task.Triggers[0].Disabled == enable);
                task.Triggers[0].Disabled = !enable;
                task.Save();
                task.Close();
                return changed;
            }
            // An unknown task name, where OpenTask yields null, returns false.
            return false;
        }

        public bool SaveTask(Task task)
        {
            TaskScheduler.Task t = tasks.OpenTask(task.Name);
            if (t != null)
            {
                t.Parameters = task.Setting.Profiles;
                // The replacement trigger from GetTrigger comes back disabled, so the old flag is
                // saved first and restored to keep the task's started state.
                bool disable = t.Triggers[0].Disabled;
                t.Triggers[0] = GetTrigger(task.Setting);
                t.Triggers[0].Disabled = disable;
                t.Save();
                t.Close();
                return true;
            }
            return false;
        }

        private Trigger GetTrigger(TaskSetting setting)
        {
            Trigger t;
            // Any mode other than Single, Daily or Weekly falls to the last branch and is cast to
            // MonthlySetting.
            if (setting.TaskMode == TaskMode.Single)
            {
                t = new RunOnceTrigger(setting.StartDate);
            }
            else if (setting.TaskMode == TaskMode.Daily)
            {
                DailySetting ds = (DailySetting)setting;
                // Hour and minute come from StartDate; Days is used as the day interval.
                t = new DailyTrigger((short)ds.StartDate.Hour, (short)ds.StartDate.Minute, (short)ds.Days);
            }
            else if (setting.TaskMode == TaskMode.Weekly)
            {
                WeeklySetting ws = (WeeklySetting)setting;
                DaysOfTheWeek d = 0;
                // Each value from DayToArray is ORed into one DaysOfTheWeek bitmask, so several
                // weekdays combine into one trigger.
                foreach (int i in WeeklySetting.DayToArray(ws.Day))
                {
                    d |= (DaysOfTheWeek)((short)i);
                }
                t = new WeeklyTrigger((short)ws.StartDate.Hour, (short)ws.StartDate.Minute, d);
            }
            else // setting.TaskMode == TaskMode.Monthly
            {
                MonthlySetting ms = (MonthlySetting)setting;
                // A non-null Days array selects a day-of-month trigger limited to the chosen
                // months; otherwise the run falls on the given weekdays of the given week.
                if (ms.Days != null)
                {
                    MonthsOfTheYear month = 0;
                    foreach (int i in MonthlySetting.MonthToArray(ms.Months))
                        month |= (MonthsOfTheYear)((short)i);

                    t = new MonthlyTrigger((short)ms.StartDate.Hour, (short)ms.StartDate.Minute, ms.Days, month);
                }
                else
                {
                    DaysOfTheWeek d = 0;
                    foreach (int i in WeeklySetting.DayToArray(ms.DayOfWeek))
                    {
                        d |= (DaysOfTheWeek)((short)i);
                    }
                    t = new MonthlyDOWTrigger((short)ms.StartDate.Hour, (short)ms.StartDate.Minute, d, (WhichWeek)(short)ms.Week);
                }
            }
            // Time of day is also stored in StartHour and StartMinute. GetSettingFromTrigger
            // rebuilds the full time by adding those onto BeginDate: for a start of 08:30 it adds
            // 8 hours and 30 minutes.
            t.BeginDate = setting.StartDate;
            t.Disabled = true;
            return t;
        }

        public List<Task> LoadTasks()
        {
            List<Task> list = new List<Task>();
            // GetTask returns null for tasks that were not made by this class or that have no
            // triggers, and these are left out of the list.
            foreach (string taskName in tasks.GetTaskNames())
            {
                Task t = GetTask(taskName);
                if (t != null)
                    list.Add(t);
            }
            return list;
        }

        private Task GetTask(string taskName)
        {
            TaskScheduler.Task t = tasks.OpenTask(taskName);
            // Only the first trigger is read, matching the way every other method here uses a
            // single trigger.
            if (t != null && t.Triggers != null && t.Triggers.Count > 0 && t.Creator == "SplitThis!")
            {
                TaskSetting opt = GetSettingFromTrigger(t.Triggers[0]);
                // Restores the profiles that CreateTask and SaveTask stored as the command-line
                // parameters.
                opt.Profiles = t.Parameters;
                Task task = new Task(t.Name, opt);
                if (t.Triggers[0].Disabled)
                {
                    task.Status = TaskStatus.Stopped;
                }
                else
                {
                    task.Status = TaskStatus.Started;
                }
                t.Close();
                return task;
            }
            return null;
        }

        private TaskSetting GetSettingFromTrigger(Trigger trigger)
        {
            // The checks compare exact types, so a trigger type not listed here reaches the final
            // return null.
            if (trigger.GetType() == typeof(RunOnceTrigger))
            {
                RunOnceTrigger t = (RunOnceTrigger)trigger;
                DateTime date = t.BeginDate;
                date = date.AddHours((double)t.StartHour);
                return new TaskSetting(date.AddMinutes((double)t.StartMinute), TaskMode.Single);
            }
            else if (trigger.GetType() == typeof(DailyTrigger))
            {
                DailyTrigger t = (DailyTrigger)trigger;
                DateTime date = t.BeginDate;
                date = date.AddHours((double)t.StartHour);
                return new DailySetting(date.AddMinutes((double)t.StartMinute), t.DaysInterval);
            }
            else if (trigger.GetType() == typeof(WeeklyTrigger))
            {
                WeeklyTrigger t = (WeeklyTrigger)trigger;
                DateTime date = t.BeginDate;
                date = date.AddHours((double)t.StartHour);
                return new WeeklySetting(date.AddMinutes((double)t.StartMinute), WeeklySetting.ArrayToDay(t.WeekDays), t.WeeksInterval);
            }
            else if (trigger.GetType() == typeof(MonthlyTrigger))
            {
                MonthlyTrigger t = (MonthlyTrigger)trigger;
                DateTime date = t.BeginDate;
                date = date.AddHours((double)t.StartHour);
                return new MonthlySetting(date.AddMinutes((double)t.StartMinute), MonthlySetting.ArrayToMonth(t.Months), t.Days);
            }
            else if (trigger.GetType() == typeof(MonthlyDOWTrigger))
            {
                MonthlyDOWTrigger t = (MonthlyDOWTrigger)trigger;
                DateTime date = t.BeginDate;
                date = date.AddHours((double)t.StartHour);
                // The trigger's week selector is cast straight to MonthlySetting.WhichWeek, so the
                // numeric values of the two enums must line up.
                return new MonthlySetting(date.AddMinutes((double)t.StartMinute), MonthlySetting.ArrayToMonth(t.Months), (MonthlySetting.WhichWeek)t.WhichWeeks, WeeklySetting.ArrayToDay(t.WeekDays));
            }

            return null;
        }
    }
}
