/*
 * Event data for statistic progress on one archive: its archive id and progress, a main message
 * and main progress, a document count and a Status value, all assigned by the constructor and
 * writable through auto-properties.
 */
using System;
using valreza.Learning.Domain.Entities.Statistic;

namespace valreza.Learning.Core.IServices.Events
{
    public class StatisticReportProgressEventsArgs : EventArgs
    {
        public string ArchiveId { get; set; }
        public int Progress { get; set; }
        public string MainMessage { get; set; }
        public int MainProgress { get; set; }
        public int DocumentCount { get; set; }
        public Status Status { get; set; }

        public StatisticReportProgressEventsArgs(string archiveId,
            int progress,
            string mainMessage,
            int mainProgress,
            int documentCount,
            Status status)
        {
            ArchiveId = archiveId;
            Progress = progress;
            MainMessage = mainMessage;
            MainProgress = mainProgress;
            DocumentCount = documentCount;
            Status = status;
        }
    }
}
