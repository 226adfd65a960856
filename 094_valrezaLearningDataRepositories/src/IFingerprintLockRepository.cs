/*
 * Declares the fingerprint lock contract: fetch a lock by id, lock for a holder until a given
 * time, release one lock or all of a holder's locks, and count active users holding locks.
 */
using System;

using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Data;

using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.Addresses;

namespace valreza.Learning.Data.Repositories
{
    public interface IFingerprintLockRepository : IRepository
    {
        FingerprintLock GetById(int fingerprintId);

        FingerprintLock Lock(int fingerprintId, string lockedBy, DateTime lockedUntil);

        void ReleaseLocks(string lockedBy);

        void ReleaseLock(int fingerprintId);

        int GetNumberOfActiveUserWithLocks();
    }
}
