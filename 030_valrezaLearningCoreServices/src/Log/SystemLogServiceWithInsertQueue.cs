/*
 * Gives SystemLogService a background writer. InsertCore only enqueues under a lock on the queue,
 * and a worker thread started in the constructor dequeues entries one at a time and hands each to
 * SystemLogService.InsertCore. Defaulting and system data are filled on the caller's thread. The
 * blank-message check, the application-log write, the profile check and the database insert all
 * run on the worker. Volatile flags pass idle, abort and disposing state between threads.
 * WaitForIdle polls the idle flag, and Dispose lets the queue drain for up to 15 seconds before
 * joining and aborting the worker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Log;
using Ninject;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.Services.Log
{
    public class SystemLogServiceWithInsertQueue : SystemLogService, IDisposable
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SystemLogServiceWithInsertQueue));
        /// <summary>
        /// The queue is also the lock guarding itself and the idle-flag updates; 1000 is just the
        /// initial capacity.
        /// </summary>
        private readonly Queue<SystemLogEntry> _logEntries = new Queue<SystemLogEntry>(1000);
        private readonly Thread _workerThread;
        /// <summary>
        /// One static counter for all instances of this class, separate from the one in
        /// LogServiceWithInsertQueue; only log and console lines show it.
        /// </summary>
        private static volatile int Id = 0;
        private volatile bool _abortWorkerThread = false;
        private volatile bool _isDisposing = false;
        /// <summary>
        /// Starts false, so WaitForIdle blocks until the worker has seen an empty queue at least
        /// once.
        /// </summary>
        private volatile bool _isIdle = false;
        private volatile int _logEntriesWritten;

        public bool IsIdle
        {
            get { return _isIdle; }
        }

        [Inject]
        public SystemLogServiceWithInsertQueue(IProfileService profileService)
            : base(profileService)
        {
            ThreadStart threadStart = new ThreadStart(InsertLoop);
            Interlocked.Add(ref Id, 1);
            if (_log.IsInfoEnabled)
            {
                _log.Info(String.Format("Start Thread LogServiceWithInsertQueue for ID={0}.{1}", Thread.CurrentThread.ManagedThreadId, Id));
            }
            if (Environment.UserInteractive)
            {
                DebugCTTools.WriteLine4Debug(String.Format("Start Thread LogServiceWithInsertQueue for ID={0}.{1}", Thread.CurrentThread.ManagedThreadId, Id), true);
            }


            // The worker is a background thread, so process exit does not wait for it, and
            // anything still queued then is not written.
            _workerThread = new Thread(threadStart);
            _workerThread.IsBackground = true;
            _workerThread.Start();
        }




        private void InsertLoop()
        {
            if (_log.IsInfoEnabled)
            {
                _log.Info(String.Format("Run Loop for LogServiceWithInsertQueue for ID={0}.{1}", Thread.CurrentThread.ManagedThreadId, Id));
            }

            // An entry leaves the queue before it is written. If the write throws, the entry stays
            // in this variable and is retried on the next pass instead of being lost.
            SystemLogEntry currentLogEntry = null;
            SystemLogEntry lastLogEntry = null;
            bool logEntriesFound;
            lock (_logEntries)
            {
                logEntriesFound = _logEntries.Any();
            }

            // The loop ends only when an abort was requested and the last check found the queue
            // empty, which lets Dispose drain pending entries.
            while (!_abortWorkerThread || logEntriesFound)
            {
                try
                {
                    lock (_logEntries) logEntriesFound = _logEntries.Any();

                    if (logEntriesFound || currentLogEntry != null)
                    {
                        _isIdle = false;
                        if (currentLogEntry == null)
                        {
                            lock (_logEntries)
                            {
                                currentLogEntry = _logEntries.Dequeue();
                            }
                        }

                        if (currentLogEntry != null)
                        {
                            // Blank messages are skipped inside the base call, but they still
                            // count toward _logEntriesWritten here.
                            base.InsertCore(currentLogEntry);
                            _logEntriesWritten++;
                            lastLogEntry = currentLogEntry;
                            currentLogEntry = null;
                        }
                    }
                    else
                    {
                        // Checked under the lock, so an entry enqueued since the check above keeps
                        // the worker from reporting idle.
                        lock (_logEntries) _isIdle = !_logEntries.Any();
                        if (!_isDisposing) // beim Dispose soll nicht mehr gewartet werden
                        {
                            Thread.Sleep(25);
                        }
                    }
                }
                catch (ThreadAbortException tae)
                {
                    // After this block the runtime re-raises the abort, which ends the thread.
                    // Remaining entries are logged as a count, not written.
                    lock (_logEntries)
                    {
                        int count = _logEntries.Count;

                        if (count > 0)
                        {
                            _log.Error(tae);
                            _log.Error(String.Format("ThreadAbortException but has {0} LogEntries left for {1}.{2}", count, Thread.CurrentThread.ManagedThreadId, Id));
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Other errors are logged, and a short pause keeps a failing insert from
                    // spinning the loop.
                    _log.Error(exc);
                    Thread.Sleep(25);
                }
            }
        }

        /// <summary>
        /// Only queues the entry. The null check runs on the caller's thread; the real write
        /// happens later on the worker.
        /// </summary>
        protected override void InsertCore(SystemLogEntry logEntry)
        {
            if (logEntry == null)
            {
                throw new ArgumentNullException("logEntry");
            }

            lock (_logEntries)
            {
                _logEntries.Enqueue(logEntry);
                // Clearing idle together with the enqueue stops WaitForIdle from returning before
                // the worker has seen this entry.
                _isIdle = false;
            }
        }

        /// <summary>
        /// Not an override, unlike the LogService variant. Polls every 50 ms. After the timeout it
        /// logs an error on each poll and throws only when throwEx is true; otherwise it keeps
        /// waiting.
        /// </summary>
        public void WaitForIdle(bool throwEx = false, int timeoutInMS = 15000)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            while (!IsIdle)
            {
                Thread.Sleep(50);
                if (sw.ElapsedMilliseconds > timeoutInMS)
                {
                    string msg = String.Format("Timeout after {0}ms for WaitForIdle", sw.ElapsedMilliseconds);
                    if (_log.IsErrorEnabled)
                    {
                        _log.Error(msg);
                    }
                    if (throwEx)
                    {
                        throw new TimeoutException(msg);
                    }
                }
                // ReSharper disable LocalizableElement
                if (Environment.UserInteractive)
                {
                    Console.WriteLine(String.Format("LogServiceWithInsertQueue.WaitForIdle for ID={0}.{1} LOOP", Thread.CurrentThread.ManagedThreadId, Id));
                }
                // ReSharper restore LocalizableElement
            }
            // ReSharper disable LocalizableElement
            if (Environment.UserInteractive)
            {
                Console.WriteLine(String.Format("LogServiceWithInsertQueue.WaitForIdle for ID={0}.{1} END", Thread.CurrentThread.ManagedThreadId, Id));
            }
            // ReSharper restore LocalizableElement
        }

        ~SystemLogServiceWithInsertQueue()
        {
        }

        /// <summary>
        /// Hides the base Dispose with new. IDisposable calls land here because the class
        /// re-implements the interface.
        /// </summary>
        public new void Dispose()
        {
            if (_log.IsInfoEnabled)
            {
                _log.Info(String.Format("Dispose Thread LogServiceWithInsertQueue for ID={0}.{1}", Thread.CurrentThread.ManagedThreadId, Id));
            }
            if (Environment.UserInteractive)
            {
                // ReSharper disable LocalizableElement
                Console.WriteLine(String.Format("Dispose Thread LogServiceWithInsertQueue for ID={0}.{1}", Thread.CurrentThread.ManagedThreadId, Id));
                // ReSharper restore LocalizableElement
            }

            // _isDisposing removes the worker's idle sleep, so it notices the abort flag sooner.
            _isDisposing = true;
            _abortWorkerThread = true;
            if (_workerThread != null)
            {
                if (!_isIdle)
                {
                    Thread.Sleep(50);
                }
                Stopwatch sw = new Stopwatch();
                sw.Start();
                bool logEntriesFound;
                lock (_logEntries)
                {
                    logEntriesFound = _logEntries.Any();
                }
                // Waits in 25 ms steps while entries remain, giving up with a warning after 15
                // seconds.
                while (logEntriesFound)
                {
                    if (Environment.UserInteractive)
                    {
                        lock (_logEntries)
                        {
                            // ReSharper disable LocalizableElement
                            Console.WriteLine(String.Format("Dispose: LogEntries.Count: {0}", _logEntries.Count));
                            // ReSharper restore LocalizableElement
                        }
                    }
                    if (sw.Elapsed.TotalSeconds > 15)
                    {
                        _log.Warn("Timeout in LogServiceWithInsertQueue.Dispose()");
                        break; // Timeout!
                    }
                    Thread.Sleep(25);
                    lock (_logEntries)
                    {
                        logEntriesFound = _logEntries.Any();
                    }
                }
                // The last entry may have been dequeued but still be in the middle of its write,
                // so this waits for the worker to end before aborting.
                if (!_isIdle)
                {
                    // The join uses only the unused part of the 15-second budget: 4 s after 11 s
                    // of draining, and never less than zero.
                    _workerThread.Join(TimeSpan.FromSeconds(Math.Max(0, 15 - sw.Elapsed.TotalSeconds)));
                }
                // Aborts the worker unless an abort is already requested or done.
                if (_workerThread.ThreadState != System.Threading.ThreadState.Aborted && _workerThread.ThreadState != System.Threading.ThreadState.AbortRequested)
                {
                    _workerThread.Abort();
                }
            }
            if (Environment.UserInteractive)
            {
                lock (_logEntries)
                {
                    // ReSharper disable LocalizableElement
                    Console.WriteLine(String.Format("Dispose: LogServiceWithInsertQueue after {0} written LogEntires for ID={1}.{2}", _logEntriesWritten, Thread.CurrentThread.ManagedThreadId, Id));
                    // ReSharper restore LocalizableElement
                }
            }
            // Base cleanup follows once the worker is stopped or abandoned.
            base.Dispose();
        }
    }
}
