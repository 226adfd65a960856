/*
 * Gives ILookupTableRepository a web-side class covering CRUD for lookup tables and the
 * INHUnitOfWork property the interface demands. Unlike most web repositories beside it, it derives
 * from no base, has no constructor or fields, and does not import WebConnection.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Data.NHibernate;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Data.IRepositories.Lookup;

namespace valreza.Learning.Data.Repositories.Web.Lookup
{
    /// <summary>
    /// No state is kept, so any number of instances behave alike.
    /// </summary>
    public class LookupTableRepositoryWeb : ILookupTableRepository
    {
        #region Implementation of ICrudRepository<LookupTable>

        public IList<LookupTable> GetAll()
        {
            throw new NotImplementedException();
        }

        public void Delete(LookupTable table)
        {
            throw new NotImplementedException();
        }

        public void Refresh(LookupTable table)
        {
            throw new NotImplementedException();
        }

        public LookupTable GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(LookupTable table)
        {
            throw new NotImplementedException();
        }

        public void Update(LookupTable table)
        {
            throw new NotImplementedException();
        }

        public INHUnitOfWork UnitOfWork
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
