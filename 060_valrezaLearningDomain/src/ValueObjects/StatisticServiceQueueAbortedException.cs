/*
 * Exception whose fixed message marks an aborted statistic queue, carrying the queue id.
 */
using System;

namespace valreza.Learning.Domain.ValueObjects
{
    public class StatisticServiceQueueAbortedException : Exception
    {
        public int QueueId { get; set; }

        public StatisticServiceQueueAbortedException(int queueId) : base ("Statistic Queue Aborted")
        {
            QueueId = queueId;
        }
    }
}
