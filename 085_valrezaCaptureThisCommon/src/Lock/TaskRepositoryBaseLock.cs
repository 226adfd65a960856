/*
 * Base class for a lock kept in a shared store. Subclasses supply SetLock, ReadLock and
 * ForceReleaseLock, while this class handles polling and ownership checks. Each instance builds
 * its owner record once, in its constructor. TrySetLock retries SetLock until it succeeds or the
 * timeout passes, then sets IsLockedByMe. ReleaseMyLock, which Dispose also calls, reads the
 * stored record and force-releases only when it matches this instance's identity.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace valreza.CaptureThis.Common.Lock
{
    public abstract class TaskRepositoryBaseLock : ITaskLock, IDisposable
    {
        private readonly ProcessSyncLock _processSyncLock;
        private bool _isLockedByMe;

        public bool IsLockedByMe
        {
            get { return _isLockedByMe; }
            set { _isLockedByMe = value; }
        }

        public ProcessSyncLock ProcessSyncLock
        {
            get { return _processSyncLock; }
        }

        protected TaskRepositoryBaseLock()
        {
            _processSyncLock = ProcessSyncLock.CreateForCurrentProcess();
        }

        public void Dispose()
        {
            ReleaseMyLock();
        }


        /// <summary>
        /// Releases the lock owned by this instance.
        /// </summary>
        public void ReleaseMyLock()
        {
            // Ownership comes from the stored record, not from IsLockedByMe. A lock that another
            // owner took over after expiry is therefore left alone.
            if (IsMyLock())
            {
                ForceReleaseLock();
                IsLockedByMe = false;
            }
        }

        public bool TrySetLock(int timeoutInMS = 10000, int checkIntervalInMS = 10, bool throwExOnFail = true)
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            // A first attempt before the loop means an immediate success skips all waiting and
            // logging.
            bool isLockOk = SetLock();
            while (!isLockOk)
            {
                isLockOk = SetLock();
                if (!isLockOk)
                {
                    Console.WriteLine("ThreadId:{0} is waiting since {1}ms", Thread.CurrentThread.ManagedThreadId, watch.ElapsedMilliseconds);

                    // The timeout is checked only after a failed attempt. With the defaults, a
                    // lock that stays held gives about 10 000 ms of 10 ms sleeps. Then
                    // OperationCanceledException is thrown, or false is returned when
                    // throwExOnFail is false.
                    if (watch.ElapsedMilliseconds > timeoutInMS)
                    {
                        if (throwExOnFail)
                            throw new OperationCanceledException("Timeout!");
                        return false;
                    }

                    Thread.Sleep(checkIntervalInMS);
                }
            }

            watch.Stop();
            IsLockedByMe = true;

            return true;
        }

        /// <summary>
        /// Determines whether this instance has own lock.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance has own lock; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMyLock()
        {
            if (_processSyncLock == null)
                throw new ArgumentNullException("processSyncLock");

            ProcessSyncLock currentLock = this.ReadLock();

            if (currentLock == null)
                return false;

            if (IsLockFromSameProcess(currentLock, _processSyncLock))
                return true;

            return false;
        }

        private bool IsLockFromSameProcess(ProcessSyncLock currentLock, ProcessSyncLock processSyncLock)
        {
            if (currentLock == null)
                return false;

            if (processSyncLock == null)
                return false;

            // All four identity fields must match the stored record. A record written by another
            // instance fails here at the latest, because its Guid differs.
            if (!currentLock.Guid.Equals(processSyncLock.Guid))
                return false;

            if (currentLock.ThreadId != processSyncLock.ThreadId)
                return false;

            if (currentLock.ProcessId != processSyncLock.ProcessId)
                return false;

            if (!string.Equals(currentLock.Computername, processSyncLock.Computername))
                return false;

            return true;
        }
        /// <summary>
        /// SetLock is called repeatedly by TrySetLock, so it must make a single attempt and report
        /// whether this instance now holds the lock.
        /// </summary>
        public abstract bool SetLock();

        /// <summary>
        /// IsMyLock treats a null result as nobody holding the lock.
        /// </summary>
        public abstract ProcessSyncLock ReadLock();

        public abstract void ForceReleaseLock();
    }
}
