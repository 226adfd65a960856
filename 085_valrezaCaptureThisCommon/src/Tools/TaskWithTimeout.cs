/*
 * Runs a delegate on a separate thread and waits at most a given number of milliseconds for it to
 * finish. RunAction and RunFunc wrap the caller's delegate in a closure that catches its
 * exceptions into a local shared with the calling thread. They hand that closure to StartAndWatch,
 * which polls the thread and, once the timeout passes, aborts it or ends the whole process. After
 * the thread has joined, a captured exception is logged and rethrown on the caller's thread.
 */
using valreza.AF.Common.Logging;
using System;
using System.Diagnostics;
using System.Linq;

namespace valreza.CaptureThis.Common.Tools
{
    public class TaskWithTimeout
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TaskWithTimeout));

        public void RunAction(Action action, int timeoutInMS = 1000, bool killCompleteProcess = false)
        {
            Exception exceptionOfThread = null;
            var inner = new Action(() =>
            {
                try
                {
                    action.Invoke();
                }
                catch (System.Threading.ThreadAbortException tae)
                {
                    _log.Warn(tae);
                    // ResetAbort cancels the abort raised by StartAndWatch so it goes no further;
                    // the exception variable stays null, so an aborted run reaches the caller only
                    // through the timeout result.
                    System.Threading.Thread.ResetAbort();
                }
                catch (Exception e1)
                {
                    _log.Fatal(e1);
                    exceptionOfThread = e1;
                }
            });

            // A timed-out run is reported to the caller as a TimeoutException, unless the process
            // has already exited.
            var finishedWithoutFailure = StartAndWatch(timeoutInMS, inner, killCompleteProcess);

            // Checked before the timeout, so an action that failed with its own exception has that
            // exception rethrown even if it also ran past the limit.
            if (exceptionOfThread != null)
            {
                _log.Error(exceptionOfThread);
                throw exceptionOfThread;
            }

            if (!finishedWithoutFailure)
            {
                throw new TimeoutException($"Action did not finish within {timeoutInMS}ms.");
            }
        }

        public T RunFunc<T>(Func<T> function, int timeoutInMS = 1000, bool killCompleteProcess = false)
        {
            T returnValue = default(T);
            Exception exceptionOfThread = null;
            var inner = new Action(() =>
            {
                try
                {
                    returnValue = function.Invoke();
                }
                catch (System.Threading.ThreadAbortException tae)
                {
                    _log.Warn(tae);
                    System.Threading.Thread.ResetAbort();
                }
                catch (Exception e1)
                {
                    _log.Fatal(e1);
                    exceptionOfThread = e1;
                }
            });

            // Unlike RunAction, the timeout result is not checked here: a run that timed out
            // without throwing returns returnValue as it stands, which is default(T) unless the
            // function had already assigned it.
            var finishedWithoutFailure = StartAndWatch(timeoutInMS, inner, killCompleteProcess);

            if (exceptionOfThread != null)
            {
                _log.Error(exceptionOfThread);
                throw exceptionOfThread;
            }

            return returnValue;
        }

        /// <summary>
        /// starts a thread and waits some time for successfull end
        /// </summary>
        /// <param name="timeoutInMS"></param>
        /// <param name="inner"></param>
        /// <param name="killCompleteProcess">if true, the hosting process is killed 5 seconds after the timeout. In other cases the thread is aborted and the process is killed after 100x given timeout!</param>
        static private bool StartAndWatch(int timeoutInMS, Action inner, bool killCompleteProcess = false)
        {
            var t = new System.Threading.Thread(inner.Invoke);
            var sw = new Stopwatch();
            sw.Start();
            t.Start();
            var finishedWithoutTimeout = true;
            var interval = 100;
            // Join(100) polls every 100 ms, and once the timeout has passed each further poll
            // repeats the abort or exit step until the thread ends. With timeoutInMS 1000 and
            // killCompleteProcess false, the abort is retried from about 1000 ms on, and at
            // 100,000 ms the process-exit branch is taken.
            while (!t.Join(interval))
            {
                if (sw.ElapsedMilliseconds > timeoutInMS)
                {
                    finishedWithoutTimeout = false;

                    if (killCompleteProcess || sw.ElapsedMilliseconds > 100 * timeoutInMS)
                    {
                        var message =
                            $"Anwendung reagierte nach {sw.ElapsedMilliseconds}ms nicht mehr und wird in 5 Sekunden beendet!";
                        _log.FatalFormat(message);

                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(message);

                        System.Threading.Thread.Sleep(5 * 1000);

                        // With a debugger attached the process is not exited; it breaks instead
                        // and the loop keeps polling, so this branch can run again on the next
                        // pass.
                        if (!Debugger.IsAttached)
                        {
                            System.Environment.Exit(42);
                        }
                        else
                        {
                            AF.Common.Tools.DebugTools.BreakIfDebuggerIsAttached();
                        }
                    }
                    else
                    {
                        _log.WarnFormat("Abort Thread after {0}ms!", sw.ElapsedMilliseconds);
                        t.Abort();
                    }
                }

                _log.DebugFormat("Waiting since {0}ms!", sw.ElapsedMilliseconds);
            }
            sw.Stop();
            _log.DebugFormat("Joined Threads! after {0}ms", sw.ElapsedMilliseconds);

            return finishedWithoutTimeout;
        }
    }
}
