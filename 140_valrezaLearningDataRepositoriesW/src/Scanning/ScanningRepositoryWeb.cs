/*
 * Covers scan profile storage for IScanningProfileRepository: lookup by id, listing, insert,
 * update and delete. Every one of the five members throws NotImplementedException, so no profile
 * is read or stored here. The static logger is unused.
 */
using System.Collections.Generic;
using System;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories.Scanning;
using valreza.Learning.Domain.ValueObjects.Scanning;

namespace valreza.Learning.Data.Repositories.Web.Scanning
{
    public class ScanningRepositoryWeb : RepositoryBase, IScanningProfileRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ScanningRepositoryWeb));

        /// <summary>
        /// The unit of work goes straight to RepositoryBase, and no copy is kept in this class.
        /// </summary>
        public ScanningRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {}

        public void Delete(ScanProfile profile)
        {
            throw new NotImplementedException();
        }

        public ScanProfile GetById(int id)
        {
            throw new NotImplementedException();
        }

        public List<ScanProfile> GetProfiles()
        {
            throw new NotImplementedException();
        }

        public void Insert(ScanProfile profile)
        {
            throw new NotImplementedException();
        }

        public void Update(ScanProfile profile)
        {
            throw new NotImplementedException();
        }
    }
}
