using valreza.Learning.Domain.Entities.Tasks;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Tasks
{
    /// <summary>
    /// A service for executing and evaluating <see cref="Task"/>. 
    /// </summary>
    public interface ITaskRunner
    {
        /// <summary>
        /// Executes the <see cref="Task"/> of the list and 
        /// returns the final <see cref="TaskProtokoll"/>.
        /// </summary>
        /// <param name="tasks">All <see cref="Task"/> to be exectued.</param>
        /// <returns>The result of the run.</returns>
        IList<TaskProtokoll> RunTasks(IList<Task> tasks);

        /// <summary>
        /// Executes the given <see cref="Task"/>.
        /// </summary>
        /// <param name="task">Task to run.</param>
        /// <returns>Resulting <see cref="TaskProtokoll"/>.</returns>
        TaskProtokoll RunTask(Task task);
    }
}
