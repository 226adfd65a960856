/*
 * Gives IFieldForLookupRepository a web-side class covering the CRUD members for FieldForLookup
 * entities. Unlike most web repositories beside it, it does not derive from RepositoryBase. It
 * declares no constructor, fields or unit of work, so it can be created with no arguments.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Data.IRepositories.Lookup;

namespace valreza.Learning.Data.Repositories.Web.Lookup
{
    /// <summary>
    /// Holds no state, so instances are interchangeable.
    /// </summary>
    public class FieldForLookupRepositoryWeb : IFieldForLookupRepository
    {
        #region Implementation of ICrudRepository<FieldForLookup>

        public IList<FieldForLookup> GetAll()
        {
            throw new NotImplementedException();
        }

        public void Delete(FieldForLookup table)
        {
            throw new NotImplementedException();
        }

        public void Refresh(FieldForLookup table)
        {
            throw new NotImplementedException();
        }

        public FieldForLookup GetById(int id)
        {
            throw new NotImplementedException();
        }

        public void Insert(FieldForLookup table)
        {
            throw new NotImplementedException();
        }

        public void Update(FieldForLookup table)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
