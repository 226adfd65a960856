/*
 * Reads and changes the releases of trained data, one unit of work per call, each committed before
 * return. The last release, read through GetLastRelease, is the one recognition works with. Two
 * members always throw NotSupportedException.
 */
using System.Collections.Generic;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Release;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// The releases of the trained data (Releases table): the recognition reads the last one.
    /// </summary>
    public class ReleaseService : ServiceBase.ServiceBase, IReleaseService
    {
        // No caller in the program: the release table keeps no not released data or release flag.
        public void DeleteNotReleasedData()
        {
            throw new System.NotSupportedException();
        }

        public bool CheckIfNewRelease()
        {
            // Throws on every call, the same as DeleteNotReleasedData.
            throw new System.NotSupportedException();
        }

        public IList<Release> GetReleases()
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<IReleaseRepository>(unitOfWork).GetReleases();
                unitOfWork.Commit();
                return result;
            }
        }

        public void CreateNewRelease(string description, int supplierId, int dmsFpFingerprintId)
        {
            // The release is built and activated before any unit of work exists, so it is stored
            // already active.
            var release = new Release(description);
            release.ActivateRelease();
            using (var unitOfWork = CreateUnitOfWork())
            {
                // The only argument stored is the description passed to the Release constructor.
                RepositoryFactory.Get<IReleaseRepository>(unitOfWork).InsertRelease(release);
                unitOfWork.Commit();
            }
        }

        public void RemoveRelease(Release releaseToDelete)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                // Only the Id of the given release is passed on, so the rest of the object plays
                // no part in the delete.
                RepositoryFactory.Get<IReleaseRepository>(unitOfWork).DeleteRelease(releaseToDelete.Id);
                unitOfWork.Commit();
            }
        }

        public void UpdateRelease(Release releaseToUpdate)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                // The whole release object is passed on, so its current field values are what the
                // repository writes.
                RepositoryFactory.Get<IReleaseRepository>(unitOfWork).UpdateRelease(releaseToUpdate);
                unitOfWork.Commit();
            }
        }

        public Release GetLastRelease()
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                // The repository decides which release counts as the last; the service only wraps
                // the read in its own unit of work.
                var result = RepositoryFactory.Get<IReleaseRepository>(unitOfWork).GetLastRelease();
                unitOfWork.Commit();
                return result;
            }
        }
    }
}
