/*
 * Fills the IODBCSettingRepository slot in the web repository set for ODBC settings. Unlike its
 * siblings, it derives from no RepositoryBase, takes an NHibernate INHUnitOfWork rather than
 * IUnitOfWork, and makes no WebConnection.Proxy call.
 */
using System;
using valreza.AF.Data.NHibernate;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI.ODBC;

namespace valreza.Learning.Data.Repositories.Web.CaptureIntelligence
{
    public partial class ODBCSettingRepositoryWeb : IODBCSettingRepository
    {
        public ODBCSettingRepositoryWeb(INHUnitOfWork unitOfWork)
        {
        }

        public void Delete(ODBCSetting item)
        {
            throw new NotImplementedException();
        }

        public ODBCSetting GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(ODBCSetting item)
        {
            throw new NotImplementedException();
        }

        public void Update(ODBCSetting item)
        {
            throw new NotImplementedException();
        }
    }
}
