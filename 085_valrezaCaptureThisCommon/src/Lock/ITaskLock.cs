/*
 * A disposable lock contract: acquire with a timeout and a polling interval, optionally throwing
 * on failure, then release.
 */
using System;

namespace valreza.CaptureThis.Common.Lock
{
    public interface ITaskLock : IDisposable
    {
        bool TrySetLock(int timeoutInMS = 10000, int checkIntervalInMS = 10, bool throwExOnFail = true);
        void ReleaseMyLock();
    }
}
