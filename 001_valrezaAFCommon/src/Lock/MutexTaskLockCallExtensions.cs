namespace valreza.AF.Common.Lock
{
    /// <summary>
    /// The forms in which callers ask for a lock with parameter names that <see cref="ITaskLock.TrySetLock"/> doesn't have.
    /// Positional calls keep binding to the lock itself.
    /// </summary>
    public static class MutexTaskLockCallExtensions
    {
        /// <summary>
        /// timeout and waitTime are other names of timeoutInMS and checkIntervalInMS; without the lock it returns false.
        /// </summary>
        public static bool TrySetLock(this ITaskLock taskLock, int timeout, int waitTime)
        {
            return taskLock.TrySetLock(timeoutInMS: timeout, checkIntervalInMS: waitTime, throwExOnFail: false);
        }

        /// <summary>
        /// Retries up to retryCount times with millisecondsTimeout each.
        /// </summary>
        public static bool TrySetLock(this MutexTaskLock taskLock, int millisecondsTimeout, int retryCount)
        {
            return taskLock.TrySetLock(timeoutInMS: retryCount * millisecondsTimeout, checkIntervalInMS: millisecondsTimeout);
        }
    }
}
