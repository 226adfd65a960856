/*
 * Tracks supplier statistic runs that the event manager reports as started, and keeps asking the
 * statistic service to raise statistic events for them while they run. Initialize calls Clear,
 * then stores the profile, creates a BackgroundWorker and subscribes to SupplierStatisticStarted
 * and SupplierStatisticCompleted. A start event adds an entry and, if there is no timer, starts
 * one that ticks every 500 ms. Each tick launches the worker unless it is busy, and the worker
 * calls RunStatisticEventsForSupplierStatistic for every tracked entry. A completed event removes
 * the matching entries and disposes the timer, and IsSupplierWorking answers from the same list.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Recognition.LearningSolution;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using System.Timers;

namespace valreza.LearningTool.UI.LearningMonitorControls
{
    public class TrainingListTriggeredStatisticWatcher
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingListTriggeredStatisticWatcher));

        /// <summary>
        /// Volatile so that the unlocked first check in Instance sees a fully constructed object
        /// once another thread has published it.
        /// </summary>
        private static volatile TrainingListTriggeredStatisticWatcher _instance;
        private static readonly object _syncRoot = new object();

        private BackgroundWorker _backgroundWorker = null;
        private Timer _startBackgroundWorkerTimer;

        private Profile _profile;

        private IDocumentLoaderForLearningTool _documentLoader;

        private IEventManager _eventManager = null;

        /// <summary>
        /// One entry per reported start, holding supplier, client id, address type and queue id.
        /// Handlers lock on the current list object before touching it, and the completed handler
        /// replaces the list with a filtered copy.
        /// </summary>
        private List<SupplierCont> _supplierWithRunningStatisticByClient = new List<SupplierCont>();

        /// <summary>
        /// Set after subscribing, so Initialize does not attach the handlers twice to the same
        /// manager.
        /// </summary>
        private bool _eventsSetted = false;

        #region construct

        private TrainingListTriggeredStatisticWatcher()
        {
        }

        public static TrainingListTriggeredStatisticWatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new TrainingListTriggeredStatisticWatcher();
                    }
                }

                return _instance;
            }
        }
        #endregion construct

        /// <summary>
        /// Unsubscribes from the previous manager, disposes the timer and the worker, and empties
        /// the list. Initialize calls it first, so a second Initialize starts from this empty
        /// state.
        /// </summary>
        public void Clear()
        {
            if (_eventManager != null)
            {
                _eventManager.SupplierStatisticStarted -= new TrainingEventHandler(eventManager_TrainingRecognitionStarted);
                _eventManager.SupplierStatisticCompleted -= new TrainingEventHandler(eventManager_TrainingRecognitionCompleted);
                _eventsSetted = false;
            }
            _eventManager = null;

            _documentLoader = null;
            _profile = null;

            if (_startBackgroundWorkerTimer != null)
            {
                // The timer object itself is the lock; the completed handler takes the same lock
                // before it disposes the timer.
                lock (_startBackgroundWorkerTimer)
                {
                    _startBackgroundWorkerTimer.Stop();
                    _startBackgroundWorkerTimer.Dispose();
                    _startBackgroundWorkerTimer = null;
                }
            }

            if (_backgroundWorker != null)
            {
                _backgroundWorker.Dispose();
                _backgroundWorker = null;
            }

            _supplierWithRunningStatisticByClient.Clear();
        }

        /// <summary>
        /// Only eventManager is checked for null; documentLoader and profile are stored as given.
        /// Because Clear runs first and resets _eventsSetted whenever a manager was set, the
        /// handlers are always attached to the new manager.
        /// </summary>
        public void Initialize(IDocumentLoaderForLearningTool documentLoader, IEventManager eventManager, Profile profile)
        {
            if (eventManager == null)
                throw new ArgumentNullException("eventManager");

            Clear();

            _eventManager = eventManager;

            _documentLoader = documentLoader;
            _profile = profile;

            _backgroundWorker = new BackgroundWorker();

            _backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorkerDoWork);

            if (!_eventsSetted)
            {
                eventManager.SupplierStatisticStarted += new TrainingEventHandler(eventManager_TrainingRecognitionStarted);
                eventManager.SupplierStatisticCompleted += new TrainingEventHandler(eventManager_TrainingRecognitionCompleted);

                _eventsSetted = true;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread started by a timer tick. The count is read once, and if the
        /// list shrinks meanwhile ElementAtOrDefault returns null for the missing index, which is
        /// skipped. With two tracked entries the service is called twice, both times with the
        /// profile id. Exceptions are logged and swallowed, so the worker finishes and a later tick
        /// can start it again.
        /// </summary>
        private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (e.Cancel)
                    return;

                if ((sender as BackgroundWorker).CancellationPending)
                    return;

                int supplierWithRunningStatisticByClientCount = _supplierWithRunningStatisticByClient.Count;
                if (supplierWithRunningStatisticByClientCount > 0)
                {
                    var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();

                    for (int i = 0; i < supplierWithRunningStatisticByClientCount; i++)
                    {
                        SupplierCont supplierClientAdrType = _supplierWithRunningStatisticByClient.ElementAtOrDefault(i);
                        if (supplierClientAdrType != null)
                        {
                            statisticService.RunStatisticEventsForSupplierStatistic(supplierClientAdrType.Supplier, _profile.Id, supplierClientAdrType.ClientId, supplierClientAdrType.AddressType, supplierClientAdrType.QueueId);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }


        /// <summary>
        /// Keeps only the entries that differ from the event in supplier id, client id or address
        /// type, whatever their queue id. It then disposes the timer so polling stops; the next
        /// start event creates a new one.
        /// </summary>
        private void eventManager_TrainingRecognitionCompleted(object sender, TrainingEventArgs e)
        {
            lock (_supplierWithRunningStatisticByClient)
            {
                _supplierWithRunningStatisticByClient = _supplierWithRunningStatisticByClient.Where(c => !(c.Supplier.Id == e.Supplier.Id && c.ClientId == e.ClientId && c.AddressType == e.AddressType)).ToList();
            }

            if (_startBackgroundWorkerTimer != null)
            {
                lock (_startBackgroundWorkerTimer)
                {
                    // Checked again inside the lock, because Clear may have disposed and nulled
                    // the timer between the outer test and taking the lock.
                    if (_startBackgroundWorkerTimer != null)
                    {
                        _startBackgroundWorkerTimer.Dispose();
                        _startBackgroundWorkerTimer = null;
                    }
                }
            }
        }


        /// <summary>
        /// Adds an entry only when the event carries a supplier; the cast to object makes the null
        /// test a plain reference check that ignores any overloaded == on Supplier. Repeated starts
        /// add repeated entries. The timer is created only when none exists, and AutoReset makes it
        /// tick every 500 ms until a completed event or Clear disposes it.
        /// </summary>
        private void eventManager_TrainingRecognitionStarted(object sender, TrainingEventArgs e)
        {
            lock (_supplierWithRunningStatisticByClient)
            {
                if ((object)e.Supplier != null)
                {
                    _supplierWithRunningStatisticByClient.Add(new SupplierCont { AddressType = e.AddressType, ClientId = e.ClientId, Supplier = e.Supplier, QueueId = e.QueueId });
                }

                if (_startBackgroundWorkerTimer == null)
                {
                    _startBackgroundWorkerTimer = new Timer(500);
                    _startBackgroundWorkerTimer.AutoReset = true;
                    _startBackgroundWorkerTimer.Elapsed += new ElapsedEventHandler(_startBackgroundWorkerTimer_Elapsed);
                    _startBackgroundWorkerTimer.Enabled = true;
                    _startBackgroundWorkerTimer.Start();
                }
            }
        }

        /// <summary>
        /// Ticks arrive on thread-pool threads. The lock together with the IsBusy check keeps a
        /// second RunWorkerAsync from being called while a run is still going, which would throw
        /// InvalidOperationException.
        /// </summary>
        private void _startBackgroundWorkerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (_backgroundWorker != null)
            {
                lock (_backgroundWorker)
                {
                    if (_backgroundWorker.IsBusy)
                    {
                        return;
                    }

                    _backgroundWorker.RunWorkerAsync();
                }
            }
        }



        /// <summary>
        /// True if any tracked entry has this supplier id, whatever its client or address type.
        /// </summary>
        public bool IsSupplierWorking(int supplierId)
        {
            lock (_supplierWithRunningStatisticByClient)
            {
                return _supplierWithRunningStatisticByClient.Any(c => c.Supplier.Id == supplierId);
            }
        }
    }

    /// <summary>
    /// One running statistic, made of supplier, client id, address type and queue id.
    /// TrainingPermanentStatisticWatcher also uses it and fills in only Supplier.
    /// </summary>
    class SupplierCont
    {
        public Supplier Supplier { get; set; }
        public int ClientId { get; set; }
        public AddressType AddressType { get; set; }
        public int QueueId { get; set; }

        public override string ToString()
        {
            return $"Supplier: {Supplier}, ClientId: {ClientId}, AddressType: {AddressType}, QueueId: {QueueId}";
        }
    }
}
