/*
 * Holds one serializable task: a name, a TaskSetting, a TaskStatus and a saved flag, each exposed
 * through a plain read-write property with no checks.
 */
using System;

namespace valreza.Tasks
{
    [Serializable]
    public class Task
    {
        private string name;

        private TaskSetting setting;

        private TaskStatus status;

        private bool saved;

        /// <summary>
        /// A new task always starts as Added and unsaved, whatever setting is passed.
        /// </summary>
        public Task(string name, TaskSetting setting)
        {
            this.name = name;
            this.setting = setting;
            status = TaskStatus.Added;
            saved = false;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public TaskSetting Setting
        {
            get { return setting; }
            set { setting = value; }
        }

        public TaskStatus Status
        {
            get { return status;  }
            set { status = value; }
        }

        public bool Saved
        {
            get { return saved; }
            set { saved = value; }
        }

        /// <summary>
        /// Displays the task by its name alone, returning null if the name is null.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
