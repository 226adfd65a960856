using System;
using System.Data;
using System.Data.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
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
