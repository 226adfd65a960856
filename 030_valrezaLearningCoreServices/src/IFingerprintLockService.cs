/*
 * TryToLock returns a bool per fingerprint id; ReleaseOwnLocks takes no id at all.
 */
namespace valreza.Learning.Core.Services
{
    public interface IFingerprintLockService
    {
        bool TryToLock(int fingerprintId);

        void ReleaseOwnLocks();

        int GetActiveUsers();
    }
}
