/*
 * Snapshot of one workflow document for health monitoring: ids, timestamps, next step, status and
 * client and sender details, with combined display strings for client and sender.
 */
using System;
using valreza.Workflow.Core;

namespace valreza.Learning.Domain.ValueObjects.Workflow
{
    public class HealthMonitorDocument
    {
        public HealthMonitorDocument(string archiveId)
        {
            // Null, empty or whitespace ids all raise ArgumentNullException; the check runs only
            // here, not in the ArchiveId setter.
            if (string.IsNullOrWhiteSpace(archiveId)) throw new ArgumentNullException("archiveId");

            ArchiveId = archiveId;
        }

        public string ArchiveId { get; set; }
        public string Barcode { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastChangeOn { get; set; }
        public int NextStep { get; set; }
        public DocumentStatus Status { get; set; }
        public string StatusText { get; set; }
        public string ClientName { get; set; }
        public string ClientNumber { get; set; }

        public string Client
        {
            // Number, then name, with one space between; a null part formats as empty, so number
            // "100" with no name gives "100 ".
            get { return string.Format("{0} {1}", ClientNumber, ClientName); }
        }

        public string SenderNumber { get; set; }
        public string SenderName { get; set; }

        public string Sender
        {
            get { return string.Format("{0} {1}", SenderNumber, SenderName); }
        }

        public override string ToString()
        {
            return string.Format("ArchiveId: {0}, ClientNumber: {1}, Barcode: {2}", ArchiveId, ClientNumber,
                Barcode);
        }
    }
}
