/*
 * Estimates remaining time for a known number of tasks. The caller brackets each task with
 * NewTaskStarted and TaskFinished. The stopwatch is restarted at each start, and its elapsed
 * milliseconds are recorded at each finish, keeping the latest 50. Estimates multiply the count of
 * open tasks by the mean, minimum or maximum of the recorded times, or by a three-point blend of
 * those.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.AF.Common.ProcessStatus
{
    public class RemainingTimeCalculator : IRemainingTimeCalculator, IDisposable
    {
        #region Fields

        private readonly int _countOfTasks;

        private int _currentTaskIndex;

        /// <summary>
        /// Task durations in milliseconds, oldest first, capped at 50 entries by AddTaskTime.
        /// </summary>
        private readonly List<double> _recTimes = new List<double>();

        private readonly Stopwatch _sw = new Stopwatch();

        #endregion

        #region Constructors

        public RemainingTimeCalculator(int countOfTasks)
        {
            if (countOfTasks < 0) throw new ArgumentOutOfRangeException(nameof(countOfTasks));

            _countOfTasks = countOfTasks;
        }

        #endregion

        #region Properties

        public int CountOfTasks
        {
            get { return _countOfTasks; }
        }

        public int CurrentTaskIndex
        {
            get { return _currentTaskIndex; }
        }

        public long ElapsedMilliseconds
        {
            get { return _sw.ElapsedMilliseconds; }
        }

        #endregion

        #region Methods

        public double RemainingTimeForTasksInSeconds()
        {
            double timePerTask = CalculateMedianTimePerTask();
            return RemainingTimeForTasksInSeconds(timePerTask);
        }

        private double RemainingTimeForTasksInSeconds(double timePerTask)
        {
            // Example: 10 tasks, 4 finished and a mean of 1500 ms give (10 - 4) * 1500 / 1000 = 9
            // seconds.
            return (_countOfTasks - _currentTaskIndex) * timePerTask / 1000d;
        }

        public double CalculateMedianTimePerTask()
        {
            // Returns the arithmetic mean of the recorded times, or 0 before any task has
            // finished.
            if (_recTimes.Any() == false) return 0d;
            return _recTimes.Average();
        }

        public double CalculateBestCaseTimePerTask()
        {
            if (_recTimes.Any() == false) return 0d;
            return _recTimes.Min();
        }

        public double CalculateWorstCaseTimePerTask()
        {
            if (_recTimes.Any() == false) return 0d;
            return _recTimes.Max();
        }

        /// <summary>
        /// Example: min 1000, mean 1500 and max 3000 give (1000 + 6000 + 3000) / 6, about 1667 ms.
        /// </summary>
        public double Calculate3PointTimePerTask()
        {
            // (a+4c+b)/6

            return (CalculateBestCaseTimePerTask() + 4d * CalculateMedianTimePerTask() + CalculateWorstCaseTimePerTask()) / 6d;
        }

        public void TaskFinished()
        {
            // Stopping first freezes the elapsed time that AddTaskTime records. Without a
            // NewTaskStarted in between, the time since the last restart is recorded again.
            _currentTaskIndex++;
            _sw.Stop();

            AddTaskTime();
        }

        private void AddTaskTime()
        {
            while (_recTimes.Count >= 50) _recTimes.Remove(_recTimes[0]);
            _recTimes.Add(_sw.ElapsedMilliseconds);
        }

        public void NewTaskStarted()
        {
            _sw.Restart();
        }

        public void Dispose()
        {
            _sw?.Stop();
            _recTimes?.Clear();
        }

        #endregion
    }
}
