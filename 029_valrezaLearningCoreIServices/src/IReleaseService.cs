/*
 * Manages Release records: listing them, getting the last one, creating, updating and removing
 * releases, and deleting data not yet released.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Release;

namespace valreza.Learning.Core.IServices
{
    public interface IReleaseService : IService
    {
        void DeleteNotReleasedData();
        bool CheckIfNewRelease();
        IList<Release> GetReleases();
        /// <summary>
        /// A release is created from a description, a supplier id and a fingerprint id, not from a
        /// Release object.
        /// </summary>
        void CreateNewRelease(string description, int supplierId, int dmsFpFingerprintId);
        void RemoveRelease(Release releaseToDelete);
        void UpdateRelease(Release releaseToUpdate);
        Release GetLastRelease();
    }
}
