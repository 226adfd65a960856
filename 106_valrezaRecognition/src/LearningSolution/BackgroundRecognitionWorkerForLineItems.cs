/*
 * Runs line-item recognition for queued archive documents on one background thread. AddToQueue
 * puts items into a locked priority queue, and Start creates the thread that runs WorkLoop.
 * WorkLoop resolves its services from the IoC kernel once. It then repeatedly takes the top item,
 * loads that archive's file and profile, fetches the file and reads its pages, and recognizes
 * every relevant line-item table. It stores each non-null result and raises DocumentRecognized for
 * that document. Stop sets a volatile flag that the loop checks between items and can optionally
 * wait for the thread to end.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace valreza.Recognition.LearningSolution
{
    public class BackgroundRecognitionWorkerForLineItems: IBackgroundRecognitionWorkerForLineItems
    {
        /// <summary>
        /// Shared between caller threads and the worker thread; every access goes through lock
        /// (_queue), because PriorityQueue itself has no synchronization.
        /// </summary>
        private readonly PriorityQueue<PriorityQueueItem> _queue = new PriorityQueue<PriorityQueueItem>();

        /// <summary>
        /// The request time is stamped here and takes part in the ordering, so adding the same
        /// archive id twice normally produces two entries. Only an item equal in priority, time and
        /// archive id is dropped as a duplicate.
        /// </summary>
        public void AddToQueue(string archiveId, RecognitionSource recognitionSource,  int priority)
        {
            PriorityQueueItem item = new PriorityQueueItem();
            item.ArchiveId = archiveId;
            item.RecognitionSource = recognitionSource;
            item.Priority = priority;
            item.RequestDate = DateTime.Now;

            lock (_queue)
            {
                _queue.Enqueue(item);
            }
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(BackgroundRecognitionWorkerForLineItems));

        /// <summary>
        /// Keeps items ordered by their own CompareTo in a SortedList whose key and value are the
        /// same object. The first entry is always the next one to leave.
        /// </summary>
        public class PriorityQueue<T> where T : class, IComparable<T>
        {
            private readonly SortedList<T, T> _sortedList = new SortedList<T, T>();

            public bool IsEmpty { get { return _sortedList.Count == 0; } }

            public void Enqueue(T data)
            {
                // Items that compare equal to one already queued are ignored silently rather than
                // added; SortedList.Add would throw on such a key.
                if (!_sortedList.ContainsKey(data))
                {
                    _sortedList.Add(data, data);
                }
            }

            /// <summary>
            /// Returns null for an empty queue, since T is a class; WorkLoop checks IsEmpty before
            /// calling, so it never sees that null.
            /// </summary>
            public T Dequeue()
            {
                if (_sortedList.Count == 0)
                    return (default(T));

                // Enumerating a SortedList yields keys in ascending order, so the first pair holds
                // the smallest item, which is the highest priority and then the earliest request.
                var item = _sortedList.FirstOrDefault();
                _sortedList.Remove(item.Key);
                return (item.Value);
            }

            public bool Contains(T data)
            {
                return _sortedList.ContainsKey(data);
            }


        }

        private class PriorityQueueItem : IComparable<PriorityQueueItem>
        {
            public string ArchiveId { get; set; }
            public RecognitionSource RecognitionSource { get; set; }
            public int Priority { get; set; }
            public DateTime RequestDate { get; set; }

            /// <summary>
            /// Priority compares other against this and RequestDate this against other, so a higher
            /// priority and then an earlier request sort first. For example, priority 5 comes before
            /// priority 1, and 10:00 comes before 10:05. Ordinal archive id is the final
            /// tie-breaker, which keeps distinct items distinct.
            /// </summary>
            public int CompareTo(PriorityQueueItem other)
            {
                int compareTo = other.Priority.CompareTo(Priority);
                if (compareTo == 0)
                {
                    compareTo = RequestDate.CompareTo(other.RequestDate);
                }
                if (compareTo == 0)
                {
                    compareTo = string.CompareOrdinal(ArchiveId, other.ArchiveId);
                }
                return compareTo;
            }
        }

        /// <summary>
        /// Set and cleared by the worker thread itself, so IsRunning can still read false for a
        /// moment after Start returns.
        /// </summary>
        private volatile bool _isRunning;
        public bool IsRunning { get { return _isRunning; } }
        private Thread _workerThread;
        public event DocumentRecognizedEventHandler DocumentRecognized;

        /// <summary>
        /// The lock plus the null check on _workerThread keep two calls to Start from creating two
        /// threads. A thread is created only when none is stored.
        /// </summary>
        public void Start()
        {
            lock (this)
            {
                if (!_isRunning)
                {
                    if (_workerThread == null)
                    {
                        _workerThread = new Thread(WorkLoop);
                        _workerThread.IsBackground = true;
                        _workerThread.Start();
                    }
                }
            }
        }

        private void WorkLoop()
        {
            // Set on the worker thread, not in Start; the finally block clears it however the loop
            // ends.
            _isRunning = true;

            try
            {
                // Services are resolved once per thread and reused for every queued document.
                IFileService fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
                IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
                IMultiPageService multiPageService = IoC_Kernel.Kernel.Instance.Get<IMultiPageService>();
                IArchiveConnection archiveConnection = IoC_Kernel.Kernel.Instance.Get<IArchiveConnection>();
                IFileCommunication fileCommunication = IoC_Kernel.Kernel.Instance.Get<IFileCommunication>();
                ILineItemRecognitionService recognition = IoC_Kernel.Kernel.Instance.Get<ILineItemRecognitionService>();
                IRecognizedLineItemService recognizedLineItemService = IoC_Kernel.Kernel.Instance.Get<IRecognizedLineItemService>();
                IResultService resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();

                while (!_stop)
                {
                    PriorityQueueItem item;
                    lock (_queue)
                    {
                        // The one-second sleep runs while the lock is held, so AddToQueue callers
                        // can wait up to a second while the queue is empty.
                        if (_queue.IsEmpty == true)
                        {
                            Thread.Sleep(1000);
                            continue;
                        }

                        item = _queue.Dequeue();
                    }

                    // Only the first file stored for the archive id is used. These lookups sit
                    // outside the inner try, so an exception here reaches the outer catch and ends
                    // the whole loop.
                    var file = fileService.GetFilesByArchiveId(item.ArchiveId).FirstOrDefault();
                    var profile = profileService.GetById(file.ProfileId);

                    LearningFile lf = new LearningFile() { File = file };
                    List<valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable> tables = profileService.GetRelevantTablesForProfile(profile).ToList();

                    // A failure while fetching or recognizing one document is logged and the loop
                    // moves on to the next item. DocumentRecognized is not raised for that
                    // document.
                    try
                    {
                        bool async = false;
                        // Requested synchronously and without progress reporting, so the file is
                        // in place before GetMultiPage reads it below.
                        fileCommunication.RequestFile(profile, lf, archiveConnection, async, progress: false);

                        var reader = multiPageService.GetMultiPage(lf, profile);

                        foreach (valreza.Learning.Domain.Entities.Recognition.LineItems.LineItemTable table in tables)
                        {

                            // The source selects the field table type for fingerprints and
                            // recognition: Capture uses Preview_Capture and SenderTraining uses
                            // Preview_Learning. For any other source no table is processed, but
                            // the event is still raised.
                            if (item.RecognitionSource == RecognitionSource.Capture)
                            {
                                var fingerprintsIds = resultService.GetFingerprintIDs(item.ArchiveId, FieldtableType.Preview_Capture);
                                valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable recognized = recognition.Process(table.Id, FieldtableType.Preview_Capture, profile, fingerprintsIds, reader, CaptureThis.Common.ManagerMode._LearningOrCI, null);

                                if( recognized != null)
                                {
                                    recognizedLineItemService.InsertOrUpdateRecognizedTable(recognized, item.ArchiveId);
                                }
                            }
                            else if (item.RecognitionSource == RecognitionSource.SenderTraining)
                            {
                                var fingerprintsIds = resultService.GetFingerprintIDs(item.ArchiveId, FieldtableType.Preview_Learning);
                                valreza.CaptureThis.Common.Recognition.LineItems.LineItemDataTable recognized = recognition.Process(table.Id, FieldtableType.Preview_Learning, profile, fingerprintsIds, reader, CaptureThis.Common.ManagerMode._LearningOrCI, null);

                                if( recognized != null)
                                {
                                    recognizedLineItemService.InsertOrUpdateRecognizedTable(recognized, item.ArchiveId);
                                }
                            }
                        }

                        // Raised on the worker thread, so handlers run there and must marshal to
                        // other threads themselves.
                        OnDocumentRecognized(item);
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when service resolution or a per-item lookup throws. The loop is then
                // over, and this thread processes no further queue items.
                _log.Fatal(ex);
            }
            finally
            {
                _isRunning = false;
            }
        }

        private void OnDocumentRecognized(PriorityQueueItem data)
        {
            // The handler is read from the event field twice, once to check it and once to invoke
            // it.
            if( DocumentRecognized != null)
            {
                DocumentRecognized(this, new OnDocumentRecognizedArgs(data.ArchiveId));
            }
        }

        /// <summary>
        /// Stop only sets the flag, and the loop sees it after finishing the current item or sleep.
        /// With join false the call returns at once. With join true it waits up to 30 seconds and
        /// throws OperationCanceledException on timeout, and in that case _workerThread stays set.
        /// </summary>
        public void Stop(bool join)
        {
            if (!_stop)
            {
                _stop = true;
                if (join)
                {
                    Thread.Sleep(20);
                    if (!_workerThread.Join(TimeSpan.FromSeconds(30)))
                    {
                        throw new OperationCanceledException("Thread reagiert nicht");
                    }
                }
                _workerThread = null;
            }
        }
        /// <summary>
        /// Volatile so that the worker thread's unlocked reads in the while condition see the value
        /// written by Stop.
        /// </summary>
        private volatile bool _stop;
    }
}
