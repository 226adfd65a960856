using System;

namespace valreza.AF.Common.ProcessStatus
{
    /// <summary>
    /// Estimates remaining time from the durations of the tasks finished so far; call
    /// NewTaskStarted and TaskFinished in pairs.
    /// </summary>
    public interface IRemainingTimeCalculator : IDisposable
    {
        /// <summary>
        /// Anzahl an Tasks
        /// </summary>
        int CountOfTasks { get; }

        /// <summary>
        /// Aktueller Task- IDX
        /// </summary>
        int CurrentTaskIndex { get; }

        /// <summary>
        /// Vergangene Zeit in Millisekunden
        /// </summary>
        long ElapsedMilliseconds { get; }

        /// <summary>
        /// Errechnet die verbleibende Zeit für die restlichen Tasks (Dateien oder Items)
        /// </summary>
        /// <returns>verbleibende Zeit in Sekunden</returns>
        double RemainingTimeForTasksInSeconds();

        /// <summary>
        /// Der abgearbeitete Task wird als Zeit vermerkt
        /// </summary>
        void TaskFinished();

        /// <summary>
        /// Marks the start of the next task, so its duration is measured up to TaskFinished.
        /// </summary>
        void NewTaskStarted();
    }
}
