using System;
using valreza.Learning.Domain.Entities.Log;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.Log
{
    /// <summary>
    /// Contract of SystemLogRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface ISystemLogRepository : IRepository, IDisposable
    {
        bool TableExists();
        void Insert(SystemLogEntry logEntry);
        int DeleteOlderThan(DateTime expireDate);
    }
}
