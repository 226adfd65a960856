/*
 * Gives IReleaseRepository a web-side class that derives from RepositoryBase for the unit of work.
 * New releases are written by forwarding the Release entity to Proxy unchanged.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.Learning.Data.IRepositories;
using static valreza.Learning.Data.IRepositories.WebConnection;
using valreza.Learning.Domain.Entities.Release;
using valreza.AF.Data.UnitOfWork;

namespace valreza.Learning.Data.Repositories.Web
{
    public class ReleaseRepositoryWeb : RepositoryBase, IReleaseRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ReleaseRepositoryWeb));

        #region Implementation of IReleaseRepository

        /// <summary>
        /// Hands the unit of work to RepositoryBase; the release calls here do not read it.
        /// </summary>
        public ReleaseRepositoryWeb(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        public Release GetLastRelease()
        {
            throw new NotImplementedException();
        }

        public IList<Release> GetReleases()
        {
            throw new NotImplementedException();
        }

        public void DeleteRelease(int releaseId)
        {
            throw new NotImplementedException();
        }

        public void UpdateRelease(Release releaseToUpdate)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Sends the release object as is. Any id or date set on it during the insert is up to the
        /// proxy, and this method returns nothing to tell the caller about it.
        /// </summary>
        public void InsertRelease(Release releaseToInsert)
        {
            Proxy.InsertRelease(releaseToInsert);
        }

        #endregion
    }
}
