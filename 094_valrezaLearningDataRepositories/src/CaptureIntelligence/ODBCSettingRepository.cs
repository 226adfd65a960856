/*
 * Exposes ODBCSetting entities keyed by int through the generic NHRepositoryBase, adding nothing
 * beyond a constructor that hands the NHibernate unit of work to that base, which supplies all
 * behaviour.
 */
using System.Data.Common;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.AF.Data.NHibernate;
using valreza.Data;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.CI.ODBC;
using valreza.Learning.Domain.ValueObjects.CI;

namespace valreza.Learning.Data.Repositories.CaptureIntelligence
{
    /// <summary>
    /// Repository für ODBCSettings.
    /// </summary>
    public class ODBCSettingRepository : NHRepositoryBase<ODBCSetting, int>, IODBCSettingRepository
    {
        #region Ctor, Dispose

        public ODBCSettingRepository(INHUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        #endregion

    }
}
