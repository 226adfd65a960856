using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Tasks;
using valreza.Learning.Domain.Entities.Tasks;
using Ninject;

namespace valreza.Learning.Core.Tasks
{
    /// <summary>
    /// Runs a task through the <see cref="ITaskAdapter"/> that the kernel holds (bound by the module
    /// of the plug-in that does the work), handing it the task's name as its configuration, and
    /// returns the run from start to stop.
    /// </summary>
    public class TaskRunner : ITaskRunner
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TaskRunner));

        public IList<TaskProtokoll> RunTasks(IList<Task> tasks)
        {
            return tasks.Select(RunTask).ToList();
        }

        /// <summary>
        /// Without an adapter the task cannot run: that throws, and no run is recorded.
        /// </summary>
        public TaskProtokoll RunTask(Task task)
        {
            var adapter = IoC_Kernel.Kernel.Instance.TryGet<ITaskAdapter>();
            if (adapter == null) throw new InvalidOperationException("Kein ITaskAdapter für die Aufgabe '" + task.Name + "' gebunden.");

            var taskProtokoll = new TaskProtokoll(0) { TaskId = task.Id, StartDate = DateTime.Now };
            _log.InfoFormat("Start Task {0}", task.Name);
            adapter.Run(task.Name);
            taskProtokoll.StopDate = DateTime.Now;
            _log.InfoFormat("Stop Task {0}", task.Name);
            return taskProtokoll;
        }
    }
}
