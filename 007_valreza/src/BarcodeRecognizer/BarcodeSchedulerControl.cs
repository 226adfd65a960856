using System;
using System.Linq;
using System.Windows.Forms;
using valreza.Tasks;

namespace valreza.BarcodeRecognizer
{
    /// <summary>
    /// Scheduled SplitThis! tasks: the tasks of the Windows Task Scheduler that run valreza.BarcodeTaskRecognizer.exe
    /// with the checked profiles, and the schedule editor. The controls are built when the tab is first shown;
    /// Close writes the new and changed tasks to the Task Scheduler.
    /// </summary>
    public class BarcodeSchedulerControl : UserControl
    {
        private Scheduler scheduler;
        private ListBox lbxTasks;
        private CheckedListBox chklbxProfiles;
        private SchedulerSettingsControl schedulerSettings;
        private Task shownTask;
        private string[] profiles;

        public string[] Profiles
        {
            get { return profiles; }
            set
            {
                profiles = value;
                if (chklbxProfiles != null)
                {
                    chklbxProfiles.Items.Clear();
                    chklbxProfiles.Items.AddRange(profiles ?? new string[0]);
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            scheduler = new Scheduler();
            schedulerSettings = new SchedulerSettingsControl { Dock = DockStyle.Fill };
            chklbxProfiles = new CheckedListBox { Dock = DockStyle.Bottom, Height = 70, CheckOnClick = true };
            lbxTasks = new ListBox { Dock = DockStyle.Left, Width = 130 };
            lbxTasks.SelectedIndexChanged += (s, a) => ShowSelectedTask();
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };
            buttons.Controls.Add(NewButton("Neu", (s, a) => AddTask()));
            buttons.Controls.Add(NewButton("Löschen", (s, a) => DeleteTask()));
            buttons.Controls.Add(NewButton("Starten", (s, a) => { if (shownTask != null) scheduler.StartTask(shownTask.Name); }));
            buttons.Controls.Add(NewButton("Stoppen", (s, a) => { if (shownTask != null) scheduler.StopTask(shownTask.Name); }));
            Controls.AddRange(new Control[] { schedulerSettings, chklbxProfiles, lbxTasks, buttons });
            Profiles = profiles;
            foreach (Task task in scheduler.LoadTasks())
            {
                task.Saved = true;
                lbxTasks.Items.Add(task);
            }
        }

        private static Button NewButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        private void AddTask()
        {
            StoreShownTask();
            Task task = new Task("SplitThis! Aufgabe " + (lbxTasks.Items.Count + 1), new TaskSetting(DateTime.Now, TaskMode.Single));
            lbxTasks.Items.Add(task);
            lbxTasks.SelectedItem = task;
        }

        private void DeleteTask()
        {
            if (shownTask == null)
                return;
            // A task that was only added here is not yet in the Task Scheduler.
            if (shownTask.Status != TaskStatus.Added)
                scheduler.DeleteTask(shownTask.Name);
            Task task = shownTask;
            shownTask = null;
            lbxTasks.Items.Remove(task);
        }

        private void ShowSelectedTask()
        {
            StoreShownTask();
            shownTask = lbxTasks.SelectedItem as Task;
            if (shownTask == null)
                return;
            schedulerSettings.ShowTask(shownTask.Setting);
            string[] taskProfiles = shownTask.Setting.Profiles.Split(new[] { ' ', '"' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < chklbxProfiles.Items.Count; i++)
                chklbxProfiles.SetItemChecked(i, taskProfiles.Contains((string)chklbxProfiles.Items[i]));
        }

        /// <summary>
        /// Takes the schedule and the checked profiles (the task's command line) into the shown task.
        /// </summary>
        private void StoreShownTask()
        {
            if (shownTask == null)
                return;
            TaskSetting setting = schedulerSettings.GetTask();
            if (setting == null)
                return;
            setting.Profiles = string.Join(" ", chklbxProfiles.CheckedItems.Cast<string>().Select(p => "\"" + p + "\""));
            shownTask.Setting = setting;
            shownTask.Saved = false;
        }

        public void Close()
        {
            if (scheduler == null)
                return;
            StoreShownTask();
            foreach (Task task in lbxTasks.Items)
            {
                if (!task.Saved)
                    task.Saved = task.Status == TaskStatus.Added ? scheduler.CreateTask(task) : scheduler.SaveTask(task);
            }
        }
    }
}
