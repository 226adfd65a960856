using System;
using System.Data;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;
using valreza.Learning.Domain;

namespace valreza.Learning.Data.Repositories
{
    /// <summary>
    /// The locks that keep two users from training one fingerprint at a time: one row of the
    /// FingerprintLocks table per locked fingerprint, with its owner and expiry.
    /// </summary>
    public class FingerprintLockRepository : RepositoryBase, IFingerprintLockRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FingerprintLockRepository));

        public FingerprintLockRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        /// <summary>
        /// The lock of the fingerprint; an unlocked fingerprint gives a lock without owner.
        /// </summary>
        public FingerprintLock GetById(int fingerprintId)
        {
            using (var cmd = Command("SELECT LockedBy, LockedUntil FROM FingerprintLocks WHERE FingerprintId=@fingerprintId;", "fingerprintId", fingerprintId))
            using (var reader = cmd.ExecuteReaderWithRetry())
            {
                if (reader.Read() && !reader.IsDBNull(0))
                    return new FingerprintLock(fingerprintId, reader.GetValue(0).ToString(), Convert.ToDateTime(reader.GetValue(1)));
            }
            return new FingerprintLock(fingerprintId, null, DateTime.MinValue);
        }

        /// <summary>
        /// Takes or renews the lock for the owner; the caller decides whether it may.
        /// </summary>
        public FingerprintLock Lock(int fingerprintId, string lockedBy, DateTime lockedUntil)
        {
            ReleaseLock(fingerprintId);
            Execute("INSERT INTO FingerprintLocks (FingerprintId, LockedBy, LockedUntil) VALUES (@fingerprintId, @lockedBy, @lockedUntil);",
                "fingerprintId", fingerprintId, "lockedBy", lockedBy, "lockedUntil", lockedUntil);
            return new FingerprintLock(fingerprintId, lockedBy, lockedUntil);
        }

        public void ReleaseLocks(string lockedBy)
        {
            Execute("DELETE FROM FingerprintLocks WHERE LockedBy=@lockedBy;", "lockedBy", lockedBy);
        }

        public void ReleaseLock(int fingerprintId)
        {
            Execute("DELETE FROM FingerprintLocks WHERE FingerprintId=@fingerprintId;", "fingerprintId", fingerprintId);
        }

        /// <summary>
        /// How many owners hold a lock that has not expired yet.
        /// </summary>
        public int GetNumberOfActiveUserWithLocks()
        {
            using (var cmd = Command("SELECT COUNT(DISTINCT LockedBy) FROM FingerprintLocks WHERE LockedUntil > @now;", "now", DateTime.Now))
                return Convert.ToInt32(cmd.ExecuteScalarWithRetry());
        }

        private void Execute(string sql, params object[] parameters)
        {
            ParameterizedCommand.Execute(DBConnection, _log, sql, parameters);
        }

        private IDbCommand Command(string sql, params object[] parameters)
        {
            return ParameterizedCommand.Create(DBConnection, _log, sql, parameters);
        }
    }
}
