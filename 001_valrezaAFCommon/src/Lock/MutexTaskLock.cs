/*
 * Wraps a named system mutex as a task lock. TrySetLock waits up to the timeout and records
 * whether this instance now owns the mutex. Dispose releases it only if it is held, then frees the
 * handle.
 */
using System.Threading;

namespace valreza.AF.Common.Lock
{
    public class MutexTaskLock : ITaskLock
    {
        private readonly Mutex _mutex;
        private bool _mutexAcquired;

        public MutexTaskLock(string mutexName)
        {
            //example: Global\\MyMutexName
            _mutex = new Mutex(false, mutexName);
        }

        public void Dispose()
        {
            if (_mutexAcquired)
            {
                ReleaseMyLock();
            }
            _mutex.Dispose();
        }

        public bool TrySetLock(int timeoutInMS = 10000, int checkIntervalInMS = 10, bool throwExOnFail = true)
        {
            try
            {
                _mutexAcquired = _mutex.WaitOne(timeoutInMS);
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex still passes ownership to the waiting thread, so it counts as
                // acquired.
                _mutexAcquired = true;
            }
            return _mutexAcquired;
        }

        public void ReleaseMyLock()
        {
            _mutex.ReleaseMutex();
            _mutexAcquired = false;
        }
    }
}
