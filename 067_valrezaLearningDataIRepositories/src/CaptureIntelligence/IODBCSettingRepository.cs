using System;
using valreza.Learning.Domain.Entities.CI.ODBC;
using valreza.AF.Data.Repositories;

namespace valreza.Learning.Data.IRepositories.CaptureIntelligence
{
    /// <summary>
    /// Contract of ODBCSettingRepository, as the learning services reach it through the kernel.
    /// </summary>
    public interface IODBCSettingRepository : IRepository<ODBCSetting, int>
    {
    }
}
