/*
 * Declares a disposable repository contract that lists tasks and reads the last TaskProtokoll for
 * a task id or inserts a new one.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Tasks;

namespace valreza.Learning.Data.IRepositories
{
    public interface ITaskRepository : IRepository, IDisposable
    {        
        List<Task> GetAll();
        TaskProtokoll GetLastTaskProtokoll(int taskId);
        void InsertTaskProtokoll(TaskProtokoll taskProtokoll);
    }
}
