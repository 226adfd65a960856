/*
 * Manages per-fingerprint locks owned by a machine-and-user identity through the Learning unit of
 * work. TryToLock reads a fingerprint's lock row, clears another identity's expired lock, takes or
 * renews the lock for the current identity, then re-reads the row to report ownership.
 * ReleaseOwnLocks drops the current identity's locks, and GetActiveUsers returns a count from the
 * repository. Each method commits its own unit of work.
 */
namespace valreza.Learning.Core.Services
{
    using System;
    using System.Diagnostics;
    using valreza.AF.Common.Logging;
    using valreza.AF.Common.Tools;
    using valreza.AF.Data.UnitOfWork;
    using valreza.CaptureThis.Common.Tools;
    using valreza.CaptureThis.Common.Workflow;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Data.Repositories;
    using valreza.Learning.Domain;
    using Ninject;

    public class FingerprintLockService : ServiceBase, IFingerprintLockService
    {
        /// <summary>
        /// Returns true only when the re-read row names the current identity, so another identity's
        /// unexpired lock yields false.
        /// </summary>
        public bool TryToLock(int fingerprintId)
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork(UnitOfWorkType.Learning))
            {
                var userLockName = this.GetLockByName();
                var lockRepository = this.RepositoryFactory.Get<IFingerprintLockRepository>(unitOfWork);

                var fingerprintLock = lockRepository.GetById(fingerprintId);

                // Only another identity's lock whose LockedUntil is already past is released;
                // re-reading lets the check below see the cleared owner. The caller's own expired
                // lock is not released here but renewed below.
                if (fingerprintLock.LockedBy != null && !fingerprintLock.LockedBy.Equals(userLockName) && fingerprintLock.LockedUntil < DateTime.Now)
                {
                    lockRepository.ReleaseLock(fingerprintId);
                    fingerprintLock = lockRepository.GetById(fingerprintId);
                }

                if (string.IsNullOrEmpty(fingerprintLock.LockedBy) || fingerprintLock.LockedBy == userLockName)
                {
                    var learnSettings = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<LearningSettings>();
                    // The expiry counts from now, so locking again while already holding the lock
                    // extends it by the full timeout.
                    var lockUntil = DateTime.Now + learnSettings.FingerprintLockTimeOut;
                    lockRepository.Lock(fingerprintId, userLockName, lockUntil);
                }

                // The result comes from what the repository holds after Lock, not from which
                // branch ran.
                var fingerprintLockAfterLock = lockRepository.GetById(fingerprintId);
                var isLockedForUser = fingerprintLockAfterLock.LockedBy == userLockName;

                unitOfWork.Commit();

                return isLockedForUser;
            }
        }

        private string GetLockByName()
        {
            // Identity is "machine/user", so one user on two machines holds separate locks.
            var user = EnvironmentTools.MachineName + "/" + EnvironmentTools.UserName;
            return user;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(FingerprintLockService));

        public void ReleaseOwnLocks()
        {
            var userLockName = this.GetLockByName();
            var sw = new Stopwatch();
            sw.Start();
            DebugCTTools.WriteLine4Debug($"ReleaseOwnLocks for '{userLockName}' started", true);
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork(UnitOfWorkType.Learning))
            {
                var lockRepository = this.RepositoryFactory.Get<IFingerprintLockRepository>(unitOfWork);
                // Releases by identity string, covering every fingerprint this machine and user
                // locked.
                lockRepository.ReleaseLocks(userLockName);
                unitOfWork.Commit();
            }

            sw.Stop();
            DebugCTTools.WriteLine4Debug($"ReleaseOwnLocks for '{userLockName}' finished in {sw.ElapsedMilliseconds}ms", true);
        }

        public int GetActiveUsers()
        {
            using (IUnitOfWork unitOfWork = this.CreateUnitOfWork(UnitOfWorkType.Learning))
            {
                var lockRepository = this.RepositoryFactory.Get<IFingerprintLockRepository>(unitOfWork);
                var numberOfCurrentLogins = lockRepository.GetNumberOfActiveUserWithLocks();
                unitOfWork.Commit();
                return numberOfCurrentLogins;
            }
        }
    }

}
