/*
 * Runs an action while holding a named system mutex, so callers sharing the name, even across
 * processes, run one at a time. It waits up to the timeout and returns without running the action
 * if that wait fails. It releases the mutex in a finally block even when the action throws.
 * Console messages appear only in interactive sessions.
 */
using System;
using System.Threading;

namespace valreza.CaptureThis.Common.Lock
{
    public  class MutexHelper
    {
        //example: mutexName "Global\\MyMutexName"
        public static void RunSyncTask(string mutexName, Action task, int timeoutInMS)
        {
            if (string.IsNullOrWhiteSpace(mutexName))
                throw new ArgumentNullException("mutexName");

            using (Mutex mutex = new Mutex(false, mutexName))
            {
                bool mutexAcquired = false;
                try
                {
                    if (Environment.UserInteractive)
                        Console.WriteLine("Waiting for mutex!");
                    mutexAcquired = mutex.WaitOne(timeoutInMS);
                }
                catch (AbandonedMutexException)
                {
                    // The thread owns the mutex after this exception, so the task still runs and
                    // the finally block can release it.
                    mutexAcquired = true;
                }

                if (!mutexAcquired)
                {
                    if (Environment.UserInteractive)
                        Console.WriteLine("timeout on acquiring the mutex!");
                    return;
                }
                try
                {
                    task.Invoke();
                }
                finally
                {
                    mutex.ReleaseMutex();
                    if (Environment.UserInteractive)
                        Console.WriteLine("release mutex!");
                }
            }
        }
    }
}
