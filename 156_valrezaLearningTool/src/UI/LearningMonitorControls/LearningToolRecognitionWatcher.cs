/*
 * Keeps an in-memory record of the suppliers whose training recognition is running, fed by the
 * event manager's started and completed events. The single instance is created lazily on the first
 * read of Instance, and only from then on are events received, so a recognition started earlier is
 * not known to it. IsSupplierWorking reads the record, and ClearDeletedDatabaseEntries prunes
 * entries whose queue row no longer exists. Every access to the record locks the list itself,
 * because events and UI queries can arrive on different threads.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Events;
using Ninject;
using System.Collections.Generic;
using System.Linq;

namespace valreza.LearningTool.UI.LearningMonitorControls
{
    /// <summary>
    /// Process-wide singleton that records the suppliers whose training recognition was started and
    /// not yet completed (events of the event manager).
    /// </summary>
    public class LearningToolRecognitionWatcher
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LearningToolRecognitionWatcher));

        /// <summary>
        /// Volatile so a thread passing the unlocked first check never sees a reference to a
        /// half-built instance.
        /// </summary>
        private static volatile LearningToolRecognitionWatcher _instance;
        private static readonly object _syncRoot = new object();

        /// <summary>
        /// Guarded by locking on the list itself in every method that reads or changes it.
        /// </summary>
        private readonly List<SupplierCont> _supplierInRecognition = new List<SupplierCont>();

        /// <summary>
        /// Subscribes to the event manager of the kernel, so the first question already starts the watching.
        /// </summary>
        private LearningToolRecognitionWatcher()
        {
            // The handlers are attached once and never removed, which ties the singleton to the
            // event manager for the life of the process.
            var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
            eventManager.TrainingRecognitionStarted += eventManager_TrainingRecognitionStarted;
            eventManager.TrainingRecognitionCompleted += eventManager_TrainingRecognitionCompleted;
        }

        public static LearningToolRecognitionWatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited.
                        if (_instance == null)
                        {
                            _instance = new LearningToolRecognitionWatcher();
                        }
                    }
                }

                return _instance;
            }
        }

        private void eventManager_TrainingRecognitionStarted(object sender, TrainingEventArgs e)
        {
            // Events without a supplier are ignored, so every stored entry has a non-null Supplier
            // for the lambdas below.
            if (e.Supplier == null) return;
            lock (_supplierInRecognition)
            {
                // Add does not check for an existing entry, so two starts for the same supplier
                // and client give two entries.
                _supplierInRecognition.Add(new SupplierCont { AddressType = e.AddressType, ClientId = e.ClientId, Supplier = e.Supplier, QueueId = e.QueueId });
            }
        }

        private void eventManager_TrainingRecognitionCompleted(object sender, TrainingEventArgs e)
        {
            if (e.Supplier == null) return;
            lock (_supplierInRecognition)
            {
                // Removes every entry of that supplier and client at once, whatever its
                // AddressType or QueueId, so duplicate starts are cleared by one completion.
                _supplierInRecognition.RemoveAll(c => c.Supplier.Id == e.Supplier.Id && c.ClientId == e.ClientId);
            }
        }

        public bool IsSupplierWorking(int supplierId)
        {
            lock (_supplierInRecognition)
            {
                // Matches on supplier id alone, so a recognition for any client counts.
                return _supplierInRecognition.Any(c => c.Supplier.Id == supplierId);
            }
        }

        /// <summary>
        /// Drops the entries whose statistic queue entry no longer exists in the database (e.g. after
        /// the service removed it without a completed event).
        /// </summary>
        public void ClearDeletedDatabaseEntries()
        {
            lock (_supplierInRecognition)
            {
                var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                // Only entries with a positive QueueId can be checked against the database; ToList
                // takes a copy so entries can be removed from the list while looping. The lock is
                // held for the whole database round trip.
                foreach (var entry in _supplierInRecognition.Where(c => c.QueueId > 0).ToList())
                {
                    if (statisticService.GetStatisticServiceQueue(entry.QueueId) == null)
                    {
                        _log.InfoFormat("Queue with Id: {0} not found, {1} is no longer in recognition", entry.QueueId, entry);
                        _supplierInRecognition.Remove(entry);
                    }
                }
            }
        }
    }
}
