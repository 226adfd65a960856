using System;
using System.Collections.Generic;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Release;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Stores releases. Learning and cache fields refer to them by releaseId when they are released
    /// or deleted by release.
    /// </summary>
    public interface IReleaseRepository : IRepository, IDisposable
    {
        /// <summary>
        /// gets the last release
        /// </summary>
        /// <returns></returns>
        Release GetLastRelease();

        /// <summary>
        /// gets the releases
        /// </summary>
        /// <returns></returns>
        IList<Release> GetReleases();

        /// <summary>
        /// delete the release
        /// </summary>
        /// <param name="releaseId"></param>
        void DeleteRelease(int releaseId);

        /// <summary>
        /// update the release
        /// </summary>
        /// <param name="releaseToUpdate"></param>
        void UpdateRelease(Release releaseToUpdate);

        /// <summary>
        /// insert the release
        /// </summary>
        /// <param name="releaseToInsert"></param>
        void InsertRelease(Release releaseToInsert);
    }
}
