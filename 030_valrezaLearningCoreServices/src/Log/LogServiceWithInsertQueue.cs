/*
 * Derives from LogService and turns each write into an enqueue that a background worker drains.
 * InsertCore only adds the entry under a lock on the queue. The worker thread, started in the
 * constructor, dequeues one entry at a time and hands it to the base InsertCore, sleeping 25 ms
 * whenever the queue is empty. Volatile flags carry idle, abort and disposing state between caller
 * threads and the worker. WaitForIdle polls the idle flag, and Dispose lets the queue drain for up
 * to 15 seconds before joining and aborting the worker.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Log;
using LogEntry = valreza.Learning.Domain.Entities.Log.LogEntry;
using Ninject;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.Services.Log
{
    public class LogServiceWithInsertQueue : LogService, IDisposable
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LogServiceWithInsertQueue));
        /// <summary>
        /// Holds entries waiting for the worker; 1000 is only the starting capacity. The queue
        /// object is also the lock for every access to it across threads.
        /// </summary>
        private readonly Queue<LogEntry> _logEntries = new Queue<LogEntry>(1000);
        private readonly Thread _workerThread;
        /// <summary>
        /// Static and shared by all instances, and raised by each construction, so the value in log
        /// lines counts created services rather than naming this one.
        /// </summary>
        private static volatile int Id = 0;
        private volatile bool _abortWorkerThread = false;
        private volatile bool _isDisposing = false;
        /// <summary>
        /// Set to true only after the worker finds the queue empty under the lock. InsertCore and
        /// the worker's busy path set it back to false.
        /// </summary>
        private volatile bool _isIdle = false;
        private volatile int _logEntriesWritten;

        public bool IsIdle
        {
            get { return _isIdle; }
        }
        public int QueueEntries
        {
            get
            {
                lock (_logEntries)
                {
                    return _logEntries.Count;
                }
            }
        }

        /// <summary>
        /// Each instance starts its own background worker. The process does not wait for that
        /// thread on exit, so entries still queued at that point are not written.
        /// </summary>
        [Inject]
        public LogServiceWithInsertQueue(IProfileService profileService)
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

            // Keeps a dequeued entry until its write succeeds. If base.InsertCore throws, the
            // entry stays here, and the next pass retries it because the busy branch also runs
            // when this is non-null.
            LogEntry currentLogEntry = null;
            LogEntry lastLogEntry = null;
            bool logEntriesFound;
            lock (_logEntries)
            {
                logEntriesFound = _logEntries.Any();
            }

            // After Dispose sets the abort flag, the loop keeps running until a check finds the
            // queue empty, so pending entries are still written.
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
                            base.InsertCore(currentLogEntry);
                            _logEntriesWritten++;
                            lastLogEntry = currentLogEntry;
                            currentLogEntry = null;
                        }
                    }
                    else
                    {
                        // Idle is decided under the same lock that InsertCore uses, so an entry
                        // enqueued after the earlier check keeps the flag false.
                        lock (_logEntries) _isIdle = !_logEntries.Any();
                        if (!_isDisposing) // beim Dispose soll nicht mehr gewartet werden
                        {
                            Thread.Sleep(25);
                        }
                    }
                }
                catch (ThreadAbortException tae)
                {
                    // The runtime raises ThreadAbortException again when this block ends, so the
                    // loop stops here. Entries still queued are only reported as a count, not
                    // written.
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
                    // Any other failure is logged, and the loop pauses 25 ms before it tries
                    // again.
                    _log.Error(exc);
                    Thread.Sleep(25);
                }
            }
        }

        /// <summary>
        /// Replaces the direct write with an enqueue and returns at once. The actual write happens
        /// later on the worker, through base.InsertCore.
        /// </summary>
        protected override void InsertCore(LogEntry logEntry)
        {
            if (logEntry == null)
            {
                throw new ArgumentNullException("logEntry");
            }
            // A missing revision only triggers a one-time debugger break; the entry is still
            // queued.
            if (logEntry.Revision <= 0)
            {
                DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("Revision ist nicht gesetzt!");
            }

            lock (_logEntries)
            {
                _logEntries.Enqueue(logEntry);
                // Idle is cleared inside the lock, so a WaitForIdle call made right after this
                // returns cannot see a stale true.
                _isIdle = false;
            }
        }

        /// <summary>
        /// Polls every 50 ms. Once the timeout passes, it logs an error and throws when throwEx is
        /// set; otherwise it keeps waiting and logs again on each later poll. Because _isIdle
        /// starts false, a call right after construction also waits for the worker's first empty
        /// pass.
        /// </summary>
        public override void WaitForIdle(bool throwEx = false, int timeoutInMS=15000)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // InsertCore clears IsIdle when a new entry is enqueued, so IsIdle is only true again
            // once the worker has found the queue empty.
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
                    Console.WriteLine(String.Format("LogServiceWithInsertQueue.WaitForIdle for ID={0}.{1} LOOP {2}", Thread.CurrentThread.ManagedThreadId, Id, QueueEntries));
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

        ~LogServiceWithInsertQueue()
        {
        }

        /// <summary>
        /// Declared with new and re-implementing IDisposable, so it runs for calls through
        /// IDisposable or this type, but not through a LogService reference.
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

            // Setting _isDisposing lets the worker skip its idle sleep, so the loop reaches its
            // exit check sooner.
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
                // Polls every 25 ms for up to 15 seconds. Past that it warns and stops waiting,
                // even with entries left.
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
                // An entry can be dequeued and still being written after the queue looks empty, so
                // this lets the worker finish before aborting.
                if (!_isIdle)
                {
                    // Joins only for what is left of the 15-second budget. After 12 s of draining
                    // it waits 3 s; after 16 s, Math.Max turns -1 into 0.
                    _workerThread.Join(TimeSpan.FromSeconds(Math.Max(0, 15 - sw.Elapsed.TotalSeconds)));
                }
                // Abort runs unless an abort is already in place, which ends the worker even if
                // the join timed out.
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
            base.Dispose();
        }
    }
}
