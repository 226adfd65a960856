using System;
using System.Data.Common;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.AF.Data.NHibernate;
using valreza.Data;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.CI.ODBC;
using valreza.Learning.Domain.ValueObjects.CI;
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
