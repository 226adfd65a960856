using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Tasks;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Tasks
{
    /// <summary>
    /// Interface for <see cref="valreza.Learning.Core.Services.Tasks.TaskService"/>.
    /// </summary>
    public interface ITaskService : IService
    {
        /// <summary>
        /// Selects all shares.
        /// </summary>
        /// <returns>A list of all shares in objects</returns>
        List<Task> GetAll();

        /// <summary>
        /// Inserts an shre object into db.
        /// </summary>
        /// <param name="task"></param>
        void Insert(Task task);

        /// <summary>
        /// Updates an shre object havind task an id into db.
        /// </summary>
        /// <param name="task"></param>
        void Update(Task task);

        /// <summary>
        /// Inserts or Updates the object into DB.
        /// </summary>
        /// <param name="task">head to be inserted or updated</param>
        void InsertOrUpdate(Task task);

        /// <summary>
        /// Deletes a task from the database.
        /// </summary>
        /// <param name="task"></param>
        void Delete(Task task);

        /// <summary>
        /// Returns a certain task by id.
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        Task Get(int taskId);

        /// <summary>
        /// Gets the last executed task protokoll.
        /// </summary>
        /// <param name="taskId">The task id to query</param>
        /// <returns></returns>
        TaskProtokoll GetLastTaskProtokoll(int taskId);

        /// <summary>
        /// Inserts a task protokoll.
        /// </summary>
        /// <param name="taskProtokoll">Object to insert</param>
        void InsertTaskProtokoll(TaskProtokoll taskProtokoll);
    }
}
