/*
 * Serves IFingerprintLockRepository for the web variant by forwarding lock reads, lock acquisition
 * and release of all locks held by one owner to WebConnection.Proxy. Counting active users with
 * locks and releasing a single fingerprint's lock throw NotImplementedException, so locks taken
 * here can only be released all together by owner.
 */
using valreza.Learning.Domain.Entities.Addresses;
using System;
using System.Threading;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain;

namespace valreza.Learning.Data.Repositories.Web
{
    public class FingerprintLockRepositoryWeb : RepositoryBase, IFingerprintLockRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FingerprintLockRepositoryWeb));

        public FingerprintLockRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        public FingerprintLock GetById(int fingerprintId)
        {
            return WebConnection.Proxy.GetFingerprintLock(fingerprintId);
        }

        /// <summary>
        /// Passes owner and expiry time straight to the proxy and returns the FingerprintLock that
        /// comes back; any conflict handling happens behind the proxy.
        /// </summary>
        public FingerprintLock Lock(int fingerprintId, string lockedBy, DateTime lockedUntil)
        {
            return WebConnection.Proxy.LockFingerprint(fingerprintId, lockedBy, lockedUntil);
        }

        /// <summary>
        /// Releases by owner string, which is the only way to free locks through this type.
        /// </summary>
        public void ReleaseLocks(string lockedBy)
        {
            WebConnection.Proxy.ReleaseLocks(lockedBy);
        }

        public int GetNumberOfActiveUserWithLocks()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Releasing one fingerprint by id throws, so callers must use ReleaseLocks with the owner
        /// instead.
        /// </summary>
        public void ReleaseLock(int fingerprintId)
        {
            throw new NotImplementedException();
        }
    }
}
