using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.CI.ODBC;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of DataStateRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IDataStateRepository : IRepository, IDisposable
    {
        int GetNumberOfRemainingDocuments();
    }
}
