/*
 * Blocks the calling thread until a polled count of not-completed documents reaches zero or a
 * timeout passes, printing progress and an estimated remaining time along the way. A
 * System.Timers.Timer thread runs OnTimedEvent every 15 seconds; it queries the data state service
 * and stores the count in a volatile field. Execute runs on the calling thread and reads that
 * field. The timer thread ends the wait by calling CancelTimer, which sets the volatile finished
 * flag and the finishing time. The start and finishing times stay readable afterwards through the
 * getters.
 */
using System;
using System.Diagnostics;
using System.Timers;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.DiffCheck.Common
{
    public class CheckDocumentStatusHelper
    {
        /// <summary>
        /// Sentinel meaning "no poll has reported yet". Any real count of 999999 or more looks the
        /// same, so for such counts Execute never starts its estimate.
        /// </summary>
        private const int LastRemainingDocumentsCounterInitValue = 999999;
        /// <summary>
        /// Resolved from the Ninject kernel when the object is constructed, so the binding must
        /// exist before the helper is created.
        /// </summary>
        private readonly IDataStateService _dataStateService = IoC_Kernel.Kernel.Instance.Get<IDataStateService>();
        private volatile int _lastRemainingDocumentsCounter = LastRemainingDocumentsCounterInitValue;
        private volatile bool _timerFinished = false;
        private int _timeoutInMinutes;
        private System.Timers.Timer _timer;
        private DateTime _startingTime = DateTime.MinValue;
        private DateTime _finishingTime = DateTime.MaxValue;
        private static readonly ILog _log = LogManager.GetLogger(typeof(CheckDocumentStatusHelper));

        /// <summary>
        /// The first timer tick comes only after one full interval, so for about 15 seconds the
        /// loop just sleeps in one-second steps. After that, the first reported count becomes the
        /// baseline for all later estimates. The loop exits only when CancelTimer sets
        /// _timerFinished. An exception inside an iteration is logged and the loop keeps going.
        /// </summary>
        public void Execute(int timeoutInMinutes)
        {
            _timeoutInMinutes = timeoutInMinutes;
            var millisecondsCheckInterval = 15 * 1000;

            SetAndStartTimer(millisecondsCheckInterval);
            Console.WriteLine($"Check every: {millisecondsCheckInterval / 1000} Seconds");

            var lastRemainingDocumentsCounter = _lastRemainingDocumentsCounter;
            var sw = new Stopwatch();
            while (_timerFinished == false)
            {
                try
                {

                    if (_lastRemainingDocumentsCounter < LastRemainingDocumentsCounterInitValue)
                    {
                        if (sw.IsRunning == false)
                        {
                            // The count is copied once, so later estimates measure progress from
                            // the first reported value, not from the previous tick.
                            lastRemainingDocumentsCounter = _lastRemainingDocumentsCounter;
                            sw.Start();
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(millisecondsCheckInterval);
                            var totalSeconds = sw.Elapsed.TotalSeconds;
                            var currentRemainingDocumentsCounter = _lastRemainingDocumentsCounter;
                            var estimatedRest = GetEstimatedRest(lastRemainingDocumentsCounter, currentRemainingDocumentsCounter, totalSeconds);
                            var now = DateTime.Now.ToString("HH:mm:ss");
                            Console.WriteLine(now + " " + estimatedRest);
                        }
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            sw.Stop();
            // sw started only after the first report, so the printed duration excludes the initial
            // wait for the first tick.
            Console.WriteLine("Continue! Timer finished in {0}", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));
            System.Threading.Thread.Sleep(15 * 1000);
        }

        /// <summary>
        /// The estimate assumes a constant rate. With total 1000, left 800 and 60 seconds, 200
        /// documents are ready at 0.3 s each, so 800 left gives 240 seconds. When nothing is ready,
        /// the time is "N/A". If the count has grown, the rate is negative and the time is also
        /// "N/A".
        /// </summary>
        public string GetEstimatedRest(int totalDocuments, int documentsLeft, double elapsedTotalSeconds)
        {
            var documentsReady = totalDocuments - documentsLeft;
            string estimatedTime = null;
            if (documentsReady != 0)
            {
                double totalSecondsPerDocument = elapsedTotalSeconds / documentsReady;
                double estimatedTotalSeconds = documentsLeft * totalSecondsPerDocument;
                if (estimatedTotalSeconds >= 0)
                {
                    estimatedTime = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(estimatedTotalSeconds);
                }
            }
            if (string.IsNullOrWhiteSpace(estimatedTime))
            {
                estimatedTime = "N/A";
            }
            var message = $"Remaining documents: {documentsLeft}/{totalDocuments} ({estimatedTime})";
            return message;
        }


        /// <summary>
        /// CancelTimer sets _timerFinished to true. The reset to false therefore has to come after
        /// the cancel, or a restart would end Execute's loop at once.
        /// </summary>
        private void SetAndStartTimer(int millisecondsCheckInterval)
        {
            if (_timer != null)
                CancelTimer();
            _startingTime = DateTime.Now;
            _finishingTime = DateTime.MaxValue;

            _timerFinished = false;
            _timer = new System.Timers.Timer(millisecondsCheckInterval);
            _timer.Elapsed += OnTimedEvent;
            _timer.AutoReset = true;
            _timer.Enabled = true;
        }

        /// <summary>
        /// The timeout is checked only on each tick, so it can be noticed up to one interval late.
        /// Once it is reached, the timer is cancelled without a final document query.
        /// </summary>
        private void OnTimedEvent(System.Object source, ElapsedEventArgs e)
        {
            try
            {
                if (TimeOutOccured)
                {
                    CancelTimer();
                    return;
                }

                CheckDocumentsState();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Console.ReadLine();
            }
        }

        private bool TimeOutOccured
        {
            get { return _timeoutInMinutes <= TotalMinutesRunning; }
        }

        /// <summary>
        /// Once CancelTimer has stored a finishing time, the value is frozen, so TimeOutOccured and
        /// GetTimeoutState give the same answer after the wait ends.
        /// </summary>
        private double TotalMinutesRunning
        {
            get
            {
                var currentTime = DateTime.Now;
                if (_finishingTime != DateTime.MaxValue)
                    currentTime = _finishingTime;
                return (currentTime - _startingTime).TotalMinutes;
            }
        }

        private void CancelTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
            _finishingTime = DateTime.Now;
            _timerFinished = true;
        }

        /// <summary>
        /// A zero count must be confirmed by a second query 15 seconds later before the timer is
        /// cancelled, so a brief zero does not end the wait. The stored counter keeps the first
        /// reading.
        /// </summary>
        private void CheckDocumentsState()
        {
            int numberOfNotCompletedDocuments = _dataStateService.GetNumberOfNotCompletedDocuments();
            _lastRemainingDocumentsCounter = numberOfNotCompletedDocuments;

            if (numberOfNotCompletedDocuments > 0)
                return;
            System.Threading.Thread.Sleep(15000);
            numberOfNotCompletedDocuments = _dataStateService.GetNumberOfNotCompletedDocuments();
            if (numberOfNotCompletedDocuments > 0)
                return;
            CancelTimer();
        }

        public DateTime GetStartingTime()
        {
            return _startingTime;
        }

        public DateTime GetFinishingTime()
        {
            return _finishingTime;
        }

        public bool GetTimeoutState()
        {
            return TimeOutOccured;
        }

        /// <summary>
        /// Meaningful only after CancelTimer has run. Before that, _finishingTime is still
        /// DateTime.MaxValue.
        /// </summary>
        public double GetDurationOfExecutionInMinutes()
        {
            var timeSpan = _finishingTime - _startingTime;
            double totalMinutes = timeSpan.TotalMinutes;
            return totalMinutes;
        }
    }
}
