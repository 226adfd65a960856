/*
 * Keeps a list of the suppliers that the statistic service reports as working in recognition, and
 * raises statistic refresh events for suppliers. A pass is triggered every 20 seconds by a timer,
 * or when the event manager raises TrainingPermanentStatisticCheckNeeded. Initialize calls Clear,
 * then stores the profile, subscribes to that event and starts the timer. Both triggers copy the
 * shared list and hand the copy to the static Run, which reconciles it with the service, writes it
 * back under the list lock and calls OnSupplierStatisticRefreshNeeded. Run holds _runLock for its
 * whole body, so two runs never overlap.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Recognition.LearningSolution;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading;


namespace valreza.LearningTool.UI.LearningMonitorControls
{
    public class TrainingPermanentStatisticWatcher
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingPermanentStatisticWatcher));

        private static volatile TrainingPermanentStatisticWatcher _instance;
        private static readonly object _syncRoot = new object();

        private System.Timers.Timer _statisticRefreshTimer;

        /// <summary>
        /// Passed by reference to GetChangedSupplier, so the service can move it forward from run
        /// to run. It starts as the local time at which the type's statics are initialized.
        /// </summary>
        private static DateTime _lastChecked = DateTime.Now;
        /// <summary>
        /// Static because the static Run reads it; Initialize and Clear set it through the
        /// instance.
        /// </summary>
        private static Profile _profile;

        private IDocumentLoaderForLearningTool _documentLoader;

        private IEventManager _eventManager = null;

        private readonly List<SupplierCont> _supplierWithRunningStatisticByClient = new List<SupplierCont>();
        /// <summary>
        /// Set by the timer handler under _runLock before Run is queued, and reset in Run's
        /// finally, so ticks are skipped while a queued run is waiting or running.
        /// </summary>
        private static volatile bool _running = false;
        /// <summary>
        /// Taken by the timer handler for its check and by Run for its whole body, so a tick that
        /// arrives during a run waits for the lock and then sees _running.
        /// </summary>
        private static volatile object _runLock = new object();

        private bool _eventsSetted = false;

        #region construct

        private TrainingPermanentStatisticWatcher()
        {
        }

        public static TrainingPermanentStatisticWatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new TrainingPermanentStatisticWatcher();
                        }
                    }
                }

                return _instance;
            }
        }
        #endregion construct

        /// <summary>
        /// Unsubscribes from the previous manager, drops the profile and disposes the timer. The
        /// supplier list is left as it is.
        /// </summary>
        public void Clear()
        {
            if (_eventManager != null)
            {
                _eventManager.TrainingPermanentStatisticCheckNeeded -= new EventHandler(TrainingPermanentStatisticWatcher_TrainingPermanentStatisticCheckNeeded);
            }
            _eventsSetted = false;
            _eventManager = null;

            _documentLoader = null;
            _profile = null;

            if (_statisticRefreshTimer != null)
            {
                _statisticRefreshTimer.Stop();
                _statisticRefreshTimer.Dispose();
                _statisticRefreshTimer = null;
            }
        }


        public void Initialize(IDocumentLoaderForLearningTool documentLoader, IEventManager eventManager, Profile profile)
        {
            if (eventManager == null)
            {
                throw new ArgumentNullException("eventManager");
            }

            Clear();

            _eventManager = eventManager;

            _documentLoader = documentLoader;
            _profile = profile;

            if (!_eventsSetted)
            {
                _eventManager.TrainingPermanentStatisticCheckNeeded += new EventHandler(TrainingPermanentStatisticWatcher_TrainingPermanentStatisticCheckNeeded);
                _eventsSetted = true;
            }

            if (_statisticRefreshTimer == null)
            {
                // Interval of 20000 ms with AutoReset, so the timer ticks every 20 seconds until
                // Clear disposes it.
                this._statisticRefreshTimer = new System.Timers.Timer(20000);
                _statisticRefreshTimer.Elapsed += new System.Timers.ElapsedEventHandler(_statisticRefreshTimer_Elapsed);
                _statisticRefreshTimer.AutoReset = true;
                _statisticRefreshTimer.Enabled = true;
                _statisticRefreshTimer.Start();
            }
        }

        /// <summary>
        /// Unlike the timer path, this calls Run synchronously on the thread that raised the event
        /// and does not set _running; if a timer run holds _runLock, it waits for that run.
        /// </summary>
        private void TrainingPermanentStatisticWatcher_TrainingPermanentStatisticCheckNeeded(object sender, EventArgs e)
        {
            // Run works on a copy of the list and writes it back to the shared list that
            // IsSupplierWorking reads.
            object[] state = GetSupplierWithRunningStatisticByClientCopy();

            Run(state);
        }

        /// <summary>
        /// Snapshot taken under the list lock and wrapped in a one-element object array, which is
        /// the state shape Run expects as a WaitCallback.
        /// </summary>
        private object[] GetSupplierWithRunningStatisticByClientCopy()
        {
            object[] state;

            lock (_supplierWithRunningStatisticByClient)
            {
                state = new object[] { _supplierWithRunningStatisticByClient.ToList() };
            }

            return state;
        }

        /// <summary>
        /// Expects state to be an object array whose first element is a List&lt;SupplierCont&gt;,
        /// the shape GetSupplierWithRunningStatisticByClientCopy builds. It changes only that copy
        /// until the write-back below.
        /// </summary>
        public static void Run(object state)
        {
            List<SupplierCont> supplierWithRunningStatisticByClient = (List<SupplierCont>)((object[])state)[0];

            try
            {
                lock (_runLock)
                {
                    IStatisticService statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                    List<Supplier> suppliersWorkingInRecognition = statisticService.GetSuppliersWorkingInRecognition(_profile);

                    List<Supplier> allSuppliers = new List<Supplier>();

                    // For each working supplier whose id is not in the copy yet, an entry with
                    // only Supplier set is added; null suppliers are skipped. Example: the service
                    // returns ids 3 and 5 and the copy holds 5 and 7, so an entry for 3 is added
                    // and allSuppliers becomes 3 and 5.
                    foreach (Supplier supplier in suppliersWorkingInRecognition)
                    {
                        if (supplier == null)
                            continue;

                        if (!supplierWithRunningStatisticByClient.Any(c => c.Supplier != null && c.Supplier.Id == supplier.Id))
                        {
                            supplierWithRunningStatisticByClient.Add(new SupplierCont { Supplier = supplier });
                        }
                        allSuppliers.Add(supplier);
                    }

                    List<SupplierCont> removeables = new List<SupplierCont>();
                    // An entry can be removed when none of the suppliers the service returned has
                    // its id. In the example that is 7. All is true for an empty sequence, so when
                    // the service returns no suppliers every entry qualifies.
                    foreach (SupplierCont supplierCont in supplierWithRunningStatisticByClient)
                    {
                        if (suppliersWorkingInRecognition.All(c => c != null && c.Id != supplierCont.Supplier.Id))
                        {
                            removeables.Add(supplierCont);
                        }
                    }

                    var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();

                    foreach (SupplierCont removeable in removeables)
                    {
                        // A removable entry is dropped only when the service reports no queue
                        // entry for it, looked up with the supplier's own ClientId; otherwise it
                        // stays in the list for the next run. A dropped supplier gets one refresh
                        // event, with the Sender address type for sender groups and Doctype
                        // otherwise.
                        if (!statisticService.HasServiceQueueEntry(removeable.Supplier, _profile, removeable.Supplier.ClientId))
                        {
                            supplierWithRunningStatisticByClient.Remove(removeable);

                            // Sender-group suppliers are refreshed with the Sender address type,
                            // all others with Doctype.
                            if (removeable.Supplier.IsSenderGroup)
                            {
                                eventManager.OnSupplierStatisticRefreshNeeded(removeable.Supplier, removeable.Supplier.ClientId, AddressType.Sender);
                            }
                            else
                            {
                                eventManager.OnSupplierStatisticRefreshNeeded(removeable.Supplier, removeable.Supplier.ClientId, AddressType.Doctype);
                            }
                        }
                    }

                    // Replaces the shared list's contents under its lock, so IsSupplierWorking
                    // never sees the list half rebuilt.
                    lock (Instance._supplierWithRunningStatisticByClient)
                    {
                        Instance._supplierWithRunningStatisticByClient.Clear();
                        Instance._supplierWithRunningStatisticByClient.AddRange(supplierWithRunningStatisticByClient);
                    }

                    // Each run refreshes every supplier that is currently working, using the same
                    // choice between Sender and Doctype.
                    foreach (Supplier supplier in allSuppliers)
                    {
                        if (supplier.IsSenderGroup)
                        {
                            eventManager.OnSupplierStatisticRefreshNeeded(supplier, supplier.ClientId, AddressType.Sender);
                        }
                        else
                        {
                            eventManager.OnSupplierStatisticRefreshNeeded(supplier, supplier.ClientId, AddressType.Doctype);
                        }
                    }

                    // The suppliers GetChangedSupplier returns get the same refresh events, so a
                    // supplier that is both working and changed is refreshed twice in one run.
                    var changedSuppliers = statisticService.GetChangedSupplier(_profile, ref _lastChecked);
                    foreach (Supplier supplier in changedSuppliers)
                    {
                        if (supplier.IsSenderGroup)
                        {
                            eventManager.OnSupplierStatisticRefreshNeeded(supplier, supplier.ClientId, AddressType.Sender);
                        }
                        else
                        {
                            eventManager.OnSupplierStatisticRefreshNeeded(supplier, supplier.ClientId, AddressType.Doctype);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings, and the finally clears _running so that the
                // next tick can start another run.
                _log.Warn(ex);
            }
            finally
            {
                _running = false;
            }
        }

        /// <summary>
        /// Skips the tick while a run is waiting or running, or while the shared WorkingObject's
        /// action is RunTraining or any action other than Import, None or Statistic.
        /// </summary>
        private void _statisticRefreshTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                lock (_runLock)
                {
                    if (_running)
                    {
                        return;
                    }

                    if ((WorkingObject.Instance.LearningToolAction != CaptureThis.Common.Presentation.LearningToolAction.Import &&
                        WorkingObject.Instance.LearningToolAction != CaptureThis.Common.Presentation.LearningToolAction.None &&
                        WorkingObject.Instance.LearningToolAction != CaptureThis.Common.Presentation.LearningToolAction.Statistic) ||
                        WorkingObject.Instance.LearningToolAction == CaptureThis.Common.Presentation.LearningToolAction.RunTraining)

                    {
                        return;
                    }

                    _running = true;

                    object[] state = GetSupplierWithRunningStatisticByClientCopy();

                    // Run executes on a thread-pool thread, and _running stays true until its
                    // finally, so later ticks return early.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(Run), state);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }


        /// <summary>
        /// True if any tracked entry has this supplier id. Entries that Run adds carry only
        /// Supplier, so this matches by supplier id alone.
        /// </summary>
        internal bool IsSupplierWorking(int supplierId)
        {
            lock (_supplierWithRunningStatisticByClient)
            {
                var result = _supplierWithRunningStatisticByClient.Any(c => c.Supplier.Id == supplierId);
                return result;
            }
        }

        /// <summary>
        /// Iterates over a copy so that Remove does not break the enumeration. Only entries with a
        /// positive QueueId are looked up, and an entry is removed when GetStatisticServiceQueue
        /// returns null. Entries with QueueId 0, such as those Run adds, are never removed here.
        /// </summary>
        internal void ClearDeletedDatabaseEntries(int supplierId)
        {
            lock (_supplierWithRunningStatisticByClient)
            {
                var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                foreach (var supplierworking in _supplierWithRunningStatisticByClient.ToList())
                {
                    if (supplierworking.QueueId > 0)
                    {
                        var databasequeue = statisticService.GetStatisticServiceQueue(supplierworking.QueueId);
                        if (databasequeue == null)
                        {
                            _supplierWithRunningStatisticByClient.Remove(supplierworking);
                        }
                        else
                        {
                            _log.WarnFormat("Queue with Id: {0} not found!", supplierworking.QueueId);
                        }
                    }
                }
            }
        }
    }
}
