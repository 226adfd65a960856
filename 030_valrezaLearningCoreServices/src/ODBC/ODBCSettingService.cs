/*
 * Inserts, updates, deletes and lists the stored ODBC settings. Each method opens its own
 * NHibernate unit of work, creates a new ODBCSettingRepository on it and commits once. No
 * repository or unit of work outlives a call, so each method's changes are committed before the
 * next call begins.
 */
using System.Collections.Generic;
using valreza.AF.Data.NHibernate;
using valreza.CaptureIntelligence.Services.ODBC;
using valreza.Learning.Data.Repositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI.ODBC;

namespace valreza.Learning.Core.Services.ODBC
{
    /// <summary>
    /// The stored ODBC data sources of the capture intelligence, through the NHibernate
    /// repository (its contract is not an NHibernate one, so it is created here).
    /// </summary>
    public class ODBCSettingService : ServiceBase.ServiceBase, IODBCSettingService
    {
        public void Insert(ODBCSetting item)
        {
            using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
            {
                new ODBCSettingRepository(unitOfWork).Insert(item);
                unitOfWork.Commit();
            }
        }

        public void Update(ODBCSetting item)
        {
            using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
            {
                new ODBCSettingRepository(unitOfWork).Update(item);
                unitOfWork.Commit();
            }
        }

        public void Delete(ODBCSetting item)
        {
            using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
            {
                new ODBCSettingRepository(unitOfWork).Delete(item);
                unitOfWork.Commit();
            }
        }

        public IList<ODBCSetting> GetAll()
        {
            using (INHUnitOfWork unitOfWork = CreateNHUnitOfWork())
            {
                // The list is read inside the unit of work and returned only after that unit of
                // work has been committed and disposed.
                var result = new ODBCSettingRepository(unitOfWork).GetAll();
                unitOfWork.Commit();
                return result;
            }
        }
    }
}
