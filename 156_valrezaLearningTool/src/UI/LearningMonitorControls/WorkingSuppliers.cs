/*
 * Static checks of whether a supplier id is busy, answered from the lists kept by
 * TrainingPermanentStatisticWatcher and LearningToolRecognitionWatcher or from the statistic
 * service's queue. Every method returns false at once for an id of zero or less. IsSupplierWorking
 * accepts a watcher's yes only after that watcher has pruned its entries and still reports the
 * supplier.
 */
using valreza.AF.Common;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Recognition.LearningSolution;
using Ninject;

namespace valreza.LearningTool.UI.LearningMonitorControls
{
    public static class WorkingSuppliers
    {
        /// <summary>
        /// Answers only from TrainingPermanentStatisticWatcher's list, which Run fills from the
        /// suppliers the service reports as working in recognition.
        /// </summary>
        public static bool IsSupplierWorkingInRecognition(int supplierId)
        {
            if (supplierId <= 0)
                return false;

            var trainingPermanentStatisticWatcher = TrainingPermanentStatisticWatcher.Instance;
            bool workingInWorkspace = trainingPermanentStatisticWatcher.IsSupplierWorking(supplierId);
            if (workingInWorkspace) return true;

            return false;
        }

        /// <summary>
        /// Answers only from LearningToolRecognitionWatcher, without the pruning that
        /// IsSupplierWorking does first.
        /// </summary>
        public static bool IsSupplierWorkingInStatistic(int supplierId)
        {
            if (supplierId <= 0)
                return false;

            LearningToolRecognitionWatcher learningToolRecognitionWatcher = LearningToolRecognitionWatcher.Instance;
            bool working = learningToolRecognitionWatcher.IsSupplierWorking(supplierId);
            if (working) return true;

            return false;
        }

        /// <summary>
        /// Example: the recognition watcher reports supplier 4 but no longer does after
        /// ClearDeletedDatabaseEntries, so the permanent watcher is asked next with the same
        /// prune-and-recheck step. The result is false only when both checks end negative.
        /// </summary>
        public static bool IsSupplierWorking(int supplierId)
        {
            if (supplierId <= 0)
                return false;

            bool working;

            LearningToolRecognitionWatcher learningToolRecognitionWatcher = LearningToolRecognitionWatcher.Instance;
            working = learningToolRecognitionWatcher.IsSupplierWorking(supplierId);
            if (working)
            {
                learningToolRecognitionWatcher.ClearDeletedDatabaseEntries();

                working = learningToolRecognitionWatcher.IsSupplierWorking(supplierId);
                if (working) return true;
            }

            var trainingPermanentStatisticWatcher = TrainingPermanentStatisticWatcher.Instance;
            working = trainingPermanentStatisticWatcher.IsSupplierWorking(supplierId);
            if (working)
            {
                trainingPermanentStatisticWatcher.ClearDeletedDatabaseEntries(supplierId);
                working = trainingPermanentStatisticWatcher.IsSupplierWorking(supplierId);
                if (working) return true;
            }

            return false;
        }

        public static bool IsSupplierStatisticUpdating(int supplierId)
        {
            if (supplierId <= 0)
                return false;

            bool working = false;

            // Reads the supplier's queue entry from the statistic service rather than from any
            // watcher list, so it does not depend on the timers having run.
            var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
            var queueEntry = statisticService.GetStatisticServiceQueueForSupplier(supplierId);
            // Only InProgress, Preparing and Running count as updating; a missing
            // queue entry or any other status returns false.
            if (queueEntry != null && queueEntry.Status != Status.None)
            {
                switch (queueEntry.Status)
                {
                    case Status.InProgress:
                    case Status.Preparing:
                    case Status.Running: working = true; break;
                    case Status.Done: break;
                    case Status.Processed: break;
                    case Status.None: break; ;
                }
            }

            return working;
        }
    }
}
