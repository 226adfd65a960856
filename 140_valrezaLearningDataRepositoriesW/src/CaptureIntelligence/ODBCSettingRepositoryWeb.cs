using valreza.AF.Data.NHibernate;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI.ODBC;

namespace valreza.Learning.Data.Repositories.Web.CaptureIntelligence
{
    public partial class ODBCSettingRepositoryWeb : IODBCSettingRepository
    {
        /// <summary>
        /// The unit of work is accepted but not stored.
        /// </summary>
        public ODBCSettingRepositoryWeb(INHUnitOfWork unitOfWork)
        {
        }
    }
}
