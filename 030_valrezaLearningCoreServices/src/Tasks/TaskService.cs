/*
 * Gives read access to the scheduled tasks and read/write access to their run log. Each call runs
 * in its own unit of work, which is committed before the result is returned. Creating, changing or
 * deleting a task always throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.Learning.Core.IServices.Tasks;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Tasks;

namespace valreza.Learning.Core.Services.Tasks
{
    /// <summary>
    /// The scheduled tasks and their run log (Tasks, TaskProtokoll tables) that the workflow task
    /// service runs. The tasks themselves are set up by the database scripts: the repository reads
    /// them and writes only the run log.
    /// </summary>
    public class TaskService : ServiceBase.ServiceBase, ITaskService
    {
        /// <summary>
        /// Opens a unit of work, reads every task through the task repository and commits. The
        /// using block disposes the unit of work on the way out, so the list is returned after the
        /// work is closed.
        /// </summary>
        public List<Task> GetAll()
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<ITaskRepository>(unitOfWork).GetAll();
                unitOfWork.Commit();
                return result;
            }
        }

        /// <summary>
        /// Loads the full task list through GetAll and picks the first task whose Id matches, so an
        /// unknown id gives null. Every call opens a separate unit of work.
        /// </summary>
        public Task Get(int taskId)
        {
            return GetAll().FirstOrDefault(t => t.Id == taskId);
        }

        /// <summary>
        /// Returns the entry that the repository reports as the task's latest run log entry,
        /// committed like the other reads.
        /// </summary>
        public TaskProtokoll GetLastTaskProtokoll(int taskId)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<ITaskRepository>(unitOfWork).GetLastTaskProtokoll(taskId);
                unitOfWork.Commit();
                return result;
            }
        }

        public void InsertTaskProtokoll(TaskProtokoll taskProtokoll)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                RepositoryFactory.Get<ITaskRepository>(unitOfWork).InsertTaskProtokoll(taskProtokoll);
                // If the insert throws, Commit is skipped and the unit of work is only disposed.
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// All four write operations throw, so callers can only read tasks through this service.
        /// </summary>
        public void Insert(Task task)
        {
            throw new NotSupportedException("Tasks are set up by the database scripts.");
        }

        public void Update(Task task)
        {
            throw new NotSupportedException("Tasks are set up by the database scripts.");
        }

        public void InsertOrUpdate(Task task)
        {
            throw new NotSupportedException("Tasks are set up by the database scripts.");
        }

        public void Delete(Task task)
        {
            throw new NotSupportedException("Tasks are set up by the database scripts.");
        }
    }
}
