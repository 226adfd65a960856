/*
 * Keeps a list of document ids and polls each one every three seconds through an IDocumentService
 * taken from the IoC kernel, reporting state changes and completion to an IEventManager.
 * Initialize must run first, because it creates the BackgroundWorker and the Timer that
 * AddDocumentToWatch and the elapsed handler use. Each timer tick starts the worker, whose DoWork
 * runs CheckDocumentFlows. That pass turns the timer off, feeds every id to StateChangeTracker,
 * drops ids that are finished or expired, and turns the timer back on only while ids remain. Reset
 * empties the list and tracker but keeps the worker and timer, while Clear also disposes them and
 * drops the event manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.Recognition.LearningSolution.LearningToolDocumentFlowWatcher
{
    public class LearningToolDocumentFlowWatcher
    {
        /// <summary>
        /// The single shared instance. It is volatile so the double-checked lock in Instance sees a
        /// fully built object.
        /// </summary>
        private static volatile LearningToolDocumentFlowWatcher _instance;

        private static readonly object SyncRoot = new object();

        private static readonly ILog Log = LogManager.GetLogger(typeof (LearningToolDocumentFlowWatcher));

        private BackgroundWorker _backgroundWorker;

        private IEventManager _eventManager;

        private Timer _startBackgroundWorkerTimer;

        /// <summary>
        /// The poll period. Initialize passes it to the Timer as 3000 milliseconds.
        /// </summary>
        public readonly TimeSpan TimerIntervall = TimeSpan.FromSeconds(3);

        /// <summary>
        /// Ids still being polled. Adds and whole polling passes lock this list so they do not
        /// overlap.
        /// </summary>
        private List<Guid> DocumentIdsToWatch { get; } = new List<Guid>();

        /// <summary>
        /// Holds each document's last seen status, next step and deadlines between passes.
        /// </summary>
        internal StateChangeTracker StateChangeTracker { get; } = new StateChangeTracker();

        private LearningToolDocumentFlowWatcher()
        {
        }

        /// <summary>
        /// The first null check skips the lock once the instance exists. The second check, inside
        /// the lock, stops two threads that both saw null from each creating an instance.
        /// </summary>
        public static LearningToolDocumentFlowWatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new LearningToolDocumentFlowWatcher();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// A string that is not a valid Guid returns false instead of throwing.
        /// </summary>
        public bool IsWatching(string documentId)
        {
            Guid guid;
            if (Guid.TryParse(documentId, out guid))
            {
                return IsWatching(guid);
            }

            return false;
        }

        public bool IsWatching(Guid documentId)
        {
            return DocumentIdsToWatch.Contains(documentId);
        }

        /// <summary>
        /// A new id enables the timer, so its first poll comes after one interval. An id already
        /// watched while the timer is off re-enables the timer and polls at once. An id already
        /// watched while the timer is on changes nothing.
        /// </summary>
        public void AddDocumentToWatch(Guid documentId)
        {
            bool isWatched;
            lock (DocumentIdsToWatch)
            {
                isWatched = DocumentIdsToWatch.Contains(documentId);
                if (!isWatched)
                    DocumentIdsToWatch.Add(documentId);
            }

            if (isWatched)
            {
                if (!_startBackgroundWorkerTimer.Enabled)
                {
                    _startBackgroundWorkerTimer.Enabled = true;

                    // Calling the handler directly starts a pass now instead of three seconds
                    // later. The null event args are never read there.
                    StartBackgroundWorkerTimer_Elapsed(this, null);
                }
            }
            else
            {
                _startBackgroundWorkerTimer.Enabled = true;

                Log.Info($"Document {documentId} added to watcher, timer enabled");
            }
        }


        public void Reset()
        {
            DocumentIdsToWatch.Clear();
            StateChangeTracker.Clear();

            if (_startBackgroundWorkerTimer != null)
            {
                _startBackgroundWorkerTimer.Enabled = false;
            }

            if (_backgroundWorker != null)
            {
                lock (_backgroundWorker)
                {
                    if (_backgroundWorker.IsBusy)
                    {
                        // Waits in a busy loop for up to 30 seconds. CancelAsync only sets
                        // CancellationPending, and DoWork checks that flag only before it starts a
                        // pass, so a pass already running goes on to its end.
                        var endTime = DateTime.Now.AddSeconds(30);
                        _backgroundWorker.CancelAsync();

                        while (_backgroundWorker.IsBusy && endTime > DateTime.Now)
                        {
                        }

                        Log.Debug("Backgroundworker canceled");
                    }
                }
            }

            Log.Debug("Reset complete");
        }


        /// <summary>
        /// Afterwards the timer and event manager are null, so Initialize must be called again
        /// before AddDocumentToWatch or a poll can work.
        /// </summary>
        public void Clear()
        {
            DocumentIdsToWatch.Clear();
            _eventManager = null;

            if (_startBackgroundWorkerTimer != null)
            {
                _startBackgroundWorkerTimer.Enabled = false;
                _startBackgroundWorkerTimer.Stop();
                _startBackgroundWorkerTimer.Dispose();
                _startBackgroundWorkerTimer = null;
            }

            if (_backgroundWorker != null)
            {
                lock (_backgroundWorker)
                {
                    if (_backgroundWorker.IsBusy)
                    {
                        var endTime = DateTime.Now.AddSeconds(30);
                        _backgroundWorker.CancelAsync();

                        while (_backgroundWorker.IsBusy && endTime > DateTime.Now)
                        {
                        }

                        Log.Debug("Backgroundworker canceled");
                    }

                    _backgroundWorker.Dispose();
                    Log.Debug("Backgroundworker disposed");
                }
            }
        }


        public void Initialize(IEventManager eventManager)
        {
            if (eventManager == null) throw new ArgumentNullException("eventManager");


            // Clearing first means that calling Initialize again drops all watched ids and
            // disposes the earlier worker and timer before new ones replace them.
            Clear();

            _eventManager = eventManager;

            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.DoWork += BackgroundWorkerDoWork;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorkerOnRunWorkerCompleted;

            // Clear has just set the timer to null, so a new one is built every time. A
            // System.Timers.Timer built this way starts disabled. It only begins ticking, every
            // interval because of AutoReset, once AddDocumentToWatch enables it.
            if (_startBackgroundWorkerTimer == null)
            {
                _startBackgroundWorkerTimer = new Timer(TimerIntervall.TotalMilliseconds);
                _startBackgroundWorkerTimer.Elapsed += StartBackgroundWorkerTimer_Elapsed;
                _startBackgroundWorkerTimer.AutoReset = true;
            }
        }

        /// <summary>
        /// Only logs the outcome, since DoWork catches its own exceptions and e.Error is normally
        /// null.
        /// </summary>
        private void BackgroundWorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                Log.Debug("Processing cancelled");
            }
            else if (e.Error != null)
            {
                Log.Error("Processing Error " + e.Error.Message);
            }
            else
            {
                Log.Debug("Processing done");
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Any exception from a pass is logged here rather than
        /// passed to RunWorkerCompleted.
        /// </summary>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (e.Cancel)
                    return;

                var worker = sender as BackgroundWorker;
                if (worker != null && worker.CancellationPending)
                {
                    return;
                }

                CheckDocumentFlows();
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Locks the timer and then the list, so Add and the elapsed handler's checks wait while a
        /// pass runs. With an empty list it returns early and leaves the timer disabled.
        /// </summary>
        private void CheckDocumentFlows()
        {
            lock (_startBackgroundWorkerTimer)
            {
                _startBackgroundWorkerTimer.Enabled = false;
                Log.Debug("CheckDocumentFlows");
                lock (DocumentIdsToWatch)
                {
                    if (DocumentIdsToWatch.Count == 0)
                    {
                        Log.Info("No documents to watch");

                        return;
                    }

                    var documentService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IDocumentService>();

                    // The loop works on a snapshot, because finished ids are removed from
                    // DocumentIdsToWatch during it and removing while enumerating that list would
                    // throw.
                    var documentIdQueue =
                        new Queue<Guid>(DocumentIdsToWatch.ToArray());

                    while (documentIdQueue.Count > 0)
                    {
                        var documentId = documentIdQueue.Dequeue();
                        try
                        {

                        Log.Info("watching document id '" + documentId + "'");

                        // A document that cannot be loaded is logged and skipped, so the rest of
                        // the pass goes on and the timer is re-armed at the end.
                        var document = documentService.GetById(documentId.ToString());

                        Log.Info(
                            $"Barcode '{document.Barcode}', State '{document.Status}', NextStep '{document.NextStep}'");
                        StateCheckResult stateCheckResult;
                        // The tracker compares these values with the ones stored from the last
                        // pass.
                        StateChangeTracker.CheckState(documentId, document.Status, document.NextStep,
                            out stateCheckResult);

                        // Finished or expired documents are no longer polled and their tracking
                        // entry is dropped. Every other result, Unchanged included, raises a
                        // state-changed event on each pass.
                        if (stateCheckResult.Value == StateCheckResultValue.Expired ||
                            stateCheckResult.Value == StateCheckResultValue.Finished)
                        {
                            DocumentIdsToWatch.Remove(documentId);
                            StateChangeTracker.Remove(documentId);
                            _eventManager.OnTrainingDocumentFlowCompleted(documentId, document.Status, document.NextStep);
                        }
                        else
                        {
                            _eventManager.OnTrainingDocumentFlowStateChanged(documentId, document.Status, document.NextStep, stateCheckResult.IsDelayed);
                        }
                        }
                        catch (Exception ex)
                        {
                            Log.Error(ex);
                        }
                    }

                    // Example: with one id that finishes on this pass the count drops to 0, so the
                    // timer stays off until the next AddDocumentToWatch.
                    _startBackgroundWorkerTimer.Enabled = DocumentIdsToWatch.Count > 0;
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread. It disables the timer when no ids remain, but still starts the
        /// worker, whose pass then only logs that there is nothing to watch. A busy worker makes
        /// the tick a no-op, since RunWorkerAsync throws InvalidOperationException while IsBusy is
        /// true.
        /// </summary>
        private void StartBackgroundWorkerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_backgroundWorker != null)
            {
                lock (_backgroundWorker)
                {
                    if (DocumentIdsToWatch.Count == 0)
                    {
                        _startBackgroundWorkerTimer.Enabled = false;
                    }

                    if (_backgroundWorker.IsBusy)
                    {
                        return;
                    }

                    _backgroundWorker.RunWorkerAsync();
                }
            }
        }
    }
}
