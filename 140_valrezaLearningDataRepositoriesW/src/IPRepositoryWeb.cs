/*
 * Web-side implementation of IIPRepository, whose members handle byte-array records keyed by int
 * id. The constructor hands the unit of work to RepositoryBase, and the class keeps no instance
 * state.
 */
using System.Collections.Generic;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.Licensing;

namespace valreza.Learning.Data.Repositories.Web {
    public partial class IPRepositoryWeb:RepositoryBase,IIPRepository {
        private static readonly ILog _log = LogManager.GetLogger(typeof(IPRepositoryWeb));

        public IPRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork) {
        }

        public void Delete(int id)
        {
            throw new NotImplementedException();
        }

        public void DeleteAll()
        {
            throw new NotImplementedException();
        }

        public Dictionary<int, byte[]> GetAllData()
        {
            throw new NotImplementedException();
        }

        public int Insert(byte[] data)
        {
            throw new NotImplementedException();
        }

        public void Update(int id, byte[] data)
        {
            throw new NotImplementedException();
        }
    }
}
